/*
 * Displays a pooled feeling icon above an actor, with a separate cooldown for each feeling type.
 * Init creates the icon once from the prefab and attaches it to the parent it is given. Show pops
 * the icon only while Visible is true, no earlier pop is still timed and that feeling's cooldown
 * has passed; it then sets the sprite, replays the animation and hides the icon after the
 * duration. Recover clears the timer, cooldown log and state so the instance can be pooled and
 * initialised again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorThinkingPop : IPoolInstance
{
#region 公共变量

    //父节点
    private GameObject m_RootGo;

    private SpriteRenderer m_Render;
    private Animator m_Animator;

    private Transform m_Parent;

    private Vector3 m_Offset;

    private bool m_Visible = false;
#endregion

#region 私有变量
    private const string ResName = "ActorThinkingPop";

    /// <summary>
    /// For each feeling type, the timestamp until which it may not show again.
    /// </summary>
    private Dictionary<ActorFeelingType, float> m_ThinkLogs = new Dictionary<ActorFeelingType, float>();

    /// <summary>
    /// Id of the hide timer; a non-zero value makes Show return early.
    /// </summary>
    private uint m_TimeId;

#endregion
    public void Init( Transform parent)
    {
        m_Parent = parent;

        if(m_RootGo == null)
        {
            var source = Singleton<GameResMgr>.Instance.GetPrefab(ResName, PrefabSubFolderName.Actors);
            m_RootGo = (GameObject)GameObject.Instantiate(source);
            m_Animator = m_RootGo.GetComponent<Animator>();

            // The prefab must contain IconRoot/PopIcon with a SpriteRenderer; a missing child
            // throws a NullReferenceException here.
            m_Render = m_RootGo.transform.Find("IconRoot").Find("PopIcon").GetComponent<SpriteRenderer>();

            m_RootGo.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
        }

        // The self-assignment of Visible below applies the current flag again: when it is false,
        // the timer is cancelled and the icon hidden.
        m_RootGo.transform.SetParent(m_Parent);

        //默认隐藏
        Visible = Visible;
    }

    public void Show(ActorFeelingType type, float duration = 2f, float cd = 15)
    {
        if (!Visible)
            return;
        if (m_TimeId > 0)
            return;
        if (!m_ThinkLogs.ContainsKey(type))
            m_ThinkLogs.Add(type, 0);
        // Example: cd 15 shown at time 100 stores 115, so a Show of that type at 110 returns
        // early, while one at 116 shows.
        if (m_ThinkLogs[type] > Singleton<TimerHeap>.Instance.Timestamp)
            return;
        m_ThinkLogs[type] = Singleton<TimerHeap>.Instance.Timestamp + cd;

        m_RootGo.SetActive(true);

        m_Render.sprite = Model<RiskerModel, RiskerModelEvent>.Instance.GetFeelingPopSprite(type.ToString());

        //重置
        m_Animator.Play("Reset");
        // Updating by zero time applies Reset at once, so ShowPop starts from the reset pose.
        m_Animator.Update(0);

        m_Animator.Play("ShowPop");

        ClearDelayTime();
        // A duration of 0 or less leaves the icon up with no timer, and m_TimeId stays 0, so later
        // Shows are not blocked.
        if (duration > 0)
            m_TimeId = Singleton<TimerHeap>.Instance.CallLater(duration, DelayTimeHandler);
    }

    public void Hide()
    {
        m_RootGo.SetActive(false);
    }

    public Dictionary<ActorFeelingType, float> ThinkLogs
    {
        get { return m_ThinkLogs; }
    }

#region 属性
    public Vector3 Offset
    {
        get
        {
            return m_Offset;
        }
        set
        {
            m_Offset = value;
            if (m_RootGo != null)
                m_RootGo.transform.localPosition = m_Offset;
        }
    }

    public bool Visible
    {
        get
        {
            return m_Visible;
        }
        set
        {
            // Setting true only stores the flag; the icon appears on the next Show.
            m_Visible = value;

            if (!m_Visible)
            {
                ClearDelayTime();
                m_RootGo.SetActive(m_Visible);
            }
        }
    }
#endregion

    private void ClearDelayTime()
    {
        if(m_TimeId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeId);
            m_TimeId = 0;
        }
    }

    private void DelayTimeHandler()
    {
        m_RootGo.SetActive(false);
        m_TimeId = 0;
    }

    /// <summary>
    /// 反射调用
    /// </summary>
    public void Impl()
    {

    }

    public void Recover()
    {
        ClearDelayTime();

        m_ThinkLogs.Clear();
        m_Offset = Vector3.zero;
        // The field is reset directly, bypassing the setter, so the icon object is not hidden
        // here; m_RootGo is kept for reuse.
        m_Visible = false;
        m_Parent = null;
    }
}
