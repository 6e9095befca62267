/*
 * Shows a pooled progress bar with a small head skin of a resident actor and reports when the
 * actor's WorkProgress reaches 1. Init loads the bar prefab asynchronously the first time and
 * reuses the instance afterwards. UpdateState then parents it, sets up the skin and registers for
 * late updates. Each late update fills the bar; at full progress the handler stops and dispatches
 * Complete.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 救援进度Head Handler
/// </summary>
public class RiskerProgressHeadHandler:EventListener<RiskerProgreesEventType>, IPoolInstance, ILateUpdate, IMonoHandler
{
    private const string PrefabName = "ProgreesHeadItem";

    private GameObject m_DisplayObject;

    private Transform m_ActorContainer;

    private Image m_ProgressImage;

    private GameObject m_HeadBackground;

    // Head 
    protected long m_ActorId;

    private ResidentActor m_Actor;

    private Transform m_Parent;

    // 资源Loader ID
    protected uint m_LoaderId;

    //skin
    private RiskerHeadSkin m_Skin;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(ResidentActor actor, Transform parent)
    {
        m_ActorId = actor.Id;
        m_Actor = actor;
        m_Parent = parent;

        if (m_DisplayObject == null)
        {
            // The loader id is kept so Recover can cancel a load still pending when this instance
            // is recycled; no bar exists until SkinLoadComplete runs.
            m_LoaderId = Singleton<GameResMgr>.Instance.GetPrefabAsync(PrefabName, PrefabSubFolderName.Actors,SkinLoadComplete);
        }
        else
        {
            UpdateState();
        }
    }

    protected void SkinLoadComplete(object data, object args)
    {
        // Zero marks that no load is pending, so Recover will not try to remove it.
        m_LoaderId = 0;

        m_DisplayObject = (GameObject)GameObject.Instantiate(data as Object);

        m_ActorContainer = m_DisplayObject.transform.Find("ActorContainer");

        //进度图
        m_ProgressImage = m_DisplayObject.transform.Find("Slider").Find("FillArea").Find("FillImage").GetComponent<Image>();
        m_HeadBackground = m_DisplayObject.transform.Find("Slider").Find("Background").gameObject;
        UpdateState();
    }

    private void UpdateState()
    {
        m_DisplayObject.transform.SetParent(m_Parent);
        m_DisplayObject.SetActive(true);

        //设置SKIN
        if (m_Skin == null)
        {
            // Taken from the pool once and kept until Recover, so repeated UpdateState calls
            // re-init the same skin.
            m_Skin = Singleton<PoolManager>.Instance.Impl<RiskerHeadSkin>();
        }
        m_Skin.Init(m_Actor, m_ActorContainer);
        m_Skin.IsUnderMask = true;
        m_Skin.Scale = 0.145f ;
        m_Skin.Layer = 10;
        m_Skin.SortOrder = 2;
        m_Skin.Direction = DirectionType.RightDown;
        Singleton<UpdateManager>.Instance.AddHandler(this);

        MapUtils.AddInputCollderHandler(m_HeadBackground, m_ActorId, TagType.InputActor, true);
    }

    public void OnLateUpdate(float deltaTime)
    {
        if (m_ProgressImage != null)
        {
            // Progress is clamped only for display, so 1.3 fills the bar fully while the check
            // below still sees 1.3.
            m_ProgressImage.fillAmount = Mathf.Clamp(this.Progrees,0,1);
        }
        if (this.Progrees >= 1)
        {
            // Removing the late-update handler first means Complete is dispatched once; updates
            // resume only when UpdateState registers again.
            StopHandler();
            DispatchEvent(RiskerProgreesEventType.Complete);
        }
    }

    /// <summary>
    /// 停止心跳
    /// </summary>
    public void StopHandler()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
    }

    /// <summary>
    /// 进度
    /// </summary>
    public float Progrees
    {
        get 
        {
            if (m_Actor != null)
            {
                // Read live each frame; after Recover clears m_Actor this yields 0.
                return m_Actor.WorkProgress;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// ActorId
    /// </summary>
    /// <returns></returns>
    public long ActorId
    {
        get { return m_ActorId; }
    }

    #region 生命周期

    /// <summary>
    /// Impl Compoent
    /// </summary>
    public void Impl()
    {
    }

    /// <summary>
    /// Recover Compoent
    /// </summary>
    public void Recover()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);

        // 清理资源
        if (m_LoaderId > 0)
        {
            Singleton<GameResMgr>.Instance.RemoveLoader(m_LoaderId);
            m_LoaderId = 0;
        }

        if (m_DisplayObject != null)
        {
            // The instance is parked rather than destroyed, so the next Init on this pooled
            // handler skips loading and goes straight to UpdateState.
            m_DisplayObject.transform.SetParent(Singleton<GameResMgr>.Instance.CacheTransform);
            m_DisplayObject.transform.localScale = Vector3.one;
            m_DisplayObject.transform.localPosition = Vector3.zero;
            m_DisplayObject.SetActive(false);
        }

        //移除SKIN
        if (m_Skin != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_Skin);
            m_Skin = null;
        }

        m_Actor = null;
        m_Parent = null;
    }

    #endregion


}
