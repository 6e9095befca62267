using System;

/// <summary>
/// Completion is reported through the callback, not a return value, so Load can finish later.
/// </summary>
public interface IPluginLoader
{
    /// <summary>
    /// 加载
    /// </summary>
    /// <param name="callback">回调</param>
    void Load(Action callback);

    /// <summary>
    /// 停止加载
    /// </summary>
    void Stop();
}
