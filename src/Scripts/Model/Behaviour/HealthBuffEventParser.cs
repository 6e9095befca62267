/*
 * Adds a buff Update whenever the actor's Health lies within m_ProEventLo's range. It checks once
 * when attached and again on every Health change.
 */
using System;
using UnityEngine;

public class HealthBuffEventParser : ProBuffEventParser
{
    protected override void AddEventListener()
    {
        // 侦听对应属性更新事件
        m_Actor.AddEventListener(ActorProType.Health, EventHandler);
        // 主动检查一次
        EventHandler(null, null);
    }

    protected override void RemoveEventListener()
    {
        // 开除属性更新侦听
        m_Actor.RemoveEventListener(ActorProType.Health, EventHandler);
    }

    protected override void EventHandler(object target, object args)
    {
        // 在向配置事件范围时派发
        int value = m_Actor.Health;
        // Both bounds are inclusive, and the Update fires on every in-range change, not only on
        // entry.
        if (m_ProEventLo.MinValue <= value && m_ProEventLo.MaxValue >= value)
        {
            DispatchEvent(BuffUpdateType.Update);
        }
    }
}
