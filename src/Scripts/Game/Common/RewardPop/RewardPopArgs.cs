/// <summary>
/// 奖励弹出参数
/// </summary>
public class RewardPopArgs : IPoolInstance
{
    public string Id;
    public RewardPopType Type;
    public int Value;
    public bool IsCrit;

    public void Impl()
    {
    }

    /// <summary>
    /// Resets every field to its default. PlayPop recovers the args right after starting the pop,
    /// so callers must not reuse them after that call.
    /// </summary>
    public void Recover()
    {
        Id = null;
        Type = RewardPopType.Null;
        Value = 0;
        IsCrit = false;
    }
}
