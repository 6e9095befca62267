/*
 * Tracks the timing of one active buff. Init stores the buff state, looks up its config by id and
 * registers for frame updates. Each update compares the TimerHeap timestamp with EndTime and
 * raises Finished once the end is reached, repeating every frame until the owner recovers the
 * parser. Recover unregisters from updates and drops the state, so Id, Vo and Lo cannot be used
 * afterwards.
 */
using Player;

/// <summary>
/// buff的解析器
/// </summary>
public class PlayerBuffParser : EventListener<PlayerBuffModelEventType>, IPoolInstance, IUpdate, IMonoHandler
{
    /// <summary>
    /// 解析器的状态
    /// </summary>
    private PlayerBuffVo m_Vo;
    /// <summary>
    /// 解析器的配置信息
    /// </summary>
    private PlayerBuffConfigLO m_Lo;

    public void Init(PlayerBuffVo vo)
    {
        m_Vo = vo;
        m_Lo = PlayerBuffConfigLO.Get(m_Vo.Id);
        Singleton<UpdateManager>.Instance.AddHandler(this);
    }
    /// <summary>
    /// 叠加持续时间
    /// </summary>
    /// <param name="time"></param>
    public void AddOverlyTime(float time)
    {
        m_Vo.EndTime += time;
    }
    /// <summary>
    /// 帧更新检查
    /// </summary>
    /// <param name="deltaTime"></param>
    public void OnUpdate(float deltaTime)
    {
        if(Singleton<TimerHeap>.Instance.Timestamp < m_Vo.EndTime)
        {
            return;
        }
        DispatchEvent(PlayerBuffModelEventType.Finished, null);
    }

    public int Id => m_Vo.Id;
    public PlayerBuffVo Vo => m_Vo;
    public PlayerBuffConfigLO Lo => m_Lo;

    public void Impl()
    {

    }

    public void Recover()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        m_Vo = null;
        m_Lo = null;
    }
}
