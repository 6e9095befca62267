/// <summary>
/// Raises Update or Complete. Target is set apart from Init, which takes only the config.
/// </summary>
public interface IBuffEventParser : IEventListener<BuffUpdateType>
{
    /// <summary>
    /// 初始化
    /// </summary>
    void Init(Actor.BuffConfigLO lo);

    /// <summary>
    /// 目标
    /// </summary>
    IActor Target { get; set; }

    /// <summary>
    /// 配置
    /// </summary>
    Actor.BuffConfigLO Lo { get; }

    /// <summary>
    /// id
    /// </summary>
    int BuffId { get; }

    /// <summary>
    /// tag
    /// </summary>
    string BuffTag { get; }
}
