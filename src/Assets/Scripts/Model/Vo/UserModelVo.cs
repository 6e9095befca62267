/// <summary>
/// 用户统计记录存储
/// </summary>
public class UserCountReportVo : BaseVo
{
    /// <summary>
    /// 非法移民赎金
    /// </summary>
    public int Tax;

    /// <summary>
    /// 春笋移民消耗数量
    /// </summary>
    public int RiskerConsumeAmount;

    /// <summary>
    /// 春笋移民拜访消耗金额
    /// </summary>
    public int RiskerConsumeGold;

    /// <summary>
    /// 拜访者消耗金额
    /// </summary>
    public int VisitorConsumeAmount;

    /// <summary>
    /// Gold spent by visitors on this day, alongside VisitorConsumeAmount.
    /// </summary>
    public int VisitorConsumeGold;

    /// <summary>
    /// 拜访次数
    /// </summary>
    public int VisitCount;

    /// <summary>
    /// 建筑花费
    /// </summary>
    public int BuildCost;

    /// <summary>
    /// 维护花费
    /// </summary>
    public int MaintainCost;

    /// <summary>
    /// 其他花费
    /// </summary>
    public int OtherCost;

    /// <summary>
    /// 其他收入
    /// </summary>
    public int OtherIncome;

    /// <summary>
    /// 科研消耗
    /// </summary>
    public int ResearchCost;

    /// <summary>
    /// 科研其他奖励
    /// </summary>
    public int ResearchOtherReward;

    /// <summary>
    /// 科研每日奖励
    /// </summary>
    public int ResearchDailyReward;

    /// <summary>
    /// 当天结算数据
    /// </summary>
    public int Result;

    /// <summary>
    /// 当天科研结算数据
    /// </summary>
    public int ResearchResult;
}

/// <summary>
/// 历史统计记录存储
/// </summary>
public class UserHistoryVo
{
    /// <summary>
    /// 春笋移民消耗数量
    /// </summary>
    public int RiskerConsumeAmount;

    /// <summary>
    /// 春笋移民拜访消耗金额
    /// </summary>
    public int RiskerConsumeGold;

    /// <summary>
    /// 拜访次数
    /// </summary>
    public int VisitCount;

    /// <summary>
    /// 拜访者消耗金额
    /// </summary>
    public int VisitorConsumeGold;
}

/// <summary>
/// 游戏结算记录数据
/// </summary>
public class UserRecordVo : BaseVo
{
    /// <summary>
    /// For saves older than 2.0.17, the upgrader copies the three consume fields from UserHistoryVo
    /// and turns a positive Gold or Research into a negative one.
    /// </summary>
    public string Name;
    public GameModeType ModeType;
    /// <summary>
    /// Level and ModeType identify which run produced this record.
    /// </summary>
    public int Level;

    /// <summary>
    /// 建造数量
    /// </summary>
    public int BuildAmount;

    /// <summary>
    /// 拜访数量
    /// </summary>
    public int VisitAmount;

    /// <summary>
    /// 经过天数
    /// </summary>
    public int PassDay;

    /// <summary>
    /// 经过时间
    /// </summary>
    public float PassTime;

    /// <summary>
    /// 剩余金币
    /// </summary>
    public int Gold;

    /// <summary>
    /// 科研结余
    /// </summary>
    public int Research;

    /// <summary>
    /// 科研奖励
    /// </summary>
    public int ResearchReward;

    /// <summary>
    /// 占用机巧
    /// </summary>
    public int Resident;

    /// <summary>
    /// 机巧最大
    /// </summary>
    public int ResidentMax;

    public int KillEnemy;

    /// <summary>
    /// 春笋移民消耗数量
    /// </summary>
    public int RiskerConsumeAmount;

    /// <summary>
    /// 春笋移民拜访消耗金额
    /// </summary>
    public int RiskerConsumeGold;

    /// <summary>
    /// 拜访者消耗金额
    /// </summary>
    public int VisitorConsumeGold;
}
