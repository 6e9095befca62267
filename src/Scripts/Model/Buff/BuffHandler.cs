/*
 * Turns buff trigger events into buffs on one actor. Init builds, once per pooled handler, one
 * event parser for each buff config, creating it from the type named in its Parser field. It then
 * subscribes to every parser's Update and points each at the actor. Each Update stacks, replaces
 * or adds a buff depending on base id, the overlay cap and tag.
 */
using System;
using System.Collections.Generic;

public class BuffHandler : IPoolInstance
{
    private const string VirtualBuffModelName = "RiskerBuffModel";

    List<IBuffEventParser> m_EventParsers = new List<IBuffEventParser>();
    IActor m_Actor;
     
    public void Init(IActor actor)
    {
        m_Actor = actor;

        // The parser list survives Recover, so later Init calls reuse the same parsers.
        if (m_EventParsers.Count <= 0)
        {
            // 初始化buff时间解析器
            var dict = Actor.BuffConfigLO.Dictionary;
            using (var it = dict.GetEnumerator())
            {
                while (it.MoveNext())
                {
                    // Type.GetType needs an assembly-qualified name unless the type lives in the
                    // calling assembly or mscorlib; an unresolved name gives null.
                    Type t = Type.GetType(it.Current.Value.Parser);

                    IBuffEventParser p = Singleton<SystemManager>.Instance.GetInstance(t) as IBuffEventParser;
                    p.Init(it.Current.Value);

                    m_EventParsers.Add(p);
                }
            }
        }

        // 分配角色并侦听buff侦听更新事件
        int d = m_EventParsers.Count;
        for (int i = 0; i < d; i++)
        {
            IBuffEventParser p = m_EventParsers[i];
            // The listener is added before Target is set, because attaching runs an immediate
            // check that may dispatch Update at once.
            p.AddEventListener(BuffUpdateType.Update, this.EventHandler);
            p.Target = m_Actor;
        }
    }

    void EventHandler(IEventListener<BuffUpdateType> target, object args)
    {
        // 尝试获取事件解析器
        var pars = target as IBuffEventParser;
        if (pars != null)
        {
            if (m_Actor.HasBuffBaseId(pars.BuffId))
            {
                // 相同基础ID的buff尝试叠加
                if (m_Actor.GetBuffOverly(pars.BuffId) < pars.Lo.Overlay)
                {
                    m_Actor.AddBuff(GetNewBuffVo(pars.Lo), true);
                }
            }
            else
            { 
                // Every buff carrying the same tag is removed first, so the new buff replaces
                // them.
                if (m_Actor.HasBuffTag(pars.BuffTag))
                {
                    // 相同标签的不同buff进行替换
                    m_Actor.RemoveAllBuffFromTag(pars.BuffTag);
                    m_Actor.AddBuff(GetNewBuffVo(pars.Lo), true);
                } 
                else
                {
                    // 其它情况直接添加
                    m_Actor.AddBuff(GetNewBuffVo(pars.Lo), true);
                }
            }
        }
    }

    BuffVo GetNewBuffVo(Actor.BuffConfigLO lo)
    {
        return new BuffVo()
        {
            Id = Model<SystemModel, BaseModelEvent>.Instance.GetId(VirtualBuffModelName),
            BaseId = lo.id,
            EndTime = lo.Time > 0 ? Singleton<TimerHeap>.Instance.Timestamp + lo.Time : lo.Time
        };
    }

    public void Impl() { }
    public void Recover() 
    {
        m_Actor = null;
    }
}
