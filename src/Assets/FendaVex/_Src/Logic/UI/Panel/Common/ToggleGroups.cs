/*
 * Runs a single-selection list of sub panels cloned from a template under a parent transform. It
 * pools panels the same way as the scroll view: the first Count panels are in use, and removed
 * ones are hidden and moved to the end for reuse. Every panel taken from the pool is bound to
 * ItemClickHandler, which passes the click to SetSelectElm. Selecting clears the previous item's
 * IsSelect, sets the new one and calls the select handler. Init must run before AddElm.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary> 多选组 </summary>
public class ToggleGroups<T> where T : SubPanel, IToggleElm, new() {

    private RectTransform m_RectTransform;
    private GameObject m_OriginalGo;
    private List<T> m_ElmList = new List<T>();
    private System.Action<T> m_SelectHandler;
    /// <summary>
    /// Last selected item; at most one item is marked selected through this group.
    /// </summary>
    private T m_SelectedItem;
    private int m_Count;

    public void Init(Transform parent, GameObject originalGo) {
        // The parent must be a RectTransform, or the cast throws.
        m_RectTransform = (RectTransform)parent;
        m_OriginalGo = originalGo;
        m_Count = 0;
    }

    /// <summary> 添加元素 </summary>
    public T AddElm(params object[] arg) {
        var sub = GetCacheSubPanel(Count);
        sub.Open(arg);
        sub.Show();
        m_Count++;
        return sub;
    }

    /// <summary> 获得元素 </summary>
    public T GetElm(int index) {
        if (index >= Count) {
            return null;
        }
        return m_ElmList[index];
    }

    /// <summary> 移除某个位置的元素 </summary>
    /// <param name="index"></param>
    public void RemoveAt(int index) {
        if (index >= Count) {
            return;
        }

        T sub = m_ElmList[index];
        m_ElmList.RemoveAt(index);
        sub.DisplayObject.SetActive(false);
        UIEventListener.Get(sub.ClickRespondObject).onClick = null;
        // Moved after all in-use panels so the next AddElm reuses it.
        m_ElmList.Add(sub);
        m_Count--;
    }

    /// <summary> 清除 </summary>
    public void Clear() {
        // Hides and unbinds every in-use panel; the stored selection is not touched here.
        for (int i = 0; i < Count; i++) {
            var item = m_ElmList[i];
            item.Hide();
            UIEventListener.Get(item.ClickRespondObject).onClick = null;
        }
        m_Count = 0;
    }

    public int Count {
        get { return m_Count; }
    }

    /// <summary> 增加点击响应 </summary>
    public void AddSelectHandler(System.Action<T> handler) {
        m_SelectHandler = handler;
    }

    /// <summary> 移除点击响应 </summary>
    public void RemoveSelectHandler() {
        m_SelectHandler = null;
    }

    /// <summary> 选择某个元素 </summary>
    public void SetSelectElm(int index) {
        // Negative or out-of-range indexes are ignored.
        if (index < 0 || index >= Count) return;

        T elm = m_ElmList[index];
        SetSelectElm(elm);
    }

    /// <summary> 选择某个元素 </summary>
    public void SetSelectElm(T elm) {
        // The handler fires even when elm is already the selected item.
        if (m_SelectedItem != null) m_SelectedItem.IsSelect = false;
        elm.IsSelect = true;
        m_SelectedItem = elm;

        if (m_SelectHandler != null) m_SelectHandler(elm);
    }


    /// <summary> 物品点击处理器 </summary>
    private void ItemClickHandler(PointerEventData pData) {
        if (Count > 0) {
            for (int i = 0, num = Count; i < num; i++) {
                var item = m_ElmList[i];
                // Finds the in-use panel whose DisplayObject is the pressed object.
                if (item.DisplayObject == pData.pointerPress) {
                    SetSelectElm(item);
                    break;
                }
            }
        }
    }

    private T GetCacheSubPanel(int index) {
        while (index >= m_ElmList.Count) {
            var go = GameObject.Instantiate(m_OriginalGo);
            go.transform.SetParent(m_RectTransform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            var sub = new T();
            sub.SetDisplayObject(go);
            m_ElmList.Add(sub);
        }

        var sub1 = m_ElmList[index];
        // Every reused panel is bound without a condition, because selection works even without an
        // external handler.
        UIEventListener.Get(sub1.ClickRespondObject).onClick = ItemClickHandler;
        return sub1;
    }
}
