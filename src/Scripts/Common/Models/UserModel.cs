using UnityEngine;

public class UserModel : Model<UserModel, UserModelEventType>, ILateUpdate, IMonoHandler
{
    private UserModelVo m_ModelVo;
    private int m_LastDay;
    private int m_LasHour;
    private int m_DayTimeSetting;
    private int m_InitPassTime;
    private float m_TaxRate;

    // 时间
    const int YearOfDay = 365;
    const int MonthOfDay = 30;
    const int HourOfDay = 24;

    public override string ModelName => "UserModel";

    public override void InitModelCacheData()
    {
        var timeCostConfig = Common.GameSettingLO.Get("User_DayTime");
        m_DayTimeSetting = int.Parse(timeCostConfig.Content);

        if (m_ModelVo == null)
        {
            m_ModelVo = UserCacheMananger.Instance.GetCacheStore<UserModelVo>(ModelName);
        }

        TimerHeap.Instance.FixTime(m_ModelVo.Timestamp);

        var taxRateConfig = Common.GameSettingLO.Get("User_TaxRate");
        m_TaxRate = float.Parse(taxRateConfig.Content);


        InitLastDate();

        Singleton<UpdateManager>.Instance.AddHandler(this);
    }

    public void CreateUser(string name)
    {
        var timeCostConfig = Common.GameSettingLO.Get("User_DayTime");
        m_DayTimeSetting = int.Parse(timeCostConfig.Content);

        m_ModelVo = new UserModelVo();
        m_ModelVo.Name = name;
        var dates = Common.GameSettingLO.Get("User_StartDate").Content.Split('-');
        var year = int.Parse(dates[0]);
        var month = int.Parse(dates[1]);
        var day = int.Parse(dates[2]);
        m_ModelVo.InitTimestamp = (year * YearOfDay + month * MonthOfDay + day) * m_DayTimeSetting;
        m_ModelVo.Timestamp = m_ModelVo.InitTimestamp;

        InitLastDate();

        Singleton<UpdateManager>.Instance.AddHandler(this);
    }

    void InitLastDate()
    {
        var day = Mathf.FloorToInt(TimerHeap.Instance.Timestamp / m_DayTimeSetting) % MonthOfDay;
        m_LastDay = day;
        m_LasHour = GetHour();
    }

    public void OnLateUpdate(float deltaTime)
    {
        var day = Mathf.FloorToInt(TimerHeap.Instance.Timestamp / m_DayTimeSetting) % MonthOfDay;
        var hour = GetHour();
        if (m_LastDay != day)
        {
            m_LastDay = day;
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

    public string GetDate()
    {
        var total = Mathf.FloorToInt(TimerHeap.Instance.Timestamp / m_DayTimeSetting);
        var year = total / YearOfDay;
        var month = (total % YearOfDay) / MonthOfDay;
        var day = (total % YearOfDay) % MonthOfDay;

        var hour = GetHour();

        return year + "年" + month + "月" + day + "日" + hour + "时";
    }

    public int GetTotalDay()
    {
        return Mathf.FloorToInt((TimerHeap.Instance.Timestamp - m_ModelVo.InitTimestamp) / m_DayTimeSetting);
    }

    public int GetHour()
    {
        return Mathf.FloorToInt(((TimerHeap.Instance.Timestamp - m_ModelVo.InitTimestamp) % m_DayTimeSetting) / m_DayTimeSetting * 24);
    }

    public float GetTodayLeftTime()
    {
        var passTime = TimerHeap.Instance.Timestamp % m_DayTimeSetting;
        return m_DayTimeSetting - passTime;
    }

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

    #endregion

    #region Save

    void AutoSave()
    {
        Singleton<UserCacheMananger>.Instance.SaveFile(0, true);
    }

    public override void SaveCacheData()
    {
        m_ModelVo.Timestamp = Singleton<TimerHeap>.Instance.Timestamp;
        UserCacheMananger.Instance.SaveCache(ModelName, null, m_ModelVo);
    }

    public override void ClearCacheData()
    {
        m_ModelVo = null;
        m_LastDay = -1;
        m_LasHour = -1;
        Singleton<UpdateManager>.Instance.RemoveHandler(this);

        Singleton<UserCacheMananger>.Instance.ClearCache();

        base.ClearCacheData();
    }

    #endregion
}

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

public class SettingVo
{
    public bool MusicEnabled = true;
    public bool SoundEnabled = true;
}

public class UserModelVo : BaseVo
{
    public string Name;
    public float InitTimestamp;
    public float Timestamp;
}
