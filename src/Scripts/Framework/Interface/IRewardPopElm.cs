using UnityEngine;

/// <summary>
/// Id is a string here, unlike the long ids used for actors.
/// </summary>
public interface IRewardPopElm : IPoolInstance, IEventListener<RewardPopEventType>
{
    /// <summary>
    /// 播放
    /// </summary>
    void Play(string id, Vector3 offset, int value, bool isCrit);

    /// <summary>
    /// 停止
    /// </summary>
    void Stop();

    /// <summary>
    /// 序号
    /// </summary>
    string Id { get; }
}
