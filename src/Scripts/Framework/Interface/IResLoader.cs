using System;

/// <summary>
/// Load returns the resource directly. LoadAsync returns nothing, so its result is read from
/// Resource once IsDone is true.
/// </summary>
public interface IResLoader
{
    /// <summary>
    /// 加载
    /// </summary>
    object Load(string path, Type type);

    /// <summary>
    /// 加载
    /// </summary>
    void LoadAsync(string path, Type type);

    /// <summary>
    /// 加载进度
    /// </summary>
    float Progress { get; }

    /// <summary>
    /// 是否完成
    /// </summary>
    bool IsDone { get; }

    /// <summary>
    /// 资源
    /// </summary>
    object Resource { get; }

    /// <summary>
    /// 路径
    /// </summary>
    string Path { get; }
}
