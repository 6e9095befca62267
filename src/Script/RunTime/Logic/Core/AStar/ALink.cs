/*
 * Pools A* link records in one static list shared by all grids. GetLink reuses the oldest returned
 * link or creates a new one. RecyLink clears the link's node and cost before putting it back, so a
 * link must not be read after it is recycled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A*中节点链接关系
/// </summary>
public class ALink : IPoolInstance
{
    public ANode Node;
    public float Cost;
    private static List<ALink> CachePool = new List<ALink>();


    public static ALink GetLink()
    {
        if (CachePool.Count > 0)
        {
            var link = CachePool[0];
            CachePool.RemoveAt(0);
            link.Impl();
            return link;
        }
        else
        {
            var link = new ALink();
            link.Impl();
            return link;
        }
    }

    public static void RecyLink(ALink link)
    {
        if (link != null)
        {
            link.Recover();
            CachePool.Add(link);
        }
    }

    public void InitData(ANode node, float cost)
    {
        this.Node = node;
        this.Cost = cost;
    }

    public void Impl() { }

    public void Recover()
    {
        Cost = 0;
        Node = null;
    }
}
