/*
 * Displays a pooled health bar for an actor. Init creates or reuses a prefab instance, places it
 * under the parent at an offset and subscribes to the actor's HpRate event. Each event scales the
 * bar's "Hp" child by Hp/HpMax. For Normal bars, each change shows the bar and restarts a timer
 * that hides it again, while AlwaysShow and AlwaysHide bars are driven through Visible. Recover
 * parks the root under the cache transform, unsubscribes and cancels the timer, so Init must run
 * again before the instance is reused.
 */
using UnityEngine;

public class ActorHpParser : IPoolInstance
{

    private IActor m_Actor;
    private GameObject m_Root;
    private GameObject m_HpBar;
    private HpBarType m_Type;
    /// <summary>
    /// Zero means no hide timer is pending.
    /// </summary>
    private uint m_TimeId;
    private const int DelayTime = 2;
    public void Init(IActor actor, HpBarType type, Transform parent, Vector3 offset)
    {
        m_Actor = actor;
        m_Type = type;

        // The root and its "Hp" child survive Recover, so a pooled instance instantiates the
        // prefab only on its first Init.
        if (m_Root == null)
        {
            var prefab = Singleton<GameResMgr>.Instance.GetPrefab("ActorHpBar", PrefabSubFolderName.Actors);
            m_Root = (GameObject)GameObject.Instantiate(prefab);
        }

        if(m_Root != null)
        {
            if(m_HpBar == null)
            {
                m_HpBar = m_Root.transform.Find("Hp").gameObject;
            }
            
            m_Root.transform.SetParent(parent);
            m_Root.transform.localPosition = offset;
            m_Root.SetActive(false);     
      
            m_Actor.AddEventListener(ActorProType.HpRate, EventUpdateHandler);
        }

        // Normal and AlwaysHide bars both start inactive, and the initial update below only sets
        // the scale, so a Normal bar stays hidden until its first HP event.
        Visible = m_Type == HpBarType.AlwaysShow;
        UpdateHandler(m_Actor,true);
    }

    private void EventUpdateHandler(IEventListener<ActorProType> target, object args)
    {
        UpdateHandler(target as IActor,false);
    }

    private void UpdateHandler(IActor actor,bool isInit)
    {
        // The float cast gives a fraction: Hp 30 of HpMax 120 sets an x-scale of 0.25.
        var scale = (float)actor.ProVo.Hp / actor.ProVo.HpMax;
        if(m_HpBar != null)
        {
            m_HpBar.transform.localScale = new Vector3(scale,1,1);
        }

        // Both conditions must hold, so only live HP changes on Normal bars make the bar visible.
        if(!isInit)
        if(m_Type == HpBarType.Normal)
        {
            UpdateTimeHandler();
            m_Root.SetActive(true);
        }
    }

    public HpBarType Type
    {
        get { return m_Type; }

        set {
            m_Type = value;

            switch (m_Type)
            {
                case HpBarType.AlwaysShow:
                    Visible = true;
                    break;
                case HpBarType.AlwaysHide:
                    Visible = false;
                    break;
               
            }
        }
    }

    private int m_Layer = 10;
    public virtual int Layer
    {
        get { return m_Layer; }
        set
        {
            m_Layer = value;
            if (m_Root != null)
            {
                GameObjectUtils.SetAllChildLayer(m_Root, m_Layer);
            }
        }
    }

    private void ClearTimeHandler()
    {
        if (m_TimeId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeId);
            m_TimeId = 0;
        }
    }

    private void UpdateTimeHandler()
    {
        // Each hit cancels the pending hide, so the bar hides DelayTime after the last change
        // rather than the first.
        if (m_TimeId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeId);
            m_TimeId = 0;
        }

        m_TimeId = Singleton<TimerHeap>.Instance.CallLater(DelayTime, HideHandler);
    }

    private void HideHandler()
    {
        // The type may have changed while the timer was pending.
        if(Type == HpBarType.Normal)
        {
            m_Root.SetActive(false);
        }
    }

    private bool m_Visible = true;
    public bool Visible
    {
        get { return m_Visible; }
        set
        {
            m_Visible = value;
            if (m_Root != null)
            {
                m_Root.SetActive(m_Visible);
            }
        }
    }

    
    private float m_Scale = 1;
    public float Scale
    {
        get { return m_Scale; }

        set
        {
            m_Scale = value;
            if (m_Root != null)
            {
                m_Root.transform.localScale = new Vector3(m_Scale, m_Scale, m_Scale);
            }
        }
    }

    public void Impl()
    {

    }

    public void Recover()
    {
        Scale = 1;
        if (m_Root != null)
        {
            m_Root.SetActive(false);
            m_Root.transform.SetParent(Singleton<GameResMgr>.Instance.CacheTransform);
        }
        if(m_Actor != null)
        {
            m_Actor.RemoveEventListener(ActorProType.HpRate, EventUpdateHandler);
            m_Actor = null;
        }

        // Set directly because the root was already deactivated above.
        m_Visible = false;

        ClearTimeHandler();
    }

}
