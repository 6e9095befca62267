/*
 * Schedules delayed and repeating callbacks on two clocks: game time advances through IUpdate and
 * force time through IForceUpdate, each with its own priority queue. Timers are ordered by due
 * time, then by id, so ties fire in creation order. Removal only drops the id from m_ValidIds; the
 * queued entry is thrown away when it comes due. Ids come from one counter shared by both queues,
 * so RemoveTimer works for either kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定时器
/// 普通定时器按游戏时间计时，游戏暂停时停止；Force定时器在暂停时照常计时
/// 同一时刻到期的定时器按添加顺序回调
/// </summary>
public class TimerHeap : Singleton<TimerHeap>, IUpdate, IForceUpdate
{
    private class Timer
    {
        public uint Id;
        public double Time;
        public float Interval;
        public bool IsRepeat;
        public Action Handler;
    }

    private uint m_NextId;
    private double m_Timestamp;
    private double m_ForceTimestamp;
    private PriorityQueue<Timer, (double, uint)> m_Timers = new PriorityQueue<Timer, (double, uint)>();
    private PriorityQueue<Timer, (double, uint)> m_ForceTimers = new PriorityQueue<Timer, (double, uint)>();
    private HashSet<uint> m_ValidIds = new HashSet<uint>();

    public TimerHeap()
    {
        Singleton<UpdateManager>.Instance.AddHandler(this);
    }

    /// <summary>
    /// 游戏时间(秒)
    /// </summary>
    public float Timestamp
    {
        get { return (float)m_Timestamp; }
    }

    /// <summary>
    /// 校正游戏时间(读取存档时)
    /// </summary>
    public void FixTime(float timestamp)
    {
        // Only the game clock is set; queued timers keep their absolute due times, so moving the
        // clock back delays them and moving it forward makes every one now due fire on the next
        // update.
        m_Timestamp = timestamp;
    }

    /// <summary>
    /// 恢复正常游戏速度
    /// </summary>
    public void Resume()
    {
        UnityEngine.Time.timeScale = 1f;
    }

    public uint CallLater(Action handler)
    {
        return CallLater(0, handler);
    }

    public uint CallLater(float delay, Action handler)
    {
        return Add(m_Timers, m_Timestamp, delay, false, handler);
    }

    public uint CallLater<T>(float delay, Action<T> handler, T arg)
    {
        // arg is captured when the timer is created, not when it fires.
        return CallLater(delay, () => handler(arg));
    }

    public uint CallLaterForce(Action handler)
    {
        return CallLaterForce(0, handler);
    }

    public uint CallLaterForce(float delay, Action handler)
    {
        return Add(m_ForceTimers, m_ForceTimestamp, delay, false, handler);
    }

    /// <summary>
    /// 每隔interval秒回调一次，直到被移除
    /// </summary>
    public uint AddTimer(float interval, Action handler)
    {
        return Add(m_Timers, m_Timestamp, interval, true, handler);
    }

    public void RemoveTimer(uint id)
    {
        // Unknown or finished ids are ignored; a repeating timer removed inside its own handler
        // stops, because it is requeued before the handler runs and skipped when next due.
        m_ValidIds.Remove(id);
    }

    private uint Add(PriorityQueue<Timer, (double, uint)> timers, double now, float delay, bool isRepeat, Action handler)
    {
        // Time is an absolute due time on the chosen clock: with the game clock at 10 and delay
        // 2.5 the timer is due at 12.5.
        var timer = new Timer { Id = ++m_NextId, Time = now + delay, Interval = delay, IsRepeat = isRepeat, Handler = handler };
        m_ValidIds.Add(timer.Id);
        timers.Enqueue(timer, (timer.Time, timer.Id));
        return timer.Id;
    }

    void IUpdate.OnUpdate(float deltaTime)
    {
        m_Timestamp += deltaTime;
        Run(m_Timers, m_Timestamp);
    }

    void IForceUpdate.OnUpdate(float deltaTime)
    {
        m_ForceTimestamp += deltaTime;
        Run(m_ForceTimers, m_ForceTimestamp);
    }

    private void Run(PriorityQueue<Timer, (double, uint)> timers, double now)
    {
        Timer timer;
        (double, uint) key;
        // Keeps going until the head is in the future, so a large deltaTime can fire a repeating
        // timer several times in one update: with interval 1, a jump from 0 to 3.5 fires it at 1,
        // 2 and 3.
        while (timers.TryPeek(out timer, out key) && timer.Time <= now)
        {
            timers.Dequeue();
            if (!m_ValidIds.Contains(timer.Id))
            {
                continue;
            }
            if (timer.IsRepeat)
            {
                // A zero or negative interval is raised to 0.0001 seconds so the due time still
                // moves forward and the loop ends.
                timer.Time += Mathf.Max(timer.Interval, 0.0001f);
                timers.Enqueue(timer, (timer.Time, timer.Id));
            }
            else
            {
                // One-shot ids are dropped before the handler runs, so RemoveTimer on its own id
                // inside the handler has no effect.
                m_ValidIds.Remove(timer.Id);
            }
            // Handlers run inside the loop, so a timer they add on this clock with delay 0 fires
            // in this same update.
            timer.Handler();
        }
    }
}
