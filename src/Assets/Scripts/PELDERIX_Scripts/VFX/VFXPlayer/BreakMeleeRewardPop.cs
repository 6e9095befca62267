/*
 * Plays a red reward pop whose prefix is the break-melee pop type name and whose value text is
 * null.
 */
using UnityEngine;

public class BreakMeleeRewardPop : BaseRewardPop
{
    public override void Play(string id, Vector3 offset, int value)
    {
        // Assigned before base.Play so that call starts with red already set.
        Color = Color.red;
        base.Play(id, offset, value);
    }

    protected override string GetPrefix()
    {
        return RewardPopType.BreakMelee.ToString();
    }

    protected override string GetValue()
    {
        return null;
    }
}
