/*
 * Shows the town summary: player name, level and explore progress, team limit, building count and
 * maintenance, resident count, and the gold and kill figures from the user's record. Init looks up
 * each text field by child name, and Refresh fills every field by calling the update handlers
 * directly. AddEvent subscribes those same handlers to model events, so each group of fields
 * refreshes when its data changes. The handlers take optional arguments so they can serve both as
 * event callbacks and as plain calls from Refresh.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TownInfoSubPanel : SubPanel
{
    private AdvancedText m_NameText;
    private AdvancedText m_LevelText; //Lv1(36%)
    private AdvancedText m_TeamLimitText;
    private AdvancedText m_BuildAmountText;
    private AdvancedText m_MaintainText;
    private AdvancedText m_RiskerAmountText;
    private AdvancedText m_RiskerConsumeText;
    private AdvancedText m_VisitAmountText;
    private AdvancedText m_VisitorConsumeText;
    private AdvancedText m_KillEnemyText;

    protected override void Init()
    {
        base.Init();

        m_NameText = opLogicBase.GetComponent<AdvancedText>("TownNameText");
        m_LevelText = opLogicBase.GetComponent<AdvancedText>("TownLevelValueText");
        m_TeamLimitText = opLogicBase.GetComponent<AdvancedText>("TeamLimitValueText");
        m_BuildAmountText = opLogicBase.GetComponent<AdvancedText>("BuildValueText");
        m_MaintainText = opLogicBase.GetComponent<AdvancedText>("MaintainValueText");
        m_RiskerAmountText = opLogicBase.GetComponent<AdvancedText>("ResidentValueText");
        m_RiskerConsumeText = opLogicBase.GetComponent<AdvancedText>("ResidentConsumeValueText");
        m_VisitAmountText = opLogicBase.GetComponent<AdvancedText>("VisitValueText");
        m_VisitorConsumeText = opLogicBase.GetComponent<AdvancedText>("VisitorConsumeValueText");
        m_KillEnemyText = opLogicBase.GetComponent<AdvancedText>("KillEnemyValueText");
    }

    public override void Refresh()
    {
        m_NameText.text = Model<UserModel, UserModelEventType>.Instance.UserName;
        
        ProgressUpdateHandler();

        BuildAmountUpdateHandler();
        RiskerAmountUpdateHandler();

        RiskerConsumeLogUpdateHandler();
        VisitorConsumeLogUpdateHandler();
        KillEnemyLogUpdateHandler();
    }

    /// <summary>
    /// Looks up the explore rule keyed by how many map parts are enabled, and returns 0 when no
    /// rule exists for that count.
    /// </summary>
    private int GetLevel()
    {
        var curConfig = Map.ExploreRuleLO.Get(Singleton<MapManager>.Instance.MapPartEnableAmount);
        if (curConfig != null)
            return curConfig.Level;
        return 0;
    }

    /// <summary>
    /// Enabled parts as a rounded-up percentage of all map parts: 7 of 20 gives 35%, and 1 of 3
    /// gives 34%.
    /// </summary>
    private string GetProgress()
    {
        var maxPartAmount = Model<MapModel, MapModelEventType>.Instance.MapVo.MapParts.Count;
        return Mathf.CeilToInt((float)Singleton<MapManager>.Instance.MapPartEnableAmount / maxPartAmount * 100) + "%"; ;
    }

    private void ProgressUpdateHandler(IEventListener<MapModelEventType> target = null, object args = null)
    {
        // Produces text such as Lv.2 followed by (35%) coloured #D0FF4C.
        m_LevelText.text = "Lv." + GetLevel() + ColorUtils.SetTextColor("(" + GetProgress() + ")", "#D0FF4C");
        
        var curConfig = Map.ExploreRuleLO.Get(Singleton<MapManager>.Instance.MapPartEnableAmount);
        // The team limit comes from the same explore rule; without a rule the field shows N/A.
        if (curConfig != null)
            m_TeamLimitText.text = curConfig.TeamLimit.ToString();
        else
            m_TeamLimitText.text = "N/A";
    }
    private void TeamLimitUpdateHandler(IEventListener<MapModelEventType> target, object args)
    {
        m_LevelText.text = "Lv." + GetLevel() + "(" + GetProgress() +"%)";
    }
    private void BuildAmountUpdateHandler(IEventListener<BuildModelEventType> target = null, object args = null)
    {
        m_BuildAmountText.text = Model<BuildModel, BuildModelEventType>.Instance.GetBuildAmount().ToString();
        // Total maintenance is negated before formatting so it reads as a cost, then followed by
        // the localised per-day label.
        m_MaintainText.text = StringUtils.GetSimpleValue(-Model<BuildModel, BuildModelEventType>.Instance.GetTotalMaintain(), true, true) + "/" + LaMgr.GetLa("Common_DayDesc");
    }

    private void RiskerAmountUpdateHandler(IEventListener<RiskerModelEvent> target = null, object args = null)
    {
        m_RiskerAmountText.text = Model<RiskerModel, RiskerModelEvent>.Instance.ResidentAmount.ToString();
    }

    private void RiskerConsumeLogUpdateHandler(IEventListener<UserModelEventType> target = null, object args = null)
    {
        var recordVo = Model<UserModel, UserModelEventType>.Instance.GetRecordVo();
        // With no record, the previous text is kept rather than cleared; the two handlers below
        // behave the same way.
        if(recordVo != null)
            m_RiskerConsumeText.text = StringUtils.GetSimpleValue(recordVo.RiskerConsumeGold, true, true);
    }

    private void VisitorConsumeLogUpdateHandler(IEventListener<UserModelEventType> target = null, object args = null)
    {
        var recordVo = Model<UserModel, UserModelEventType>.Instance.GetRecordVo();
        if (recordVo != null)
        {
            m_VisitAmountText.text = StringUtils.GetSimpleValue(recordVo.VisitAmount, false, false);
            m_VisitorConsumeText.text = StringUtils.GetSimpleValue(recordVo.VisitorConsumeGold, true, true);
        }
    }

    private void KillEnemyLogUpdateHandler(IEventListener<UserModelEventType> target = null, object args = null)
    {
         var recordVo = Model<UserModel, UserModelEventType>.Instance.GetRecordVo();
        if (recordVo != null)
        {
            m_KillEnemyText.text = StringUtils.GetSimpleValue(recordVo.KillEnemy, false, false);
        }
    }


    /// <summary>
    /// Subscribes after base.AddEvent, while RemoveEvent unsubscribes before base.RemoveEvent, so
    /// the two run in mirrored order.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();

        // A map part change refreshes level, progress and team limit together, since all three
        // depend on the enabled part count.
        Model<MapModel, MapModelEventType>.Instance.AddEventListener(MapModelEventType.MapPartChange, ProgressUpdateHandler);
        Model<BuildModel, BuildModelEventType>.Instance.AddEventListener(BuildModelEventType.AmountUpdate, BuildAmountUpdateHandler);
        Model<RiskerModel, RiskerModelEvent>.Instance.AddEventListener(RiskerModelEvent.ResidentAmountUpdate, RiskerAmountUpdateHandler);

        Model<UserModel, UserModelEventType>.Instance.AddEventListener(UserModelEventType.RiskerConsumeLogUpdate, RiskerConsumeLogUpdateHandler);
        Model<UserModel, UserModelEventType>.Instance.AddEventListener(UserModelEventType.VisitorConsumeLogUpdate, VisitorConsumeLogUpdateHandler);
        Model<UserModel, UserModelEventType>.Instance.AddEventListener(UserModelEventType.KillCountLogUpdate, KillEnemyLogUpdateHandler);
    }

    protected override void RemoveEvent()
    {
        Model<MapModel, MapModelEventType>.Instance.RemoveEventListener(MapModelEventType.MapPartChange, ProgressUpdateHandler);
        Model<BuildModel, BuildModelEventType>.Instance.RemoveEventListener(BuildModelEventType.AmountUpdate, BuildAmountUpdateHandler);
        Model<RiskerModel, RiskerModelEvent>.Instance.RemoveEventListener(RiskerModelEvent.ResidentAmountUpdate, RiskerAmountUpdateHandler);

        Model<UserModel, UserModelEventType>.Instance.RemoveEventListener(UserModelEventType.RiskerConsumeLogUpdate, RiskerConsumeLogUpdateHandler);
        Model<UserModel, UserModelEventType>.Instance.RemoveEventListener(UserModelEventType.VisitorConsumeLogUpdate, VisitorConsumeLogUpdateHandler);
        Model<UserModel, UserModelEventType>.Instance.RemoveEventListener(UserModelEventType.KillCountLogUpdate, KillEnemyLogUpdateHandler);
        base.RemoveEvent();
    }
}
