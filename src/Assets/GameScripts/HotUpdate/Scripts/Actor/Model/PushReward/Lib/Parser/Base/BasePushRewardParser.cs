/*
 * Drives a timed, condition-gated reward offer. Init waits for the unlock expression, re-checking
 * it on each task completion. Start then waits out the start delay or the remaining cooldown, and
 * when the timer fires the offer is either raised at once or the parser subscribes to the
 * subclass's care events until IsTrigger passes. Raising an offer picks a random buff from the
 * config's RandomStore, sets m_IsValid and dispatches Update with the parser as argument.
 * WriteRewards and Skip close an offer, store a new cooldown end in the shared PushRewardVo and
 * restart the wait; subclasses supply only the care events, the trigger test and the parsed Args
 * threshold.
 */
using System.Globalization;
using Player;
using UnityEngine;

public abstract class BasePushRewardParser : EventListener<PushRewardModelEventType>, IPushRewardParser
{
    protected PushRewardVo m_Vo;
    protected PushRewardConfigLO m_Lo;
    protected PlayerBuffConfigLO m_BuffLo;
    /// <summary>
    /// True from the moment an offer is raised until WriteRewards, Skip or Recover; while it is
    /// true, neither the timer nor care events raise a second offer.
    /// </summary>
    protected bool m_IsValid;
    /// <summary>
    /// TimerHeap handle, where 0 means no timer is pending; every path that fires or removes the
    /// timer resets it to 0.
    /// </summary>
    protected uint m_TimerId;

    protected abstract void AddCareEventListeners();
    protected abstract void RemoveCareEventListeners();
    /// <summary>
    /// args is the care event's payload when called from TriggerHandler and null when called from
    /// the timer, so implementations must handle both cases.
    /// </summary>
    protected abstract bool IsTrigger(object args = null);

    /// <summary>
    /// Null until PushRewardTip picks a buff, and null again after WriteRewards or Skip.
    /// </summary>
    public virtual string GetDesc()
    {
        if (m_BuffLo != null)
        {
            return m_BuffLo.Desc;
        }
        return null;
    }

    public virtual void Init(PushRewardVo vo)
    {
        m_Vo = vo;
        // m_Lo must be loaded before IsUnlock, which reads its UnlockCondition.
        m_Lo = PushRewardConfigLO.Get(vo.Id);
        if (!IsUnlock())
        {
            AddUnlockEventListeners();
        }
        else
        {
            Start();
        }
    }

    /// <summary>
    /// 添加解锁事件监听
    /// </summary>
    protected virtual void AddUnlockEventListeners()
    {
        Model<TaskModel, TaskModelEvent>.Instance.AddEventListener(TaskModelEvent.TaskComplete, UnlockEventUpdateHandler);
    }

    /// <summary>
    /// 移除解锁事件监听
    /// </summary>
    protected virtual void RemoveUnlockEventListeners()
    {
        Model<TaskModel, TaskModelEvent>.Instance.RemoveEventListener(TaskModelEvent.TaskComplete, UnlockEventUpdateHandler);
    }

    /// <summary>
    /// Runs on every task completion while the parser is locked; the listener is removed as soon as
    /// the expression passes, so Start runs once per unlock.
    /// </summary>
    protected void UnlockEventUpdateHandler(object target, object args)
    {
        if (IsUnlock())
        {
            RemoveUnlockEventListeners();
            Start();
        }
    }

    protected virtual bool IsUnlock()
    {
        // An empty or null condition counts as unlocked; otherwise the expression result is
        // unboxed to bool.
        return string.IsNullOrEmpty(m_Lo.UnlockCondition) || (bool)Singleton<ExpressionManager>.Instance.Run(m_Lo.UnlockCondition);
    }

    protected virtual void CallLater(float time)
    {
        // Care listeners are dropped for the wait so events cannot raise an offer before the delay
        // ends, and the old timer is cleared so a single timer is pending.
        RemoveCareEventListeners();
        ClearTimer();
        m_TimerId = Singleton<TimerHeap>.Instance.CallLater(time, TimeCompleteHandler);
    }

    protected virtual void ClearTimer()
    {
        if (m_TimerId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimerId);
            m_TimerId = 0;
        }
    }

    protected void TimeCompleteHandler()
    {
        // The timer has already fired, so the handle is zeroed to keep ClearTimer from removing a
        // stale id.
        m_TimerId = 0;
        // Checked with null args, so subclasses fall back to a full scan; if the check fails, the
        // parser listens for care events and TriggerHandler re-checks on each one.
        if (IsTrigger() && !m_IsValid)
        {
            RemoveCareEventListeners();
            PushRewardTip();
        }
        else
        {
            AddCareEventListeners();
        }
    }

    /// <summary>
    /// Called from subclass care-event handlers with the event payload; PushRewardTip removes the
    /// care listeners, so an open offer stops further checks.
    /// </summary>
    protected virtual void TriggerHandler(object args = null)
    {
        if (IsTrigger(args) && !m_IsValid)
        {
            PushRewardTip();
        }
    }

    protected virtual void PushRewardTip()
    {
        RemoveCareEventListeners();
        // With no RandomStore entries the offer is still raised but m_BuffLo stays null, so
        // GetDesc returns null and WriteRewards adds no buff.
        if (m_Lo.RandomStore != null && m_Lo.RandomStore.Count > 0)
        {
            int index = RandomUtils.GetRandom(0, m_Lo.RandomStore.Count - 1);
            int buffId = m_Lo.RandomStore[index];
            m_BuffLo = PlayerBuffConfigLO.Get(buffId);
        }
        m_IsValid = true;
        // PushRewardModel relays this event to its own listeners with the parser as argument.
        DispatchEvent(PushRewardModelEventType.Update, this);
    }

    protected virtual void Start()
    {
        // Waits the larger of StartTime and the remaining cooldown. Example: StartTime 10,
        // Timestamp 100 and EndCoolTime 150 give 110 > 150 false, so the wait is 50; with
        // EndCoolTime 0 (a new entry), 110 > 0 holds and the wait is 10.
        float waitTime = (m_Lo.StartTime + Singleton<TimerHeap>.Instance.Timestamp) > m_Vo.EndCoolTime ? m_Lo.StartTime : m_Vo.EndCoolTime - Singleton<TimerHeap>.Instance.Timestamp;
        if (waitTime > 0)
        {
            CallLater(waitTime);
        }
        else
        {
            // A zero or negative wait checks the trigger synchronously, so a subclass must parse
            // its threshold before calling base.Start.
            TimeCompleteHandler();
        }
    }

    /// <summary>
    /// Adds the chosen buff, then closes the offer the same way Skip does: the cooldown end is
    /// stored in the VO, the timer restarts for CoolTime and Update is dispatched.
    /// </summary>
    public virtual void WriteRewards(float factor = 1f)
    {
        if (m_BuffLo != null)
        {
            Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.AddBuff(m_BuffLo.id, false);
        }
        m_BuffLo = null;
        m_IsValid = false;
        // EndCoolTime is an absolute value on the TimerHeap timestamp, so after a reload Start can
        // resume the cooldown that remains.
        m_Vo.EndCoolTime = m_Lo.CoolTime + Singleton<TimerHeap>.Instance.Timestamp;
        ClearTimer();
        CallLater(m_Lo.CoolTime);
        DispatchEvent(PushRewardModelEventType.Update, this);
    }

    /// <summary>
    /// Closes the offer like WriteRewards but grants no buff.
    /// </summary>
    public virtual void Skip()
    {
        m_BuffLo = null;
        m_IsValid = false;
        m_Vo.EndCoolTime = m_Lo.CoolTime + Singleton<TimerHeap>.Instance.Timestamp;
        ClearTimer();
        CallLater(m_Lo.CoolTime);
        DispatchEvent(PushRewardModelEventType.Update, this);
    }

    public int Id
    {
        get { return m_Vo.Id; }
    }

    public bool IsValid
    {
        get { return m_IsValid; }
    }

    public PushRewardConfigLO Lo
    {
        get { return m_Lo; }
    }

    public virtual void Impl()
    {
    }

    /// <summary>
    /// Returns the parser to a blank state for pooling. It clears this parser's own listeners,
    /// removes both the unlock and the care subscriptions whichever phase the parser is in, clears
    /// the timer and detaches the VO and config.
    /// </summary>
    public virtual void Recover()
    {
        ClearEventListener();
        RemoveUnlockEventListeners();
        RemoveCareEventListeners();
        ClearTimer();
        m_IsValid = false;
        m_Vo = null;
        m_Lo = null;
    }
}

/// <summary>
/// Raises its offer when the store fill ratio of a building that is not a decoration or a cave
/// falls below the Args threshold.
/// </summary>
public class ResidentSpeedPushParser : BasePushRewardParser
{
    private float m_BuildCapacityLimit;
    private long m_BuildId;

    protected override void AddCareEventListeners()
    {
        Model<BuildModel, BuildModelEventType>.Instance.AddEventListener(BuildModelEventType.CapacityUpdate, CareEventUpdateHandler);
    }

    protected override void RemoveCareEventListeners()
    {
        Model<BuildModel, BuildModelEventType>.Instance.RemoveEventListener(BuildModelEventType.CapacityUpdate, CareEventUpdateHandler);
    }

    protected override bool IsTrigger(object args = null)
    {
        if (args != null)
        {
            // The CapacityUpdate payload must be a boxed long build id; unboxing any other type
            // throws InvalidCastException.
            long buildId = (long)args;
            BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(buildId);
            // Example: StoreCapacity 30 with StoreCapacityMax 100 and limit 0.5 gives 0.3 < 0.5,
            // so it triggers; a building whose max is 0 never triggers.
            return build.StoreCapacityMax > 0 && (float)build.StoreCapacity / (float)build.StoreCapacityMax < m_BuildCapacityLimit;
        }
        else
        {
            bool result = false;
            var iter = Model<BuildModel, BuildModelEventType>.Instance.BuildStore.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.Value.Lo.Type != BuildType.Decorate
                    && iter.Current.Value.Lo.Type != BuildType.Cave
                    && iter.Current.Value.StoreCapacityMax > 0
                    && (float)iter.Current.Value.StoreCapacity / (float)iter.Current.Value.StoreCapacityMax < m_BuildCapacityLimit)
                {
                    result = true;
                    break;
                }
            }
            iter.Dispose();
            return result;
        }
    }

    protected override void Start()
    {
        // Parsed before base.Start because Start may call IsTrigger at once; InvariantCulture
        // makes a value such as 0.5 parse the same under any device locale.
        m_BuildCapacityLimit = float.Parse(m_Lo.Args, CultureInfo.InvariantCulture);
        base.Start();
    }

    private void CareEventUpdateHandler(IEventListener<BuildModelEventType> target, object args)
    {
        TriggerHandler(args);
    }

    public override string GetDesc()
    {
        if (m_BuffLo != null)
        {
            return m_BuffLo.Desc;
        }
        return null;
    }

    public override void Impl()
    {
    }

    public override void Recover()
    {
        m_BuildCapacityLimit = 0;
        base.Recover();
    }
}

/// <summary>
/// Has no care events and IsTrigger always holds, so each time its start or cooldown timer fires,
/// the offer is raised at once.
/// </summary>
public class TimeOncePushParser : BasePushRewardParser
{
    private float m_StartLimitTime;

    protected override void AddCareEventListeners()
    {
    }

    protected override void RemoveCareEventListeners()
    {
    }

    protected override bool IsTrigger(object args = null)
    {
        return true;
    }

    public override string GetDesc()
    {
        if (m_BuffLo != null)
        {
            return m_BuffLo.Desc;
        }
        return null;
    }

    public override void Impl()
    {
    }

    public override void Recover()
    {
        m_StartLimitTime = 0;
        base.Recover();
    }
}

/// <summary>
/// Raises its offer when the visitor amount is below the integer in Args; the check repeats
/// whenever a visitor group is added, and the event payload is ignored.
/// </summary>
public class VisitorAmountPushParser : BasePushRewardParser
{
    private int m_VisitorAmountLimit;

    protected override void AddCareEventListeners()
    {
        Model<VisitorModel, VisitorModelEventType>.Instance.AddEventListener(VisitorModelEventType.AddVisitorGroup, CareEventUpdateHandler);
    }

    protected override void RemoveCareEventListeners()
    {
        Model<VisitorModel, VisitorModelEventType>.Instance.RemoveEventListener(VisitorModelEventType.AddVisitorGroup, CareEventUpdateHandler);
    }

    protected override bool IsTrigger(object args = null)
    {
        return Model<VisitorModel, VisitorModelEventType>.Instance.GetVisitorAmount() < m_VisitorAmountLimit;
    }

    protected override void Start()
    {
        m_VisitorAmountLimit = int.Parse(m_Lo.Args);
        base.Start();
    }

    private void CareEventUpdateHandler(IEventListener<VisitorModelEventType> target, object args)
    {
        TriggerHandler(args);
    }

    public override string GetDesc()
    {
        if (m_BuffLo != null)
        {
            return m_BuffLo.Desc;
        }
        return null;
    }

    public override void Impl()
    {
    }

    public override void Recover()
    {
        m_VisitorAmountLimit = 0;
        base.Recover();
    }
}

/// <summary>
/// Same as ResidentSpeedPushParser but with the comparison reversed: it triggers when a building's
/// fill ratio is above the threshold.
/// </summary>
public class VisitorSpeedPushParser : BasePushRewardParser
{
    private float m_BuildCapacityLimit;
    private long m_BuildId;

    protected override void AddCareEventListeners()
    {
        Model<BuildModel, BuildModelEventType>.Instance.AddEventListener(BuildModelEventType.CapacityUpdate, CareEventUpdateHandler);
    }

    protected override void RemoveCareEventListeners()
    {
        Model<BuildModel, BuildModelEventType>.Instance.RemoveEventListener(BuildModelEventType.CapacityUpdate, CareEventUpdateHandler);
    }

    protected override bool IsTrigger(object args = null)
    {
        if (args != null)
        {
            long buildId = (long)args;
            BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(buildId);
            // Example: 80 of 100 with limit 0.5 gives 0.8 > 0.5, so it triggers.
            return build.StoreCapacityMax > 0 && (float)build.StoreCapacity / (float)build.StoreCapacityMax > m_BuildCapacityLimit;
        }
        else
        {
            bool result = false;
            var iter = Model<BuildModel, BuildModelEventType>.Instance.BuildStore.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.Value.Lo.Type != BuildType.Decorate
                    && iter.Current.Value.Lo.Type != BuildType.Cave
                    && iter.Current.Value.StoreCapacityMax > 0
                    && (float)iter.Current.Value.StoreCapacity / (float)iter.Current.Value.StoreCapacityMax > m_BuildCapacityLimit)
                {
                    result = true;
                    break;
                }
            }
            iter.Dispose();
            return result;
        }
    }

    protected override void Start()
    {
        m_BuildCapacityLimit = float.Parse(m_Lo.Args, CultureInfo.InvariantCulture);
        base.Start();
    }

    private void CareEventUpdateHandler(IEventListener<BuildModelEventType> target, object args)
    {
        TriggerHandler(args);
    }

    public override string GetDesc()
    {
        if (m_BuffLo != null)
        {
            return m_BuffLo.Desc;
        }
        return null;
    }

    public override void Impl()
    {
    }

    public override void Recover()
    {
        m_BuildCapacityLimit = 0;
        base.Recover();
    }
}
