/*
 * Adds experience to a map actor and turns any overflow into level-ups, capped by the actor
 * model's maximum level. Each level gained rolls random growth for four abilities. Checking and
 * spending cost both succeed without doing anything.
 */
using System;
using UnityEngine;

public class ActorExpRewardParser : BaseRewardParser
{
    public override RewardTargetType TargetType => RewardTargetType.Risker;

    public override bool CheckEnoughCost(long id)
    {
        return true;
    }

    public override bool WriteIn(long id, float factor = 1f,bool isCrit = false)
    {
        var actor = Singleton<MapManager>.Instance.GetActor(id);
        if (actor != null)
        {
            var level = actor.Level;
            var levelLo = Actor.ActorLevelConfigLO.Get(level);
            // Besides the actor's rate, the player buff's resident-experience rate is added to the
            // factor before flooring.
            var value = Mathf.FloorToInt(m_Amount * (factor + actor.GetNatureFixRewardRate(this.Type) + Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetProFixRate(PlayerBuffType.ResidentExp)));
            var exp = actor.Exp + value;
            // Each pass spends one level's requirement from the level table, so 150 exp against a
            // requirement of 100 leaves 50 and one level gained.
            while (exp >= levelLo.Exp)
            {
                exp -= levelLo.Exp;
                level += 1;
                // Stepping back one keeps the level below ActorMaxLevel and ends the loop; the
                // requirement already taken from exp on that pass stays taken.
                if (level >= Model<RiskerModel, RiskerModelEvent>.Instance.ActorMaxLevel)
                {
                    level -= 1;
                    break;
                }

                levelLo = Actor.ActorLevelConfigLO.Get(level);
            }

            // One growth roll per level gained for each ability, drawn between the model's min and
            // max growth values.
            var levelTimes = level - actor.Level;
            if (levelTimes > 0)
            {
                var factorVo = Model<RiskerModel, RiskerModelEvent>.Instance.ProFactor;
                for (var i = levelTimes; i > 0; i--)
                {
                    actor.BaseProVo.BattleAbility += RandomUtils.GetRandom(factorVo.BattleAbilityGrowMin, factorVo.BattleAbilityGrowMax);
                    actor.BaseProVo.WorkAbility += RandomUtils.GetRandom(factorVo.WorkAbilityGrowMin, factorVo.WorkAbilityGrowMax);
                    actor.BaseProVo.ExploreAbility += RandomUtils.GetRandom(factorVo.ExploreAbilityGrowMin, factorVo.ExploreAbilityGrowMax);
                    actor.BaseProVo.ResearchAbility += RandomUtils.GetRandom(factorVo.ResearchAbilityGrowMin, factorVo.ResearchAbilityGrowMax);
                }
            } 
            
            // The level popup shows the number of levels gained and appears only when the level
            // actually changed.
            if (actor.Level.Equals(level) == false)
            {
                actor.Level = level;
                actor.PopReward(RewardType.ActorLevel, levelTimes, false);
            }

            actor.Exp = exp;
            // 弹框
            actor.PopReward(Type, value, isCrit);
        }
        return true;
    }

    public override bool CostIn(long id)
    {
        return true;
    }
}
