using System;

/// <summary>
/// Extends ISkin, so an actor skin is also pooled through Impl and Recover. StopCarryActor defaults
/// isResetTarget to true.
/// </summary>
public interface IActorSkin : ISkin
{
    /// <summary>
    /// 携带角色
    /// </summary>
    void CarryActor(long id);

    /// <summary>
    /// 停止携带角色
    /// </summary>
    void StopCarryActor(bool isResetTarget = true);

    /// <summary>
    /// 是否正在携带角色
    /// </summary>
    bool IsCarryingActor();

    /// <summary>
    /// 播放指定动作
    /// </summary>
    void PlayAction(ActionType action);

    /// <summary>
    /// 播放指定动作
    /// </summary>
    void PlayAction(ActionType action, Action<object[]> triggerHandler, params object[] args);

    /// <summary>
    /// 当前动作
    /// </summary>
    ActionType Action { get; }

    /// <summary>
    /// 动作状态
    /// </summary>
    ActionStateType ActionState { get; set; }

    /// <summary>
    /// 清除动作回调
    /// </summary>
    void ClearActionHandler();
}
