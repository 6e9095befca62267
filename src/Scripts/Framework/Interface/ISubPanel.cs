using UnityEngine;

/// <summary>
/// Open takes a params array, while IPanel.Open takes an optional array that defaults to null.
/// </summary>
public interface ISubPanel
{
    /// <summary>
    /// 显示物体
    /// </summary>
    GameObject DisplayObject { get; }

    /// <summary>
    /// 点击响应物体
    /// </summary>
    GameObject ClickRespondObject { get; }

    /// <summary>
    /// 设置显示物体
    /// </summary>
    void SetDisplayObject(GameObject displayObj);

    /// <summary>
    /// 刷新
    /// </summary>
    void Refresh();

    /// <summary>
    /// 打开
    /// </summary>
    void Open(params object[] arg);

    /// <summary>
    /// 显示
    /// </summary>
    void Show();

    /// <summary>
    /// 隐藏
    /// </summary>
    void Hide();

    /// <summary>
    /// 滚动索引
    /// </summary>
    int ScrollIndex { get; set; }

    /// <summary>
    /// 销毁释放
    /// </summary>
    void Dispose();
}
