/*
 * Opens, caches and closes UI panels keyed by their Type, and works out their sort order and
 * whether the camera is locked. Open reuses a cached panel or builds one by reflection. If the
 * prefab is already loaded the panel opens at once; otherwise the request waits in OpenArgsDict
 * until PrefabLoadedHandler receives the asset. Open panels and their layers live in InstanceDict.
 * Close moves a panel to InstanceCacheDict for reuse, or drops it when destroying. Every open or
 * close recomputes the camera lock and dispatches an Open or Close event. Init must run first,
 * since it resolves the root, camera and event data that these steps use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UObject = UnityEngine.Object;


/// <summary>
/// UIManager.
/// UIRoot：UI挂接点根节点
/// </summary>
public class UIManager : SingletonEventListener<UIEventType, UIManager>, ICameraLockHandler
{
    //UI相机
    private Camera m_UICamera;
    /// <summary>
    /// True while any panel on the UI, Loading or PopPanel layer is open; CheckCameraLocked sets
    /// it.
    /// </summary>
    private bool m_IsLockCamera = false;
    //事件检测
    private PointerEventData m_EventData;
    /// <summary>
    /// Canvas reference resolution copied in Init. GetCanvasFitPosition uses it, and FixCanvasScale
    /// writes it back.
    /// </summary>
    private Vector2 m_ResolutionSize = Vector2.zero;
    /// <summary>
    /// Gap in sort order between panels on the same layer, leaving room between stacked panels.
    /// </summary>
    private const int SortOrderDistance = 5;    //修改成5，为了解决多个界面的摄像机顺序问题
    private const int LAYER_SORT_DISTANCE = 999;
    //UI根节点
    private RectTransform m_UIRoot;
   


    /// <summary>
    /// UIRoot：UI挂接点根节点.
    /// </summary>
    public Transform UIRoot
    {
        get
        {
            return m_UIRoot;
        }
    }


    /// <summary>
    /// 自行处理初始化init不需要传gameobject进来，只需处理初始化ui相关操作.
    /// </summary>
    public void Init(Transform root, int layer = 5)
    {
        //初始化根节点
        m_UIRoot = root.Find("UIRoot").GetComponent<RectTransform>();
        
        //初始化UI相机，用于UI渲染
        m_UICamera = root.Find("UICamera").GetComponent<Camera>();
        //初始化分辨率
        CanvasScaler canvasScaler = m_UIRoot.GetComponent<CanvasScaler>();
        // Read once here, so later changes to the CanvasScaler are not seen unless ResolutionSize
        // is set.
        m_ResolutionSize = new Vector2(canvasScaler.referenceResolution.x, canvasScaler.referenceResolution.y);
        //初始化事件检测
        m_EventData = new PointerEventData(EventSystem.current);

        m_UIRoot.pivot = new Vector2(0.5f, 0.5f);
        
        // Registers this manager with CameraManager as a camera-lock handler.
        Singleton<CameraManager>.Instance.AddLockHandler(this);
    }

    #region 界面创建逻辑
    //存放活动对象的字典
    private Dictionary<Type, InstanceData> InstanceDict = new Dictionary<Type, InstanceData>();

    //存放界面缓存实例的字典
    private Dictionary<Type, IPanel> InstanceCacheDict = new Dictionary<Type, IPanel>();

    //存放界面prefab的字典
    private Dictionary<Type, UObject> PrefabDict = new Dictionary<Type, UObject>();

    //存放界面Open参数
    private Dictionary<Type, OpenArgs> OpenArgsDict = new Dictionary<Type, OpenArgs>();

    //存放CloseAll的无视类型列表
    private List<Type> m_CloseAllExceptionList = new List<Type>();

    /// <summary>
    /// 创建UI实例
    /// </summary>
    /// <param name="type">Type.</param>
    private IPanel CreateInstance(Type type)
    {
        IPanel panel = null;
        // A cached panel is returned as is and stays in the cache dictionary. A close animation
        // still playing is stopped so the reopened panel does not finish closing.
        if (InstanceCacheDict.ContainsKey(type))
        {
            panel = InstanceCacheDict[type];
            if (panel.IsPlayingUIAnimation)
            {
                panel.StopPanelAnimation(false);
            }
            return panel;
        }

        string fullName = type.FullName;
        // Looks the type up by full name in SystemManager's assembly. A name it cannot resolve
        // gives null, which Open logs as an error.
        panel = Singleton<SystemManager>.Instance.Assembly.CreateInstance(fullName) as IPanel;
        return panel;
    }




    /// <summary>
    /// 获取UI预设
    /// </summary>
    /// <param name="uiType">Type.</param>
    public UObject GetPrefab(Type uiType)
    {
        // Returns null until PrefabLoadedHandler has stored the prefab for this type.
        if (PrefabDict.ContainsKey(uiType))
        {
            return PrefabDict[uiType];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 打开UI窗口
    /// </summary>
    /// <param name="uiType">Type.</param>
    /// <param name="args">Arguments.</param>
    public IPanel Open(Type uiType, params object[] args)
    {
        // Opening with only arguments always uses the PopPanel layer.
        return Open(uiType, LayerType.PopPanel, args);
    }

    /// <summary>
    /// 打开UI窗口
    /// </summary>
    /// <param name="uiType">Type.</param>
    /// <param name="layerType">Layer type.</param>
    public IPanel Open(Type uiType, LayerType layerType = LayerType.PopPanel)
    {
        return Open(uiType, layerType, null);
    }

    /// <summary>
    /// 打开UI窗口
    /// </summary>
    /// <param name="uiType">Type.</param>
    /// <param name="layerType">Layer type.</param>
    /// <param name="args">Arguments.</param>
    public IPanel Open(Type uiType, LayerType layerType, params object[] args)
    {
        // An already open panel is reopened with the new arguments but keeps its layer and sort
        // order.
        if (InstanceDict.ContainsKey(uiType))
        {
            InstanceDict[uiType].Panel.Open(args);
            return InstanceDict[uiType].Panel;
        }
        else if (OpenArgsDict.ContainsKey(uiType))
        {
            // While the prefab is still loading, a repeat call returns the queued panel and its
            // arguments are ignored.
            return OpenArgsDict[uiType].Panel;
        }
        else
        {
            IPanel panel = CreateInstance(uiType);
            if (panel == null)
            {
                Singleton<LogMgr>.Instance.LogError("找不到对应Panel的定义:" + uiType.FullName);
                return null;
            }
            if (PrefabDict.ContainsKey(uiType))
            {
                // Passes panel.IsInit so a panel reused from the cache is not initialised twice.
                DoOpenUI(uiType, panel, layerType, panel.IsInit, args);
            }
            else
            {
                OpenArgsDict[uiType] = new OpenArgs(uiType, panel, layerType, args);
                // The request is matched back to this entry by the loaded prefab's name, which
                // must equal the panel type's short name.
                Singleton<GameResMgr>.Instance.GetUIPrefabAsync(panel.GetPrefabName(), PrefabLoadedHandler);
            }
            return panel;
        }
    }

    // UI资源加载完成回调
    private void PrefabLoadedHandler(object data, object args)
    {
        UObject prefab = data as UObject;
        string uiName = prefab.name;
        // If the entry was removed first by Close or CanelAllOpening, nothing matches and the
        // prefab is not kept, so the next Open loads it again.
        foreach (KeyValuePair<Type, OpenArgs> kv in OpenArgsDict)
        {
            if (kv.Key.Name == uiName)
            {
                if (!PrefabDict.ContainsKey(kv.Key))
                {
                     PrefabDict.Add(kv.Key, prefab);
                }
                if (!OpenArgsDict.ContainsKey(kv.Key))
                {
                    break;
                }
                OpenArgs openArgs = OpenArgsDict[kv.Key];
                OpenArgsDict.Remove(kv.Key);
                DoOpenUI(openArgs.UiType, openArgs.Panel, openArgs.LayerType, false, openArgs.Args);
                // Leaving right after Remove matters: changing the dictionary and then continuing
                // to enumerate it would throw.
                break;
            }
        }
    }
    /// <summary>
    /// 取消界面打开 清空加载中的打开列表
    /// </summary>
    public void CanelAllOpening()
    {
        // Queued panels are never opened. Their later load callbacks find no entry and do nothing.
        OpenArgsDict.Clear();
    }

    /// <summary>
    /// 打开一个界面
    /// </summary>
    /// <param name="uiType">Type.</param>
    /// <param name="panel">the UI to open. </param>
    /// <param name="layerType">Layer type.</param>
    /// <param name="args">Arguments.</param>
    private void DoOpenUI(Type uiType, IPanel panel, LayerType layerType, bool isInited, object[] args)
    {
        // The sort order is computed before the panel joins InstanceDict, so it takes the next
        // free place in its layer.
        int layerSort = GetLayerSort(layerType);
        InstanceDict.Add(uiType, new InstanceData(panel, layerType));
        panel.StopPanelAnimation(false);
        if (!isInited)
        {
            panel.Init(uiType);
        }

        AddChild(panel.DisplayObject);
        panel.LayerSort = layerSort;
        // The layout is reset after parenting and sorting, then Open receives the arguments.
        panel.ResetLayout(); //适配ui

        panel.Open(args);

        CheckCameraLocked();

        DispatchEvent(UIEventType.Open, null);
    }

    /// <summary>
    /// 关闭UI窗口
    /// </summary>
    /// <param name="uiType">Type.</param>
    public void Close(Type uiType, bool isDestroy = false)
    {
        // Closing a panel whose prefab is still loading only cancels the request, with no lock
        // check or Close event.
        if (OpenArgsDict.ContainsKey(uiType))
        {
            OpenArgsDict.Remove(uiType);
            return;
        }
        IPanel panel = null;
        if (InstanceDict.ContainsKey(uiType))
        {
            panel = InstanceDict[uiType].Panel;
            InstanceDict.Remove(uiType);
        }
        // Destroying drops the cached instance, so the next Open builds a new panel by reflection.
        // Otherwise the panel is cached for reuse.
        if (isDestroy)
        {
            if (InstanceCacheDict.ContainsKey(uiType))
            {
                InstanceCacheDict.Remove(uiType);
            }
        }
        else
        {
            if (panel != null && !InstanceCacheDict.ContainsKey(uiType))
            {
                InstanceCacheDict.Add(uiType, panel);
            }
        }
        if (panel != null)
        {
            panel.PlayClose(isDestroy);
        }

        // These run even if the type was not open.
        CheckCameraLocked();

        DispatchEvent(UIEventType.Close, null);
    }


    /// <summary>
    /// 检测UI是否打开
    /// </summary>
    /// <returns><c>true</c>, if open was ised, <c>false</c> otherwise.</returns>
    /// <param name="uiType">UI type.</param>
    public bool IsOpen(Type uiType)
    {
        // Panels whose prefab is still loading count as not open.
        return InstanceDict.ContainsKey(uiType);
    }

    /// <summary>
    /// 判断界面是否准备好了，这里不返回界面打开没，当界面在播放动画但是还没播放完时
    /// </summary>
    /// <param name="uiType"></param>
    /// <returns></returns>
    public bool IsPrepare(Type uiType)
    {
        // False when the panel is not open or its UI animation is still playing.
        IPanel panel = GetPanel(uiType);
        if (panel == null)
        {
            return false;
        }
        else
        {
            //判断界面是否在播放动画
            return !panel.IsPlayingUIAnimation;
        }
    }

    /// <summary>
    /// 获取界面的实例
    /// </summary>
    /// <param name="uiType">UI type.</param>
    /// <returns></returns>
    public IPanel GetPanel(Type uiType)
    {
        if (InstanceDict.ContainsKey(uiType))
        {
            return InstanceDict[uiType].Panel;
        }
        return null;
    }

    /// <summary>
    /// 获取界面的实例
    /// </summary>
    /// <returns></returns>
    public T GetPanel<T>() where T : Panel
    {
        Type uiType = typeof(T);

        if (InstanceDict.ContainsKey(uiType))
        {
            return InstanceDict[uiType].Panel as T;
        }
        return null;
    }

    /// <summary>
    /// 通过界面名称获取他的实例
    /// </summary>
    /// <param name="uiName"></param>
    /// <returns></returns>
    public IPanel GetPanel(string uiName)
    {
        foreach (KeyValuePair<Type, InstanceData> kv in InstanceDict)
        {
            // Compares short names only. With two panel types sharing a name, the first found in
            // enumeration order is returned.
            if (kv.Key.Name == uiName)
            {
                return InstanceDict[kv.Key].Panel;
            }
        }

        return null;
    }

    /// <summary>
    /// 显示某界面
    /// </summary>
    /// <param name="uiType">UI type.</param>
    public void ShowUI(Type uiType)
    {
        IPanel panel = GetPanel(uiType);
        if (panel != null)
        {
            panel.Show();
        }
    }

    /// <summary>
    /// 隐藏某界面
    /// </summary>
    /// <param name="uiType">UI type.</param>
    public void HideUI(Type uiType)
    {
        IPanel panel = GetPanel(uiType);
        if (panel != null)
        {
            panel.Hide();
        }
    }

    /// <summary>
    /// 关闭全部UI
    /// </summary>
    public void CloseAll(bool isDestroy = false)
    {
        CloseAll(isDestroy, null);
    }

    public void CloseAll(bool isDestroy = false, params Type[] withouts)
    {
        // Only open panels are closed; requests still loading stay queued.
        if (InstanceDict.Count <= 0)
        {
            return;
        }

        // Types kept open are the lasting exception list plus this call's withouts.
        List<Type> closeExceptionList = new List<Type>();
        if (m_CloseAllExceptionList.Count > 0)
        {
            closeExceptionList.AddRange(m_CloseAllExceptionList);
        }
        if (withouts != null && withouts.Length > 0)
        {
            closeExceptionList.AddRange(withouts);
        }

        List<Type> list = new List<Type>();
        if (closeExceptionList.Count > 0)
        {
            foreach (KeyValuePair<Type, InstanceData> kv in InstanceDict)
            {
                if (!closeExceptionList.Contains(kv.Key))
                {
                    list.Add(kv.Key);
                }
            }
        }
        else
        {
            list.AddRange(InstanceDict.Keys.ToList());
        }
        if (isDestroy)
        {
            foreach (KeyValuePair<Type, IPanel> kv in InstanceCacheDict)
            {
                if (InstanceDict.ContainsKey(kv.Key) && !closeExceptionList.Contains(kv.Key) && !list.Contains(kv.Key))
                {
                    list.Add(kv.Key);
                }
            }
        }
        // Keys are collected first because Close removes entries from InstanceDict, which cannot
        // change while it is being enumerated.
        for (int i = 0; i < list.Count; i++)
        {
            Close(list[i], isDestroy);
        }
    }

    /// <summary>
    /// 关闭某一层的UI
    /// </summary>
    /// <param name="layerType"></param>
    /// <param name="isDestroy"></param>
    public void CloseAll(LayerType layerType, bool isDestroy = false)
    {
        if (InstanceDict.Count <= 0)
        {
            return;
        }
        List<Type> list = new List<Type>();

        // Picks open panels whose stored layer matches; pending opens on that layer are not
        // touched.
        foreach (KeyValuePair<Type, InstanceData> kv in InstanceDict)
        {
            if (kv.Value.LayerType == layerType)
            {
                list.Add(kv.Key);
            }
        }

        if (isDestroy)
        {
            foreach (KeyValuePair<Type, IPanel> kv in InstanceCacheDict)
            {
                if (InstanceDict.ContainsKey(kv.Key))
                {
                    if (InstanceDict[kv.Key].LayerType == layerType && !list.Contains(kv.Key))
                    {
                        list.Add(kv.Key);
                    }
                }
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            Close(list[i], isDestroy);
        }
    }

    #endregion

    #region 层级管理	
    /// <summary>
    /// 计算当前Layer正确的Sortorder
    /// </summary>
    /// <param name="layerType">Layer type</param>
    private int GetLayerSort(LayerType layerType)
    {
        //根据当前InstanceDict里对应层级的UI个数，计算
        int count = 0;
        // Renumbers the layer's open panels in enumeration order, closing gaps left by closed
        // panels, and returns the next place. Example: with layer value L and two open panels,
        // they get L and L+5 and the new panel gets L+10.
        foreach (KeyValuePair<Type, InstanceData> kv in InstanceDict)
        {
            if (kv.Value.LayerType == layerType)
            {
                kv.Value.Panel.LayerSort = (int)layerType + count * SortOrderDistance;
                count++;
            }
        }
        return (int)layerType + count * SortOrderDistance;
    }
    #endregion

    #region 挂节点&绑定动画
    /// <summary>
    /// 挂接UI节点
    /// </summary>
    public void AddChild(GameObject displayOjbect)
    {
        // The display object is always activated, even when it already has a parent.
        if (!displayOjbect.activeSelf)
        {
            displayOjbect.SetActive(true);
        }
        // An object that already has a parent, such as a reused panel, keeps its place and scale.
        if (displayOjbect.transform.parent != null)
        {
            return;
        }
        displayOjbect.transform.SetParent(UIRoot);
        displayOjbect.transform.localPosition = Vector3.zero;
        displayOjbect.transform.localScale = Vector3.one;
    }

    public void AddPanelAnimationRelation(string uiName, IUIAnimation animation)
    {
        // Works only for panels already open; panels still loading or cached are reported as
        // missing.
        IPanel panel = GetPanel(uiName);
        if (panel == null)
        {
            Singleton<LogMgr>.Instance.LogError("动画关联的界面【" + uiName + "】并没有创建，请检查挂动画的脚本指定的窗口名是否正确！");
            return;
        }
        panel.BindAnimation(animation);
    }
    #endregion

    #region 碰撞检测
    /// <summary>
    /// 检查UI是否点击到
    /// </summary>
    /// <returns></returns>
    public bool IsRaycastUI()
    {
        // The EventSystem check comes first; the full raycast at the mouse position is the
        // fallback.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return true;
        }
        if (CheckGuiRaycastObjects())
        {
            return true;
        }
        return false;
    }

    private List<RaycastResult> m_RaycastList = new List<RaycastResult>();

    /// <summary>
    /// 检查UI是否点击到
    /// </summary>
    /// <returns></returns>
    private bool CheckGuiRaycastObjects()
    {
        // Both positions are set to the current mouse position so the raycast tests where the
        // pointer is now.
        m_EventData.pressPosition = Input.mousePosition;
        m_EventData.position = Input.mousePosition;
        
        m_RaycastList.Clear();
        // With no EventSystem the list stays empty and the result is false.
        if (EventSystem.current != null)
        {
            EventSystem.current.RaycastAll(m_EventData, m_RaycastList);
        }
        return m_RaycastList.Count > 0;
    }
    #endregion

    #region 锁屏相关

    /// <summary>
    /// 检测是否需要锁屏
    /// </summary>
    private void CheckCameraLocked()
    {
        //检查场景
        if (InstanceDict.Count <= 0)
        {
            m_IsLockCamera = false;
            return;
        }

        bool locked = false;
        foreach (KeyValuePair<Type, InstanceData> kv in InstanceDict)
        {
            // A panel on any of these three layers is enough to lock; panels on other layers never
            // lock.
            if (kv.Value.LayerType == LayerType.UI || kv.Value.LayerType == LayerType.Loading || kv.Value.LayerType == LayerType.PopPanel)
            {
                locked = true;
                break;
            }
        }
        m_IsLockCamera = locked;
    }

    /// <summary>
    /// 打开的界面中是否有暂停游戏时间的界面
    /// </summary>
    public bool IsPauseTime()
    {
        foreach (KeyValuePair<Type, InstanceData> kv in InstanceDict)
        {
            // Only panels that are Panel instances are checked; other IPanel implementations never
            // pause time.
            Panel panel = kv.Value.Panel as Panel;
            if (panel != null && panel.IsPauseTime)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否锁相机锁屏幕点击
    /// </summary>
    /// <value><c>true</c> if this instance is lock camera; otherwise, <c>false</c>.</value>
    public bool IsLockCamera
    {
        get
        {
            return m_IsLockCamera;
        }
    }

    /// <summary>
    /// 是否锁相机锁屏幕点击
    /// </summary>
    /// <value><c>true</c> if this instance is lock camera; otherwise, <c>false</c>.</value>
    public bool IsLockClick
    {
        get
        {
            // Gives the same flag as IsLockCamera, so clicks and the camera are locked together.
            return m_IsLockCamera;
        }
    }

    /// <summary>
    /// UI界面上没有弹窗
    /// </summary>
    /// <returns></returns>
    public bool IsWithoutPopUi()
    {
        foreach (KeyValuePair<Type, InstanceData> kv in InstanceDict)
        {
            // Looks only at open panels; a PopPanel still loading does not count.
            if (kv.Value.LayerType == LayerType.PopPanel)
            {
                return false;
            }
        }
        return true;
    }


    /// <summary>
    /// 添加CloseAll的无视类型列表
    /// </summary>
    /// <param name="type"></param>
    public void AddCloseAllException(Type type)
    {
        // Types in this list are skipped by every CloseAll(bool, Type[]) call until removed;
        // duplicates are ignored.
        if (!m_CloseAllExceptionList.Contains(type))
        {
            m_CloseAllExceptionList.Add(type);
        }
    }

    /// <summary>
    /// 移除CloseAll的无视类型列表
    /// </summary>
    /// <param name="type"></param>
    public void RemoveCloseAllException(Type type)
    {
        if (m_CloseAllExceptionList.Contains(type))
        {
            m_CloseAllExceptionList.Remove(type);
        }
    }

    #endregion

    #region 属性
    /// <summary>
    /// 获取UI.
    /// </summary>
    /// <value>The UI.</value>
    public Camera Camera
    {
        get
        {
            return m_UICamera;
        }
    }

    /// <summary>
    /// 分辨率
    /// </summary>
    public Vector2 ResolutionSize
    {
        get { return m_ResolutionSize; }
        set { m_ResolutionSize = value; }
    }

    /// <summary>
    /// 是否全屏
    /// </summary>
    public bool IsFullScreen { get; set; }

    /// <summary>
    /// 按分辨率重设画布缩放
    /// </summary>
    public void FixCanvasScale()
    {
        // Setting ResolutionSize alone does not rescale the canvas until this is called.
        m_UIRoot.GetComponent<CanvasScaler>().referenceResolution = m_ResolutionSize;
    }

    public Vector3 GetCanvasFitPosition(Vector3 position)
    {
        // Maps screen pixels to canvas units and scales y by how far the screen aspect differs
        // from the reference. Example: reference 1920x1080, screen 2400x1080, point (1200,540): x
        // = 960, y = 540, ratio gap = 2.222 - 1.778 = 0.444, factor 0.778, y = 420. When the
        // aspects match, y is not scaled.
        float x = m_ResolutionSize.x / Screen.width * position.x;
        float y = m_ResolutionSize.y / Screen.height * position.y;
        float resolutionRatio = m_ResolutionSize.x / m_ResolutionSize.y;
        float screenRatio = ((float)Screen.width) / ((float)Screen.height) - resolutionRatio;
        y = (1 - screenRatio * 0.5f) * y;
        return new Vector3(x, y, position.z);
    }
    #endregion

    #region 其他
    /// <summary>
    /// 销毁处理
    /// </summary>
    public void Destroy()
    {
        // Only event listeners are cleared; open and cached panels stay in their dictionaries.
        ClearEventListener();
    }


    /// <summary>
    /// Holds an open request until its prefab has loaded.
    /// </summary>
    private class OpenArgs
    {
        public Type UiType
        {
            get;
            set;
        }

        public IPanel Panel
        {
            get;
            set;
        }

        public LayerType LayerType
        {
            get;
            set;
        }

        public object[] Args
        {
            get;
            set;
        }

        public OpenArgs(Type uiType, IPanel panel, LayerType layerType, object[] args)
        {
            UiType = uiType;
            Panel = panel;
            LayerType = layerType;
            Args = args;
        }
    }

    /// <summary>
    /// An open panel together with the layer it was opened on, used for layer filtering and sort
    /// order.
    /// </summary>
    private class InstanceData
    {
        public IPanel Panel
        {
            get;
            set;
        }

        public LayerType LayerType
        {
            get;
            set;
        }

        public InstanceData(IPanel panel, LayerType layerType)
        {
            Panel = panel;
            LayerType = layerType;
        }
    }
    #endregion
}
