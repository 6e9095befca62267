/*
 * Drives the bottom bar of the main screen: menu buttons that open pop-up panels, gold, research
 * and population readouts, a build-preview info box and a town exploration progress label. Open
 * fills the readouts once by calling each handler with a null sender, and model events registered
 * in AddEvent and dropped in RemoveEvent keep them current. Exploration progress comes from
 * whichever battle parser VisitorModel reports, and the panel listens to one parser at a time,
 * releasing it when exploration ends or the panel closes. The preview box is a
 * BuildStateInfoSubPanel over the BuildPreviewInfo object, shown only while BuildModel has a
 * preview building.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BottomMenuPanel : Panel
{
    private GameObject m_BtnRoot;
    private GameObject m_BuildBtnGo;
    private GameObject m_ResidentBtnGo;
    private GameObject m_DiplomacyBtnGo;
    private GameObject m_TownBtnGo;
    private GameObject m_SystemBtnGo;
    private GameObject m_TownBattleProgressGo;
    private Text m_TownBattleProgressText;
    private BuildStateInfoSubPanel m_BuildStateInfo;
    /// <summary>
    /// Parser whose ProgressUpdate event this panel listens to; null when no exploration is running
    /// and after Close.
    /// </summary>
    private IBattleParser m_CurTownBattleParser;
    private AdvancedText m_GoldText;
    private AdvancedText m_ResearchText;
    private AdvancedText m_PopulationText;
    private TooltipBinder m_GoldTip;
    private TooltipBinder m_ResearchTip;

    public override void Init(Type uiType)
    {
        base.Init(uiType);
        this.m_BtnRoot = this.opLogicBase.GetGameObject("MenuBtns");
        this.m_BuildBtnGo = this.opLogicBase.GetGameObject("BuildBtn");
        this.m_ResidentBtnGo = this.opLogicBase.GetGameObject("ResidentBtn");
        this.m_DiplomacyBtnGo = this.opLogicBase.GetGameObject("DiplomacyBtn");
        this.m_TownBtnGo = this.opLogicBase.GetGameObject("TownBtn");
        this.m_SystemBtnGo = this.opLogicBase.GetGameObject("SystemBtn");
        this.m_TownBattleProgressGo = this.opLogicBase.GetGameObject("TownBattleProgress");
        this.m_TownBattleProgressText = this.opLogicBase.GetComponent<Text>("TownBattleProgressText");
        this.m_GoldText = this.opLogicBase.GetComponent<AdvancedText>("GoldValueText");
        this.m_ResearchText = this.opLogicBase.GetComponent<AdvancedText>("ResearchValueText");
        this.m_PopulationText = this.opLogicBase.GetComponent<AdvancedText>("ResidentValueText");
        this.m_GoldTip = this.opLogicBase.GetComponent<TooltipBinder>("GoldValueText");
        this.m_ResearchTip = this.opLogicBase.GetComponent<TooltipBinder>("ResearchValueText");
        GameObject previewInfoGo = this.opLogicBase.GetGameObject("BuildPreviewInfo");
        // The sub-panel is created and hidden here, and afterwards only opened or hidden by
        // BuildPreviewUpdateHandler.
        this.m_BuildStateInfo = new BuildStateInfoSubPanel();
        this.m_BuildStateInfo.SetDisplayObject(previewInfoGo);
        this.m_BuildStateInfo.Hide();
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        // The model events fire only on change, so each handler is called directly with a null
        // sender to show current values as soon as the panel opens. GuideModel is then asked to
        // update on its next frame.
        this.GoldChangeHandler(null);
        this.ResearchChangeHandler(null);
        this.ResidentChangeHandler(null);
        this.ResidentMaxChangeHandler(null);
        this.TownExploreStateUpdateHandler(null);
        Model<GuideModel, GuideModelEventType>.Instance.UpdateAtNextFrame();
    }

    public void ShowOperate()
    {
        this.m_BtnRoot.SetActive(true);
    }

    public void HideOperate()
    {
        this.m_BtnRoot.SetActive(false);
    }

    public void BuildPreviewUpdateHandler(IEventListener<BuildModelEventType> target, object args = null)
    {
        // The preview building is passed to the sub-panel as its proxy, and that proxy decides
        // which buttons it shows; with no preview the box is hidden.
        if (Model<BuildModel, BuildModelEventType>.Instance.PreviewBuild != null)
        {
            this.m_BuildStateInfo.Open(Model<BuildModel, BuildModelEventType>.Instance.PreviewBuild);
            return;
        }
        this.m_BuildStateInfo.Hide();
    }

    protected override void AddEvent()
    {
        UIEventListener.Get(this.m_BuildBtnGo).onClick = this.ClickBuildBtnHandler;
        UIEventListener.Get(this.m_ResidentBtnGo).onClick = this.ClickResidentBtnHandler;
        UIEventListener.Get(this.m_TownBtnGo).onClick = this.ClickTownInfoBtnHandler;
        UIEventListener.Get(this.m_DiplomacyBtnGo).onClick = this.ClickFriendshipBtnHandler;
        UIEventListener.Get(this.m_SystemBtnGo).onClick = this.ClickSystemBtnHandler;
        // Exploration start and complete share one handler, which re-reads VisitorModel rather
        // than using the event arguments.
        Model<WalletModel, WalletModelEvent>.Instance.AddEventListener(WalletModelEvent.GoldUpdate, this.GoldChangeHandler);
        Model<WalletModel, WalletModelEvent>.Instance.AddEventListener(WalletModelEvent.ResearchUpdate, this.ResearchChangeHandler);
        Model<RiskerModel, RiskerModelEvent>.Instance.AddEventListener(RiskerModelEvent.ResidentAmountUpdate, this.ResidentChangeHandler);
        Model<BuildModel, BuildModelEventType>.Instance.AddEventListener(BuildModelEventType.PreviewStateUpdate, this.BuildPreviewUpdateHandler);
        // A map part change can alter the resident cap, so it also rewrites the population text.
        Model<MapModel, MapModelEventType>.Instance.AddEventListener(MapModelEventType.MapPartChange, this.ResidentMaxChangeHandler);
        Model<VisitorModel, VisitorModelEventType>.Instance.AddEventListener(VisitorModelEventType.ExploreStart, this.TownExploreStateUpdateHandler);
        Model<VisitorModel, VisitorModelEventType>.Instance.AddEventListener(VisitorModelEventType.ExploreComplete, this.TownExploreStateUpdateHandler);
    }
    protected override void RemoveEvent()
    {
        UIEventListener.Get(this.m_BuildBtnGo).onClick = null;
        UIEventListener.Get(this.m_ResidentBtnGo).onClick = null;
        UIEventListener.Get(this.m_TownBtnGo).onClick = null;
        UIEventListener.Get(this.m_DiplomacyBtnGo).onClick = null;
        UIEventListener.Get(this.m_SystemBtnGo).onClick = null;
        Model<WalletModel, WalletModelEvent>.Instance.RemoveEventListener(WalletModelEvent.GoldUpdate, this.GoldChangeHandler);
        Model<WalletModel, WalletModelEvent>.Instance.RemoveEventListener(WalletModelEvent.ResearchUpdate, this.ResearchChangeHandler);
        Model<RiskerModel, RiskerModelEvent>.Instance.RemoveEventListener(RiskerModelEvent.ResidentAmountUpdate, this.ResidentChangeHandler);
        Model<BuildModel, BuildModelEventType>.Instance.RemoveEventListener(BuildModelEventType.PreviewStateUpdate, this.BuildPreviewUpdateHandler);
        Model<MapModel, MapModelEventType>.Instance.RemoveEventListener(MapModelEventType.MapPartChange, this.ResidentMaxChangeHandler);
        Model<VisitorModel, VisitorModelEventType>.Instance.RemoveEventListener(VisitorModelEventType.ExploreStart, this.TownExploreStateUpdateHandler);
        Model<VisitorModel, VisitorModelEventType>.Instance.RemoveEventListener(VisitorModelEventType.ExploreComplete, this.TownExploreStateUpdateHandler);
        base.RemoveEvent();
    }

    private void ClickBuildBtnHandler(PointerEventData eData)
    {
        Singleton<UIManager>.Instance.Open(typeof(BuildPreviewPanel), LayerType.PopPanel);
    }

    private void ClickResidentBtnHandler(PointerEventData eData)
    {
        Singleton<UIManager>.Instance.Open(typeof(ResidentPanel), LayerType.PopPanel);
    }

    private void ClickTownInfoBtnHandler(PointerEventData eData)
    {
        Singleton<UIManager>.Instance.Open(typeof(TownInfoPanel), LayerType.PopPanel);
    }

    private void ClickFriendshipBtnHandler(PointerEventData eData)
    {
        Common.GameSettingLO lo = Common.GameSettingLO.Get("User_FriendshipUnlock");
        // A null unlock expression counts as unlocked and skips evaluation. Otherwise the
        // expression's result is cast to bool, and false shows a pop-up message instead of the
        // friendship panel.
        if (lo.Content == null || (bool)Singleton<ExpressionManager>.Instance.Run(lo.Content))
        {
            Singleton<UIManager>.Instance.Open(typeof(FriendshipPanel), LayerType.PopPanel);
        }
        else
        {
            Singleton<PopMgr>.Instance.Show("功能尚未开启。");
        }
    }

    private void ClickSystemBtnHandler(PointerEventData eData)
    {
        Singleton<UIManager>.Instance.Open(typeof(SettingPanel), LayerType.PopPanel);
    }

    private void GoldChangeHandler(IEventListener<WalletModelEvent> target, object args = null)
    {
        int value = Model<WalletModel, WalletModelEvent>.Instance.Gold;
        Color color;

        // Gold below zero is drawn red-orange (1, 0.1, 0), zero or above white. The label uses
        // StringUtils.GetSimpleValue, while the tooltip holds the plain integer text, for example
        // "-250".
        if (value >= 0)
        {
            color = Color.white;
        }
        else
        {
            color = new Color(1, 0.1f, 0);
        }

        m_GoldText.text = StringUtils.GetSimpleValue(value);
        m_GoldText.color = color;
        m_GoldTip.Tooltip = value.ToString();
    }

    private void ResearchChangeHandler(IEventListener<WalletModelEvent> target, object args = null)
    {
        int value = Model<WalletModel, WalletModelEvent>.Instance.Research;
        Color color;

        // Same colour rule as gold: research below zero turns red-orange.
        if (value >= 0)
        {
            color = Color.white;
        }
        else
        {
            color = new Color(1, 0.1f, 0);
        }

        m_ResearchText.text = StringUtils.GetSimpleValue(value);
        m_ResearchText.color = color;
        m_ResearchTip.Tooltip = value.ToString();
    }

    private void ResidentChangeHandler(IEventListener<RiskerModelEvent> target, object args = null)
    {
        // Text is "amount/max": 12 residents with a cap of 20 shows "12/20".
        m_PopulationText.text = Model<RiskerModel, RiskerModelEvent>.Instance.ResidentAmount + "/" + Model<RiskerModel, RiskerModelEvent>.Instance.ResidentMax;
    }

    private void ResidentMaxChangeHandler(IEventListener<MapModelEventType> target, object args = null)
    {
        // Same text as ResidentChangeHandler, but with the MapModel event signature so it can be
        // registered for MapPartChange.
        m_PopulationText.text = Model<RiskerModel, RiskerModelEvent>.Instance.ResidentAmount + "/" + Model<RiskerModel, RiskerModelEvent>.Instance.ResidentMax;
    }

    private void TownExploreStateUpdateHandler(IEventListener<VisitorModelEventType> target, object args = null)
    {
        IBattleParser parser = Model<VisitorModel, VisitorModelEventType>.Instance.GetAnyBattleParser();
        if (parser != null)
        {
            // When VisitorModel now reports a different parser, the listener on the old one is
            // removed first, so its progress no longer reaches this label.
            if (m_CurTownBattleParser != null && m_CurTownBattleParser != parser)
            {
                m_CurTownBattleParser.RemoveEventListener(BattleEventType.ProgressUpdate, TownExploreProgressUpdateHandler);
            }
            m_TownBattleProgressGo.SetActive(true);
            m_CurTownBattleParser = parser;
            m_CurTownBattleParser.AddEventListener(BattleEventType.ProgressUpdate, TownExploreProgressUpdateHandler);
            // Called once directly so the label shows the current percentage without waiting for
            // the next progress event.
            TownExploreProgressUpdateHandler(null);
        }
        else
        {
            // No exploration: hide the progress row and detach from the last parser.
            m_TownBattleProgressGo.SetActive(false);
            if (m_CurTownBattleParser != null)
            {
                m_CurTownBattleParser.RemoveEventListener(BattleEventType.ProgressUpdate, TownExploreProgressUpdateHandler);
                m_CurTownBattleParser = null;
            }
        }
    }
    private void TownExploreProgressUpdateHandler(IEventListener<BattleEventType> target, object args = null)
    {
        if(m_CurTownBattleParser!=null)
        {
            // Progress times 100 is floored: 0.456 becomes 45.6 and shows "45%".
            float pro = m_CurTownBattleParser.Progress * 100;
            this.m_TownBattleProgressText.text = Mathf.FloorToInt(pro) + "%";
        }
    }
    public override void Close(bool isDestroy)
    {
        // Close also drops the parser listener, which RemoveEvent leaves in place, so the parser
        // stops calling into a closed panel.
        base.Close(isDestroy);
        if(m_CurTownBattleParser!=null)
        {
            m_CurTownBattleParser.RemoveEventListener(BattleEventType.ProgressUpdate, TownExploreProgressUpdateHandler);
            m_CurTownBattleParser = null;
        }
    }
}
