/*
 * Describes a map element by its grid position, its GameObject and its tip info.
 */
using UnityEngine;

/// <summary>
/// 地图元素
/// </summary>
public interface IMapElm
{
    Vector2Int Position { get; set; }
    GameObject GameObject { get; }
    ElmTipInfo TipInfo { get; }
}
