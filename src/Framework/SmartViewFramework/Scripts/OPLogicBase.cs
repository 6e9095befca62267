/*
 * Finds a UI panel's root GameObject and resolves named descendants and their components, caching
 * each result by name in one dictionary. The cache is filled either in bulk by InitComponentCache
 * from a UIComponentCache component on the root, or one name at a time when GetGameObject finds a
 * child by searching the hierarchy. GetComponent<T> reads the cached entry's component list first
 * and only then asks the GameObject itself. SetPanelRoot swaps the root and empties the cache, so
 * entries never point into an old hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using TMPro;
using System;
using DG.Tweening;

public class OPLogicBase
{
    public GameObject TargetGameObj
    {
        get; private set;
    }
    /// <summary>
    /// Keys are GameObject names, not paths, so two descendants that share a name map to a single
    /// entry.
    /// </summary>
    private Dictionary<string, UIComponentData> m_ComponentCacheDic = new Dictionary<string, UIComponentData>();
    public OPLogicBase()
    {
    }
    /// <summary>
    /// Searches the whole hierarchy under UIManager's UIRoot; TargetGameObj stays null if there is
    /// no UIRoot or no object has that name.
    /// </summary>
    public OPLogicBase(string name)
    {
        TargetGameObj = GetPanelRoot(name);
    }
    /// <summary>
    /// 从场景中查找get root
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static GameObject GetPanelRoot(string name)
    {
        if (UIManager.Instance.UIRoot != null)
        {
            return GetGameObject(UIManager.Instance.UIRoot.gameObject, name);
        }
        else
        {
            return null;
        }
    }
    public void SetPanelRoot(GameObject objRoot)
    {
        TargetGameObj = objRoot;
        // Cleared because every cached entry refers to objects under the previous root.
        m_ComponentCacheDic.Clear();
    }
    // load from prefab
    public void InitComponentCache()
    {
        // TargetGameObj must already be set, or this throws a NullReferenceException.
        UIComponentCache componnetCache = TargetGameObj.GetComponent<UIComponentCache>();
        // A new dictionary replaces the old one, so entries added by earlier lookups are
        // discarded.
        m_ComponentCacheDic = new Dictionary<string, UIComponentData>();
        if (componnetCache != null)
        {
            foreach (UIComponentData componnetChild in componnetCache.componentList)
            {
                // Indexer assignment rather than Add means a later entry with the same goName
                // silently replaces an earlier one.
                m_ComponentCacheDic[componnetChild.goName] = componnetChild;
            }
            // The list has been copied into the dictionary, so the component on the root is
            // destroyed.
            UnityEngine.Object.Destroy(componnetCache);
        }
    }
    public T GetComponent<T>(string childName) where T : UnityEngine.Object
    {
        UIComponentData data;
        // A present key whose value is null falls through to the search branch below.
        if (m_ComponentCacheDic.TryGetValue(childName, out data) && data != null)
        {
            foreach (var component in data.components)
            {
                if (component is T)
                {
                    return component as T;
                }
            }
            // Not in the entry's list yet, so the GameObject is asked and a non-null result is
            // handed to TryAddUIComponentData on the entry.
            T comp = data.go.GetComponent<T>();
            if (comp != null)
            {
                data.TryAddUIComponentData(comp);
            }
            return comp;
        }
        else
        {
            // On success this call has already added an entry through OnCheckInit, which is why
            // the ContainsKey check below finds it.
            GameObject go = GetGameObject(childName);
            if (go == null)
            {
                // Same as returning null, since T is a reference type.
                return default(T);
            }
            T comp = go.GetComponent<T>();
            if (m_ComponentCacheDic.ContainsKey(childName))
            {
                m_ComponentCacheDic[childName].TryAddUIComponentData(comp);
            }
            return comp;
        }
    }
    /// <summary>
    /// Returns the cached GameObject, or searches under TargetGameObj and caches the first match.
    /// </summary>
    public GameObject GetGameObject(string childName)
    {
        UIComponentData data;
        if (m_ComponentCacheDic.TryGetValue(childName, out data) && data != null)
        {
            return data.go;
        }
        else
        {
            GameObject go = GetGameObject(TargetGameObj, childName);
            if (go != null)
            {
                OnCheckInit(childName, go);
            }
            return go;
        }
    }
    /// <summary>
    /// Null when there is no root, or when the root has no Canvas.
    /// </summary>
    public Canvas GetRootCanvas()
    {
        if (TargetGameObj != null)
        {
            return TargetGameObj.GetComponent<Canvas>();
        }
        return null;
    }
    public GraphicRaycaster GetRootRaycaster()
    {
        if (TargetGameObj != null)
        {
            return TargetGameObj.GetComponent<GraphicRaycaster>();
        }
        return null;
    }
    /// <summary>
    /// Depth-first, pre-order search that also tests obj itself; the first match wins. Example:
    /// under a root with children A (which contains "Btn") and then "Btn", the search returns A's
    /// "Btn".
    /// </summary>
    public static GameObject GetGameObject(GameObject obj, string childName)
    {
        if (obj == null) return null;
        if (obj.name == childName)
        {
            return obj;
        }
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            GameObject go = GetGameObject(obj.transform.GetChild(i).gameObject, childName);
            if (go != null)
            {
                return go;
            }
        }
        return null;
    }
    /// <summary>
    /// Reached only after the cache lookup missed, so a key that is already present here holds a
    /// null value; the error is logged and that entry is left as it is.
    /// </summary>
    private void OnCheckInit(string name, GameObject obj)
    {
        if (m_ComponentCacheDic.ContainsKey(name))
        {
            LogMgr.Instance.LogError("[OPLogicBase:] : the same ui gameobject named == " + name);
            return;
        }
        m_ComponentCacheDic.Add(name, new UIComponentData(name, obj));
    }
}
