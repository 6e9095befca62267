/*
 * Runs one idea as a fixed sequence of behaviour parsers that share a single pooled BehaviourVo.
 * Init resolves the idea config and builds the behaviour list. When the idea watches a property,
 * it listens for changes so a met need raises Update. Execute starts the first behaviour, and each
 * Complete advances m_BehaviourProgress until all finish and Complete is raised. A Break sets
 * progress to -1 and ends the idea with Cancel or a hand-off to the vo's next state. CompareTo
 * orders parsers by ascending Priority for IdeaHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IdeaParser : EventListener<IdeaUpdateEventType>, IPoolInstance, IComparable<IdeaParser>
{
    IActor m_Actor;

    Actor.IdeaParserConfigLO m_ParserLo;
    Actor.IdeaConfigLO m_IdeaConfigLo;
    Actor.NatureConfigLO m_NatureLo;

    List<IBehaviourParser> m_BehaviourList = new List<IBehaviourParser>();
    IBehaviourParser m_BehaviourParser;
    /// <summary>
    /// Index of the running behaviour. -1 marks a cancelled idea, and a value at or past
    /// m_BehaviourTotal marks a finished one.
    /// </summary>
    int m_BehaviourProgress;
    int m_BehaviourTotal;

    BehaviourVo m_Vo;

    public void Init(IActor actor, Actor.IdeaParserConfigLO lo)
    {
        m_Actor = actor;
        m_ParserLo = lo;
        m_Vo = Singleton<PoolManager>.Instance.Impl<BehaviourVo>();
        InitBehaviourParsers();
    }

    // 更新性格加成数据
    public void UpdateNatureFix(Actor.NatureConfigLO value)
    {
        m_NatureLo = value;
    }

    // 想法参数id
    public int Id { get { return m_ParserLo.id; } }

    // 检查目标角色是否需要想法
    public bool IsNeeds()
    {
        // The nature bonus counts as 0 until UpdateNatureFix supplies a config.
        int p = m_NatureLo != null ? m_NatureLo.Value : 0;
        return ActorProUtils.CheckProCondition(m_Actor, m_ParserLo.ProType, m_ParserLo, p);
    }

    // 检查是否可以执行
    public bool IsValid()
    {
        // An idea with no behaviours counts as valid; otherwise every behaviour must report valid.
        int size = m_BehaviourList.Count;
        if (size > 0)
        {
            for (int i = 0; i < size; i++)
            {
                if (!m_BehaviourList[i].IsValid())
                {
                    return false;
                }
            }
        }
        return true;
    }

    private void InitBehaviourParsers()
    {
        // Runs only while the list is empty, so the parsers are built once per pooled instance
        // until Recover clears them.
        if (m_BehaviourList.Count <= 0)
        {
            m_IdeaConfigLo = Actor.IdeaConfigLO.Get(m_ParserLo.Idea);
            if (m_IdeaConfigLo != null && m_IdeaConfigLo.Behaviours != null)
            {
                m_Vo.Id = m_IdeaConfigLo.id;
                // 分配actor
                m_BehaviourTotal = m_IdeaConfigLo.Behaviours.Count;
                for (int i = 0; i < m_BehaviourTotal; i++)
                {
                    IBehaviourParser parser = Singleton<BehaviourManager>.Instance.GetParser(m_IdeaConfigLo.Behaviours[i]);
                    // 行为初始化
                    parser.Init(m_Actor, m_Vo);
                    m_BehaviourList.Add(parser);
                    parser.AddEventListener(BehaviourEventType.Break, BehaviourBreakHandler);
                    parser.AddEventListener(BehaviourEventType.Complete, BehaviourCompleteHandler);
                }
                // 想法属性更新监听
                if (ProType != ActorProType.Null)
                {
                    // Any change to the watched property re-checks the need through
                    // CareProUpdateHandler.
                    m_Actor.AddEventListener(ProType, CareProUpdateHandler);
                }
            }
            else
            {
                Singleton<LogMgr>.Instance.LogError("想法不存在:", m_ParserLo.Idea);
            }
        }     
    }

    public bool IsRandomHit()
    {
        // A Rate of 1 or above always hits, and 0 or below never does. Values in between, such as
        // 0.25, are left to RandomUtils.GetRandomHit.
        if (m_ParserLo.Rate >= 1)
        {
            return true;
        }
        if (m_ParserLo.Rate <= 0)
        {
            return false;
        }
        return RandomUtils.GetRandomHit(m_ParserLo.Rate);
    }

    private void CareProUpdateHandler(IEventListener<ActorProType> target, object args = null)
    {
        // Update is raised on each change while the need holds, not just the first; IdeaHandler
        // then decides whether to act.
        if (IsNeeds())
        {
            DispatchEvent(IdeaUpdateEventType.Update);
        }
    }

    private void BehaviourBreakHandler(IEventListener<BehaviourEventType> target, object args = null)
    {
        // 重置工作状态
        ResetJobInfo(m_Vo);
        // 只要行为中断，无论在进行哪一步都认为失败
        IBehaviourParser parser = target as IBehaviourParser;
        // -1 routes BehaviourComplete into its interrupted branch.
        m_BehaviourProgress = -1;
        BehaviourComplete(parser);
    }

    private void BehaviourCompleteHandler(IEventListener<BehaviourEventType> target, object args = null)
    {
        BehaviourComplete((IBehaviourParser)target);
    }

    // 执行想法 在想法的整个执行过程中要保证不会有程序性强制中断，如派发IdeaEvent.Cancel，要有清晰的中断原因及提示
    public void Execute()
    {
        // Progress restarts at 0 on every run, so a re-executed idea begins at its first
        // behaviour.
        m_BehaviourProgress = 0;
        m_BehaviourParser = m_BehaviourList[m_BehaviourProgress];
        m_Actor.ChatPop(ActorProUtils.GetRandomFeeling(m_IdeaConfigLo.TriggerFeel));
        m_BehaviourParser.Execute();
    }

    // 终止想法执行
    public void Stop()
    {
        // -1 makes IsCancel true, and any Break or Complete the stopped behaviour still reports
        // takes the interrupted branch.
        m_BehaviourProgress = -1;
        if (m_BehaviourParser != null)
        {
            // 重置工作状态
            ResetJobInfo(m_Vo);
            m_Vo.Recover();
            m_BehaviourParser.Stop();
        }
    }

    private void BehaviourComplete(IBehaviourParser parser)
    {
        // The next state is read before m_Vo.Recover is called below, so the value behaviours
        // wrote is the one used.
        IdeaStateType nextIdeaStateType = m_Vo.IdeaStateType;
        if (m_BehaviourProgress < 0)
        {
            // 中断
            ResetJobInfo(m_Vo);
            // 情况中断携带的数据
            ClearPackages();
            m_Vo.Recover();
            m_BehaviourParser = null;

            // On interruption, a set next state goes straight to the actor and no Cancel is
            // raised.
            if (nextIdeaStateType != IdeaStateType.Null)
            {
                m_Actor.IdeaStateType = nextIdeaStateType;
            } 
            else
            {
                DispatchEvent(IdeaUpdateEventType.Cancel);
            }
        }
        else
        {
            // With 3 behaviours, completions move progress 0→1→2→3, and 3 ≥ 3 finishes the idea.
            m_BehaviourProgress++;
            if (m_BehaviourProgress >= m_BehaviourTotal)
            {
                // 重置工作状态
                ResetJobInfo(m_Vo);
                // 情况中断携带的数据
                ClearPackages();
                m_Vo.Recover();
                m_BehaviourParser = null;

                if (nextIdeaStateType != IdeaStateType.Null)
                {
                    // The next state rides along as the event argument, which IdeaHandler reads as
                    // args on Complete.
                    DispatchEvent(IdeaUpdateEventType.Complete, nextIdeaStateType);
                }
                else
                {
                    DispatchEvent(IdeaUpdateEventType.Complete);
                }
            }
            else
            {
                // 执行下一行为
                m_BehaviourParser = m_BehaviourList[m_BehaviourProgress];
                m_BehaviourParser.Execute();
            }
        } 
    }

    // 中断时重置建筑交互对象
    private void ResetJobInfo(BehaviourVo vo)
    {
        if (vo != null)
        {
            // Each flag undoes a different claim. Work gives up the building job via AbandonJob,
            // shopping resets the building's Customer to 0, and aid abandons the aid job in
            // JobModel.
            if (vo.IsWork)
            {
                var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);
                if (build != null)
                {
                    build.AbandonJob(m_Actor.Id);
                }
            }
            if (vo.IsShopping)
            {
                var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);
                if (build != null)
                {
                    build.Customer = 0;
                }
            }
            if (vo.IsAid)
            {
                Model<JobModel, BaseModelEvent>.Instance.AbandonAidJob(m_Actor.Id);
            }
        }
    }

    // 清除携带物的负荷
    private void ClearPackages()
    {
        // Only Risker actors have their package cleared.
        if (m_Actor.ActorType == ActorType.Risker)
        {
            m_Actor.ClearPackage();
        }
    }

    public string Idea { get { return m_ParserLo.Idea; } }
    public ActorProType ProType { get { return m_ParserLo.ProType; } }
    public int Priority { get { return m_ParserLo.Priority; } }
    public bool IsForce { get { return m_ParserLo.IsForce; } }
    public bool IsComplete { get { return m_BehaviourProgress >= m_BehaviourTotal; } }
    public bool IsCancel { get { return m_BehaviourProgress < 0; } }

    // 当前行为名称
    public string BehaviourName
    {
        get
        {
            if (m_BehaviourParser != null)
            {
                return m_BehaviourParser.GetType().Name;
            }
            return "";
        }
    }

    // 当前行为描述
    public string BehaviourDesc
    {
        get
        {
            if (m_BehaviourParser != null)
            {
                return m_BehaviourParser.Desc;
            }
            return "";
        }
    }

    public Actor.IdeaParserConfigLO IdeaParserLo
    {
        get
        {
            return m_ParserLo;
        }
    }

    public Actor.IdeaConfigLO IdeaLo
    {
        get
        {
            return m_IdeaConfigLo;
        }
    }

    public int CompareTo(IdeaParser other)
    {
        // A smaller Priority sorts first, e.g. 1 before 5, and equal values compare as 0.
        if (Priority > other.Priority)
        {
            return 1;
        }
        else if (Priority < other.Priority)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    // 清除行为列表
    private void ClearBehaviourList()
    {
        if (m_BehaviourList != null)
        {
            int s = m_BehaviourList.Count;
            for (int i = 0; i < s; i++)
            {
                // Each behaviour goes back to the pool through its IPoolInstance side.
                Singleton<PoolManager>.Instance.Recover(m_BehaviourList[i] as IPoolInstance);
            }
            m_BehaviourList.Clear();
        }
    }

    public void Impl() { }

    public void Recover()
    {
        ClearEventListener();
        ClearBehaviourList();
        if (m_Vo != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_Vo);
            m_Vo = null;
        }
        if (m_Actor != null)
        {
            // This must run before m_ParserLo is cleared below, because ProType reads it.
            if (ProType != ActorProType.Null)
            {
                m_Actor.RemoveEventListener(ProType, CareProUpdateHandler);
            }
            m_Actor = null;
        } 
        m_ParserLo = null;
        m_IdeaConfigLo = null;
        m_NatureLo = null;
        m_BehaviourParser = null;
        m_BehaviourProgress = 0;
        m_BehaviourTotal = 0;
    }
}
