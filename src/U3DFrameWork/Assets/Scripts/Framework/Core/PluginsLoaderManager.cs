/*
 * Startup step with nothing to load: Start invokes the callback at once.
 */
using System;

/// <summary>
/// 插件加载管理
/// 这个版本没有需要在启动前加载的插件，直接回调
/// </summary>
public class PluginsLoaderManager : Singleton<PluginsLoaderManager>
{
    public void Start(Action callback)
    {
        callback();
    }
}
