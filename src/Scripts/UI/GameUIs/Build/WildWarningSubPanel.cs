/*
 * Shows a wild-enemy warning in one of two forms: an invasion notice, or a countdown to the spawn
 * hour during the warning window before it. The notice appears while enemies exist or once the day
 * has passed the spawn hour. Open turns the spawn and warning hours into remaining-time thresholds
 * using the day length from UserModel. Refresh picks the state from the enemy count and today's
 * remaining time. OnLateUpdate ticks the countdown only while Refresh has registered the panel
 * with UpdateManager. Hour updates and enemy add, warning and remove events all rerun Refresh, and
 * Hide unregisters from updates.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// 野怪警告
/// </summary>
public class WildWarningSubPanel : SubPanel, IMonoHandler, ILateUpdate
{
    public WildWarningSubPanel() { }

    private GameObject m_WarningGo;
    private Text m_TimeText;
    private int m_SpawnHour; // 野怪出现的时间点
    private int m_WarningHour; // 野怪开始警告的时间点
    private int m_DaySecond; // 一天所需的时间点
    private int m_LasSecond; // 上一次显示时间
    /// <summary>
    /// Holds m_DaySecond divided by 24; both thresholds below are multiples of it, in the same unit
    /// as GetTodayLeftTime.
    /// </summary>
    private float m_HourPerSecond; // 一个小时对应的时间
    private float m_SpawnLeftHourTime; // 剩余多少小时开始刷野怪
    private float m_WarningLeftHourTime; // 剩余多少小时开始显示警告

    private const int HourPerDay = 24;
    
    protected override void Init()
    {
        base.Init();
        m_WarningGo = opLogicBase.GetGameObject("InvadingText");
        m_TimeText = opLogicBase.GetComponent<Text>("WarningTimeText");
    }

    public override void Open(params object[] arg)
    {
        // Read on every Open, so changed spawn hours or day lengths take effect the next time the
        // panel opens.
        m_SpawnHour = Model<WildEnemyModel, WildEnemyModelEvent>.Instance.GetSpawnHour();
        m_WarningHour = Model<WildEnemyModel, WildEnemyModelEvent>.Instance.GetWarningHour();
        m_DaySecond = Model<UserModel, UserModelEventType>.Instance.OneDaySecond;
        m_HourPerSecond = (m_DaySecond * 1.0f) / HourPerDay;
        // Example: with OneDaySecond 1440, m_HourPerSecond is 60; a spawn hour of 20 gives
        // (24-20)*60 = 240, and a warning hour of 18 gives 6*60 = 360.
        m_SpawnLeftHourTime = (HourPerDay - m_SpawnHour) * m_HourPerSecond;
        m_WarningLeftHourTime = (HourPerDay - m_WarningHour) * m_HourPerSecond;
        // -1 never equals the floor of a non-negative showTime, so the first OnLateUpdate always
        // writes the text.
        m_LasSecond = -1;

        base.Open(arg);
    }

    public override void Refresh()
    {
        base.Refresh();

        // Any live enemy shows the invasion notice regardless of the time of day.
        int enemyAmount = Model<WildEnemyModel, WildEnemyModelEvent>.Instance.GetWildEnemyAmount();

        // 小怪入侵
        if (enemyAmount > 0)
        {
            m_DisplayObject.SetActive(true);
            m_TimeText.gameObject.SetActive(false);
            m_WarningGo.SetActive(true);
            return;
        }

        float leftHour = Model<UserModel, UserModelEventType>.Instance.GetTodayLeftTime();

        // 小怪入侵
        if (leftHour < m_SpawnLeftHourTime)
        {
            Singleton<UpdateManager>.Instance.RemoveHandler(this);
            m_DisplayObject.SetActive(true);
            m_TimeText.gameObject.SetActive(false);
            m_WarningGo.SetActive(true);
            return;
        }

        // 还没有小怪入侵
        if (leftHour < m_WarningLeftHourTime && leftHour > m_SpawnLeftHourTime)
        {
            Singleton<UpdateManager>.Instance.AddHandler(this);
            m_DisplayObject.SetActive(true);
            m_TimeText.gameObject.SetActive(true);
            m_WarningGo.SetActive(false);
            OnLateUpdate(0);
            return;
        }
        
        // 不显示任何东西
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        m_DisplayObject.SetActive(false); 
    }

    public void OnLateUpdate(float deltaTime)
    {
        float leftHour = Model<UserModel, UserModelEventType>.Instance.GetTodayLeftTime();
        // Time left until the spawn threshold. Example: 300 - 240 = 60, formatted by
        // ConvertSecondToMs; negative values leave the text untouched.
        float showTime = leftHour - m_SpawnLeftHourTime;

        if (showTime < 0) return;
        // The text is rewritten only when the whole-number part changes; for example, 59.9 and
        // 59.2 both floor to 59 and cause one write.
        if (Mathf.FloorToInt(showTime) != m_LasSecond)
        {
            m_TimeText.text = TimeUtils.ConvertSecondToMs(showTime);
            m_LasSecond = Mathf.FloorToInt(showTime);
        }
    }

    private void StateUpdateHandler(IEventListener<WildEnemyModelEvent> target, object args)
    {
        Refresh();
    }

    private void HourUpdateHandler(IEventListener<UserModelEventType> target, object args)
    {
        Refresh();
    }

    protected override void AddEvent()
    {
        Model<UserModel, UserModelEventType>.Instance.AddEventListener(UserModelEventType.DateHourUpdate, HourUpdateHandler);
        Model<WildEnemyModel, WildEnemyModelEvent>.Instance.AddEventListener(WildEnemyModelEvent.Add, StateUpdateHandler);
        Model<WildEnemyModel, WildEnemyModelEvent>.Instance.AddEventListener(WildEnemyModelEvent.Warning, StateUpdateHandler);
        Model<WildEnemyModel, WildEnemyModelEvent>.Instance.AddEventListener(WildEnemyModelEvent.Remove, StateUpdateHandler);
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        Model<UserModel, UserModelEventType>.Instance.RemoveEventListener(UserModelEventType.DateHourUpdate, HourUpdateHandler);
        Model<WildEnemyModel, WildEnemyModelEvent>.Instance.RemoveEventListener(WildEnemyModelEvent.Add, StateUpdateHandler);
        Model<WildEnemyModel, WildEnemyModelEvent>.Instance.RemoveEventListener(WildEnemyModelEvent.Warning, StateUpdateHandler);
        Model<WildEnemyModel, WildEnemyModelEvent>.Instance.RemoveEventListener(WildEnemyModelEvent.Remove, StateUpdateHandler);
    }

    public override void Hide()
    {
        // Unregistered first so OnLateUpdate stops running while the panel is hidden.
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        base.Hide();
    }
}
