/*
 * Serializable skin data for a resident: body colour, a melee flag, and the Skins and OverlySkins
 * maps from SkinType to an int.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ResidentSkinVo : SkinVo
{
    /// <summary>
    /// 住户身体颜色
    /// </summary>
    public Color SkinColor;
    public bool IsMelee;
    public Dictionary<SkinType, int> Skins = new Dictionary<SkinType, int>();
    public Dictionary<SkinType, int> OverlySkins = new Dictionary<SkinType, int>();
}
