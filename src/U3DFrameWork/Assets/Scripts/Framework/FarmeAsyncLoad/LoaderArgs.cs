using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Loader携带参数信息
/// </summary>
public class LoaderArgs : IPoolInstance
{
    /// <summary>
    /// 异步Id
    /// </summary>
    public uint AsyncId;
    /// <summary>
    /// 路径
    /// </summary>
    public string Path;
    /// <summary>
    /// 异步加载成功后方法体
    /// </summary>
    public Action<object, object[]> Handler;
    /// <summary>
    /// 方法体携带参数
    /// </summary>
    public object[] Args;
    /// <summary>
    /// 初始化参数
    /// </summary>
    /// <param name="asyncId">异步Id</param>
    /// <param name="path">路径</param>
    /// <param name="handler">异步加载成功后方法体</param>
    /// <param name="args">方法体携带参数</param>
    public void Init(uint asyncId, string path, Action<object, object[]> handler, object[] args)
    {
        // Stores the array reference as given, so later changes the caller makes to it show
        // through.
        AsyncId = asyncId;
        Path = path;
        Handler = handler;
        Args = args;
    }
    public void Impl()
    {

    }

    public void Recover()
    {
        // Clears everything so a recovered pooled object holds no handler or argument references.
        AsyncId = 0;
        Path = null;
        Handler = null;
        Args = null;
    }
}
