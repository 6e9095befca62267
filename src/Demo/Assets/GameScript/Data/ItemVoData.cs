/*
 * Wraps an item record and, whenever Vo is set to a non-null value, looks up its config entry by
 * Id so Lo follows the current item.
 */
using UnityEngine;

using Items;

public class ItemVoData
{
    protected ItemVo m_Vo;
    protected ItemConfigLO m_Lo;

    public ItemVo Vo
    {
        get { return m_Vo; }
        set
        {
            m_Vo = value;
            if(null != m_Vo)
            {
                m_Lo = ItemConfigLO.Get(m_Vo.Id);
            }
            else
            {
                m_Vo = null;
            }
        }
    }

    public ItemConfigLO Lo { get { return m_Lo; } }

    public int Id { get { return Vo.Id; } }

    /// <summary>
    /// Comparison for List.Sort that orders by config Level, lowest first; equal levels compare as
    /// 0.
    /// </summary>
    public static int SortLevel(ItemVoData a, ItemVoData b)
    {
        if (a.Lo.Level > b.Lo.Level)
        {
            return 1;
        }
        else if (a.Lo.Level < b.Lo.Level)
        {
            return -1;
        }
        return 0;
    }
}
