/// <summary>
/// WriteRewards scales by factor, which defaults to 1f, the same default IRewardParser.WriteIn
/// uses. Id is an int.
/// </summary>
public interface IPushRewardParser : IEventListener<PushRewardModelEventType>, IPoolInstance
{
    /// <summary>
    /// 初始化
    /// </summary>
    void Init(PushRewardVo vo);

    /// <summary>
    /// 获取描述
    /// </summary>
    string GetDesc();

    /// <summary>
    /// 赠予奖励
    /// </summary>
    /// <param name="factor">系数</param>
    void WriteRewards(float factor = 1f);

    /// <summary>
    /// 跳过
    /// </summary>
    void Skip();

    /// <summary>
    /// 序号
    /// </summary>
    int Id { get; }

    /// <summary>
    /// 是否可用
    /// </summary>
    bool IsValid { get; }

    /// <summary>
    /// 配置
    /// </summary>
    Player.PushRewardConfigLO Lo { get; }
}
