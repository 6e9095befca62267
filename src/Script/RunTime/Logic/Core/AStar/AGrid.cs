/*
 * Builds and maintains a grid of ANode objects for A* and random walking, where each node keeps a
 * list of ALink edges to its walkable neighbours. CalculateLinks must run first: it stores the
 * node array and map bounds that GetNode and every later call rely on. Link costs are the step
 * cost plus the target node's ExtraCost, taken when the links are built, so UpdateLinks must be
 * called after a tile's cost changes. GetNextValidNode chooses a random neighbour and records the
 * move in Parent, which lets walkers avoid stepping straight back.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class AGrid
{
    private ANode[] m_Nodes;
    private Vector2Int m_MapSize;
    private RectInt m_MapRect;
    private Vector2Int m_MapOffset;
    private AStarSearchType m_SearchType;
    /// <summary>
    /// Cost of an orthogonal step; a diagonal step costs √2 ≈ 1.414, so a diagonal move into a node
    /// with ExtraCost 2 costs about 3.414.
    /// </summary>
    private static readonly float m_StraightCost = 1.0f;
    private static readonly float m_DiagCost = (float)Math.Sqrt(2);

    /// <summary>
    /// 计算格子节点以及边节点关系
    /// </summary>
    /// <param name="nodes"></param>
    /// <param name="mapSize"></param>
    /// <param name="offset"></param>
    public void CalculateLinks(ANode[] nodes, Vector2Int mapSize, RectInt mapRect, Vector2Int offset)
    {
        m_Nodes = nodes;
        m_MapSize = mapSize;
        m_MapRect = mapRect;
        m_MapOffset = offset;
        // Only the first mapSize.x * mapSize.y entries are linked, so nodes must hold at least
        // that many elements.
        int len = m_MapSize.x * m_MapSize.y;
        for (int i = 0; i < len; i++)
        {
            var node = nodes[i];
            InitNodeLink(node, mapRect);
        }
    }

    public ANode GetNode(int x, int y)
    {
        // Returns null when the computed index falls outside the node array, so callers must
        // handle positions beyond the map.
        int index = IsometricUtils.GetIndexFromMapPosition(x, y, m_MapRect.width, m_MapRect.width, m_MapSize.y);
        if (index >= 0 && index < m_Nodes.Length)
        {
            return m_Nodes[index];
        }
        return null;
    }

    public ANode GetNextValidNode(int x, int y)
    {
        var node = GetNode(x, y);
        return GetNextValidNode(node);
    }

    public ANode GetNextValidNode(ANode node, bool isRoad = false)
    {
        if (node != null)
        {
            int len = node.Links.Count;
            if (len <= 0)
            {
                return null;
            }
            // With a single link, that neighbour is returned even if it is the parent, so a walker
            // at a dead end turns back instead of stopping.
            if (len == 1)
            {
                node.Links[0].Node.Parent = node;
                return node.Links[0].Node;
            }
            // Shuffles node.Links in place, which changes the order that later callers see, and
            // then takes the first neighbour that is not the parent.
            RandomUtils.RandomSort(node.Links);
            for (int i = 0; i < len; i++)
            {
                var link = node.Links[i];
                if (link.Node != node.Parent)
                {
                    // In road mode, neighbours with a positive ExtraCost are skipped; if no
                    // neighbour qualifies, the method returns null.
                    if (!isRoad || (isRoad && link.Node.ExtraCost <= 0))
                    {
                        link.Node.Parent = node;
                        return link.Node;
                    }
                }
            }
        }
        return null;
    }

    private void InitNodeLink(ANode node, RectInt mapRect)
    {
        try
        {
            // Clamps the 3x3 neighbour window to the map, so edge nodes get fewer links; for
            // example, a corner node checks only 4 cells, itself included.
            int minX = Math.Max(mapRect.x, node.x - 1);
            int maxX = Math.Min(mapRect.width - 1, node.x + 1);
            int minY = Math.Max(mapRect.y, node.y - 1);
            int maxY = Math.Min(mapRect.height - 1, node.y + 1);
            if (node.Links == null)
            {
                node.Links = new List<ALink>();
            }
            else
            {
                // Reuses the existing list after recycling its old links, so rebuilding a node
                // does not allocate a new list.
                node.RecyLinks();
            }
            for (int col = minX; col <= maxX; col++)
            {
                for (int row = minY; row <= maxY; row++)
                {
                    ANode other = GetNode(col, row);
                    if (other != node && other.Walkable)
                    {
                        float cost;
                        // SearchType is read here, so it must be set before links are built; in
                        // Plus mode, diagonal neighbours are skipped, leaving at most four links.
                        if (m_SearchType == AStarSearchType.Plus)
                        {
                            if (node.x != other.x && node.y != other.y)
                            {
                                continue;
                            }
                            cost = m_StraightCost + other.ExtraCost;
                        }
                        else
                        {
                            if (node.x == other.x || node.y == other.y)
                            {
                                cost = m_StraightCost + other.ExtraCost;
                            }
                            else
                            {
                                cost = m_DiagCost + other.ExtraCost;
                            }
                        }
                        ALink link = ALink.GetLink();
                        link.InitData(other, cost);
                        node.Links.Add(link);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Failures are logged with the node's coordinates, and that node may be left with only
            // some of its links.
            Singleton<LogMgr>.Instance.LogError(node.x, node.y, e);
        }
    }

    /// <summary>
    /// 更新指定单个格子八方向的成本
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void UpdateLinks(int x, int y)
    {
        // Refreshes each node in the 3x3 window: it copies ExtraCost from the map tile when the
        // tile exists, then rebuilds that node's links.
        int minX = Math.Max(m_MapRect.x, x - 1);
        int maxX = Math.Min(m_MapRect.width - 1, x + 1);
        int minY = Math.Max(m_MapRect.y, y - 1);
        int maxY = Math.Min(m_MapRect.height - 1, y + 1);
        for (int col = minX; col <= maxX; col++)
        {
            for (int row = minY; row <= maxY; row++)
            {
                var node = GetNode(col, row);
                var tile = Model<MapModel, MapModelEventType>.Instance.GetTile(col, row);
                if (tile != null)
                {
                    node.ExtraCost = tile.ExtraCost;
                }
                InitNodeLink(node, m_MapRect);
            }
        }
    }

    public void Clear()
    {
        // Only the node array is dropped; the map size, bounds and search type keep their values
        // until CalculateLinks runs again.
        m_Nodes = null;
    }

    public void SetNodeType(int x, int y, AStarNodeState type)
    {
        var node = GetNode(x, y);
        if (node != null)
        {
            node.Type = type;
        }
    }

    public AStarSearchType SearchType
    {
        get { return m_SearchType; }
        set { m_SearchType = value; }
    }

    public ANode[] NodeStore { get { return m_Nodes; } }
}
