/*
 * Base for parsers that watch one actor and raise Update events for a single buff config. Init
 * stores the config. Assigning Target first detaches any previous actor via Clear, then lets the
 * subclass subscribe to a non-null actor through AddEventListener. Clear undoes the subscription
 * and drops the actor.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

public abstract class BuffEventParser : EventListener<BuffUpdateType>, IBuffEventParser
{
    protected Actor.BuffConfigLO m_Lo;
    protected IActor m_Actor;

    protected abstract void AddEventListener();
    protected abstract void RemoveEventListener();

    public virtual void Init(Actor.BuffConfigLO lo)
    {
        m_Lo = lo;
    }
     
    public virtual IActor Target
    {
        get
        {
            return m_Actor;
        }
        set
        {
            // Reassigning the same actor does nothing, so listeners are never registered twice.
            if (m_Actor != value)
            {
                if (m_Actor != null)
                {
                    Clear();
                }
                m_Actor = value;
                if (m_Actor != null)
                {
                    AddEventListener();
                }
            }
        }
    }
     
    protected virtual void EventHandler(object target, object args)
    {
        DispatchEvent(BuffUpdateType.Update);
    }

    public Actor.BuffConfigLO Lo
    {
        get
        {
            return m_Lo;
        }
    }

    public int BuffId
    {
        get
        {
            return m_Lo.id;
        }
    }

    public string BuffTag 
    { 
        get
        {
            return m_Lo.Tag;
        }
    }

    public virtual void Clear()
    {
        RemoveEventListener();
        m_Actor = null;
    }
}
