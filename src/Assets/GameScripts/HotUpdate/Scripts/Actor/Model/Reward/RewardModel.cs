/*
 * Builds pooled reward lists from reward config and hands out a parser object for each reward
 * type. InitModelCacheData fills the type-to-parser table, so it must run before GetParser. Each
 * GetRewardList overload takes a RewardList from PoolManager. The config overload adds every base
 * reward, scaled by factor, plus at most one reward drawn by weight from the random group.
 */
using System;
using System.Collections.Generic;
using jsonDataLo;

public class RewardModel : Model<RewardModel, BaseModelEvent>
{
    public override string ModelName
    {
        get
        {
            return "RewardModel";
        }
    }

    /// <summary>
    /// Holds parser classes, not instances; GetParser creates a pooled instance on each call.
    /// </summary>
    private Dictionary<RewardType, Type> m_ParserStore;

    public override void InitModelCacheData()
    {
        Register();
    }

    private void Register()
    {
        // The null check makes the adds run once, since Dictionary.Add throws on a duplicate key.
        if (m_ParserStore == null)
        {
            m_ParserStore = new Dictionary<RewardType, Type>();
            m_ParserStore.Add(RewardType.Gold, typeof(GoldRewardParser));
            m_ParserStore.Add(RewardType.Gem, typeof(GemRewardParser));
            m_ParserStore.Add(RewardType.ActorItem, typeof(ActorItemRewardParser));
            m_ParserStore.Add(RewardType.ActorHp, typeof(ActorHpRewardParser));
            m_ParserStore.Add(RewardType.ActorExp, typeof(ActorExpRewardParser));
            m_ParserStore.Add(RewardType.ActorGold, typeof(ActorGoldRewardParser));
            m_ParserStore.Add(RewardType.ActorEnergy, typeof(ActorEnergyRewardParser));
            m_ParserStore.Add(RewardType.ActorHealth, typeof(ActorHealthRewardParser));
            m_ParserStore.Add(RewardType.ActorSatiation, typeof(ActorSatiationRewardParser));
            m_ParserStore.Add(RewardType.ActorRecreation, typeof(ActorRecreationRewardParser));
            m_ParserStore.Add(RewardType.Research, typeof(ResearchRewardParser));
        }
    }

    public RewardList GetRewardList()
    {
        return Singleton<PoolManager>.Instance.Impl<RewardList>();
    }

    /// <summary>
    /// Returns null rather than an empty list when input is null or empty, so callers must check
    /// the result.
    /// </summary>
    public RewardList GetRewardList(List<RewardLo> list, float factor = 1.0f)
    {
        if (list != null && list.Count > 0)
        {
            RewardList rewardList = Singleton<PoolManager>.Instance.Impl<RewardList>();
            rewardList.AddRewards(list, factor);
            return rewardList;
        }
        return null;
    }

    /// <summary>
    /// If lo has no base rewards and the random draw misses, this still returns an empty pooled
    /// list, not null.
    /// </summary>
    public RewardList GetRewardList(Reward.RewardConfigLO lo, float factor = 1.0f)
    {
        if (lo != null)
        {
            RewardList rewardList = Singleton<PoolManager>.Instance.Impl<RewardList>();
            if (lo.BaseRewards != null)
            {
                rewardList.AddRewards(lo.BaseRewards, factor);
            }
            if (lo.OnceRandomRewards != null && lo.OnceRandomRewards.Count > 0)
            {
                RewardLo rl = GetOnceHitReward(lo.OnceRandomRewards);
                if (rl != null)
                {
                    rewardList.AddReward(rl, factor);
                }
            }
            return rewardList;
        }
        return null;
    }
	
	public IRewardParser GetParser(RewardType type)
    {
        if (m_ParserStore.ContainsKey(type))
        {
            Type t = m_ParserStore[type];
            // The as cast yields null if the pooled object does not implement IRewardParser.
            return Singleton<PoolManager>.Instance.Impl(t) as IRewardParser;
        }
        Singleton<LogMgr>.Instance.LogError(new object[]{"找不到对应的奖励类型解析器:", type.ToString()});
        return null;
    }
    
    /// <summary>
    /// Each dictionary key is a weight, so two rewards with equal weight cannot share one
    /// dictionary. For example, [{10:A},{30:B,60:C}] flattens to weights [10,30,60] and rewards
    /// [A,B,C], and the hit index picks from the same position.
    /// </summary>
    private RewardLo GetOnceHitReward(List<Dictionary<int, RewardLo>> config)
    {
        if (config != null && config.Count > 0)
        {
            List<int> weightList = new List<int>();
            List<RewardLo> rewardList = new List<RewardLo>();
            for (int i = 0, count = config.Count; i < count; i++)
            {
                var iter = config[i].GetEnumerator();
                while (iter.MoveNext())
                {
                    weightList.Add(iter.Current.Key);
                    rewardList.Add(iter.Current.Value);
                }
            }
            int index = RandomUtils.GetWeightHit(weightList);
            // A negative index means no reward was hit, so null is returned.
            if (index >= 0)
            {
                return rewardList[index];
            }
        }
        return null;
    }

    public override void SaveCacheData()
    {
    }

    public override void ClearCacheData()
    {
        base.ClearCacheData();
    }
}

public class RewardVo : BaseVo
{
    public RewardType Type;
    public int Amount;
    public int Code;
}
