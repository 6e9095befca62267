/// <summary>
/// Base for pooled behaviour parsers. Init stores the actor and behaviour data and looks up the
/// idea config row by the data's Id, which Desc later reads, so Init must run first. Execute, Stop,
/// BreakOff and Complete each set the executing flag. BreakOff dispatches Break and Complete
/// dispatches Complete, while Stop dispatches nothing. Recover clears listeners, data, flag and
/// actor so the pool can hand the instance out again.
/// </summary>
public abstract class BaseBehaviourParser : EventListener<BehaviourEventType>, IBehaviourParser, IPoolInstance
{
	protected IActor m_Actor;
	protected bool m_IsExecuting;
    protected BehaviourVo m_Vo;
    protected Actor.IdeaConfigLO m_IdeaConfigLo;
    public BehaviourVo Vo
    {
        get { return m_Vo; }
    }
    public string Desc
    {
        get { return m_IdeaConfigLo.Desc; }
    }
    public virtual bool Breakable { get; set; }

    /// <summary>
    /// 检查是否可执行
    /// </summary>
    public abstract bool IsValid();
    public virtual void Init(IActor actor, BehaviourVo vo)
    {
	    m_Actor = actor;
         m_Vo = vo;
        m_IdeaConfigLo = Actor.IdeaConfigLO.Get(m_Vo.Id);
    }
	/// <summary>
	/// 开始执行
	/// </summary>
	public virtual void Execute()
	{
		m_IsExecuting = true;

	}
	

	/// <summary>
	///  停止执行
	/// </summary>
	public virtual void Stop()
	{
		m_IsExecuting = false;

	}

	/// <summary>
	/// 中断行为
	/// </summary>
	public virtual void BreakOff()
	{
		m_IsExecuting = false;
		DispatchEvent(BehaviourEventType.Break);
	}
	/// <summary>
	/// 行为执行完成
	/// </summary>
	protected virtual void Complete()
	{
		m_IsExecuting = false;
		DispatchEvent(BehaviourEventType.Complete);
	}
	
	
	/// <summary>
	/// 事件执行
	/// </summary>
	public virtual void Impl()
	{

	}

	/// <summary>
	/// 行为解析器回收
	/// PoolManager中调用
	/// </summary>
	public virtual void Recover()
	{
		ClearEventListener();
		m_Vo = null;
        m_IsExecuting = false;
        m_Actor = null;

	}
}
