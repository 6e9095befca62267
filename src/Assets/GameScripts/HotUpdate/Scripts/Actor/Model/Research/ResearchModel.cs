/*
 * Tracks research progress in a cached ResearchModelVo. Points build up per research id in
 * ResearchingStore until they reach the config's Point, then the id moves to UnlockStore and
 * Complete is dispatched. The model also reads the ResearchBaseTime game setting and reports
 * whether any Research building currently has an id as its job.
 */
using System.Collections.Generic;
using System.Globalization;
using Research;

public class ResearchModel : Model<ResearchModel, ResearchModelEventType>
{
    public override string ModelName
    {
        get
        {
            return "ResearchModel";
        }
    }

    private ResearchModelVo m_ModelVo;
    private float m_CostTime;

    public override void InitModelCacheData()
    {
        m_ModelVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<ResearchModelVo>(ModelName);
        if (m_ModelVo == null)
        {
            m_ModelVo = new ResearchModelVo();
            m_ModelVo.UnlockStore = new List<int>();
            m_ModelVo.ResearchingStore = new Dictionary<int, ResearchVo>();
        }
        Common.GameSettingLO lo = Common.GameSettingLO.Get("ResearchBaseTime");
        // InvariantCulture makes the decimal setting parse the same under any device locale.
        m_CostTime = float.Parse(lo.Content, CultureInfo.InvariantCulture);
    }

    public bool CheckUnlockCondition(string condition)
    {
        if (string.IsNullOrEmpty(condition))
        {
            return true;
        }
        // An empty or null condition counts as met; otherwise the expression result is unboxed to
        // bool.
        return (bool)Singleton<ExpressionManager>.Instance.Run(condition);
    }

    public bool IsUnlockResearch(int id)
    {
        return m_ModelVo.UnlockStore.Contains(id);
    }
    
    public void AddResearchPoint(int id, int value, bool isCrit = false)
    {
        // Finished research ignores further points and dispatches nothing.
        if (IsUnlockResearch(id))
        {
            return;
        }

        ResearchVo vo = null;
        if (!m_ModelVo.ResearchingStore.ContainsKey(id))
        {
            vo = new ResearchVo();
            vo.Id = id;
            vo.WorkPoint = 0;
            m_ModelVo.ResearchingStore.Add(id, vo);
        }
        
        vo = m_ModelVo.ResearchingStore[id];
        vo.WorkPoint += value;
        ResearchConfigLO researchLo = ResearchConfigLO.Get(id);
        // Example: Point 100 and WorkPoint 90 plus value 15 give 105 >= 100, so the entry is
        // removed and the 5 surplus points are not kept.
        if (vo.WorkPoint >= researchLo.Point)
        {
            m_ModelVo.ResearchingStore.Remove(id);
            m_ModelVo.UnlockStore.Add(id);
            // UpdateProgress is dispatched before Complete, so progress listeners also see the
            // final step.
            DispatchEvent(ResearchModelEventType.UpdateProgress, id);
            DispatchEvent(ResearchModelEventType.Complete, id);
        }
        else
        {
            DispatchEvent(ResearchModelEventType.UpdateProgress, id);
        }
    }

    public ResearchVo GetResearchVo(int id)
    {
        if (m_ModelVo.ResearchingStore.ContainsKey(id))
        {
            return m_ModelVo.ResearchingStore[id];
        }
        // Null both before the first point and after completion, because a finished entry is
        // removed.
        return null;
    }

    public bool IsResearching(int id)
    {
        List<BuildProxy> list = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(BuildType.Research);
        if (list != null && list.Count > 0)
        {
            for (int i = 0, count = list.Count; i < count; i++)
            {
                if (list[i].Vo.JobTask == id)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public float ResearchTime
    {
        get
        {
            return m_CostTime;
        }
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

public class ResearchModelVo
{
    public List<int> UnlockStore;
    public Dictionary<int, ResearchVo> ResearchingStore;
}

public class ResearchVo
{
    public int Id;
    public int WorkPoint;
}
