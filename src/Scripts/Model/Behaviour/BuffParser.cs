/*
 * Represents one live buff instance. Init resolves its config from the value object's BaseId and
 * schedules a TimerHeap callback at its end time, which then dispatches Complete. GetDesc builds
 * display text from the config's flat and rate modifiers, and ContainsProAffect tells whether a
 * property is touched. Recover cancels the timer and drops listeners and data so the pooled
 * instance can be reused.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BuffParser : EventListener<BuffUpdateType>, IPoolInstance
{
    private BuffVo m_Vo;
    private Actor.BuffConfigLO m_Lo;
    private uint m_TimeId;

    public void Init(BuffVo vo)
    {
        m_Vo = vo;
        m_Lo = Actor.BuffConfigLO.Get(vo.BaseId);
        // 持续buff如果没有结束时间无效
        float t = vo.EndTime > 0 ? vo.EndTime - Singleton<TimerHeap>.Instance.Timestamp : 0;
        if (t > 0)
        {
            // Cancels a timer left from an earlier Init so only one callback is pending.
            ClearTimer();
            m_TimeId = Singleton<TimerHeap>.Instance.CallLater(t, CompleteHandler);
        }
        else
        {
            // Complete is dispatched inside Init itself, so listeners added after Init returns
            // never see it.
            CompleteHandler();
        }
    }


    private void CompleteHandler()
    {
        m_TimeId = 0;
        DispatchEvent(BuffUpdateType.Complete);
    }

    private void ClearTimer()
    {
        if (m_TimeId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeId);
            m_TimeId = 0;
        }
    }



    public BuffVo Vo { get { return m_Vo; } }
    public Actor.BuffConfigLO Lo { get { return m_Lo; } }
    public long Id { get { return m_Vo.Id; } }
    public int BaseId { get { return m_Lo.id; } }
    public string Tag { get { return m_Lo.Tag; } }


    public string GetDesc(bool fillColor)
    {
        // 名称
        string desc = m_Lo.Name + ": ";
        // 属性修正
        if (m_Lo.ProFix != null && m_Lo.ProFix.Count > 0)
        {
            using (var it = m_Lo.ProFix.GetEnumerator())
            {
                while (it.MoveNext())
                {
                    if (it.Current.Value > 0)
                    {
                        desc += ActorProUtils.GetTypeName(it.Current.Key) + "+" + it.Current.Value;
                    }
                    else
                    {
                        desc += ActorProUtils.GetTypeName(it.Current.Key) + it.Current.Value;
                    }
                }
            }
        }
        if (m_Lo.ProFixRate != null && m_Lo.ProFixRate.Count > 0)
        {
            using (var it = m_Lo.ProFixRate.GetEnumerator())
            {
                while (it.MoveNext())
                {
                    if (it.Current.Value > 0)
                    {
                        // Positive rates show as percentages: 0.15 becomes "+15.00%".
                        desc += ActorProUtils.GetTypeName(it.Current.Key) + "+" + (it.Current.Value * 100).ToString("#0.00") + "%";
                    }
                    else
                    {
                        // Non-positive rates are appended as the raw value, so -0.1 shows as -0.1.
                        desc += ActorProUtils.GetTypeName(it.Current.Key) + it.Current.Value;
                    }
                }
            }
        }
        if (fillColor)
        {
            // Only Good and Bad get a colour; any other effect type keeps plain text.
            switch (m_Lo.EffectType)
            {
                case GainType.Good:
                    desc = ColorUtils.SetTextColor(desc, QualityUtils.GetColor(QualityType.Green));
                    break;
                case GainType.Bad:
                    desc = ColorUtils.SetTextColor(desc, QualityUtils.GetColor(QualityType.Red));
                    break;
            }
        }
        return desc;
    }

    // 检查是否有属性影响
    public bool ContainsProAffect(ActorProType type)
    {
        if (m_Lo.ProFix != null && m_Lo.ProFix.ContainsKey(type))
        {
            return true;
        }
        // A ProFix match returns true first; otherwise ProFixRate decides, and it is false when
        // both are null.
        if (m_Lo.ProFixRate != null)
        {
            return m_Lo.ProFixRate.ContainsKey(type);
        }
        return false;
    }

    public void Impl() { }
    public void Recover()
    {
        // Listeners and timer go first so no pending callback reaches the next user of this pooled
        // instance.
        ClearEventListener();
        ClearTimer();

        m_Lo = null;
        m_Vo = null;
    }
}
