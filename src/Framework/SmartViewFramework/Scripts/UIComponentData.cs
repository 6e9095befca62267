/*
 * Serializable record that pairs a child GameObject and its name with the components found on it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面子物体及其组件的缓存记录
/// </summary>
[Serializable]
public class UIComponentData
{
    public string goName;
    public GameObject go;
    public List<UnityEngine.Object> components = new List<UnityEngine.Object>();

    public UIComponentData(string goName, GameObject go)
    {
        this.goName = goName;
        this.go = go;
    }

    public void TryAddUIComponentData(UnityEngine.Object component)
    {
        // Unity's overloaded != treats destroyed objects as null, so they are skipped along with
        // duplicates.
        if (component != null && !components.Contains(component))
        {
            components.Add(component);
        }
    }
}
