/*
 * Keeps a pool of sub panels cloned from a template under a ScrollRect's content. The first Count
 * entries are shown in add order, and the rest stay hidden at the end of the list for reuse.
 * AddElm takes the next pooled panel, cloning one when the pool is short, then opens it and can
 * show a divider before it. RemoveAt and Clear hide panels without destroying them. Init must run
 * first, and AddClickHandler must be set before AddElm, because the click listener is bound only
 * when a panel is taken from the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary> 滚动条视图 </summary>
public class ScrollView<T> where T : SubPanel, new() {
    private ScrollRect m_ScrollRect;
    private RectTransform m_RectTransform;
    private GameObject m_OriginalGo;
    private GameObject m_SplitGo;
    /// <summary>
    /// Maximum number of visible elements; zero or negative (the default -1) means unlimited.
    /// </summary>
    private int m_Limit;
    /// <summary>
    /// Number of leading entries in m_ElmList that are in use; entries at or past it are hidden
    /// spares.
    /// </summary>
    private int m_Count;
    private List<T> m_ElmList = new List<T>();
    private System.Action<T> m_ClickHandler;
    /// <summary>
    /// Divider clones; the divider at index i sits before element i, so index 0 is kept hidden.
    /// </summary>
    private List<GameObject> m_SplitList = new List<GameObject>();

    public void Init(ScrollRect scrollRect, GameObject originalGo, GameObject splitGo = null, int limit = -1) {
        m_ScrollRect = scrollRect;
        m_RectTransform = m_ScrollRect.content;
        m_OriginalGo = originalGo;
        m_SplitGo = splitGo;
        m_Limit = limit;
        m_Count = 0;
        // The template is hidden so only its clones appear in the list.
        m_OriginalGo.SetActive(false);
    }

    /// <summary> 添加元素 </summary>
    public T AddElm(params object[] arg) {
        // Example: with limit 3 and 3 shown, element 0 is dropped, the new one lands at index 2
        // and the count stays 3.
        if (m_Limit > 0 && m_Count >= m_Limit) {
            RemoveAt(0);
        }

        // The first element gets no divider. Each later one turns on the divider at its own index,
        // creating dividers up to that index if needed.
        if (m_SplitGo != null && Count > 0) {
            GetSplitGo(Count).SetActive(true);
        }

        var sub = GetCacheSubPanel(Count);
        sub.Open(arg);
        sub.Show();
        // ScrollIndex records the position at add time; RemoveAt does not renumber it when later
        // elements shift down.
        sub.ScrollIndex = Count;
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
        // Indexes at or past Count are ignored.
        if (index >= Count) {
            return;
        }

        //移除分割线
        if (m_SplitGo != null && index < m_SplitList.Count) {
            // The divider at this index is hidden and moved to the end of the pool, so later
            // dividers shift down together with their elements.
            var splitGo = m_SplitList[index];
            m_SplitList.RemoveAt(index);
            splitGo.SetActive(false);
            m_SplitList.Add(splitGo);
            // After the first element is removed, the divider of the new first element now sits at
            // index 0 and is hidden, so the list never starts with a divider.
            if (index == 0) {
                m_SplitList[0].SetActive(false);
            }
        }

        //移除对象
        var sub = m_ElmList[index];
        m_ElmList.RemoveAt(index);
        sub.DisplayObject.SetActive(false);
        UIEventListener.Get(sub.ClickRespondObject).onClick = null;
        // The removed panel goes after all in-use panels, so the next AddElm reuses it.
        m_ElmList.Add(sub);
        m_Count--;
    }

    /// <summary> 清除 </summary>
    public void Clear() {
        for (int i = 0; i < m_Count; i++) {
            var item = m_ElmList[i];
            // Only active panels are hidden and unbound; all panels stay in the pool for reuse.
            if (item.DisplayObject.activeSelf) {
                item.Hide();
                UIEventListener.Get(item.ClickRespondObject).onClick = null;
            }
        }

        for (int i = 0; i < m_SplitList.Count; i++) {
            GameObject go = m_SplitList[i];
            if (go.activeSelf) {
                go.SetActive(false);
            }
        }

        m_Count = 0;
    }

    public int Count {
        get { return m_Count; }
    }

    /// <summary> 显示 </summary>
    public void Show() {
        for (int i = 0; i < Count; i++) {
            m_ElmList[i].Show();
        }
    }

    /// <summary> 隐藏 </summary>
    public void Hide() {
        for (int i = 0; i < Count; i++) {
            m_ElmList[i].Hide();
        }
    }

    public float Width {
        get { return m_RectTransform.sizeDelta.x; }
    }

    public float Height {
        get { return m_RectTransform.sizeDelta.y; }
    }

    /// <summary>
    /// Moves the content directly in local space instead of through the ScrollRect's normalized
    /// positions.
    /// </summary>
    public void RollTo(float x, float y) {
        m_RectTransform.transform.localPosition = new Vector3(x, y, 0);
    }

    // 自动刷新位置
    public void ResetVerticalPosition() {
        // A vertical normalized position of 1 is the top of the content.
        m_ScrollRect.verticalNormalizedPosition = 1f;
    }

    // 自动刷新位置
    public void ResetHorizontalPosition() {
        // A horizontal normalized position of 1 is the right end of the content.
        m_ScrollRect.horizontalNormalizedPosition = 1f;
    }

    public GameObject GameObject {
        get { return m_ScrollRect.gameObject; }
    }

    /// <summary> 增加点击响应 </summary>
    public void AddClickHandler(System.Action<T> handler) {
        m_ClickHandler = handler;
    }

    /// <summary> 移除点击响应 </summary>
    public void RemoveClickHandler() {
        m_ClickHandler = null;
    }

    /// <summary> 物品点击处理器 </summary>
    private void ItemClickHandler(PointerEventData eData) {
        // Compares the pressed object with every pooled panel's ClickRespondObject and passes the
        // first match to the handler.
        if (m_ClickHandler != null && m_ElmList.Count > 0) {
            for (int i = 0, num = m_ElmList.Count; i < num; i++) {
                var item = m_ElmList[i];
                if (item.ClickRespondObject == eData.pointerPress) {
                    m_ClickHandler(item);
                    break;
                }
            }
        }
    }

    #region
    private T GetCacheSubPanel(int index) {
        // Grows the pool until the index exists, cloning the template under the content with unit
        // scale and zero local position.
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
        // The click binding is set each time a panel is reused, so a handler set later applies
        // only to elements added after it.
        if (m_ClickHandler != null) {
            UIEventListener.Get(sub1.ClickRespondObject).onClick = ItemClickHandler;
        }
        else {
            UIEventListener.Get(sub1.ClickRespondObject).onClick = null;
        }
        return sub1;
    }

    private GameObject GetSplitGo(int index) {
        // Same growth as the panel pool; GetSplitGo(1) on an empty pool creates dividers 0 and 1.
        while (index >= m_SplitList.Count) {
            var go = GameObject.Instantiate(m_SplitGo);
            go.transform.SetParent(m_RectTransform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            m_SplitList.Add(go);
        }
        return m_SplitList[index];
    }
    #endregion
}
