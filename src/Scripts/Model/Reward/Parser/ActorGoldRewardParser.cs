/*
 * Grants, checks and deducts the gold held by a map actor. A grant is boosted by the actor's rate
 * and the player's resident-gold buff, and when a tax rate is set a floored share of that grant
 * also goes to the player's wallet and is logged.
 */
using System;
using UnityEngine;

public class ActorGoldRewardParser : BaseRewardParser
{
    public override RewardTargetType TargetType => RewardTargetType.Risker;

    public override bool CheckEnoughCost(long id)
    {
        var actor = Singleton<MapManager>.Instance.GetActor(id);
        return actor != null && actor.Gold >= m_Amount;
    }

    public override bool WriteIn(long id,float factor = 1f,bool isCrit = false)
    {
        var actor = Singleton<MapManager>.Instance.GetActor(id);
        if (actor != null)
        {
            var value = Mathf.FloorToInt(m_Amount * (factor + actor.GetNatureFixRewardRate(Type) + Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetProFixRate(PlayerBuffType.ResidentGold)));
            actor.Gold += value;
            actor.PopReward(Type, value, isCrit);

            // The tax is worked out on the boosted grant and added to the wallet on top of it, not
            // taken back from the actor: a 50 gold grant at rate 0.1 puts 5 gold in the wallet.
            if (Model<UserModel, UserModelEventType>.Instance.TaxRate > 0)
            {
                var taxRate = Mathf.FloorToInt(value * Model<UserModel, UserModelEventType>.Instance.TaxRate);
                Model<WalletModel, WalletModelEvent>.Instance.Gold += taxRate;
                Model<UserModel, UserModelEventType>.Instance.AddTaxLog(taxRate);
            }
        }
        return true;
    }

    public override bool CostIn(long id)
    {
        var actor = Singleton<MapManager>.Instance.GetActor(id);
        if (actor != null)
        {
            actor.Gold -= m_Amount;
        }
        return true;
    }
}
