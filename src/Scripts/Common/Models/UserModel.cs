/*
 * Keeps the player's profile and turns the game clock into dates, day and hour events, daily
 * reports and offline rewards. Time comes from TimerHeap as a float count of seconds. A day lasts
 * the configured User_DayTime seconds, a month is 30 days and a year 365 days. InitModelCacheData
 * (loading a save) or CreateUser (new game) sets the profile and registers for late updates. From
 * then on, each frame compares the current day and hour with the last seen values, and a day
 * change appends a report, updates the best records and auto-saves to slot 0. Sound, music,
 * purchases and best records are stored in settings, so they are shared across saves.
 */
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

public class UserModel : Model<UserModel, UserModelEventType>, ILateUpdate, IMonoHandler
{
    private UserModelVo m_ModelVo;
    /// <summary>
    /// Last day-of-month and hour seen by OnLateUpdate; ClearCacheData sets both to -1.
    /// </summary>
    private int m_LastDay;
    private int m_LasHour;
    /// <summary>
    /// In-game seconds per day; every date calculation divides by it.
    /// </summary>
    private int m_DayTimeSetting;
    private int m_InitPassTime;
    private float m_TaxRate;
    /// <summary>
    /// Real seconds between the last save and this load; 0 when there was no exit time or after the
    /// rewards have been collected.
    /// </summary>
    private float m_ReLoginPassTime;
    /// <summary>
    /// Offline rewards computed once, then cached until WritReLoginRewards clears them.
    /// </summary>
    private RewardList m_ReLoginRewards;

    // 时间
    const int YearOfDay = 365;
    const int MonthOfDay = 30;
    const int HourOfDay = 24;
    const int WeekOfDay = 7;

    public override string ModelName => "UserModel";

    /// <summary>
    /// Precondition: the cache must hold a UserModelVo, normally from a loaded slot. Otherwise
    /// m_ModelVo stays null and reading its Timestamp throws. An existing vo, such as one made by
    /// CreateUser, is kept.
    /// </summary>
    public override void InitModelCacheData()
    {
        var timeCostConfig = Common.GameSettingLO.Get("User_DayTime");
        m_DayTimeSetting = int.Parse(timeCostConfig.Content);

        if (m_ModelVo == null)
        {
            m_ModelVo = UserCacheMananger.Instance.GetCacheStore<UserModelVo>(ModelName);
        }

        // The game clock resumes from the saved timestamp.
        TimerHeap.Instance.FixTime(m_ModelVo.Timestamp);
        // 离线时长(现实时间)
        m_ReLoginPassTime = m_ModelVo.ExitTime > 0 ? GetNowSecond() - m_ModelVo.ExitTime : 0;

        var taxRateConfig = Common.GameSettingLO.Get("User_TaxRate");
        // InvariantCulture makes a value such as "0.1" parse the same on locales that use a
        // decimal comma.
        m_TaxRate = float.Parse(taxRateConfig.Content, CultureInfo.InvariantCulture);


        InitLastDate();

        // Starts OnLateUpdate calls; ClearCacheData removes the handler.
        Singleton<UpdateManager>.Instance.AddHandler(this);
    }

    /// <summary>
    /// Builds a new profile instead of loading one. The first report is added here so that
    /// GetDayReportVo has an entry on day one.
    /// </summary>
    public void CreateUser(string name, GameModeType mode = GameModeType.Easy)
    {
        var timeCostConfig = Common.GameSettingLO.Get("User_DayTime");
        m_DayTimeSetting = int.Parse(timeCostConfig.Content);

        m_ModelVo = new UserModelVo();
        m_ModelVo.Name = name;
        m_ModelVo.ModeType = mode;
        m_ModelVo.AccountID = System.Guid.NewGuid().ToString();
        m_ModelVo.RecordVo.Name = name;
        m_ModelVo.RecordVo.ModeType = mode;
        m_ModelVo.ReportVos.Add(new UserCountReportVo());
        // The start date is read as year-month-day on the 30/365-day calendar. Example: with a
        // 600-second day, "1-2-3" gives (365+60+3)*600 = 256800, always a whole number of days.
        var dates = Common.GameSettingLO.Get("User_StartDate").Content.Split('-');
        var year = int.Parse(dates[0]);
        var month = int.Parse(dates[1]);
        var day = int.Parse(dates[2]);
        m_ModelVo.InitTimestamp = (year * YearOfDay + month * MonthOfDay + day) * m_DayTimeSetting;
        m_ModelVo.Timestamp = m_ModelVo.InitTimestamp;

        InitLastDate();

        Singleton<UpdateManager>.Instance.AddHandler(this);
    }

    /// <summary>
    /// Seeds the last day and hour from the current clock, so the first OnLateUpdate does not
    /// report a change.
    /// </summary>
    void InitLastDate()
    {
        // Absolute day count modulo 30; it only has to change whenever the day changes.
        var day = Mathf.FloorToInt(TimerHeap.Instance.Timestamp / m_DayTimeSetting) % MonthOfDay;
        m_LastDay = day;
        m_LasHour = GetHour();
    }

    /// <summary>
    /// The day check runs first, so at midnight DateDayUpdate and the auto-save happen before
    /// DateHourUpdate.
    /// </summary>
    public void OnLateUpdate(float deltaTime)
    {
        var day = Mathf.FloorToInt(TimerHeap.Instance.Timestamp / m_DayTimeSetting) % MonthOfDay;
        var hour = GetHour();
        if (m_LastDay != day)
        {
            m_LastDay = day;
            NewDayLog();
            AutoSave();
            DispatchEvent(UserModelEventType.DateDayUpdate);
        }

        if (m_LasHour != hour)
        {
            m_LasHour = hour;
            DispatchEvent(UserModelEventType.DateHourUpdate);
        }
    }

    #region Interface

    /// <summary>
    /// Example: with a 600-second day at timestamp 257100, total is 428, giving year 1, month 2
    /// (63/30) and day 3 (63%30). Month runs from 0 to 12 and day from 0 to 29.
    /// </summary>
    public string GetDate()
    {
        var total = Mathf.FloorToInt(TimerHeap.Instance.Timestamp / m_DayTimeSetting);
        var year = total / YearOfDay;
        var month = (total % YearOfDay) / MonthOfDay;
        var day = (total % YearOfDay) % MonthOfDay;

        var hour = GetHour();

        return year + "年" + month + "月" + day + "日" + hour + "时";
    }

    /// <summary>
    /// Whole days since the game started; 0 on the first day.
    /// </summary>
    public int GetTotalDay()
    {
        return Mathf.FloorToInt((TimerHeap.Instance.Timestamp - m_ModelVo.InitTimestamp) / m_DayTimeSetting);
    }

    public int GetHour()
    {
        // Counts from InitTimestamp, which CreateUser makes a whole number of days, so hours line
        // up with GetDate. Example: 300 seconds into a 600-second day gives 0.5*24 = 12.
        return Mathf.FloorToInt(((TimerHeap.Instance.Timestamp - m_ModelVo.InitTimestamp) % m_DayTimeSetting) / m_DayTimeSetting * 24);
    }

    /// <summary>
    /// Example: 200 seconds into a 600-second day leaves 400.
    /// </summary>
    public float GetTodayLeftTime()
    {
        var passTime = TimerHeap.Instance.Timestamp % m_DayTimeSetting;
        return m_DayTimeSetting - passTime;
    }

    /// <summary>
    /// The value from the last load or save rather than the live clock, or 0 before a profile
    /// exists.
    /// </summary>
    public float Timestamp
    {
        get
        {
            if (m_ModelVo != null)
            {
                return m_ModelVo.Timestamp;
            }

            return 0;
        }
    }

    public string UserName
    {
        get { return m_ModelVo.Name; }
    }

    public float TaxRate
    {
        get { return m_TaxRate; }
    }

    public bool MusicEnabled
    {
        get { return Singleton<UserCacheMananger>.Instance.GetSetting().MusicEnabled; }
        // Saves and notifies only when the value actually changes.
        set
        {
            var setting = Singleton<UserCacheMananger>.Instance.GetSetting();
            if (setting.MusicEnabled != value)
            {
                setting.MusicEnabled = value;
                Singleton<UserCacheMananger>.Instance.SaveSetting();
                DispatchEvent(UserModelEventType.MusicEnabledUpdate);
            }
        }
    }

    public bool SoundEnabled
    {
        get { return Singleton<UserCacheMananger>.Instance.GetSetting().SoundEnabled; }
        set
        {
            var setting = Singleton<UserCacheMananger>.Instance.GetSetting();
            if (setting.SoundEnabled != value)
            {
                setting.SoundEnabled = value;
                Singleton<UserCacheMananger>.Instance.SaveSetting();
                DispatchEvent(UserModelEventType.SoundEnabledUpdate);
            }
        }
    }

    /// <summary>
    /// 应用平台(桌面版)
    /// </summary>
    public AppPlatformType AppPlatformType
    {
        get { return AppPlatformType.PC; }
    }

    /// <summary>
    /// 一天的秒数
    /// </summary>
    public int OneDaySecond
    {
        get { return m_DayTimeSetting; }
    }

    /// <summary>
    /// 经过天数
    /// </summary>
    public int PassDay
    {
        get { return GetTotalDay(); }
    }

    public string GetAccountID()
    {
        return m_ModelVo.AccountID;
    }

    #endregion

    #region GameMode

    /// <summary>
    /// Linear search over the configured modes; null when no mode matches.
    /// </summary>
    public Common.GameModeConfigLO GameModeLo
    {
        get { return GetGameModeLo(m_ModelVo.ModeType); }
    }

    public Common.GameModeConfigLO GetGameModeLo(GameModeType type)
    {
        foreach (var item in Common.GameModeConfigLO.Dictionary)
        {
            if (item.Value.ModeType == type)
            {
                return item.Value;
            }
        }

        return null;
    }

    #endregion

    #region Pay & Ad

    /// <summary>
    /// 已购买的商品(跨存档保存在设置中)
    /// </summary>
    public Dictionary<string, int> GetPayInfos()
    {
        return Singleton<UserCacheMananger>.Instance.GetSetting().PayInfos;
    }

    /// <summary>
    /// Stored in settings, so a purchase applies whichever save is loaded.
    /// </summary>
    public void SetPayInfo(string key, int value)
    {
        GetPayInfos()[key] = value;
        Singleton<UserCacheMananger>.Instance.SaveSetting();
        DispatchEvent(UserModelEventType.PayInfoUpdate);
    }

    /// <summary>
    /// A key counts as bought only when its value is positive.
    /// </summary>
    public bool HasPayInfo(string key)
    {
        int value;
        return GetPayInfos().TryGetValue(key, out value) && value > 0;
    }

    public bool HasPayInfo(PayItemType type)
    {
        return HasPayInfo(type.ToString());
    }

    /// <summary>
    /// 该场景是否免看广告直接领取
    /// </summary>
    public bool IsFreeAd(AdStageType type)
    {
        // The config lists stage names separated by '|'; a stage is free when its enum name
        // matches one entry exactly.
        var content = Common.GameSettingLO.Get("Advertising_FreeStages").Content;
        return content != null && System.Array.IndexOf(content.Split('|'), type.ToString()) >= 0;
    }

    #endregion

    #region ReLogin

    /// <summary>
    /// 免费离线收益最长时间(秒)
    /// </summary>
    public float GetReLoginFreeMaxTime()
    {
        return float.Parse(Common.GameSettingLO.Get("User_ReLoginFreeMaxTime").Content, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 购买后离线收益最长时间(秒)
    /// </summary>
    public float GetReLoginPayMaxTime()
    {
        return float.Parse(Common.GameSettingLO.Get("User_ReLoginPayMaxTime").Content, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 当前离线收益最长时间(秒)
    /// </summary>
    public float GetReLoginMaxTime()
    {
        return HasPayInfo(PayItemType.MoreOfflineReward) ? GetReLoginPayMaxTime() : GetReLoginFreeMaxTime();
    }

    /// <summary>
    /// 看视频或购买后的离线收益倍数
    /// </summary>
    public float GetReLoginRewardPayFactor()
    {
        return float.Parse(Common.GameSettingLO.Get("User_ReLoginRewardPayFactor").Content, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 离线收益(每小时收益乘以离线小时数)，没有离线时为空
    /// </summary>
    public RewardList GetReLoginRewards()
    {
        // Each configured amount is multiplied by TimeUtils.GetHour of the offline time, capped at
        // GetReLoginMaxTime, and then floored; for example 30 with a factor of 2.5 gives 75. The
        // config is deserialized fresh each time, so the scaling never changes the setting.
        // Returns null when there was no offline time.
        if (m_ReLoginRewards == null && m_ReLoginPassTime > 0)
        {
            var hour = TimeUtils.GetHour(Mathf.Min(m_ReLoginPassTime, GetReLoginMaxTime()));
            var los = JsonConvert.DeserializeObject<List<jsonDataLo.RewardLo>>(Common.GameSettingLO.Get("User_ReLoginRewards").Content);
            for (int i = 0; i < los.Count; i++)
            {
                los[i].Amount = Mathf.FloorToInt(los[i].Amount * hour);
            }

            m_ReLoginRewards = Model<RewardModel, BaseModelEvent>.Instance.GetRewardList(los);
        }

        return m_ReLoginRewards;
    }

    /// <summary>
    /// 领取离线收益
    /// </summary>
    public void WritReLoginRewards(float factor, bool isPop)
    {
        // State is reset even when there were no rewards, so offline rewards can be collected only
        // once per load.
        var rewards = GetReLoginRewards();
        if (rewards != null)
        {
            if (isPop)
            {
                rewards.PopRewards(factor);
            }

            rewards.WriteInFactor(factor);
        }

        m_ReLoginRewards = null;
        m_ReLoginPassTime = 0;
    }

    /// <summary>
    /// Whole seconds of local time, used both for ExitTime and for the offline duration.
    /// </summary>
    long GetNowSecond()
    {
        return System.DateTime.Now.Ticks / System.TimeSpan.TicksPerSecond;
    }

    #endregion

    #region Log

    public UserRecordVo GetRecordVo()
    {
        return m_ModelVo.RecordVo;
    }

    /// <summary>
    /// 当天报表
    /// </summary>
    public UserCountReportVo GetDayReportVo()
    {
        // The last entry is the current day's report; null only when the list is empty.
        var reports = m_ModelVo.ReportVos;
        return reports.Count > 0 ? reports[reports.Count - 1] : null;
    }

    /// <summary>
    /// 最近7天报表合计
    /// </summary>
    public UserCountReportVo GetWeekReportVo()
    {
        // Sums every public field over all kept reports, at most WeekOfDay of them. Each field is
        // cast to int, so UserCountReportVo must have only int public fields.
        var weekVo = new UserCountReportVo();
        var fields = typeof(UserCountReportVo).GetFields();
        for (int i = 0; i < m_ModelVo.ReportVos.Count; i++)
        {
            foreach (var field in fields)
            {
                field.SetValue(weekVo, (int)field.GetValue(weekVo) + (int)field.GetValue(m_ModelVo.ReportVos[i]));
            }
        }

        return weekVo;
    }

    /// <summary>
    /// 建造花费(负数)
    /// </summary>
    public void AddBuildCostLog(int gold)
    {
        // Build, other and maintenance costs change the day report, the day Result and the
        // record's gold, while tax and other income change only the day report.
        GetDayReportVo().BuildCost += gold;
        AddGoldLog(gold);
        m_ModelVo.RecordVo.Gold += gold;
    }

    /// <summary>
    /// 其他花费(负数)
    /// </summary>
    public void AddOtherCostLog(int gold)
    {
        GetDayReportVo().OtherCost += gold;
        AddGoldLog(gold);
        m_ModelVo.RecordVo.Gold += gold;
    }

    /// <summary>
    /// 维护花费(负数)
    /// </summary>
    public void AddMaintainCostLog(int gold)
    {
        GetDayReportVo().MaintainCost += gold;
        AddGoldLog(gold);
        m_ModelVo.RecordVo.Gold += gold;
    }

    /// <summary>
    /// 税收
    /// </summary>
    public void AddTaxLog(int gold)
    {
        GetDayReportVo().Tax += gold;
        AddGoldLog(gold);
    }

    /// <summary>
    /// 居民消费
    /// </summary>
    public void AddRiskerConsumeLog(int gold)
    {
        // Count and gold are kept both in the day report and in the run record.
        GetDayReportVo().RiskerConsumeAmount++;
        GetDayReportVo().RiskerConsumeGold += gold;
        m_ModelVo.RecordVo.RiskerConsumeAmount++;
        m_ModelVo.RecordVo.RiskerConsumeGold += gold;
        AddGoldLog(gold);
        DispatchEvent(UserModelEventType.RiskerConsumeLogUpdate);
    }

    /// <summary>
    /// 游客消费
    /// </summary>
    public void AddVisitorConsumeLog(int gold)
    {
        GetDayReportVo().VisitorConsumeAmount++;
        GetDayReportVo().VisitorConsumeGold += gold;
        // The visitor purchase count is kept only in the day report.
        m_ModelVo.RecordVo.VisitorConsumeGold += gold;
        AddGoldLog(gold);
        DispatchEvent(UserModelEventType.VisitorConsumeLogUpdate);
    }

    /// <summary>
    /// 游客来访
    /// </summary>
    public void AddVisitLog()
    {
        GetDayReportVo().VisitCount++;
        m_ModelVo.RecordVo.VisitAmount++;
        DispatchEvent(UserModelEventType.VisitorConsumeLogUpdate);
    }

    public void AddOtherIncomeLog(int gold)
    {
        GetDayReportVo().OtherIncome += gold;
        AddGoldLog(gold);
    }

    public void AddOtherResearchRewardLog(int research)
    {
        GetDayReportVo().ResearchOtherReward += research;
        GetDayReportVo().ResearchResult += research;
        m_ModelVo.RecordVo.ResearchReward += research;
        DispatchEvent(UserModelEventType.ReportLogUpdate);
    }

    /// <summary>
    /// Every gold entry also changes the day's net Result and raises ReportLogUpdate.
    /// </summary>
    void AddGoldLog(int gold)
    {
        GetDayReportVo().Result += gold;
        DispatchEvent(UserModelEventType.ReportLogUpdate);
    }

    /// <summary>
    /// 新的一天：新建当天报表，更新结算记录与各难度最高天数
    /// </summary>
    void NewDayLog()
    {
        // Keeps at most WeekOfDay reports; appending the eighth drops the oldest.
        m_ModelVo.ReportVos.Add(new UserCountReportVo());
        if (m_ModelVo.ReportVos.Count > WeekOfDay)
        {
            m_ModelVo.ReportVos.RemoveAt(0);
        }

        var recordVo = m_ModelVo.RecordVo;
        recordVo.PassDay = PassDay;
        // The level comes from the explore rule keyed by the number of enabled map parts; it is 0
        // when no rule exists.
        var ruleLo = Map.ExploreRuleLO.Get(Singleton<MapManager>.Instance.MapPartEnableAmount);
        recordVo.Level = ruleLo != null ? ruleLo.Level : 0;
        recordVo.BuildAmount = Model<BuildModel, BuildModelEventType>.Instance.GetBuildAmount();
        recordVo.Resident = Model<RiskerModel, RiskerModelEvent>.Instance.ResidentAmount;
        recordVo.ResidentMax = Model<RiskerModel, RiskerModelEvent>.Instance.ResidentMax;

        var setting = Singleton<UserCacheMananger>.Instance.GetSetting();
        int day;
        // A missing mode reads as 0. The settings change only when this run has survived more days
        // in its mode than the stored best.
        setting.GameDayRecords.TryGetValue(recordVo.ModeType, out day);
        if (recordVo.PassDay > day)
        {
            setting.GameDayRecords[recordVo.ModeType] = recordVo.PassDay;
            setting.UserRecords[recordVo.ModeType] = recordVo.Clone<UserRecordVo>();
            Singleton<UserCacheMananger>.Instance.SaveSetting();
        }

        DispatchEvent(UserModelEventType.ReportLogUpdate);
    }

    #endregion

    #region Save

    /// <summary>
    /// All models write to the cache first; then the string store goes to slot 0, which isAuto
    /// allows.
    /// </summary>
    void AutoSave()
    {
        Singleton<ModelManager>.Instance.SaveModelCacheData();
        Singleton<UserCacheMananger>.Instance.SaveFile(0, true);
    }

    public override void SaveCacheData()
    {
        // Stores the live clock, the app version and the real exit time; ExitTime drives the
        // offline reward on the next load.
        m_ModelVo.Timestamp = Singleton<TimerHeap>.Instance.Timestamp;
        m_ModelVo.LastVersion = Application.version;
        m_ModelVo.ExitTime = GetNowSecond();
        UserCacheMananger.Instance.SaveCache(ModelName, null, m_ModelVo);
    }

    /// <summary>
    /// Also empties UserCacheMananger's memory, so cached data for every model is dropped, and
    /// stops the late updates.
    /// </summary>
    public override void ClearCacheData()
    {
        m_ModelVo = null;
        m_LastDay = -1;
        m_LasHour = -1;
        m_ReLoginPassTime = 0;
        m_ReLoginRewards = null;
        Singleton<UpdateManager>.Instance.RemoveHandler(this);

        Singleton<UserCacheMananger>.Instance.ClearCache();

        base.ClearCacheData();
    }

    #endregion
}

/// <summary>
/// Slot summary written as JSON under the slot index; AssignFile is the PlayerPrefs key of the
/// slot's data.
/// </summary>
public class FileVo : BaseVo
{
    public int Index;
    public string Name;
    public string GameDate;
    public string SaveDate;
    public int Gold;
    public int Research;
    public int Resident;
    public int ResidentMax;
    public string AssignFile;
}

/// <summary>
/// Serialized through StreamManager under SettingKey, independent of save slots.
/// </summary>
public class SettingVo
{
    public bool MusicEnabled = true;
    public bool SoundEnabled = true;
    public LanguageType LanguageType;
    public bool IsAgreePrivacyAgreement;
    /// <summary>
    /// 各难度存活的最高天数
    /// </summary>
    public Dictionary<GameModeType, int> GameDayRecords = new Dictionary<GameModeType, int>();
    /// <summary>
    /// 各难度最高天数时的结算记录
    /// </summary>
    public Dictionary<GameModeType, UserRecordVo> UserRecords = new Dictionary<GameModeType, UserRecordVo>();
    /// <summary>
    /// Purchase values keyed by item name; a positive value means owned.
    /// </summary>
    public Dictionary<string, int> PayInfos = new Dictionary<string, int>();
}

/// <summary>
/// Per-save profile, written through SaveCache.
/// </summary>
public class UserModelVo : BaseVo
{
    public string Name;
    /// <summary>
    /// Clock value at game start; GetHour and GetTotalDay count from it.
    /// </summary>
    public float InitTimestamp;
    public float Timestamp;
    public GameModeType ModeType;
    public string AccountID;
    public string LastVersion;
    /// <summary>
    /// 最后保存的现实时间(秒)，用于离线收益
    /// </summary>
    public long ExitTime;
    public UserRecordVo RecordVo = new UserRecordVo();
    public UserHistoryVo HistoryVo;
    /// <summary>
    /// 最近7天的报表
    /// </summary>
    public List<UserCountReportVo> ReportVos = new List<UserCountReportVo>();
}
