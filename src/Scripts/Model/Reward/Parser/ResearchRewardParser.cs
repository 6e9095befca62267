/*
 * Adds to, checks and deducts the player's wallet research points; the id argument is ignored. A
 * grant is scaled only by the caller's factor and floored.
 */
using UnityEngine;

public class ResearchRewardParser: BaseRewardParser{
    public override RewardTargetType TargetType => RewardTargetType.Player;

    public override bool CheckEnoughCost(long id)
    {
        return Model<WalletModel, WalletModelEvent>.Instance.Research >= m_Amount;
    }

    public override bool WriteIn(long id, float factor = 1f,bool isCrit = false)
    {
        Model<WalletModel, WalletModelEvent>.Instance.Research += Mathf.FloorToInt(m_Amount * factor);
        return true;
    }

    public override bool CostIn(long id)
    {
        Model<WalletModel, WalletModelEvent>.Instance.Research -= m_Amount;
        return true;
    }
}
