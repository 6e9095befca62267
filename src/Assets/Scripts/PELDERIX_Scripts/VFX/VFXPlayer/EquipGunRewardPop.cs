/*
 * Keeps base Play and Color, with the EquipGun name as prefix and null value.
 */
using UnityEngine;

public class EquipGunRewardPop : BaseRewardPop
{
    protected override string GetPrefix()
    {
        return RewardPopType.EquipGun.ToString();
    }

    protected override string GetValue()
    {
        return null;
    }
}
