/*
 * Drives one actor's idea loop, with m_CurrentIdeaParser as the single running idea. Init takes a
 * pooled IdeaParser for each of the actor's ideas, hooks its Update, Cancel and Complete events,
 * and sorts the list by ascending Priority, so a smaller number ranks higher. Execute either lets
 * a forced, higher-ranked idea pre-empt the running one or, when none runs, picks the first idea
 * that is needed and randomly hit. On Cancel, an actor off a valid road tile is sent to Reset;
 * otherwise a new idea is picked. On Complete, the handler waits for reward and feeling bubbles,
 * then sets the next state or picks again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IdeaHandler : IPoolInstance
{
    protected IActor m_Actor;

    protected IdeaParser m_CurrentIdeaParser;
    protected Dictionary<int, IdeaParser> m_IdeaParserStore = new Dictionary<int, IdeaParser>();
    protected List<IdeaParser> m_IdeaParserList = new List<IdeaParser>();
    /// <summary>
    /// Zero means no reward timer is pending; ClearPopRewardTimer relies on this.
    /// </summary>
    protected uint m_PopRewardTimerId;

    private const float PopRewardWaitTime = 0.3f;
    private const float FeelingWaitTime = 0.3f;

    // 想法初始化
    public virtual void Init(IActor actor)
    {
        m_Actor = actor;
         
        List<Actor.IdeaParserConfigLO> ideaList = actor.GetIdeas();
        if (ideaList != null)
        {
            int count = ideaList.Count;
            for (int i = 0; i < count; i++)
            {
                Actor.IdeaParserConfigLO parserLo = ideaList[i];

                IdeaParser parser = Singleton<PoolManager>.Instance.Impl<IdeaParser>();
                parser.Init(m_Actor, parserLo);
                parser.AddEventListener(IdeaUpdateEventType.Update, IdeaParserUpdateHandler);
                parser.AddEventListener(IdeaUpdateEventType.Cancel, IdeaParserCancelHandler);
                parser.AddEventListener(IdeaUpdateEventType.Complete, IdeaParserCompleteHandler);
                m_IdeaParserList.Add(parser);
                // Dictionary.Add throws if two configs share an id.
                m_IdeaParserStore.Add(parserLo.id, parser);
            }
        }
        // 依序排列
        m_IdeaParserList.Sort();
    }

    // 执行想法
    public virtual void Execute(IdeaParser parser = null)
    {
        // 强制设置了优先级，则中断当前想法执行新的想法，如果优先级相同不优先替换
        if (m_CurrentIdeaParser != null && parser != null && m_CurrentIdeaParser != parser && m_CurrentIdeaParser.IdeaParserLo.CanBreak && parser.IsForce && parser.Priority < m_CurrentIdeaParser.Priority && parser.IsNeeds() && parser.IsValid())
        {
            // 强制终止
            m_CurrentIdeaParser.Stop();
            // 设置新的当前想法
            m_CurrentIdeaParser = parser;
            // 执行
            m_CurrentIdeaParser.Execute();

            // Reached only when the running idea CanBreak and the passed idea is a different,
            // forced one with a strictly smaller Priority (1 beats 3; equal values never replace)
            // and both its need and validity checks pass.
            if (m_Actor != null)
            {
                m_Actor.DispatchEvent(ActorProType.UpdateBehavior);
            }
            // Returning here keeps the code below from treating the call as a fresh pick.
            return;
        } 
        // Without pre-emption, a running idea is left alone and this call does nothing. With none
        // running, the ordered search below chooses one.
        if (m_CurrentIdeaParser == null)
        {
            // 获取新想法
            m_CurrentIdeaParser = GetNewIdea();
            if (m_CurrentIdeaParser != null)
            {
                Singleton<LogMgr>.Instance.Log("【" + m_Actor.Name + m_Actor.Id + "】有个新想法:", m_CurrentIdeaParser.Idea);
                m_CurrentIdeaParser.Execute();

                if (m_Actor != null)
                {
                    m_Actor.DispatchEvent(ActorProType.UpdateBehavior);
                }
            }
            else
            {
                // UpdateBehavior is dispatched whether or not an idea was found.
                Singleton<LogMgr>.Instance.Log("【" + m_Actor.Name + m_Actor.Id + "】暂时没什么想法");
                // 暂时没有更适合的想法
                m_Actor.DispatchEvent(ActorProType.UpdateBehavior);
            }
        }
    }

    // 强制中断
    public virtual void Stop()
    {
        if (m_CurrentIdeaParser != null)
        {
            m_CurrentIdeaParser.Stop();
            // Clearing the reference lets the next Execute pick a fresh idea.
            m_CurrentIdeaParser = null;
        } 
    }

    protected void IdeaParserUpdateHandler(IEventListener<IdeaUpdateEventType> target, object args = null)
    {
        // Raised when a parser's watched property changes and its need holds; Execute decides
        // whether that parser pre-empts.
        Execute((IdeaParser)target);
    }
     
    protected void IdeaParserCancelHandler(IEventListener<IdeaUpdateEventType> target, object args = null)
    {
        // Cleared first so Execute, here or later, is free to pick a new idea.
        m_CurrentIdeaParser = null;
        // 想法失败不一定是预期内的失败，如果有冗余则先清除冗余
        Vector2Int validPos = Singleton<MapManager>.Instance.GetNearValidRoadIsoPosition(m_Actor.IsoPosition, false);
        // A non-zero distance means the actor is not on the nearest valid road tile. The actor is
        // then stopped and sent to the Reset state instead of choosing another idea.
        if (VectorUtils.Distance(m_Actor.IsoPosition, validPos) > 0)
        {
            Singleton<LogMgr>.Instance.Log("【" + m_Actor.Name + m_Actor.Id + "】取消想法，需要去到一个有效位置");
            // 先尝试停止
            Stop();
            // 做无效位置重置
            m_Actor.IdeaStateType = IdeaStateType.Reset;
        }
        else
        {
            Singleton<LogMgr>.Instance.Log("【" + m_Actor.Name + m_Actor.Id + "】中断了想法");
            Execute();
        }
    }
     
    protected void IdeaParserCompleteHandler(IEventListener<IdeaUpdateEventType> target, object args)
    {
        IdeaParser parser = target as IdeaParser;
        Singleton<LogMgr>.Instance.Log("【" + m_Actor.Name + m_Actor.Id + "】想法完成。" + parser.Idea);

        // 看是否有后续想法需要继续执行(优先级低于角色正在执行的想法的话执行会被丢弃)
        IdeaStateType nextIdeaStateType = (IdeaStateType)(args != null ? (IdeaStateType)args : IdeaStateType.Null);

        // 有反馈需要等想法结束后再反馈
        ClearPopRewardTimer();

        // The value from PopRewardLogs is multiplied by 0.3, and a FeelGood bubble adds another
        // 0.3. For example, 2 gives 0.6, or 0.9 with a feeling.
        float time = m_Actor.PopRewardLogs() * PopRewardWaitTime;
        if (parser.IdeaLo.FeelGood != null && parser.IdeaLo.FeelGood.Count > 0)
        {
            time += (parser.IdeaLo.FeelGood != null && parser.IdeaLo.FeelGood.Count > 0) ? FeelingWaitTime : 0;
            // 有好处的冒泡
            m_Actor.ChatPop(ActorProUtils.GetRandomFeeling(parser.IdeaLo.FeelGood));
        }

        // 必须加入特征参数，否则多个时间合并计算会出问题
        if (time > 0)
        {
            // Only one reward timer is kept; ClearPopRewardTimer above cancels any earlier one
            // before this is scheduled.
            m_PopRewardTimerId = Singleton<TimerHeap>.Instance.CallLater<IdeaStateType>(time, PopRewardCompleteHandler, nextIdeaStateType);
        }
        else
        {
            // With nothing to wait for, the handler continues at once, still inside the Complete
            // event.
            PopRewardCompleteHandler(nextIdeaStateType);
        }
    }

    // 清除反馈冒泡计时器
    private void ClearPopRewardTimer()
    {
        if (m_PopRewardTimerId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_PopRewardTimerId);
            m_PopRewardTimerId = 0;
        }
    }

    private void PopRewardCompleteHandler(IdeaStateType nextIdeaStateType)
    {
        m_PopRewardTimerId = 0;

        // The finished idea stays current during the wait, so a plain Execute in that time starts
        // nothing new.
        m_CurrentIdeaParser = null;
        // 看是否有后续想法需要继续执行(优先级低于角色正在执行的想法的话执行会被丢弃)
        if (nextIdeaStateType != IdeaStateType.Null)
        {
            // A non-Null next state goes to the actor instead of picking another idea here.
            m_Actor.IdeaStateType = nextIdeaStateType;
        }
        else
        {
            // 继续想法
            Execute();
        }
    }

    // 获取新想法 由概率返回新想法
    protected virtual IdeaParser GetNewIdea()
    {
        // 顺序检查，档找到第一个符合条件的想法 
        int count = m_IdeaParserList.Count;
        // The first match in list order wins. An idea that is needed and hit but invalid pops a
        // FeelBad line, and the search moves on, so several bubbles can appear in one call.
        for (int i = 0; i < count; i++)
        {
            IdeaParser p = m_IdeaParserList[i];
            if (p.IsNeeds())
            {
                if (p.IsRandomHit())
                {
                    // 想法不可用时随机一句感言
                    if (!p.IsValid())
                    {
                        m_Actor.ChatPop(ActorProUtils.GetRandomFeeling(p.IdeaLo.FeelBad));
                        continue;
                    }
                    return p;
                } 
            }
        }
        return null;
    }

    protected virtual IdeaParser GetIdeaParser(int id)
    {
        // Unknown ids give null.
        if (m_IdeaParserStore.ContainsKey(id))
        {
            return m_IdeaParserStore[id];
        }
        return null;
    }

    // 获取当前想法
    public string Idea
    {
        get
        {
            if (m_CurrentIdeaParser != null)
            {
                return m_CurrentIdeaParser.Idea;
            }
            // Empty while no idea runs.
            return "";
        }
    }

    // 当前行为名称
    public string BehaviourName
    {
        get
        {
            if (m_CurrentIdeaParser != null)
            {
                return m_CurrentIdeaParser.BehaviourName;
            }
            return "无";
        }
    }

    // 当前行为描述
    public string BehaviourDesc
    {
        get
        {
            if (m_CurrentIdeaParser != null)
            {
                return m_CurrentIdeaParser.BehaviourDesc; 
            }
            return "无";
        }
    }

    public virtual void Impl() { }

    public virtual void Recover()
    {
        // Cancels the reward timer, returns every parser to the pool and empties both lookups so a
        // later Init starts clean.
        ClearPopRewardTimer();

        int count = m_IdeaParserList.Count;
        for (int i = 0; i < count; i++)
        {
            IdeaParser parser = m_IdeaParserList[i];

            Singleton<PoolManager>.Instance.Recover(parser);
        }
        m_IdeaParserList.Clear();
        m_CurrentIdeaParser = null;
        m_IdeaParserStore.Clear();
        m_Actor = null;
    }
}
