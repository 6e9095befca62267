/*
 * Holds a serialized list of UIComponentData records on a prefab root.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 预制体上预先记录的子物体组件缓存，OPLogicBase读取后移除
/// </summary>
public class UIComponentCache : MonoBehaviour
{
    public List<UIComponentData> componentList = new List<UIComponentData>();
}
