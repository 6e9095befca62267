/*
 * Shows short toast messages stacked above an anchor at 80% of screen height, preparing one
 * message at a time. While m_PrepareElm waits for its layout callback, new messages queue in
 * m_Stack. Each LayoutCompleteHandler pushes existing toasts up, plays the new one and starts the
 * next queued message. Finished toasts are reset and pooled, and GetElm reuses pooled ones before
 * cloning the hidden template.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 刷屏信息界面
/// </summary>
public class PopMsgPanel : Panel
{
    /// <summary>
    /// Pending messages are read from index 0, so they are shown first in, first out.
    /// </summary>
    private List<string> m_Stack = new List<string>();

    private Transform m_RootTransform;
    private GameObject m_ElmGo;
    private List<PopMsgElm> m_ElmList = new List<PopMsgElm>();
    private List<PopMsgElm> m_PoolList = new List<PopMsgElm>();
    private PopMsgElm m_PrepareElm;
    private Vector3 m_CenterPosition;
    private const float Distance = 10f;
    private const float HeightRate = 0.8f;

    public override void Init(Type uiType)
    {
        base.Init(uiType);
        m_RootTransform = opLogicBase.GetComponent<Transform>("LayoutRect");
        m_ElmGo = opLogicBase.GetGameObject("Root");
        m_ElmGo.SetActive(false);
        // The anchor is converted from screen pixels to canvas space once, at Init, and stored.
        m_CenterPosition = new Vector3(Screen.width * 0.5f, Screen.height * HeightRate);
        m_CenterPosition = UIManager.Instance.GetCanvasFitPosition(m_CenterPosition);
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        // Messages queued while the panel was closed resume here with the oldest one. The rest
        // follow through LayoutCompleteHandler.
        if (m_Stack.Count > 0)
        {
            var info = m_Stack[0];
            m_Stack.RemoveAt(0);
            InitPopElm(info);
        }
    }

    public void ShowPop(string info)
    { 
        if (string.IsNullOrEmpty(info))
        {
            return;
        }
        // Only one element is in layout at a time. A pending element or a missing template sends
        // the message to the queue.
        if (m_PrepareElm != null || m_ElmGo==null)
        {
            //排队
            m_Stack.Add(info);
            return;
        }
        InitPopElm(info);
    }

    private void InitPopElm(string info)
    {
        m_PrepareElm = GetElm();
        m_PrepareElm.Reset();
        m_PrepareElm.InitLayout(info, LayoutCompleteHandler);
    }

    private void LayoutCompleteHandler(PopMsgElm elm)
    {
        // Only the element currently being prepared is placed; callbacks from any other element
        // are ignored.
        if (m_PrepareElm.Equals(elm))
        {
            if (m_ElmList.Count > 0)
            {
                // Example: a new toast of height 30 and two toasts A (older) and B (newer), each
                // 40 high. The offset starts at 40, so B moves to center+40. The offset then grows
                // by 50 to 90, so A moves to center+90. The newest toast sits at the center and
                // older ones rise above it.
                float height = m_PrepareElm.Height + Distance;
                for (int i = m_ElmList.Count - 1; i >= 0; i--)
                {
                    PopMsgElm elmItem = m_ElmList[i];
                    elmItem.RootMoveTo(m_CenterPosition + new Vector3(0, height));
                    height += elmItem.Height + Distance;
                }
            }
            
            m_PrepareElm.Play(m_CenterPosition, PopCompleteHandler);
            m_ElmList.Add(m_PrepareElm);
            m_PrepareElm = null;
            if (m_Stack.Count > 0)
            {
                var info = m_Stack[0];
                m_Stack.RemoveAt(0);
                this.InitPopElm(info);
            }
        }
    }

    private void PopCompleteHandler(PopMsgElm elm)
    {
        // Only elements still tracked as on screen are reset and pooled. Recover also refuses an
        // element that is already in the pool.
        if (m_ElmList.Contains(elm))
        {
            m_ElmList.Remove(elm);
            elm.Reset();
            Recover(elm);
        }
    }

    /// <summary>
    /// 清除队列中所有的提示框
    /// </summary>
    public void ClearAll()
    {
        if (m_PrepareElm != null)
        {
            m_PrepareElm.Reset();
            m_PrepareElm = null;
        }

        if (m_ElmList.Count > 0)
        {
            for (int i = 0; i < m_ElmList.Count; i++)
            {
                m_ElmList[i].Reset();
            }
            m_ElmList.Clear();
        }
        m_Stack.Clear();
    }

    public PopMsgElm GetElm()
    {
        // The pool is taken from the front. With an empty pool the template is cloned under
        // LayoutRect with zero local position and unit scale.
        if (m_PoolList.Count > 0)
        {
            var item= m_PoolList[0];
            m_PoolList.RemoveAt(0);
            return item;
        }

        PopMsgElm res = new PopMsgElm();
        res.SetDisplayObject(UnityEngine.Object.Instantiate(m_ElmGo));
        res.DisplayObject.transform.SetParent(m_RootTransform);
        res.DisplayObject.transform.localPosition = Vector3.zero;
        res.DisplayObject.transform.localScale = Vector3.one;
        return res;
    }

    public void Recover(PopMsgElm elm)
    {
        if (!m_PoolList.Contains(elm))
        {
            m_PoolList.Add(elm);
        }
    }
}
