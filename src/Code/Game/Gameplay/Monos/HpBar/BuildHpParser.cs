/*
 * Health bar for buildings that follows hp by event rather than by polling. Init subscribes to the
 * BuildProxy's HpRate event, so each rate change rescales the bar through UpdateHpInfo. Recover
 * unsubscribes and drops the proxy before the base parks the bar in the cache.
 */
using UnityEngine;

public class BuildHpParser : HpParserRect
{
    private BuildProxy m_Build;

    public override void Init(IUnit unit, HpBarType type, Transform parent, Vector3 offset, Color color)
    {
        base.Init(unit, type, parent, offset, color);
        m_Build = unit as BuildProxy;
        if (m_Build != null)
        {
            m_Build.AddEventListener(BuildUpdateType.HpRate, EventUpdateHandler);
        }
    }

    void EventUpdateHandler(IEventListener<BuildUpdateType> target, object args)
    {
        UpdateHpInfo(m_Build);
    }

    public override void Impl()
    {
    }
    
    public override void Recover()
    {
        if(m_Build != null)
        {
            m_Build.RemoveEventListener(BuildUpdateType.HpRate, EventUpdateHandler);
            m_Build = null;
        }
        base.Recover();
    }
}
