/*
 * Keeps an in-memory index of items held in buildings; nothing is loaded or saved, since both
 * cache hooks are empty. Each item is tracked three ways: in a flat list, in a list per item type,
 * and, per item id, through the buildings holding it. AddItemCache and RemoveItemCache update all
 * three together, and every add step skips duplicates. Queries filter by type, level and price,
 * pick the highest-level item in one building, or choose a building holding enough of an item,
 * either at random or by distance from a position.
 */
using System.Collections.Generic;
using System.Linq;
using Items;
using UnityEngine;

public class ItemModel : Model<ItemModel, BaseModelEvent>
{
    /// <summary>
    /// 缓存所有物品
    /// </summary>
    private List<ItemVoData> m_ItemStore = new List<ItemVoData>();
    /// <summary>
    /// 缓存按id分类
    /// </summary>
    private Dictionary<int, List<BuildProxy>> m_IdAssignBuildStore = new Dictionary<int, List<BuildProxy>>();
    /// <summary>
    /// 缓存按类型分类
    /// </summary>
    private Dictionary<ItemType, List<ItemVoData>> m_TypeStore = new Dictionary<ItemType, List<ItemVoData>>();

    private List<ItemVoData> m_TempItemList = new List<ItemVoData>();
    
    /// <summary>
    /// Reusable buffer for the building queries; it is cleared at the start of each call, so its
    /// contents are only valid until the next query.
    /// </summary>
    private List<BuildProxy> m_TempBuildList = new List<BuildProxy>();

    public override string ModelName => "ItemModel";

    public override void InitModelCacheData()
    {
    }

    /// <summary>
    /// Returns null, not an empty list, when the type is unknown, its list is empty or nothing
    /// matches. Level bounds are inclusive and the price must not exceed gold: minLevel 2, maxLevel
    /// 4 and gold 100 keep a level 3 item costing 100.
    /// </summary>
    public List<ItemVoData> GetItemListFromType(ItemType type, int minLevel, int maxLevel, int gold)
    {
        if (m_TypeStore.ContainsKey(type))
        {
            List<ItemVoData> dataStore = m_TypeStore[type];
            if (dataStore.Count > 0)
            {
                List<ItemVoData> temps = null;
                for (int i = 0, count = dataStore.Count; i < count; i++)
                {
                    ItemVoData data = dataStore[i];
                    if (data.Lo.Level >= minLevel &&
                        data.Lo.Level <= maxLevel &&
                        data.Lo.Price <= gold)
                    {   
                        if (null == temps)
                        {
                            temps = new List<ItemVoData>();
                        }
                        temps.Add(data);
                    }
                }
                return temps;
            }
        }
        return null;
    }

    /// <summary>
    /// Applies the same level and price filter to one building's store, then returns the
    /// highest-level match. OrderByDescending is stable, so among equal levels the one met first in
    /// the store wins. Returns null when nothing matches.
    /// </summary>
    public ItemVoData GetBetterItemFromBuild(ItemType type, BuildProxy build, int minLevel, int maxLevel, int gold)
    {
        if (build.Store.Count > 0)
        {
            List<ItemVoData> temps = null;
            foreach (ItemVoData data in build.Store.Values)
            {
                if (data.Lo.Level >= minLevel &&
                    data.Lo.Level <= maxLevel &&
                    data.Lo.Price <= gold)
                {
                    if (null == temps)
                    {
                        temps = new List<ItemVoData>();
                    }
                    temps.Add(data);
                }
            }
            
            if (null != temps)
            {
                if(temps.Count > 1)
                {
                    temps = temps.OrderByDescending(e => e.Lo.Level)
                        .ToList();
                }
                return temps[0];
            }
        }

        return null;
    }

    /// <summary>
    /// Chooses at random among the buildings listed for this item id whose HasItem accepts the
    /// amount; returns null if none do.
    /// </summary>
    public BuildProxy GetItemFromBuild(int id, int amount)
    {
        if (m_IdAssignBuildStore.ContainsKey(id))
        {
            List<BuildProxy> proxies = m_IdAssignBuildStore[id];
            if (proxies.Count > 0)
            {
                m_TempBuildList.Clear();
                
                for (int i = 0, count = proxies.Count; i < count; i++)
                {
                    BuildProxy proxy = proxies[i];
                    if (proxy.HasItem(id, amount))
                    {
                        m_TempBuildList.Add(proxy);
                    }
                }

                if (m_TempBuildList.Count > 0)
                {
                    int index = RandomUtils.GetRandom(0, m_TempBuildList.Count-1);
                    return m_TempBuildList[index];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same filter as the random overload, but each match gets its distance to isoPosition
    /// written into PathDistance. The list is then sorted with BuildProxy's own comparison and the
    /// first entry is returned. The written value stays on the proxy after the call.
    /// </summary>
    public BuildProxy GetItemFromBuild(int id, int amount, Vector2Int isoPosition)
    {
        if (m_IdAssignBuildStore.ContainsKey(id))
        {
            List<BuildProxy> proxies = m_IdAssignBuildStore[id];
            if (proxies.Count > 0)
            {
                m_TempBuildList.Clear();
                
                for (int i = 0, count = proxies.Count; i < count; i++)
                {
                    BuildProxy proxy = proxies[i];
                    if (proxy.HasItem(id, amount))
                    {
                        float pathDis = VectorUtils.Distance(isoPosition, proxy.IsoPosition);
                        proxy.PathDistance = pathDis;
                        m_TempBuildList.Add(proxy);
                    }
                }

                if (m_TempBuildList.Count > 0)
                {
                    m_TempBuildList.Sort();
                    return m_TempBuildList[0];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Calls the three add steps together so the flat list, the type lists and the id-to-building
    /// lists stay in step; RemoveItemCache undoes the same three.
    /// </summary>
    public void AddItemCache(ItemVoData item, BuildProxy proxy)
    {
        AddToItemStore(item);
        AddToTypeStore(item);
        AddToIdAssignBuildStore(item, proxy);
    }

    public void RemoveItemCache(ItemVoData item, BuildProxy proxy)
    {
        RemoveFromItemStore(item);
        RemoveFromTypeStore(item);
        RemoveFromIdAssignBuildStore(item, proxy);
    }

    private void AddToItemStore(ItemVoData item)
    {
        if (!m_ItemStore.Contains(item))
        {
            m_ItemStore.Add(item);
        }
    }
    
    private void RemoveFromItemStore(ItemVoData item)
    {
        if (m_ItemStore.Contains(item))
        {
            m_ItemStore.Remove(item);
        }
    }

    private void AddToTypeStore(ItemVoData item)
    {
        // The type list is created on first use and left in place, possibly empty, after removals;
        // the query above checks for that.
        if (!m_TypeStore.ContainsKey(item.Lo.Type))
        {
            m_TypeStore.Add(item.Lo.Type, new List<ItemVoData>());
        }
        List<ItemVoData> dataStore = m_TypeStore[item.Lo.Type];
        if (!dataStore.Contains(item))
        {
            dataStore.Add(item);
        }
    }
    
    private void RemoveFromTypeStore(ItemVoData item)
    {
        if (m_TypeStore.ContainsKey(item.Lo.Type))
        {
            List<ItemVoData> dataStore = m_TypeStore[item.Lo.Type];
            if (dataStore.Contains(item))
            {
                dataStore.Remove(item);
            }
        }
    }

    private void AddToIdAssignBuildStore(ItemVoData item, BuildProxy proxy)
    {
        // The id index stores the building, not the item, so it answers which buildings hold a
        // given item id.
        if (!m_IdAssignBuildStore.ContainsKey(item.Id))
        {
            m_IdAssignBuildStore.Add(item.Id, new List<BuildProxy>());
        }
        List<BuildProxy> proxies = m_IdAssignBuildStore[item.Id];
        if (!proxies.Contains(proxy))
        {
            proxies.Add(proxy);
        }
    }
    
    private void RemoveFromIdAssignBuildStore(ItemVoData item, BuildProxy proxy)
    {
        if (m_IdAssignBuildStore.ContainsKey(item.Id))
        {
            List<BuildProxy> proxies = m_IdAssignBuildStore[item.Id];
            if (proxies.Contains(proxy))
            {
                proxies.Remove(proxy);
            }
        }
    }

    public ItemVoData GetNewItemVoDate(int id, int amount)
    {
        ItemConfigLO lo = ItemConfigLO.Get(id);
        ItemVo vo = new ItemVo();
        vo.Id = id;
        // Every new item starts with Amount 1; the seven equipment types get Durability 1 and all
        // other types get 0.
        vo.Amount = 1; //默认拿出来是1，装备和材料掉落的时候要写掉的数量
        switch (lo.Type)
        {
            case ItemType.Weapon:
            case ItemType.Coat:
            case ItemType.Hat:
            case ItemType.Shoe:
            case ItemType.Glove:
            case ItemType.Belt:
            case ItemType.Cloak:
                vo.Durability = 1;
                break;
            default:
                vo.Durability = 0;
                break;
        }
        return new ItemVoData
        {
            Vo = vo
        };
    }

    /// <summary>
    /// Comparison that puts higher levels first: a level 5 item against a level 3 one returns -1,
    /// and equal levels give 0.
    /// </summary>
    public int SortLevel(ItemVoData a, ItemVoData b)
    {
        if (a.Lo.Level > b.Lo.Level)
        {
            return -1;
        }

        if (a.Lo.Level < b.Lo.Level)
        {
            return 1;
        }

        return 0;
    }

    public override void SaveCacheData()
    {
    }

    /// <summary>
    /// Empties every index and buffer before the base clear.
    /// </summary>
    public override void ClearCacheData()
    {
        m_ItemStore.Clear();
        m_IdAssignBuildStore.Clear();
        m_TypeStore.Clear();
        
        m_TempItemList.Clear();
        m_TempBuildList.Clear();
        base.ClearCacheData();
    }
}
