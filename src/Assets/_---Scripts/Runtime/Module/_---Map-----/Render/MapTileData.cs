/*
 * Asset describing one kind of tile: its rule type, extra cost, parent part coordinate, default
 * sprite and an ordered list of neighbour rules. GetTile chooses the sprite for a map position by
 * testing the rules in list order against the neighbouring tiles read from the IMap. The first
 * rule whose every check passes supplies the sprite. The default sprite is used when no rule
 * matches or when the list is null or empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地块数据
/// </summary>
[Serializable]
[CreateAssetMenu(fileName = "New Tile Data", menuName = "IsoMap/MapTileData")]
public class MapTileData : ScriptableObject
{
    [SerializeField] private Sprite m_DefaultSprite;
    /// <summary>
    /// Order matters: an earlier matching rule wins over any later one.
    /// </summary>
    [SerializeField] private List<TileRule> m_Rules;

    /// <summary>
    /// 规则类型
    /// </summary>
    [SerializeField] private TileRuleType m_RuleType;
    /// <summary>
    /// 额外消耗
    /// </summary>
    [SerializeField] private float m_ExtraCost;

    /// <summary>
    /// 父路径
    /// </summary>
    [SerializeField] private Vector2Int m_ParentPath;

    public TileRuleType RuleType
    {
        get => m_RuleType;
        set => m_RuleType = value;
    }

    public float ExtraCost
    {
        get => m_ExtraCost;
        set => m_ExtraCost = value;
    }

    public Vector2Int ParentPart
    {
        get => m_ParentPath;
        set => m_ParentPath = value;
    }
    
    /// <summary>
    /// 更新规则
    /// </summary>
    /// <param name="rules"></param>
    public void UpdateRules(List<TileRule> rules)
    {
        // Keeps the caller's list itself rather than a copy, so later edits to that list change
        // the rules.
        m_Rules = rules;
    }

    /// <summary>
    /// 添加规则
    /// </summary>
    /// <param name="sprite"></param>
    public void AddRule(TileRule sprite)
    {
        // Needs m_Rules to be non-null.
        m_Rules.Add(sprite);
    }

    /// <summary>
    /// 移除规则
    /// </summary>
    /// <param name="sprite"></param>
    public void RemoveRule(TileRule sprite)
    {
        m_Rules.Remove(sprite);
    }

    /// <summary>
    /// 规则
    /// </summary>
    public List<TileRule> Rules
    {
        get => m_Rules;
        set => m_Rules = value;
    }

    /// <summary>
    /// 默认贴图
    /// </summary>
    public Sprite DefaultSprite
    {
        get { return m_DefaultSprite; }
        set { m_DefaultSprite = value; }
    }

    public Sprite GetTile(IMap map, Vector2Int isoPosition)
    {
        if (m_Rules != null && m_Rules.Count > 0)
        {
            return GetTileRules(map, isoPosition);
        }

        return DefaultSprite;
    }
    
    private Sprite GetTileRules(IMap map, Vector2Int isoPosition)
    {
        if (m_Rules != null && m_Rules.Count > 0)
        {
            var ruleNum = m_Rules.Count;
            for (var i = 0; i < ruleNum; i++)
            {
                var match = true;
                var rule = m_Rules[i];
                // A rule with null or empty Directions matches at once, so it catches every
                // position and later rules are never reached.
                if (rule.Directions != null && rule.Directions.Count > 0)
                {
                    var dirNum = rule.Directions.Count;
                    for (var j = 0; j < dirNum; j++)
                    {
                        var direction = rule.Directions[j];
                        // CareTypes is read with the same index as Directions, so it needs at
                        // least as many entries.
                        var careType = rule.CareTypes[j];
                        // Offsets are relative to the tile being drawn: position (3,4) with
                        // direction (1,-1) checks the tile at (4,3).
                        var tileIsoPosition = isoPosition + direction;
                        var tile =  map.GetTile(tileIsoPosition.x, tileIsoPosition.y);
                        if (careType == TileRuleCareType.CareSame)
                        {
                            // CareSame fails when the neighbour is missing or has a different rule
                            // type.
                            if (tile == null || tile.RuleType != RuleType)
                            {
                                match = false;
                                break;
                            }
                        }

                        if (careType == TileRuleCareType.CareNotSame)
                        {
                            // CareNotSame passes on a missing neighbour, so positions off the map
                            // count as different.
                            if (tile != null && tile.RuleType == RuleType)
                            {
                                match = false;
                                break;
                            }
                        }

                        if (careType == TileRuleCareType.HasBuild)
                        {
                            // HasBuild needs an existing neighbour whose node is HasBeenBuilt or
                            // HasSundries.
                            if (tile == null || (tile.Node.Type != AStarNodeState.HasBeenBuilt && tile.Node.Type != AStarNodeState.HasSundries))
                            {
                                match = false;
                                break;
                            } 
                        }
                    }
                }

                if (match)
                {
                    return rule.Sprite;
                }
            }
        }

        return DefaultSprite;
    }
}


/// <summary>
/// Directions and CareTypes are parallel lists, with one neighbour check per index. Sprite is
/// returned when every check passes.
/// </summary>
[Serializable]
public class TileRule
{
    public List<Vector2Int> Directions;
    public List<TileRuleCareType> CareTypes;

    public Sprite Sprite;
}
