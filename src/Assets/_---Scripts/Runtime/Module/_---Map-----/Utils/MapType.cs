/*
 * Shared constants for map display and layout: build-state colours, actor and enemy scales, the
 * isometric cell height, grid direction tables, battle stage heights and sorting orders. Every
 * member is a static field or a constant, and the class keeps no per-instance state.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildColorType
{
    public static readonly Color DisableColor = Color.red;
    public static readonly Color WarningColor = Color.yellow;
    public static readonly Color EnableColor = Color.green;
}

public class MapType
{
    /// <summary>
    /// 探险玩家待机缩放
    /// </summary>
    public const float RiskerIdleScale = 0.15f;
    /// <summary>
    /// 探险玩家战斗缩放
    /// </summary>
    public const float RiskerInBattleScale = 0.3f;
    /// <summary>
    /// 探险玩家战斗宝箱缩放
    /// </summary>
    public const float BattleBoxScale = 0.3f;
    /// <summary>
    /// 探险玩家战斗Boss缩放
    /// </summary>
    public const float BattleBossScale = 0.5f;
    /// <summary>
    /// 探险玩家战斗怪物缩放
    /// </summary>
    public const float BattleEnemyScale = 0.3f;
    /// <summary>
    /// 野怪Boss
    /// </summary>
    public const float WildBossScale = 0.25f;
    /// <summary>
    /// 其他怪
    /// </summary>
    public const float WildEnemyScale = 0.15f;
    /// <summary>
    /// 寻找靠近主路的范围
    /// </summary>
    public const int FindNearRoadRange = 10;
    
    /// <summary>
    /// MapCellOffsetY is a const, so using it above its declaration is fine. It equals
    /// IsometricUtils.GridSize.y. FixBuildPositionZ adds (size.y - 1) of it to z, so a building
    /// with size.y 3 at y 1.0 gets z 1.58.
    /// </summary>
    public static readonly Vector3 MapCellOffset = new Vector3(0, MapCellOffsetY, 0);

    public const float MapCellOffsetY = 0.29f;

    /// <summary>
    /// 集结范围网格顶点(一个格子的菱形，按范围缩放)
    /// </summary>
    public static readonly Vector3[] RallyMeshVertives = {
        new Vector3(0, MapCellOffsetY, 0),
        new Vector3(0.5f, 0, 0),
        new Vector3(0, -MapCellOffsetY, 0),
        new Vector3(-0.5f, 0, 0),
    };

    /// <summary>
    /// Axis neighbours, in the order up, right, down, left.
    /// </summary>
    public static readonly Vector2Int[] FourDirection = {
        Vector2Int.up,
        Vector2Int.right,
        Vector2Int.down,
        Vector2Int.left
    };

    /// <summary>
    /// Diagonal neighbours, going clockwise from (1,1).
    /// </summary>
    public static readonly Vector2Int[] FourSideDirection = {
        new Vector2Int(1, 1),
        new Vector2Int(1, -1),
        new Vector2Int(-1, -1),
        new Vector2Int(-1, 1),
    };
    
    /// <summary>
    /// The four axis directions followed by the four diagonals, in the same orders as FourDirection
    /// and FourSideDirection.
    /// </summary>
    public static readonly Vector2Int[] EightDirection = {
        Vector2Int.up,
        Vector2Int.right,
        Vector2Int.down,
        Vector2Int.left,
        
        new Vector2Int(1, 1),
        new Vector2Int(1, -1),
        new Vector2Int(-1, -1),
        new Vector2Int(-1, 1),
    };
    
    /// <summary>
    /// Keys 0 to 8 number a 3x3 neighbourhood row by row from the top left, with y pointing up: key
    /// = (1 - dy) * 3 + (dx + 1). So key 5 is (1,0) and key 4 is the tile itself. The entries are
    /// listed out of key order, which the dictionary ignores.
    /// </summary>
    public static readonly Dictionary<int, Vector2Int> ValidTileRuleDirection = new()
    {
        { 5, Vector2Int.right },
        { 7, Vector2Int.down },
        { 3, Vector2Int.left },
        { 1, Vector2Int.up },
        { 0, new Vector2Int(-1, 1) },
        { 2, Vector2Int.one },
        { 6, new Vector2Int(-1, -1) },
        { 8, new Vector2Int( 1, -1)},
        { 4, Vector2Int.zero },
    };
    
    /// <summary>
    /// Each town direction maps to one grid step. For example, East is (0,-1) here.
    /// </summary>
    public static readonly Dictionary<TownDirType, Vector2Int> ValidTownDirection = new()
    {
        { TownDirType.East, Vector2Int.down },
        { TownDirType.South, Vector2Int.left },
        { TownDirType.West, Vector2Int.up },
        { TownDirType.North, Vector2Int.right },
    };
    
    /// <summary>
    /// Each entry is the negation of the matching ValidTownDirection entry, so East is (0,1) here.
    /// </summary>
    public static readonly Dictionary<TownDirType, Vector2Int> NegativeValidTownDirection = new()
    {
        { TownDirType.East, Vector2Int.up },
        { TownDirType.South, Vector2Int.right },
        { TownDirType.West, Vector2Int.down },
        { TownDirType.North, Vector2Int.left },
    };


    /// <summary>
    /// 战斗的场景初始高度
    /// </summary>
    public const float BattleStageInitY = -10;

    /// <summary>
    /// 战斗的场景每层高度差
    /// </summary>
    public const float BattleStageHeight = -5f;

    /// <summary>
    /// 战斗场景基础层级
    /// </summary>
    public const float BattleStageTileZ = 5;

    /// <summary>
    /// 比例
    /// v0.2无间隙
    /// v0.21 1格间空隙
    /// v0.22 1格空隙
    /// V0.23 3个空隙
    /// </summary>
    public const float RangeScale = 0.4f;

    public const float RectRangeScale = 1.5f;

    public const string RiskerSkinPrefabName = "RiskerSkin";
    public const string BoxSkinPrefabName = "BoxSkin";
    public static readonly Color LockBuildColor = new Color(0.5f, 0.5f, 0.5f);

    /// <summary>
    /// 单位排序
    /// </summary>
    public const int SortingOrder_Actor = 0;

    /// <summary>
    /// 建筑排序
    /// </summary>
    public const int SortingOrder_Build = 0;
    
    /// <summary>
    /// 生物弹出排序
    /// </summary>
    public const int SortingOrder_ActorPop = 1;
    
    /// <summary>
    /// 建筑倒计时排序
    /// </summary>
    public const int SortingOrder_WorkerProgress = 2;
    
    /// <summary>
    /// 禁用建筑排序
    /// </summary>
    public const int SortingOrder_BuildDisabled = 3;
    
    /// <summary>
    /// 奖励弹出排序
    /// </summary>
    public const int SortingOrder_RewardPop = 4;
    
}
