/*
 * Lets the player choose a town for a build. Open expects the build id as a boxed long in args[0]
 * and an Action<int> in args[1]. Refresh lists every unlocked town and marks the one equal to the
 * build's JobTask as picked. An empty message shows when no town is unlocked. Clicking either
 * button on a row passes the town id to the callback and closes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TownSelectPanel : Panel
{
    GameObject m_CloseBtn;
    GameObject m_CloseBg;
    AdvancedText m_EmptyDescText;
    ScrollView<TownSelectItemSubPanel> m_ScrollView;

    long m_HotelId;
    Action<int> m_SelectCallback;

    public override void Init(Type uiType)
    {
        base.Init(uiType);
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        m_EmptyDescText = opLogicBase.GetComponent<AdvancedText>("EmptyDesc");

        ScrollRect itemSR = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        GameObject itemTemplate = opLogicBase.GetGameObject("TownItem");
        itemTemplate.SetActive(false);
        m_ScrollView = new ScrollView<TownSelectItemSubPanel>();
        m_ScrollView.Init(itemSR, itemTemplate);
    }
    public override void Open(object[] args = null)
    {
        base.Open(args);
        m_HotelId = (long)args[0];
        m_SelectCallback = (Action<int>)args[1];
        Refresh();
    }
    void Refresh()
    {
        m_ScrollView.Clear();

        // GetBuild must return a build for m_HotelId. Its Vo.JobTask is compared with each town id
        // to mark the current pick, e.g. JobTask 3 marks town 3 with the contacting button.
        BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_HotelId);
        Dictionary<int, Visitor.TownConfigLO>.Enumerator em = Visitor.TownConfigLO.Dictionary.GetEnumerator();
        while (em.MoveNext() == true)
        {
            if (Model<VisitorModel, VisitorModelEventType>.Instance.IsUnlock(em.Current.Value.id) == true)
            {
                m_ScrollView.AddElm(em.Current.Value, build.Vo.JobTask == em.Current.Value.id, (Action<TownSelectItemSubPanel>)TownItemClickHandler);
            }
        }
        em.Dispose();

        // The empty message depends on the row count after filtering, not on the size of the
        // config table.
        if (m_ScrollView.Count > 0)
        {
            m_EmptyDescText.gameObject.SetActive(false);
        }
        else
        {
            m_EmptyDescText.gameObject.SetActive(true);
        }
    }
    void TownItemClickHandler(TownSelectItemSubPanel item)
    {
        if (m_SelectCallback != null)
        {
            m_SelectCallback(item.Lo.id);
        }
        // Closes after the callback whether or not a callback was given.
        CloseHandler(null);
    }
    protected override void AddEvent()
    {
        UIEventListener.Get(m_CloseBtn).onClick = CloseHandler;
        UIEventListener.Get(m_CloseBg).onClick = CloseHandler;
    }
    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        UIEventListener.Get(m_CloseBtn).onClick = null;
        UIEventListener.Get(m_CloseBg).onClick = null;
    }
    void CloseHandler(PointerEventData data)
    {
        Singleton<UIManager>.Instance.Close(GetType());
    }
}
