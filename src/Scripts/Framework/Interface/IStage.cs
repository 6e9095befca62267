using System;

/// <summary>
/// Enter takes a scene name and a callback. IsLoaded is read-only state.
/// </summary>
public interface IStage
{
    /// <summary>
    /// 是否已载入
    /// </summary>
    bool IsLoaded { get; }

    /// <summary>
    /// 加入场景
    /// </summary>
    /// <param name="name">场景名称</param>
    /// <param name="callback">
    /// 回调
    /// </param>
    void Enter(string name, Action callback);

    /// <summary>
    /// 退出场景
    /// </summary>
    void Exit();
}
