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
    void WriteRewards();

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
