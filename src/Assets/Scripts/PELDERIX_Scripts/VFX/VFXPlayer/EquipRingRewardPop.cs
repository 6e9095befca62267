/*
 * Keeps base Play and Color, with the EquipRing name as prefix and null value.
 */
using UnityEngine;

public class EquipRingRewardPop : BaseRewardPop
{
    protected override string GetPrefix()
    {
        return RewardPopType.EquipRing.ToString();
    }

    protected override string GetValue()
    {
        return null;
    }
}
