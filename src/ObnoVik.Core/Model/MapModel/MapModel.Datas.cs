using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One rectangular block of tiles, at grid position x,y. New maps build these row by row, with y in
/// the outer loop and x in the inner loop.
/// </summary>
public class MapPartVo
{
    /// <summary>
    /// Position of this part in MapVo.MapParts. It is reassigned on every InitMapTiles call.
    /// </summary>
    public int Index;
    /// <summary>
    /// 水平位置
    /// </summary>
    public int x;
    /// <summary>
    /// 垂直位置
    /// </summary>
    public int y;
    /// <summary>
    /// 地块块范围
    /// </summary>
    public RectInt PartRect;
    /// <summary>
    /// 块类型
    /// </summary>
    public MapPartType Type;
}

/// <summary>
/// 地图上块的数据信息
/// </summary>
public class MapTileVo
{
    /// <summary>
    /// 水平位置
    /// </summary>
    public int x;
    /// <summary>
    /// 垂直位置
    /// </summary>
    public int y;
    /// <summary>
    /// 地块类型
    /// </summary>
    public TileRuleType RuleType;
    /// <summary>
    /// 位于哪个块上
    /// </summary>
    public Vector2Int ParentPart;
}

/// <summary>
/// 地图元素得到数据
/// </summary>
public class MapVo : BaseVo
{
    /// <summary>
    /// 地图实际宽度
    /// </summary>
    public int MapWidth;
    /// <summary>
    /// 地图实际高度
    /// </summary>
    public int MapHeight;
    /// <summary>
    /// 地块块宽度
    /// </summary>
    public int PartWidth;
    /// <summary>
    /// 地块块高度
    /// </summary>
    public int PartHeight;
    /// <summary>
    /// 水平可用块数
    /// </summary>
    public int PartCountX;
    /// <summary>
    /// 垂直可用块数
    /// </summary>
    public int PartCountY;
    /// <summary>
    /// 地图块得到信息
    /// </summary>
    public List<MapPartVo> MapParts;
    /// <summary>
    /// 地图上所有地块的信息
    /// </summary>
    public List<MapTileVo> Tiles;
    /// <summary>
    /// 地图上所有建筑的信息
    /// </summary>
    public Dictionary<long, BuildVo> Builds;
}
