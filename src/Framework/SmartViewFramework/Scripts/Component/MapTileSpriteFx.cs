/*
 * Grays the SpriteRenderers on its own GameObject while enabled, through GrayFx, and also carries
 * the state of the tile's area.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地块置灰：未开放(锁定、探索中)的地块启用时置灰
/// </summary>
public class MapTileSpriteFx : GrayFx
{
    /// <summary>
    /// 地块所属区域的状态
    /// </summary>
    public MapPartType PartType { get; set; }

    protected override IEnumerable<Component> GetTargets()
    {
        return GetComponents<SpriteRenderer>();
    }
}
