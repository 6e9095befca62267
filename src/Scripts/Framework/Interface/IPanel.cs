using System;
using UnityEngine;

/// <summary>
/// 分页
/// </summary>
public interface IPanel : IComparable<IPanel>
{
    /// <summary>
    /// 显示对象
    /// </summary>
    GameObject DisplayObject { get; set; }

    /// <summary>
    /// 是否初始化
    /// </summary>
    bool IsInit { get; set; }

    /// <summary>
    /// 层级
    /// </summary>
    int LayerSort { get; set; }

    /// <summary>
    /// 正在播放动画
    /// </summary>
    bool IsPlayingUIAnimation { get; set; }

    /// <summary>
    /// 设置显示动画
    /// </summary>
    void BindAnimation(IUIAnimation animation);

    /// <summary>
    /// 初始化
    /// </summary>
    void Init(Type uiType);

    /// <summary>
    /// 重置分页显示物体层级
    /// </summary>
    void ResetLayout();

    /// <summary>
    /// 打开
    /// </summary>
    void Open(object[] arg = null);

    /// <summary>
    /// 关闭
    /// </summary>
    /// <param name="isDestroy">是否销毁当前界面实体</param>
    void Close(bool isDestroy);

    /// <summary>
    /// 显示
    /// </summary>
    void Show();

    /// <summary>
    /// 隐藏
    /// </summary>
    void Hide();

    /// <summary>
    /// 获取组件
    /// </summary>
    GameObject GetElm(string name);

    /// <summary>
    /// 播放关闭动画
    /// </summary>
    void PlayClose(bool isDestroy);

    /// <summary>
    /// 停止页面动画
    /// </summary>
    void StopPanelAnimation(bool isDestroy);

    /// <summary>
    /// 预制体名
    /// </summary>
    string GetPrefabName();

    /// <summary>
    /// 关闭并释放实例
    /// </summary>
    void Dispose();
}
