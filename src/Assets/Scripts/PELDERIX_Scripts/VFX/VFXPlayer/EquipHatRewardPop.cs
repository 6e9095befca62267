/*
 * Keeps base Play and Color, with the EquipHat name as prefix and null value.
 */
using UnityEngine;

public class EquipHatRewardPop : BaseRewardPop
{
    protected override string GetPrefix()
    {
        return RewardPopType.EquipHat.ToString();
    }

    protected override string GetValue()
    {
        return null;
    }
}
