/// <summary>
/// 没有专属弹出的奖励类型(金币、研究度、等级、物品)使用的弹出
/// </summary>
public class RewardPop : BaseRewardPop
{
    public RewardPopType Type;

    protected override string GetPrefix()
    {
        // The prefix is the enum value's name.
        return Type.ToString();
    }

    protected override string GetValue()
    {
        // For example, 5 with crit gives "+5!", -3 gives "-3", and 0 gets a plus sign.
        return (m_Value >= 0 ? "+" : "") + m_Value + (m_IsCrit ? "!" : "");
    }
}
