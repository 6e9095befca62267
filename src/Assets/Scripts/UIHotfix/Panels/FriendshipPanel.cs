/*
 * Lists towns from the town config table in a scroll view, skipping a town whose NeedTown
 * prerequisite is set but not yet unlocked. The list is rebuilt on each Open and whenever the
 * visitor model raises ExploreComplete while the panel's events are registered. The close button
 * and the background both close the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class FriendshipPanel : Panel
{
    GameObject m_CloseBtn;
    GameObject m_CloseBg;
    ScrollView<FriendshipItemSubPanel> m_ScrollView;

    public override void Init(Type uiType)
    {
        base.Init(uiType);
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        ScrollRect itemSR = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        GameObject itemTemplate = opLogicBase.GetGameObject("TownItem");
        itemTemplate.SetActive(false);
        m_ScrollView = new ScrollView<FriendshipItemSubPanel>();
        m_ScrollView.Init(itemSR, itemTemplate);
    }
    public override void Open(object[] args = null)
    {
        base.Open(args);
        Refresh();
    }
    void Refresh()
    {
        m_ScrollView.Clear();

        // Towns with a NeedTown of zero or less are always listed; the others only once the
        // required town is unlocked. Row order follows the dictionary's enumeration order.
        Dictionary<int, Visitor.TownConfigLO>.Enumerator em = Visitor.TownConfigLO.Dictionary.GetEnumerator();
        while (em.MoveNext() == true)
        {
            if (em.Current.Value.NeedTown > 0)
            {
                if (Model<VisitorModel, VisitorModelEventType>.Instance.IsUnlock(em.Current.Value.NeedTown) == false)
                {
                    continue;
                }
            }
            m_ScrollView.AddElm(em.Current.Value);
        }
        // The dictionary enumerator is a struct used by hand, so it is disposed explicitly after
        // the loop.
        em.Dispose();
    }
    private void ExploreCompleteHandler(IEventListener<VisitorModelEventType> target, object args)
    {
        Refresh();
    }

    protected override void AddEvent()
    {
        Model<VisitorModel, VisitorModelEventType>.Instance.AddEventListener(VisitorModelEventType.ExploreComplete, ExploreCompleteHandler);
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = CloseHandler;
        UIEventListener.Get(m_CloseBg).onClick = CloseHandler;
    }
    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        Model<VisitorModel, VisitorModelEventType>.Instance.RemoveEventListener(VisitorModelEventType.ExploreComplete, ExploreCompleteHandler);
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = null;
        UIEventListener.Get(m_CloseBg).onClick = null;
    }
    void CloseHandler(PointerEventData data)
    {
        Singleton<UIManager>.Instance.Close(GetType());
    }
}
