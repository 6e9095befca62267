/*
 * Shows a day or week report of income and costs. Open takes the page type from its first
 * argument. Refresh picks the matching report from UserModel and writes each figure through
 * StringUtils.GetSimpleValue, or puts a dash in every field when there is no report. While the
 * panel's events are registered, a ReportLogUpdate event from UserModel triggers a full Refresh.
 */
using UnityEngine;

public class TownReportSubPanel : SubPanel
{
    private AdvancedText m_TaxText;
    private AdvancedText m_ResidentIncomeText;
    private AdvancedText m_VisitorIncomeIncomeText;
    private AdvancedText m_BuildText;
    private AdvancedText m_MaintainText;
    private AdvancedText m_OtherCostText;
    private AdvancedText m_OtherIncomeText;
    private AdvancedText m_ResearchIncomeText;
    private AdvancedText m_ResearchCostText;
    private AdvancedText m_GoldTotalText;
    private AdvancedText m_ResearchTotalText;

    private TownInfoPageType m_Type;

    protected override void Init()
    {
        base.Init();
        m_TaxText = opLogicBase.GetComponent<AdvancedText>("TaxValueText");
        m_ResidentIncomeText = opLogicBase.GetComponent<AdvancedText>("ResidentIncomeValueText");
        m_VisitorIncomeIncomeText = opLogicBase.GetComponent<AdvancedText>("VisitorIncomeValueText");
        m_BuildText = opLogicBase.GetComponent<AdvancedText>("BuildValueText");
        m_MaintainText = opLogicBase.GetComponent<AdvancedText>("MaintainValueText");
        m_OtherCostText = opLogicBase.GetComponent<AdvancedText>("OtherCostValueText");
        m_OtherIncomeText = opLogicBase.GetComponent<AdvancedText>("OtherIncomeValueText");
        m_ResearchIncomeText = opLogicBase.GetComponent<AdvancedText>("ResearchIncomeValueText");
        m_ResearchCostText = opLogicBase.GetComponent<AdvancedText>("ResearchCostValueText");
        m_GoldTotalText = opLogicBase.GetComponent<AdvancedText>("TotalGoldIncomeValueText");
        m_ResearchTotalText = opLogicBase.GetComponent<AdvancedText>("TotalResearchValueText");
    }

    public override void Open(params object[] arg)
    {
        // m_Type is set before base.Open, so anything base.Open runs already sees the new page
        // type.
        m_Type = (TownInfoPageType)arg[0];
        base.Open(arg);
        Refresh();
    }

    public override void Refresh()
    {
        UserCountReportVo countReportVo = null;
        switch (m_Type)
        {
            // Only DayReport and WeekReport load data; Info or any other type leaves the report
            // null, and the panel shows dashes.
            case TownInfoPageType.DayReport:
                countReportVo = Model<UserModel, UserModelEventType>.Instance.GetDayReportVo();
                break;
            case TownInfoPageType.WeekReport:
                countReportVo = Model<UserModel, UserModelEventType>.Instance.GetWeekReportVo();
                break;
        }
        if (countReportVo != null)
        {
            // All eleven figures are formatted with the same GetSimpleValue flags.
            m_TaxText.text = StringUtils.GetSimpleValue(countReportVo.Tax, true, true); ;
            m_ResidentIncomeText.text = StringUtils.GetSimpleValue(countReportVo.RiskerConsumeGold, true, true);
            m_VisitorIncomeIncomeText.text = StringUtils.GetSimpleValue(countReportVo.VisitorConsumeGold, true, true);
            m_BuildText.text = StringUtils.GetSimpleValue(countReportVo.BuildCost, true, true);
            m_MaintainText.text = StringUtils.GetSimpleValue(countReportVo.MaintainCost, true, true);
            m_OtherCostText.text = StringUtils.GetSimpleValue(countReportVo.OtherCost, true, true);
            m_OtherIncomeText.text = StringUtils.GetSimpleValue(countReportVo.OtherIncome, true, true);
            m_ResearchIncomeText.text = StringUtils.GetSimpleValue(countReportVo.ResearchDailyReward, true, true);
            m_ResearchCostText.text = StringUtils.GetSimpleValue(countReportVo.ResearchCost, true, true);
            m_GoldTotalText.text = StringUtils.GetSimpleValue(countReportVo.Result, true, true);
            m_ResearchTotalText.text = StringUtils.GetSimpleValue(countReportVo.ResearchResult, true, true);
        }
        else
        {
            // Every field is reset to a dash so values from a previously shown report do not
            // linger.
            m_TaxText.text = "-";
            m_ResidentIncomeText.text = "-";
            m_VisitorIncomeIncomeText.text = "-";
            m_BuildText.text = "-";
            m_MaintainText.text = "-";
            m_OtherCostText.text = "-";
            m_OtherIncomeText.text = "-";
            m_ResearchIncomeText.text = "-";
            m_ResearchCostText.text = "-";
            m_GoldTotalText.text = "-";
            m_ResearchTotalText.text = "-";
        }
    }


    /// <summary>
    /// Rebuilds every field instead of reading anything from the event arguments.
    /// </summary>
    private void ReportLogUpdateHandler(IEventListener<UserModelEventType> target = null, object args = null)
    {
        Refresh();
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        Model<UserModel, UserModelEventType>.Instance.AddEventListener(UserModelEventType.ReportLogUpdate, ReportLogUpdateHandler);
    }

    protected override void RemoveEvent()
    {
        // Unsubscribes before base.RemoveEvent, mirroring the order in AddEvent.
        Model<UserModel, UserModelEventType>.Instance.RemoveEventListener(UserModelEventType.ReportLogUpdate, ReportLogUpdateHandler);
        base.RemoveEvent();
    }
}
