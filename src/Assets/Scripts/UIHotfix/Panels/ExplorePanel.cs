/*
 * Lets the player pick up to four riskers for an exploration run and previews the party before it
 * starts. Open reads an ExplorePanelArgs from args[0], clears earlier picks and rebuilds the
 * roster list. The list is filled only when a Rally build exists. Each click on a roster entry
 * adds or removes its id in m_SelectedList. The four Update methods then recompute the member
 * count, average explore ability, summed level cost and travel time from that list. Pressing start
 * checks the picks and the gold, passes the id list and CallbackArgs to the caller's Callback,
 * then closes the panel.
 */
using System;
using System.Collections.Generic;
using Actor;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ExplorePanel : Panel
{
    GameButton m_StartBtn;
    BtnGrayFx m_StartBtnGrayFx;
    GameObject m_CloseBtn;
    GameObject m_CloseBg;

    Text m_TitleText;
    Text m_MemberInfoValueText;
    Text m_SpeedInfoValueText;
    Text m_CostInfoValueText;
    Text m_TimeInfoValueText;
    Text m_DescText;
    ScrollView<ExploreActorSelectSubPanel> m_ScrollView;
    /// <summary>
    /// Ids of the picked riskers, in click order. This same list object is handed to the callback
    /// on start, and the next Open clears it.
    /// </summary>
    readonly List<long> m_SelectedList = new List<long>();

    ExplorePanelArgs m_Args;

    /// <summary>
    /// Maximum party size. It is enforced in ActorItemClickHandler and shown as the denominator of
    /// the member count, e.g. 2/4.
    /// </summary>
    const int RiskerLimit = 4;

    public override void Init(Type uiType)
    {
        base.Init(uiType);
        m_TitleText = opLogicBase.GetComponent<Text>("TitleText");
        m_MemberInfoValueText = opLogicBase.GetComponent<Text>("MemberInfoValueText");
        m_SpeedInfoValueText = opLogicBase.GetComponent<Text>("SpeedInfoValueText");
        m_CostInfoValueText = opLogicBase.GetComponent<Text>("CostInfoValueText");
        m_TimeInfoValueText = opLogicBase.GetComponent<Text>("TimeInfoValueText");
        m_DescText = opLogicBase.GetComponent<Text>("DescText");

        m_StartBtn = opLogicBase.GetComponent<GameButton>("StartBtn");
        // This is the same StartBtn object as m_StartBtn. ActorItemClickHandler switches the two
        // opposite ways to gray out or enable the button.
        m_StartBtnGrayFx = opLogicBase.GetComponent<BtnGrayFx>("StartBtn");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");

        ScrollRect itemSR = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        GameObject itemTemplate = opLogicBase.GetGameObject("ActorInfo");
        // The template row itself is hidden; the scroll view is given it to build its entries
        // from.
        itemTemplate.SetActive(false);
        m_ScrollView = new ScrollView<ExploreActorSelectSubPanel>();
        m_ScrollView.Init(itemSR, itemTemplate);
        m_ScrollView.AddClickHandler(ActorItemClickHandler);
    }
    public override void Open(object[] args = null)
    {
        base.Open(args);
        // args must hold an ExplorePanelArgs at index 0, otherwise this line or the next throws.
        m_Args = (ExplorePanelArgs)args[0];
        m_TitleText.text = m_Args.Title;
        // Picks from an earlier opening are dropped before the roster is rebuilt, so stale ids
        // cannot feed the stats.
        m_SelectedList.Clear();
        Refresh();
    }
    void Refresh()
    {
        m_ScrollView.Clear();

        // Without a Rally build the roster stays empty and the description text is shown instead.
        // The stat lines still update, showing 0/4, zero ability, zero cost and the time at the
        // model's default speed.
        if (Model<BuildModel, BuildModelEventType>.Instance.HasBuild(BuildType.Rally) == true)
        {
            List<RiskerVo> roster = GetValidRiskerList();
            if (roster != null && roster.Count > 0)
            {
                for (int i = 0, max = roster.Count; i < max; i++)
                {
                    m_ScrollView.AddElm(roster[i]);
                }
            }
            m_DescText.gameObject.SetActive(false);
        }
        else
        {
            m_DescText.gameObject.SetActive(true);
        }

        UpdateMemberInfo();
        UpdateExploreAbilityInfo();
        UpdateCostInfo();
        UpdateTimeInfo();
    }
    /// <summary>
    /// Toggles the clicked risker. A picked id is removed; an unpicked one is added only while
    /// fewer than RiskerLimit are picked. A further pick shows a popup and returns without touching
    /// the button or the stats. E.g. with 4 picked, clicking a picked item drops the count to 3,
    /// and clicking an unpicked one is refused.
    /// </summary>
    void ActorItemClickHandler(ExploreActorSelectSubPanel item)
    {
        if (m_SelectedList.Contains(item.Vo.Id) == true)
        {
            m_SelectedList.Remove(item.Vo.Id);
            item.IsSelect = false;
        }
        else if (m_SelectedList.Count < RiskerLimit)
        {
            m_SelectedList.Add(item.Vo.Id);
            item.IsSelect = true;
        }
        else
        {
            Singleton<PopMgr>.Instance.Show("已达到出战人数上限");
            return;
        }
        // The start button is grayed and disabled when nothing is picked, otherwise enabled.
        if (m_SelectedList.Count <= 0)
        {
            m_StartBtnGrayFx.enabled = true;
            m_StartBtn.enabled = false;
        }
        else
        {
            m_StartBtnGrayFx.enabled = false;
            m_StartBtn.enabled = true;
        }

        UpdateMemberInfo();
        UpdateExploreAbilityInfo();
        UpdateCostInfo();
        UpdateTimeInfo();
    }

    void UpdateMemberInfo()
    {
        m_MemberInfoValueText.text = m_SelectedList.Count + "/" + RiskerLimit;
    }
    /// <summary>
    /// Shows the floored mean ExploreAbility of the picks, e.g. 7, 8 and 10 sum to 25, and 25/3 =
    /// 8.33 is shown as 8. With no picks it shows 0, and the guard keeps the count from being used
    /// as a zero divisor.
    /// </summary>
    void UpdateExploreAbilityInfo()
    {
        int exploreAbility = 0;
        if (m_SelectedList.Count > 0)
        {
            int allExploreAbility = 0;
            for (int i = 0, max = m_SelectedList.Count; i < max; i++)
            {
                RiskerVo vo = Model<RiskerModel, RiskerModelEvent>.Instance.GetRiskerVo(m_SelectedList[i]);
                allExploreAbility += vo.ProVo.ExploreAbility;
            }
            exploreAbility = Mathf.FloorToInt((float)allExploreAbility / m_SelectedList.Count);
        }
        m_SpeedInfoValueText.text = exploreAbility.ToString();
    }
    /// <summary>
    /// Sums the TaskCost that the level config gives for each pick's level. This figure is only a
    /// preview; the charge checked on start comes from BattleManager.GetBattleCost.
    /// </summary>
    void UpdateCostInfo()
    {
        int costInfoValue = 0;
        if (m_SelectedList.Count > 0)
        {
            for (int i = 0, max = m_SelectedList.Count; i < max; i++)
            {
                RiskerVo vo = Model<RiskerModel, RiskerModelEvent>.Instance.GetRiskerVo(m_SelectedList[i]);
                ActorLevelConfigLO lo = ActorLevelConfigLO.Get(vo.Level);
                costInfoValue += lo.TaskCost;
            }
        }
        m_CostInfoValueText.text = costInfoValue.ToString();
    }
    /// <summary>
    /// Travel time is Distance divided by the mean MoveSpeed of the picks, or by the model's
    /// ProFactor.MoveSpeed when none are picked. E.g. distance 600 with speeds 4 and 6 gives a mean
    /// of 5 and 120 seconds, which TimeUtils.ConvertSecondToHms formats.
    /// </summary>
    void UpdateTimeInfo()
    {
        float speedValue = Model<RiskerModel, RiskerModelEvent>.Instance.ProFactor.MoveSpeed;
        if (m_SelectedList.Count > 0)
        {
            float totalSpeed = 0;
            for (int i = 0, max = m_SelectedList.Count; i < max; i++)
            {
                RiskerVo vo = Model<RiskerModel, RiskerModelEvent>.Instance.GetRiskerVo(m_SelectedList[i]);
                totalSpeed += vo.ProVo.MoveSpeed;
            }
            speedValue = totalSpeed / m_SelectedList.Count;
        }
        float timeValue = m_Args.Distance / speedValue;
        m_TimeInfoValueText.text = TimeUtils.ConvertSecondToHms(timeValue);
    }
    /// <summary>
    /// Builds the roster from the model's resident ids. It keeps only riskers whose BattleIndex is
    /// zero or less and whose Home is above zero, and returns an empty list rather than null when
    /// none qualify.
    /// </summary>
    List<RiskerVo> GetValidRiskerList()
    {
        List<RiskerVo> result = new List<RiskerVo>();
        List<long> roster = Model<RiskerModel, RiskerModelEvent>.Instance.GetRsidentList();
        if (roster != null && roster.Count > 0)
        {
            for (int i = 0; i < roster.Count; i++)
            {
                RiskerVo vo = Model<RiskerModel, RiskerModelEvent>.Instance.GetRiskerVo(roster[i]);
                if (vo.BattleIndex <= 0 && vo.Home > 0)
                {
                    result.Add(vo);
                }
            }
        }
        return result;
    }
    protected override void AddEvent()
    {
        base.AddEvent();
        // The close button and the background both route to the same close handler.
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = CloseClickHandler;
        UIEventListener.Get(m_CloseBg.gameObject).onClick = CloseClickHandler;
        UIEventListener.Get(m_StartBtn.gameObject).onClick = StartClickHandler;
    }
    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = null;
        UIEventListener.Get(m_CloseBg.gameObject).onClick = null;
        UIEventListener.Get(m_StartBtn.gameObject).onClick = null;
    }
    void CloseClickHandler(PointerEventData eData)
    {
        Singleton<UIManager>.Instance.Close(GetType());
    }
    /// <summary>
    /// With no picks, or when Gold is below the cost from BattleManager, this shows a popup and
    /// leaves the panel open. Otherwise the caller's Callback receives m_SelectedList and
    /// CallbackArgs. The panel then closes, even when no callback was given.
    /// </summary>
    void StartClickHandler(PointerEventData eData)
    {
        if (m_SelectedList.Count <= 0)
        {
            Singleton<PopMgr>.Instance.Show("没有选择出战成员，不可探索。");
            return;
        }
        int costValue = Singleton<BattleManager>.Instance.GetBattleCost(m_SelectedList);
        if (Model<WalletModel, WalletModelEvent>.Instance.Gold < costValue)
        {
            Singleton<PopMgr>.Instance.Show("金币不足。");
            return;
        }
        if (m_Args != null && m_Args.Callback != null)
        {
            m_Args.Callback(m_SelectedList, m_Args.CallbackArgs);
        }
        Singleton<UIManager>.Instance.Close(GetType());
    }
}

/// <summary>
/// Inputs from the panel's opener: Title fills the header and Distance drives the time estimate.
/// Callback is invoked with the picked ids and CallbackArgs when the player starts.
/// </summary>
public class ExplorePanelArgs
{
    public string Title;
    public float Distance;
    public Action<List<long>, object> Callback;
    public object CallbackArgs;
}
