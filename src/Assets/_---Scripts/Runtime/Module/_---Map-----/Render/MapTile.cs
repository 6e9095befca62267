/*
 * Positions and draws one isometric map tile. UpdateTileData caches the SpriteRenderer and
 * MapTileSpriteFx from the same GameObject, stores the tile data and node, and moves the transform
 * through the IsoPosition setter. Refresh then takes this tile's rule type and gets the matching
 * MapTileData from MapModel, which picks the sprite. It then shows or hides the tile and switches
 * the effect by the type of the map part the tile belongs to. UpdateTileData must therefore run
 * before Refresh.
 */
using System;
using UnityEngine;

[Serializable]
public class MapTile : MonoBehaviour
{
    private SpriteRenderer m_Render;
    private Sprite m_MainSprite;
    
    private Vector2Int m_IsoPosition;
    private MapTileSpriteFx m_GrayFx;

    private MapTileVo m_TileVo;
    private ANode m_Node;
    
    public void UpdateTileData(MapTileVo tileVo, ANode node)
    {
        // Each component is looked up once and reused on later calls. Refresh writes to both, so
        // the GameObject needs both components.
        if (m_Render == null)
        {
            m_Render = gameObject.GetComponent<SpriteRenderer>();
        }
        if (m_GrayFx == null)
        {
            m_GrayFx = gameObject.GetComponent<MapTileSpriteFx>();
        }
        // The setter moves the transform at once. It reads only the position, so setting it before
        // m_TileVo is stored is fine.
        IsoPosition = new Vector2Int(tileVo.x, tileVo.y);
        m_TileVo = tileVo;
        m_Node = node;
    }

    private void UpdatePosition()
    {
        var position = IsometricUtils.GetWorldPosition(IsoPosition);
        transform.position = position;
    }

    /// <summary>
    /// 地图坐标
    /// </summary>
    public Vector2Int IsoPosition
    {
        get => m_IsoPosition;
        set
        {
            m_IsoPosition = value;
            UpdatePosition();
        }
    }

    /// <summary>
    /// 地图坐标 X
    /// </summary>
    public int x
    {
        get => m_IsoPosition.x;
        set
        {
            // Writes through the backing field so the stored struct itself changes, then
            // repositions the transform.
            m_IsoPosition.x = value;
            UpdatePosition();
        }
    }

    /// <summary>
    /// 地图坐标 Y
    /// </summary>
    public int y
    {
        get => m_IsoPosition.y;
        set
        {
            m_IsoPosition.y = value;
            UpdatePosition();
        }
    }
    
    /// <summary>
    /// 当前坐标属于的规则
    /// </summary>
    public TileRuleType RuleType => m_TileVo.RuleType;


    /// <summary>
    /// 当前坐标属于的地图类型
    /// </summary>
    public MapPartType PartType => Model<MapModel, MapModelEventType>.Instance.GetMapPart(m_TileVo.ParentPart.x, m_TileVo.ParentPart.y).Type;
    
    public float ExtraCost
    {
        get
        {
            var tileData = Model<MapModel, MapModelEventType>.Instance.GetTileData(RuleType);
            if (tileData != null)
            {
                return tileData.ExtraCost;
            }

            // With no MapTileData for this rule type, the tile adds no extra cost.
            return 0;
        }
    }

    public MapTileVo TileVo => m_TileVo;
    public ANode Node => m_Node;

    /// <summary>
    /// 刷新图片
    /// </summary>
    public void Refresh(IMap map, bool isShowFx = true)
    {
        var tileData = Model<MapModel, MapModelEventType>.Instance.GetTileData(RuleType);
        if (tileData != null)
        {
            var sprite = tileData.GetTile(map, IsoPosition);
            // The renderer is written only when the chosen sprite differs from the current one.
            if (m_MainSprite != sprite)
            {
                m_MainSprite = sprite;
                m_Render.sprite = m_MainSprite;
            }
        }

        if (isShowFx)
        {
            m_GrayFx.PartType = PartType;
        }
        else
        {
            m_GrayFx.enabled = false;
        }

        // The branch below sets the final state. Unknown hides the whole object, Enabled turns the
        // effect off, and any other part type turns it on only when isShowFx is true.
        if (PartType == MapPartType.Unknown)
        {
            // 隐藏
            gameObject.SetActive(false);
        }
        else if (PartType == MapPartType.Enabled)
        {
            gameObject.SetActive(true);
            m_GrayFx.enabled = false;
        }
        else
        {
            gameObject.SetActive(true);
            m_GrayFx.enabled = isShowFx;
        }
    }
}
