/*
 * Creates and recycles HUD elements under a single HUD root. Init finds the Elements parent and
 * the HUD camera under the scene root. CreateElm takes an element of the requested type from that
 * type's cache or builds a new one, then parents it to Elements. RemoveElm puts an element back in
 * the cache for its concrete type, and duplicates are refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HUDManager : Singleton<HUDManager>
{
    private Transform m_Root;

    private UnityEngine.Camera m_Camera;

    private Dictionary<Type, List<IHUDElm>> m_CacheDic = new Dictionary<Type, List<IHUDElm>>();

    private static readonly string HUDInterface = "IHUDElm";

    public void Init(Transform root)
    {
        // Only the first call takes effect. The root must contain HUDRoot/Elements and
        // HUDRoot/HUDCamera, or Find returns null and the next call throws.
        if (m_Root == null)
        {
            m_Root = root.transform.Find("HUDRoot").Find("Elements");
            m_Camera = root.transform.Find("HUDRoot").Find("HUDCamera").GetComponent<UnityEngine.Camera>();
        }
    }

    /// <summary>
    /// 创建HUD元素，需指定继承IHUDElm的头顶文字类遇到
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T CreateElm<T>()
    {
        Type type = typeof(T);
        // The check is by interface name through reflection, so T must implement an interface
        // named exactly IHUDElm.
        if (type.GetInterface(HUDInterface) == null)
        {
            Singleton<LogMgr>.Instance.LogError("创建的对象没有实现 IHUDElm 接口，不能创建。");
            return default(T);
        }
        IHUDElm elm = null;
        if (m_CacheDic.ContainsKey(type))
        {
            List<IHUDElm> listElm = m_CacheDic[type];
            if (listElm.Count > 0)
            {
                // The oldest cached element, at index 0, is reused first.
                elm = listElm[0];
                listElm.RemoveAt(0);
            }
        }
        if (elm == null)
        {
            // New elements are built with Activator, so every HUD element type needs a public
            // parameterless constructor.
            elm = Activator.CreateInstance<T>() as IHUDElm;
        }
        elm.SetParent(m_Root);
        return (T)elm;
    }

    /// <summary>
    /// 回收HUD元素
    /// </summary>
    /// <param name="elm"></param>
    public void RemoveElm(IHUDElm elm)
    {
        Type type = elm.GetType();
        if (type.GetInterface(HUDInterface) == null)
        {
            Singleton<LogMgr>.Instance.LogError("创建的对象没有实现 IHUDElm 接口，不能回收。");
            return;
        }
        List<IHUDElm> listElm = null;
        if (!m_CacheDic.ContainsKey(type))
        {
            listElm = new List<IHUDElm>();
            m_CacheDic.Add(type, listElm);
        }
        listElm = m_CacheDic[type];
        // Recycling the same element twice is logged and ignored, so one element can never be
        // handed out twice by CreateElm.
        if (listElm.Contains(elm))
        {
            Singleton<LogMgr>.Instance.LogError("回收的对象已存在缓存，请检查代码。");
            return;
        }
        listElm.Add(elm);
    }

    public void Clear()
    {

    }
    public UnityEngine.Camera Camera
    {
        get
        {
            return m_Camera;
        }
    }
}
