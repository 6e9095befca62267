using System.Collections.Generic;

/// <summary>
/// Reward set: fixed amounts per reward type, plus one-shot and repeated random reward groups.
/// </summary>
public class RewardProxy
{
    /// <summary>
    /// 基础奖励
    /// </summary>
    public Dictionary<RewardType, int> BaseRewards;

    /// <summary>
    /// 一次随机奖励组
    /// </summary>
    public List<Dictionary<int, Dictionary<RewardType, RewardVo>>> OnceRandomRewards;

    /// <summary>
    /// 多次随机计数奖励组
    /// </summary>
    public List<Dictionary<float, Dictionary<RewardType, RewardVo>>> TimesRandomRewards;
}
