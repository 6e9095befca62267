/*
 * Grants, checks and deducts the energy of one map actor, found by id through the map manager.
 * CostIn subtracts without a balance check, which is left to CheckEnoughCost.
 */
using System;
using UnityEngine;

public class ActorEnergyRewardParser: BaseRewardParser{
    public override RewardTargetType TargetType => RewardTargetType.Risker;

    public override bool CheckEnoughCost(long id)
    {
        var actor = Singleton<MapManager>.Instance.GetActor(id);
        return actor != null && actor.Energy >= m_Amount;
    }

    public override bool WriteIn(long id,float factor = 1f,bool isCrit = false)
    {
        var actor = Singleton<MapManager>.Instance.GetActor(id);
        if (actor != null)
        {
            // The configured amount is scaled by the caller's factor plus the actor's own rate for
            // this reward type, then floored: amount 10, factor 1 and rate 0.2 give 12.
            var value = Mathf.FloorToInt(m_Amount * (factor + actor.GetNatureFixRewardRate(Type)));
            actor.Energy += value;
            actor.PopReward(Type, value, isCrit);
        }
        return true;
    }

    public override bool CostIn(long id)
    {
        var actor = Singleton<MapManager>.Instance.GetActor(id);
        if (actor != null)
        {
            actor.Energy -= m_Amount;
        }
        return true;
    }
}
