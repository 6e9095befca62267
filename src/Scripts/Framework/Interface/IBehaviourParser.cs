/// <summary>
/// Listeners receive BehaviourEventType events, which are Complete or Break. Breakable can be set
/// from outside.
/// </summary>
public interface IBehaviourParser : IEventListener<BehaviourEventType>
{
    /// <summary>
    /// 初始化
    /// </summary>
    void Init(IActor actor, BehaviourVo vo);

    /// <summary>
    /// 是否可执行
    /// </summary>
    bool IsValid();

    /// <summary>
    /// 开始执行
    /// </summary>
    void Execute();

    /// <summary>
    /// 停止执行
    /// </summary>
    void Stop();

    /// <summary>
    /// 打断
    /// </summary>
    void BreakOff();

    BehaviourVo Vo { get; }

    /// <summary>
    /// 描述
    /// </summary>
    string Desc { get; }

    /// <summary>
    /// 可打断
    /// </summary>
    bool Breakable { get; set; }
}
