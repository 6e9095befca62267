using System;
using Player;

/// <summary>
/// 广告中介
/// </summary>
public interface IAdProxy : IComparable<IAdProxy>
{
    /// <summary>
    /// 初始化
    /// </summary>
    void Init(AdProxyConfigLO lo);

    /// <summary>
    /// 是否有缓存好的广告
    /// </summary>
    bool HasCache();

    /// <summary>
    /// 预加载广告
    /// </summary>
    void PreLoadAd();

    /// <summary>
    /// 尝试播放广告
    /// </summary>
    void TryToPlayVideo(AdStageType type);

    /// <summary>
    /// 是否正在播放
    /// </summary>
    bool IsPlaying { get; }

    /// <summary>
    /// 播放的广告场景
    /// </summary>
    AdStageType AdStageType { get; }

    /// <summary>
    /// 优先级
    /// </summary>
    int Priority { get; }

    /// <summary>
    /// 销毁
    /// </summary>
    void Destroy();
}
