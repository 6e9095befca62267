using UnityEngine;

/// <summary>
/// 弹窗参数
/// </summary>
public class AlertArgs
{
    /// <summary>
    /// 类型
    /// </summary>
    public AlertPanelType Type;

    /// <summary>
    /// 标题
    /// </summary>
    public string Title;

    /// <summary>
    /// 内容
    /// </summary>
    public string ContentText;

    /// <summary>
    /// icon,为null时默认逻辑层获取
    /// </summary>
    public Texture2D Texture;

    /// <summary>
    /// 消耗钻石
    /// </summary>
    public string PriceStr;

    /// <summary>
    /// 原价
    /// </summary>
    public string OriginalPriceStr;

    /// <summary>
    /// 文案对齐方式，默认居中对齐
    /// </summary>
    public TextAnchor TextAnchor = TextAnchor.MiddleCenter;
}
