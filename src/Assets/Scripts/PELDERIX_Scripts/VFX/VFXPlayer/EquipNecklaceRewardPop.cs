/*
 * Keeps base Play and Color unchanged, with the EquipNecklace name as prefix and null value.
 */
using UnityEngine;

public class EquipNecklaceRewardPop : BaseRewardPop
{
    protected override string GetPrefix()
    {
        return RewardPopType.EquipNecklace.ToString();
    }

    protected override string GetValue()
    {
        return null;
    }
}
