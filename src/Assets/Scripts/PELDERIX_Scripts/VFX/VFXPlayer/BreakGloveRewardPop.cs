/*
 * Sets Color to red before base Play runs; uses the BreakGlove type name as prefix and a null
 * value.
 */
using UnityEngine;

public class BreakGloveRewardPop : BaseRewardPop
{
    public override void Play(string id, Vector3 offset, int value)
    {
        Color = Color.red;
        base.Play(id, offset, value);
    }

    protected override string GetPrefix()
    {
        return RewardPopType.BreakGlove.ToString();
    }

    protected override string GetValue()
    {
        return null;
    }
}
