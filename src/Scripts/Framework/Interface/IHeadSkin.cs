using UnityEngine;

/// <summary>
/// Repeats the display members of ISkin but adds SortOrder and lacks InputEnabled and
/// InitInputCollider, so it does not extend ISkin.
/// </summary>
public interface IHeadSkin : IPoolInstance
{
    /// <summary>
    /// 更新皮肤
    /// </summary>
    void UpdateSkin();

    /// <summary>
    /// 方向
    /// </summary>
    DirectionType Direction { set; get; }

    /// <summary>
    /// 缩放
    /// </summary>
    float Scale { set; get; }

    /// <summary>
    /// 可见
    /// </summary>
    bool Visible { get; set; }

    /// <summary>
    /// 层级
    /// </summary>
    int Layer { set; get; }

    /// <summary>
    /// 层级顺序
    /// </summary>
    int SortOrder { set; get; }

    /// <summary>
    /// 处于遮罩之下
    /// </summary>
    bool IsUnderMask { get; set; }

    /// <summary>
    /// 原显示对象
    /// </summary>
    GameObject DisplayObject { get; }
}
