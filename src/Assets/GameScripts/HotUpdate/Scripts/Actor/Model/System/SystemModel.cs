/*
 * Hands out per-name sequence numbers, each name with its own counter, and the counters carry over
 * reloads through the cached SystemModelVo.
 */
using System.Collections.Generic;

public class SystemModel : Model<SystemModel, BaseModelEvent>
{
    public override string ModelName
    {
        get
        {
            return "SystemModel";
        }
    }

    private SystemModelVo m_ModelVo = new SystemModelVo();

    public override void InitModelCacheData()
    {
        m_ModelVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<SystemModelVo>(ModelName);
        if (m_ModelVo == null)
        {
            m_ModelVo = new SystemModelVo();
            m_ModelVo.IdStore = new Dictionary<string, SystemIdVo>();
        }
    }

    public long GetId(string modelName)
    {
        if (!m_ModelVo.IdStore.ContainsKey(modelName))
        {
            SystemIdVo vo = new SystemIdVo();
            vo.Id = modelName;
            vo.MaxId = 0;
            m_ModelVo.IdStore.Add(modelName, vo);
        }
        SystemIdVo vo1 = m_ModelVo.IdStore[modelName];
        // The counter is raised before it is returned, so ids start at 1: the first GetId("A")
        // gives 1 and the next gives 2, whatever other names have drawn.
        vo1.MaxId += 1;
        return vo1.MaxId;
    }

    public override void SaveCacheData()
    {
        Singleton<UserCacheMananger>.Instance.SaveCache(ModelName, null, m_ModelVo);
    }

    public override void ClearCacheData()
    {
        m_ModelVo = null;
        base.ClearCacheData();
    }
}

public class SystemIdVo : BaseVo
{
    public string Id;
    /// <summary>
    /// Last id handed out for this name; 0 until the first call.
    /// </summary>
    public long MaxId;
}

public class SystemModelVo : BaseVo
{
    public Dictionary<string, SystemIdVo> IdStore;
}
