/// <summary>
/// 奖励解析器
/// </summary>
public interface IRewardParser
{
    /// <summary>
    /// Amount has a setter. WriteIn and CostIn take a target id and report success as a bool.
    /// WriteIn defaults factor to 1f and isCrit to false.
    /// </summary>
    void Init(jsonDataLo.RewardLo lo);

    RewardType Type { get; }
    RewardTargetType TargetType { get; }

    /// <summary>
    /// 叠加
    /// </summary>
    bool IsOverlay { get; }

    /// <summary>
    /// 数量
    /// </summary>
    int Amount { get; set; }

    string Name { get; }
    /// <summary>
    /// 描述
    /// </summary>
    /// <param name="factor">系数</param>
    string Desc(float factor=1f);

    /// <summary>
    /// 检测是否有足够的消耗
    /// </summary>
    bool CheckEnoughCost(long id);

    /// <summary>
    /// 写入
    /// </summary>
    /// <param name="factor">系数</param>
    /// <param name="isCrit">暴击</param>
    bool WriteIn(long id, float factor = 1f, bool isCrit = false);

    /// <summary>
    /// 消耗
    /// </summary>
    bool CostIn(long id);
}
