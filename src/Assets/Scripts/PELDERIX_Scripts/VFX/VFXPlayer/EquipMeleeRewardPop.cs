/*
 * Keeps base Play and Color, with the EquipMelee name as prefix and null value.
 */
using UnityEngine;

public class EquipMeleeRewardPop : BaseRewardPop
{
    protected override string GetPrefix()
    {
        return RewardPopType.EquipMelee.ToString();
    }

    protected override string GetValue()
    {
        return null;
    }
}
