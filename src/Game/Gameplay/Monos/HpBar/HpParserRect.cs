/*
 * Pooled health bar drawn from the ActorHpBar prefab, whose Hp child is scaled on x to the hp
 * rate. HpBarType picks the visibility rule. AlwaysShow follows Visible and AlwaysHide stays off.
 * Normal pops up for DelayTime seconds after each hp update and is then hidden by a countdown in
 * OnLateUpdate. UnFlush shows only while hp is below max and Visible is set. Most members use the
 * root and unit that Init sets, so Init must run first. Recover parks the root in the cache for
 * the next Init.
 */
using UnityEngine;

public class HpParserRect : IPoolInstance, ILateUpdate, IMonoHandler
{
    private IUnit m_Unit;
    private GameObject m_Root;
    private SpriteRenderer m_HpBar;
    private HpBarType m_Type;
    private float m_Timeout;
    private Color m_Color;
    /// <summary>
    /// Seconds a Normal bar stays up after an hp change.
    /// </summary>
    const int DelayTime = 2;

    private int m_Layer = 10;
    public virtual void Init(IUnit unit, HpBarType type, Transform parent, Vector3 offset, Color color)
    {
        m_Unit = unit;
        m_Type = type;
        m_Color = color;
        m_Visible = true;
        // The root is created once and kept across pool cycles, because Recover only reparents it.
        if (m_Root == null)
        {
            var prefab = Singleton<GameResMgr>.Instance.GetPrefab("ActorHpBar", PrefabSubFolderName.Actors);
            m_Root = (GameObject)Object.Instantiate(prefab);
        }
        if (m_Root != null)
        {
            if (m_HpBar == null)
            {
                m_HpBar = m_Root.transform.Find("Hp").GetComponent<SpriteRenderer>();
            }
            m_Root.transform.SetParent(parent);
            m_Root.transform.localPosition = offset;
            m_Root.transform.localEulerAngles = Vector3.zero;
            m_Root.SetActive(false);
        }
        m_HpBar.color = color;
        // Passing isInit true keeps a Normal bar from popping up just because it was set up.
        UpdateHpInfo(m_Unit, true);
    }

    /// <summary>
    /// This is registered with UpdateManager only while a Normal bar is counting down. At zero or
    /// below, UpdateTimeHandler removes it and hides the bar.
    /// </summary>
    public void OnLateUpdate(float deltaTime)
    {
        m_Timeout -= deltaTime;
        if (m_Timeout > 0)
        {
            return;
        }
        UpdateTimeHandler();
    }

    protected void UpdateHpInfo(IUnit unit, bool isInit = false)
    {
        // Hp of 30 out of 120 gives 0.25, so the bar shrinks to a quarter of its width.
        var rate = unit.ProVo.Hp * 1.0f / unit.ProVo.HpMax;
        if (m_HpBar != null)
        {
            m_HpBar.transform.localScale = new Vector3(rate, 1, 1);
        }
        UpdateVisible();
        HpBarType type = m_Type;
        // Restarts the 2-second window. The handler is registered and Visible is set, then the
        // root is activated, because UpdateVisible never activates a Normal bar.
        if (type == HpBarType.Normal)
        {
            if (!isInit)
            {
                m_Timeout = DelayTime;
                UpdateTimeHandler();
                m_Root.SetActive(true);
            }
        }
    }

    public HpBarType Type
    {
        get { return m_Type; }
        set
        {
            m_Type = value;
            switch (m_Type)
            {
                case HpBarType.AlwaysShow:
                    this.Visible = true;
                    break;
                case HpBarType.AlwaysHide:
                    this.Visible = false;
                    break;
                case HpBarType.Normal:
                    UpdateTimeHandler();
                    break;
                case HpBarType.UnFlush:
                    UpdateHpInfo(m_Unit);
                    break;
            }
        }
    }

    /// <summary>
    /// Setting this reapplies the layer to the root and all its children, if the root exists.
    /// </summary>
    public virtual int Layer
    {
        get { return m_Layer; }
        set
        {
            m_Layer = value;
            if (m_Root != null)
                GameObjectUtils.SetAllChildLayer(m_Root, m_Layer);
        }
    }

    private void UpdateTimeHandler()
    {
        if (Type == HpBarType.Normal)
        {
            if (m_Timeout > 0)
            {
                Singleton<UpdateManager>.Instance.AddHandler(this);
                this.Visible = true;
            }
            else
            {
                Singleton<UpdateManager>.Instance.RemoveHandler(this);
                this.Visible = false;
            }
        }
    }

    bool m_Visible = true;
    public bool Visible
    {
        get { return m_Visible; }
        set
        {
            m_Visible = value;
            UpdateVisible();
        }
    }

    private void UpdateVisible()
    {
        switch (this.Type)
        {
            case HpBarType.AlwaysShow:
                m_Root.SetActive(m_Visible);
                break;
            case HpBarType.AlwaysHide:
                m_Root.SetActive(false);
                break;
            // A Normal bar is only hidden here; showing it is done in UpdateHpInfo.
            case HpBarType.Normal:
                if (!m_Visible)
                {
                    m_Root.SetActive(false);
                }
                break;
            // Full hp hides the bar: 120 of 120 gives 1.0.
            case HpBarType.UnFlush:
                if (m_Unit.ProVo.Hp * 1.0f / m_Unit.ProVo.HpMax < 1.0f && m_Visible)
                {
                    m_Root.SetActive(true);
                }
                else
                {
                    m_Root.SetActive(false);
                }
                break;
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

    public virtual void Impl()
    {

    }

    /// <summary>
    /// The type is left as it is; the next Init overwrites it.
    /// </summary>
    public virtual void Recover()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        Scale = 1;
        if (m_Root != null)
        {
            m_Root.SetActive(false);
            m_HpBar.transform.localScale = Vector3.one;
            m_Root.transform.SetParent(Singleton<GameResMgr>.Instance.CacheTransform);
        }
        m_Visible = true;
    }
}
