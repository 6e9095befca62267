/*
 * Keeps base Play and Color, with the EquipShoe name as prefix and null value.
 */
using UnityEngine;

public class EquipShoeRewardPop : BaseRewardPop
{
    protected override string GetPrefix()
    {
        return RewardPopType.EquipShoe.ToString();
    }

    protected override string GetValue()
    {
        return null;
    }
}
