/*
 * Sets Color to red before base Play runs; uses the BreakNecklace type name as prefix and a null
 * value.
 */
using UnityEngine;

public class BreakNecklaceRewardPop : BaseRewardPop
{
    public override void Play(string id, Vector3 offset, int value)
    {
        Color = Color.red;
        base.Play(id, offset, value);
    }

    protected override string GetPrefix()
    {
        return RewardPopType.BreakNecklace.ToString();
    }

    protected override string GetValue()
    {
        return null;
    }
}
