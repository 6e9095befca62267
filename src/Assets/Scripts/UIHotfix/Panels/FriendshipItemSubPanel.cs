/*
 * One town row in the friendship list, showing the town's texture, name, level and description
 * plus a state taken from the visitor model. Open takes the town config from arg[0] and refreshes.
 * An unlocked town shows its friendship value and description, a town with an explore task shows a
 * battle view button, and any other town shows the explore button. The explore button opens
 * ExplorePanel with a callback that creates the battle for this town with the chosen riskers.
 * Model events refresh the row when its town's friendship changes or an exploration starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FriendshipItemSubPanel : SubPanel
{
    RawImage m_TownTexture;
    Text m_NameText;
    Text m_DescText;
    Text m_LevelText;
    AdvancedText m_FriendshipValueText;
    AdvancedText m_FriendshipDescText;
    GameButton m_ExploreBtn;
    GameButton m_SeeBattleBtn;
    GameButton m_ContactingBtn;
    GameButton m_SelectBtn;

    long m_BuildId;
    Visitor.TownConfigLO m_Lo;
    public Visitor.TownConfigLO Lo
    {
        get { return m_Lo; }
    }

    protected override void Init()
    {
        base.Init();
        m_TownTexture = opLogicBase.GetComponent<RawImage>("Texture");
        m_NameText = opLogicBase.GetComponent<Text>("NameText");
        m_DescText = opLogicBase.GetComponent<Text>("DescText");
        m_LevelText = opLogicBase.GetComponent<Text>("VisitorLvValue");
        m_FriendshipValueText = opLogicBase.GetComponent<AdvancedText>("FriendshipValueText");
        m_FriendshipDescText = opLogicBase.GetComponent<AdvancedText>("FriendshipDescText");

        m_ExploreBtn = opLogicBase.GetComponent<GameButton>("ExploreBtn");
        m_SeeBattleBtn = opLogicBase.GetComponent<GameButton>("SeeBattleBtn");
        m_ContactingBtn = opLogicBase.GetComponent<GameButton>("ContactingBtn");
        m_SelectBtn = opLogicBase.GetComponent<GameButton>("SelectBtn");

        // The contacting and select buttons are hidden here, and Refresh never shows them.
        m_ContactingBtn.gameObject.SetActive(false);
        m_SelectBtn.gameObject.SetActive(false);
    }
    public override void Open(params object[] arg)
    {
        base.Open(arg);
        m_Lo = arg[0] as Visitor.TownConfigLO;
        Refresh();
    }
    public override void Refresh()
    {
        Texture txt = Singleton<GameResMgr>.Instance.GetTexture(m_Lo.Texture, TextureSubFolderName.Towns);
        m_TownTexture.texture = txt;
        m_NameText.text = m_Lo.Name;
        m_LevelText.text = m_Lo.Level.ToString();
        m_DescText.text = m_Lo.Desc;

        // Unlock is checked before an explore task, so an unlocked town shows friendship even if
        // the model also reports a task.
        if (Model<VisitorModel, VisitorModelEventType>.Instance.IsUnlock(m_Lo.id) == true)
        {
            m_FriendshipValueText.gameObject.SetActive(true);
            m_FriendshipDescText.gameObject.SetActive(true);
            m_ExploreBtn.gameObject.SetActive(false);
            m_SeeBattleBtn.gameObject.SetActive(false);
            // Calls the event handler directly with this town's id, so the friendship text fills
            // now instead of on the next event.
            FriendshipUpdateHandler(null, m_Lo.id);
            return;
        }
        else if (Model<VisitorModel, VisitorModelEventType>.Instance.HasExploreTask(m_Lo.id) == true)
        {
            m_FriendshipValueText.gameObject.SetActive(false);
            m_FriendshipDescText.gameObject.SetActive(false);
            m_ExploreBtn.gameObject.SetActive(false);
            m_SeeBattleBtn.gameObject.SetActive(true);
        }
        else
        {
            m_FriendshipValueText.gameObject.SetActive(false);
            m_FriendshipDescText.gameObject.SetActive(false);
            m_ExploreBtn.gameObject.SetActive(true);
            m_SeeBattleBtn.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Runs for FriendShipUpdate events and from Refresh. args must box an int town id, and only
    /// the matching row updates. The value shows as current/total, e.g. 30/100, where the total
    /// comes from GetFriendshipTotal for the current friendship. A fallback message is shown when
    /// the description is empty.
    /// </summary>
    void FriendshipUpdateHandler(IEventListener<VisitorModelEventType> target, object args)
    {
        int id = (int)args;
        if (m_Lo.id.Equals(id) == true)
        {
            TownVo vo = Model<VisitorModel, VisitorModelEventType>.Instance.GetTownVo(m_Lo.id);
            m_FriendshipValueText.text = vo.Friendship + "/" + Model<VisitorModel, VisitorModelEventType>.Instance.GetFriendshipTotal(vo.Friendship);
            string desc = Model<VisitorModel, VisitorModelEventType>.Instance.GetFriendshipDesc(vo.Friendship);
            m_FriendshipDescText.text = desc.Length > 0 ? desc : "找不到语言配置";
        }
    }
    /// <summary>
    /// Re-runs Refresh when an exploration starts for this town, so the buttons follow the model's
    /// new state.
    /// </summary>
    private void ExploreUpdateHandler(IEventListener<VisitorModelEventType> target, object args)
    {
        int id = (int)args;
        if (m_Lo.id.Equals(id) == true)
        {
            Refresh();
        }
    }
    protected override void AddEvent()
    {
        Model<VisitorModel, VisitorModelEventType>.Instance.AddEventListener(VisitorModelEventType.FriendShipUpdate, FriendshipUpdateHandler);
        Model<VisitorModel, VisitorModelEventType>.Instance.AddEventListener(VisitorModelEventType.ExploreStart, ExploreUpdateHandler);

        UIEventListener.Get(m_ExploreBtn.gameObject).onClick = SelectFightersBtnHandler;
        UIEventListener.Get(m_SeeBattleBtn.gameObject).onClick = SeeBattleBtnHandler;
    }
    protected override void RemoveEvent()
    {
        Model<VisitorModel, VisitorModelEventType>.Instance.RemoveEventListener(VisitorModelEventType.FriendShipUpdate, FriendshipUpdateHandler);
        Model<VisitorModel, VisitorModelEventType>.Instance.RemoveEventListener(VisitorModelEventType.ExploreStart, ExploreUpdateHandler);

        UIEventListener.Get(m_ExploreBtn.gameObject).onClick = null;
        UIEventListener.Get(m_SeeBattleBtn.gameObject).onClick = null;
        base.RemoveEvent();
    }
    /// <summary>
    /// Closes FriendshipPanel, then opens ExplorePanel as a pop panel with this town's distance.
    /// The town id rides in CallbackArgs and comes back to ExploreSelectHandler.
    /// </summary>
    void SelectFightersBtnHandler(PointerEventData eData)
    {
        ExplorePanelArgs args = new ExplorePanelArgs();
        args.Title = "疏通道路";
        args.Distance = m_Lo.Distance;
        args.Callback = ExploreSelectHandler;
        args.CallbackArgs = m_Lo.id;

        Singleton<UIManager>.Instance.Close(typeof(FriendshipPanel));
        Singleton<UIManager>.Instance.Open(typeof(ExplorePanel), LayerType.PopPanel, args);
    }
    /// <summary>
    /// Closes FriendshipPanel before looking up the town. If the town vo or its ConfigVo is
    /// missing, nothing else opens.
    /// </summary>
    void SeeBattleBtnHandler(PointerEventData eData)
    {
        Singleton<UIManager>.Instance.Close(typeof(FriendshipPanel));
        TownVo vo = Model<VisitorModel, VisitorModelEventType>.Instance.GetTownVo(m_Lo.id);
        if (vo != null && vo.ConfigVo != null)
        {
            Singleton<UIManager>.Instance.Open(typeof(BattleViewePanel), LayerType.PopPanel, vo.ConfigVo.Index);
        }
    }
    /// <summary>
    /// Callback from ExplorePanel, which only calls it with at least one pick. args is unboxed back
    /// to the int town id for CreateBattle.
    /// </summary>
    void ExploreSelectHandler(List<long> fighters, object args)
    {
        if (fighters != null && fighters.Count > 0)
        {
            int id = (int)args;
            Model<VisitorModel, VisitorModelEventType>.Instance.CreateBattle(id, fighters);
        }
    }
}
