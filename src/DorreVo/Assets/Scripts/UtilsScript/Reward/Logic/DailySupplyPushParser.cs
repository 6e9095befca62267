/*
 * Daily supply push reward that pays a fixed amount of gold from the explore rule config. Both
 * unlocking and the care listener hang on the user model's day-change event. It triggers when the
 * current PassDay is past the day of the last draw. Clicking opens the daily supply panel with
 * this parser's Id. Writing the reward pays gold times a factor, logs it as other income, shows a
 * popup and records the current day as the last draw day.
 */
using UnityEngine;

/// <summary>
/// 每日补给
/// </summary>
public class DailySupplyPushParser : BasePushRewardParser
{
    /// <summary>
    /// 添加解锁事件监听
    /// </summary>
    protected override void AddUnlockEventListeners()
    {
        Model<UserModel, UserModelEventType>.Instance.AddEventListener(UserModelEventType.DateDayUpdate,
            UnlockEventUpdateHandler);
    }

    /// <summary>
    /// 移除解锁事件监听
    /// </summary>
    protected override void RemoveUnlockEventListeners()
    {
        Model<UserModel, UserModelEventType>.Instance.RemoveEventListener(UserModelEventType.DateDayUpdate,
            UnlockEventUpdateHandler);
    }

    /// <summary>
    /// 添加持续监听刷新事件监听
    /// </summary>
    protected override void AddCareEventListeners()
    {
        Model<UserModel, UserModelEventType>.Instance.AddEventListener(UserModelEventType.DateDayUpdate,
            CareEventUpdateHandler);
    }

    /// <summary>
    /// 移除持续监听刷新事件监听
    /// </summary>
    protected override void RemoveCareEventListeners()
    {
        Model<UserModel, UserModelEventType>.Instance.RemoveEventListener(UserModelEventType.DateDayUpdate,
            CareEventUpdateHandler);
    }

    private void CareEventUpdateHandler(IEventListener<UserModelEventType> target, object args)
    {
        TriggerHandler(args);
    }

    /// <summary>
    /// 是否触发状态
    /// </summary>
    protected override bool IsTrigger(object args = null)
    {
        // Example: with the last draw on day 3, PassDay 3 gives false; once the day changes to 4
        // it gives true.
        return Model<UserModel, UserModelEventType>.Instance.PassDay >
               Model<PushRewardModel, PushRewardModelEventType>.Instance
                   .LastDrawDailySupplyDay;
    }

    /// <summary>
    /// 奖励描述: 补给的金币
    /// </summary>
    public override string GetDesc()
    {
        return Reward.RewardNameLO.Get(RewardType.Gold.ToString()).Name + StringUtils.GetSimpleValue(Model<ExploreModel, ExploreModelEventType>.Instance.GetExploreRuleLo().DailySupplyGold, true, false);
    }

    /// <summary>
    /// 写入奖励
    /// </summary>
    /// <param name="factor">系数</param>
    public override void WriteRewards(float factor = 1f)
    {
        // Gold is floored after scaling: a supply of 150 with factor 1.5 gives 225, and a supply
        // of 101 with factor 0.5 gives 50.
        int gold = Mathf.FloorToInt(Model<ExploreModel, ExploreModelEventType>.Instance.GetExploreRuleLo()
                                         .DailySupplyGold *
                                     factor);
        Model<WalletModel, WalletModelEvent>.Instance.Gold += gold;
        Model<UserModel, UserModelEventType>.Instance.AddOtherIncomeLog(gold);
        string reward = ColorUtils.SetTextColor(StringUtils.GetSimpleValue(gold, true, false), Color.yellow);
        string result = LaMgr.GetLa("DailySupplyDrawPop");
        result = result.Replace("%gold%", reward);
        Singleton<PopMgr>.Instance.Show(result);
        // Storing PassDay here keeps IsTrigger false until the next day change.
        Model<PushRewardModel, PushRewardModelEventType>.Instance.LastDrawDailySupplyDay =
           Model<UserModel, UserModelEventType>.Instance.PassDay;
        base.WriteRewards(factor);
    }

    public void ClickHandler()
    {
        Singleton<UIManager>.Instance.Open(typeof(DailySupplyPanel), Id);
    }
}
