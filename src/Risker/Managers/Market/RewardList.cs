/*
 * Collects reward parsers, built from reward data entries or merged in from other lists, and then
 * either grants them or deducts them as costs. WriteIn grants each parser to the player or to each
 * listed actor id. CostIn deducts the parsers from the player. The instance is pooled. WriteIn, by
 * default, and CostIn always hand it to PoolManager, and Recover returns every parser to the pool
 * and empties the list. A list should therefore not be reused after those calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardList : IPoolInstance
{
    /// <summary>
    /// Keeps insertion order, which the description methods follow, and may hold several parsers of
    /// the same type.
    /// </summary>
    private List<IRewardParser> m_Parsers = new List<IRewardParser>();

    public void AddRewards(List<jsonDataLo.RewardLo> list, float factor = 1f)
    {
        for (int i = 0, len = list.Count; i < len; i++)
        {
            AddReward(list[i], factor);
        }
    }

    public void AddReward(jsonDataLo.RewardLo lo, float factor = 1f)
    {
        // A fresh parser per entry type comes from RewardModel and is initialised from the entry.
        // Its amount is then scaled and floored, so amount 5 with factor 1.5 gives 7. WriteIn can
        // scale it again with its own factor.
        IRewardParser parser = Model<RewardModel, BaseModelEvent>.Instance.GetParser(lo.Type);
        parser.Init(lo);
        parser.Amount = Mathf.FloorToInt(parser.Amount * factor);
        m_Parsers.Add(parser);
    }

    public void AddReward(IRewardParser parser)
    {
        m_Parsers.Add(parser);
    }

    public void AddReward(RewardList rewardList)
    {
        // Parsers of the other list are added here by reference, not rebuilt.
        List<IRewardParser> parsers = rewardList.m_Parsers;
        for (int i = 0, len = parsers.Count; i < len; i++)
        {
            IRewardParser parser = parsers[i];

            // Overlay parsers fold into the first parser of the same type already in this list,
            // including ones added earlier in this loop. An existing 10 plus an incoming 5 becomes
            // 15, and the incoming parser is not kept.
            if (parser.IsOverlay)
            {
                IRewardParser simpleParser = GetSimpleParser(parser.Type);
                if (simpleParser != null)
                {
                    simpleParser.Amount += parser.Amount;
                }
                else
                {
                    AddReward(parser);
                }
            }
            else
            {
                AddReward(parser);
            }
        }
    }

    public void AddItemReward(Items.ItemConfigLO itemLo, int amount)
    {
        // Builds an ActorItem entry coded by the item config id and adds it with factor 1.
        jsonDataLo.RewardLo lo = new jsonDataLo.RewardLo();
        lo.Type = RewardType.ActorItem;
        lo.Amount = amount;
        lo.Code = itemLo.id;
        AddReward(lo);
    }

    public void WriteIn(List<long> actors, float factor = 1, bool isCrit = false, bool recover = true)
    {
        for (int i = 0, count = m_Parsers.Count; i < count; i++)
        {
            IRewardParser parser = m_Parsers[i];
            // Player targets are written with id -1. Risker targets get one call per actor, and
            // none when actors is null. Any other target type is skipped.
            switch (parser.TargetType)
            {
                case RewardTargetType.Player:
                    parser.WriteIn(-1, factor, isCrit);
                    break;
                case RewardTargetType.Risker:
                    if (actors != null)
                    {
                        for (int j = 0; j < actors.Count; j++)
                        {
                            parser.WriteIn(actors[j], factor, isCrit);
                        }
                    }
                    break;
            }
        }
        // Passing recover as false keeps the list and its parsers alive, for example to write the
        // same rewards again.
        if (recover)
        {
            Singleton<PoolManager>.Instance.Recover(this);
        }
    }

    public void WriteIn(long id, bool isCrit = false, bool recover = true)
    {
        List<long> actors = new List<long>();
        actors.Add(id);
        WriteIn(actors, 1, isCrit, recover);
    }

    public void WriteIn(bool isCrit = false, bool recover = true)
    {
        // With no actors, only parsers whose target is the player are written.
        WriteIn((List<long>)null, 1, isCrit, recover);
    }

    public void WriteInFactor(float factor, bool isCrit = false, bool recover = true)
    {
        WriteIn((List<long>)null, factor, isCrit, recover);
    }

    public void WriteInFactor(long id, float factor, bool isCrit = false, bool recover = true)
    {
        List<long> actors = new List<long>();
        actors.Add(id);
        WriteIn(actors, factor, isCrit, recover);
    }

    public void WriteInFactor(List<long> actors, float factor, bool isCrit = false, bool recover = true)
    {
        WriteIn(actors, factor, isCrit, recover);
    }

    /// <summary>
    /// 检测玩家是否有足够的消耗
    /// </summary>
    public bool CheckEnoughCost()
    {
        for (int i = 0, count = m_Parsers.Count; i < count; i++)
        {
            // Stops at the first parser the player cannot afford; -1 stands for the player as in
            // WriteIn.
            if (!m_Parsers[i].CheckEnoughCost(-1))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 玩家消耗
    /// </summary>
    public void CostIn()
    {
        for (int i = 0, count = m_Parsers.Count; i < count; i++)
        {
            m_Parsers[i].CostIn(-1);
        }
        // The list is always recovered after deducting, so CheckEnoughCost must be called before
        // CostIn.
        Singleton<PoolManager>.Instance.Recover(this);
    }

    /// <summary>
    /// 某类奖励的数量
    /// </summary>
    public int GetAmount(RewardType type, float factor = 1)
    {
        int amount = 0;
        for (int i = 0, count = m_Parsers.Count; i < count; i++)
        {
            if (m_Parsers[i].Type == type)
            {
                // Flooring happens per parser, so two amounts of 3 with factor 0.5 give 1 + 1 = 2,
                // not 3.
                amount += Mathf.FloorToInt(m_Parsers[i].Amount * factor);
            }
        }
        return amount;
    }

    public void PopRewards(float factor = 1)
    {
        // Shows one popup per parser and does nothing on an empty list.
        if (m_Parsers != null && m_Parsers.Count > 0)
        {
            for (int i = 0, count = m_Parsers.Count; i < count; i++)
            {
                IRewardParser parser = m_Parsers[i];
                Singleton<PopMgr>.Instance.Show(parser.Desc(factor));
            }
        }
    }

    public List<IRewardParser> GetParser(RewardType type)
    {
        // Stays null when no parser matches, so callers get null rather than an empty list.
        List<IRewardParser> parsers = null;

        for (int i = 0, count = m_Parsers.Count; i < count; i++)
        {
            IRewardParser parser = m_Parsers[i];
            if (parser.Type == type)
            {
                if (parsers == null)
                {
                    parsers = new List<IRewardParser>();
                }
                parsers.Add(parser);
            }
        }

        return parsers;
    }

    public IRewardParser GetSimpleParser(RewardType type)
    {
        for (int i = 0, count = m_Parsers.Count; i < count; i++)
        {
            IRewardParser parser = m_Parsers[i];
            if (parser.Type == type)
            {
                // Only the first parser of the type is returned, even if more exist; null when
                // none.
                return parser;
            }
        }

        return null;
    }

    public List<string> GetDesc(float factor = 1)
    {
        List<string> descs = new List<string>();

        for (int i = 0, count = m_Parsers.Count; i < count; i++)
        {
            IRewardParser parser = m_Parsers[i];
            descs.Add(parser.Desc(factor));
        }

        return descs;
    }

    public string GetDesc(float factor, string split)
    {
        string desc = "";

        for (int i = 0, count = m_Parsers.Count; i < count; i++)
        {
            // The separator goes only between entries, so an empty list yields an empty string.
            if (i > 0)
            {
                desc += split;
            }

            IRewardParser parser = m_Parsers[i];
            desc += parser.Desc(factor);
        }

        return desc;
    }

    public string GetDesc(string split)
    {
        return GetDesc(1, split);
    }

    // ================================================= IPoolInstance =================================================

    public void Impl()
    {
    }

    public void Recover()
    {
        if (m_Parsers.Count > 0)
        {
            for (int i = 0, count = m_Parsers.Count; i < count; i++)
            {
                // Each parser is handed back to the pool as IPoolInstance, then the list is
                // cleared so the pooled instance starts empty next time.
                Singleton<PoolManager>.Instance.Recover(m_Parsers[i] as IPoolInstance);
            }
            m_Parsers.Clear();
        }
    }
}
