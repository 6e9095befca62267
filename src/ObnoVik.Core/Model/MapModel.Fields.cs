/*
 * Holds MapModel's state: the map data and its settings, live tile objects, cached tile data per
 * rule type, scene transforms found by Init, the tilemap and the pathfinding graph.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public partial class MapModel
{
    private MapVo m_MapVo;
    private DefaultMapSetting m_MapSetting;
    private List<MapTile> m_MapTils;
    private Dictionary<TileRuleType, MapTileData> m_TileDataStore;

    private Transform m_GroundTransform;
    private Transform m_ActorTransform;
    private Transform m_BuildTransform;
    private Transform m_EffectTransform;
    private Transform m_AStarTransform;
    private Transform m_MathTransform;
    private Transform m_BattleStageTransform;
    private Tilemap m_Tilemap;

    private AStar m_AStar;
}
