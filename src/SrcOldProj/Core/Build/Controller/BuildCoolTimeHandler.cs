/*
 * Shows a slider over a building while its cooldown runs between the proxy's StartTime and
 * EndTime. Init creates or reuses the display object, subscribes to the build's CoolTimeStart
 * event and evaluates it once straight away. While EndTime is in the future, the handler is
 * registered with UpdateManager. Each OnLateUpdate then sets the slider to the elapsed fraction,
 * and once EndTime passes it unregisters and hides the slider. Recover unregisters, parks the
 * object under the shared cache and unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildCoolTimeHandler : IPoolInstance, IForceLateUpdate, IMonoHandler
{
    private const string PrefabName = "CoolTimeProgreesItem";

    private GameObject m_DisplayObject;

    private Slider m_Slider;

    private BuildProxy m_Proxy;

    private Transform m_Parent;

    public void Init(BuildProxy proxy, Transform parent)
    {
        m_Proxy = proxy;
        m_Parent = parent;

        var source = Singleton<GameResMgr>.Instance.GetPrefab(PrefabName, PrefabSubFolderName.Actors);

        if (m_DisplayObject == null)
            m_DisplayObject = (GameObject)GameObject.Instantiate(source);

        // The slider is looked up again on every Init, even when the display object is reused.
        m_Slider = m_DisplayObject.transform.Find("Slider").GetComponent<Slider>();

        m_DisplayObject.transform.SetParent(m_Parent);
        m_DisplayObject.SetActive(true);

        m_DisplayObject.transform.localPosition = Vector3.zero;

        m_Proxy.AddEventListener(BuildUpdateType.CoolTimeStart, CoolTimeStartHandler);

        // Calling the handler with nulls covers a cooldown that is already running when Init
        // happens.
        CoolTimeStartHandler(null, null);
    }

    /// <summary>
    /// 更改显示
    /// </summary>
    private void UpdateVisible()
    {
        if (m_Proxy.EndTime > Singleton<TimerHeap>.Instance.Timestamp)
        {
            m_DisplayObject.SetActive(true);
        }
        else
        {
            m_DisplayObject.SetActive(false);
        }
    }

    private void CoolTimeStartHandler(IEventListener<BuildUpdateType> target, object args)
    {
        if (m_Proxy.EndTime > Singleton<TimerHeap>.Instance.Timestamp)
        {
            Singleton<UpdateManager>.Instance.AddHandler(this);
        }
        else
        {
            Singleton<UpdateManager>.Instance.RemoveHandler(this);
        }

        UpdateVisible();
    }

    /// <summary>
    /// 执行修改实际值.
    /// </summary>
    public void OnLateUpdate(float deltaTime)
    {
        // With strict less-than, a frame at exactly EndTime keeps the handler registered one more
        // frame.
        if (m_Proxy.EndTime < Singleton<TimerHeap>.Instance.Timestamp)
        {
            Singleton<UpdateManager>.Instance.RemoveHandler(this);
            UpdateVisible();
        }

        if (m_Slider != null)
        {
            // The clamp keeps the slider in 0..1 on the last frame, when the timestamp has passed
            // EndTime.
            m_Slider.value = Mathf.Clamp(Progress, 0f, 1f);
        }
    }

    public void StopHandler()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
    }

    public float Progress
    {
        get
        {
            // Example: StartTime 10, EndTime 20 and now 14 give (14 - 10) / 10 = 0.4.
            if (m_Proxy != null)
                return (Singleton<TimerHeap>.Instance.Timestamp - m_Proxy.StartTime) / (m_Proxy.EndTime - m_Proxy.StartTime);
            else
                return 0;
        }
    }

    /// <summary>
    /// 反射调用
    /// </summary>
    public void Impl()
    {

    }

    public void Recover()
    {
        StopHandler();

        if (m_DisplayObject != null)
        {
            // The object is parked under the shared cache transform with default scale and
            // position, so the next Init starts from a neutral transform.
            m_DisplayObject.transform.SetParent(Singleton<GameResMgr>.Instance.CacheTransform);
            m_DisplayObject.transform.localScale = Vector3.one;
            m_DisplayObject.transform.localPosition = Vector3.zero;
            m_DisplayObject.SetActive(false);
        }

        if (m_Proxy != null)
            m_Proxy.RemoveEventListener(BuildUpdateType.CoolTimeStart, CoolTimeStartHandler);

        m_Proxy = null;
        m_Parent = null;
    }
}
