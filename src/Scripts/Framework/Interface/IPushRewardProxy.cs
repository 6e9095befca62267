using System;

/// <summary>
/// 推送奖励渠道
/// </summary>
public interface IPushRewardProxy
{
    /// <summary>
    /// 初始化
    /// </summary>
    void Init();

    /// <summary>
    /// 播放视频
    /// </summary>
    void PlayVideo(Action<bool, object> callback, string sid, object args);

    /// <summary>
    /// 是否正在播放
    /// </summary>
    bool IsPlaying { get; }

    /// <summary>
    /// 终结
    /// </summary>
    void Destroy();
}
