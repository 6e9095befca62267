using System;

/// <summary>
/// Both DoOpen and DoClose default their callback to null. Stop does not reset unless isReset is
/// true.
/// </summary>
public interface IUIAnimation
{
    /// <summary>
    /// 正在播放打开动画
    /// </summary>
    bool IsPlayOpenAnimation { get; }

    /// <summary>
    /// 正在播放关闭动画
    /// </summary>
    bool IsPlayCloseAnimation { get; }

    /// <summary>
    /// 是否结束
    /// </summary>
    bool IsEnd { get; }

    /// <summary>
    /// 可用
    /// </summary>
    bool Enabled { get; set; }

    /// <summary>
    /// 开启
    /// </summary>
    void DoOpen(Action callback=null);

    /// <summary>
    /// 关闭
    /// </summary>
    void DoClose(Action callback= null);

    /// <summary>
    /// 停止
    /// </summary>
    /// <param name="isReset">执行复位</param>
    void Stop(bool isReset = false);
}
