/*
 * Keeps the red-dot tip state: a set of tip event types plus lists of building ids and product ids
 * marked as new, all held in one TipModelVo that is loaded from the user cache store under the
 * model name and written back by SaveCacheData. InitModelCacheData must run before any Add, Remove
 * or Has call, because they all read the Vo; after ClearCacheData the Vo is null again. Changes
 * come from other models' events or from direct calls. Each change that really alters a list
 * dispatches Update, NewBuild or NewProduct so that listeners can refresh.
 */
using System.Collections.Generic;

/// <summary>
/// 红点提示模型
/// </summary>
public class TipModel : Model<TipModel, TipModelEventType>
{
    private TipModelVo m_ModelVo;

    public override string ModelName
    {
        get { return "TipModel"; }
    }

    /// <summary>
    /// 初始化模型缓存数据
    /// </summary>
    public override void InitModelCacheData()
    {
        // A missing cache entry yields a fresh Vo with empty lists, so a first run starts with no
        // tips.
        m_ModelVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<TipModelVo>(ModelName);
        if (m_ModelVo == null)
        {
            m_ModelVo = new TipModelVo();
        }

        // Listeners are added on every initialisation; ClearCacheData is where they are removed
        // again.
        InitEventListeners();
    }

    private void InitEventListeners()
    {
        Model<RiskerModel, RiskerModelEvent>.Instance.AddEventListener(RiskerModelEvent.ImmigrantsUpdate,
            ImmigrantsUpdateHandler);
        Model<BuildModel, BuildModelEventType>.Instance.AddEventListener(BuildModelEventType.BuildUnlockUpdate,
            BuildUnlockUpdateHandler);
    }

    private void RemoveEventListeners()
    {
        Model<RiskerModel, RiskerModelEvent>.Instance.RemoveEventListener(RiskerModelEvent.ImmigrantsUpdate,
            ImmigrantsUpdateHandler);
        Model<BuildModel, BuildModelEventType>.Instance.RemoveEventListener(
            BuildModelEventType.BuildUnlockUpdate, BuildUnlockUpdateHandler);
    }

    private void ImmigrantsUpdateHandler(IEventListener<RiskerModelEvent> target, object args)
    {
        AddTip(TipEventType.ImmigrantsUpdate);
    }

    private void BuildUnlockUpdateHandler(IEventListener<BuildModelEventType> target, object args)
    {
        // The unlock event carries the building id as a boxed int; ids of zero or below are
        // ignored, so an argument of 0 marks nothing as new.
        int id = (int) args;
        if (id > 0)
        {
            AddNewBuildTip(id);
        }
    }

    public void AddTip(TipEventType type)
    {
        // Duplicates are suppressed: adding a type that is already present neither changes the
        // list nor fires Update.
        if (!m_ModelVo.TipList.Contains(type))
        {
            m_ModelVo.TipList.Add(type);
            DispatchEvent(TipModelEventType.Update);
        }
    }

    public void RemoveTip(TipEventType type)
    {
        if (m_ModelVo.TipList.Contains(type))
        {
            m_ModelVo.TipList.Remove(type);
            DispatchEvent(TipModelEventType.Update);
        }
    }

    public bool HasTip(TipEventType type)
    {
        return m_ModelVo.TipList.Contains(type);
    }

    public void AddNewBuildTip(int id)
    {
        if (!m_ModelVo.NewBuildList.Contains(id))
        {
            m_ModelVo.NewBuildList.Add(id);
            DispatchEvent(TipModelEventType.NewBuild);
        }
    }

    public void RemoveNewBuildTip(int id)
    {
        if (m_ModelVo.NewBuildList.Contains(id))
        {
            m_ModelVo.NewBuildList.Remove(id);
            DispatchEvent(TipModelEventType.NewBuild);
        }
    }

    public void RemoveAllNewBuildTip()
    {
        // The count check keeps an already empty list from firing a NewBuild event.
        if (m_ModelVo.NewBuildList.Count > 0)
        {
            m_ModelVo.NewBuildList.Clear();
            DispatchEvent(TipModelEventType.NewBuild);
        }
    }

    public bool HasNewBuildTip(int id)
    {
        return m_ModelVo.NewBuildList.Contains(id);
    }

    public void AddNewProductTip(int id)
    {
        if (!m_ModelVo.NewProductList.Contains(id))
        {
            m_ModelVo.NewProductList.Add(id);
            DispatchEvent(TipModelEventType.NewProduct);
        }
    }

    public void RemoveNewBProductTip(int id)
    {
        if (m_ModelVo.NewProductList.Contains(id))
        {
            m_ModelVo.NewProductList.Remove(id);
            DispatchEvent(TipModelEventType.NewProduct);
        }
    }

    public void RemoveAllNewProductTip()
    {
        if (m_ModelVo.NewProductList.Count > 0)
        {
            m_ModelVo.NewProductList.Clear();
            DispatchEvent(TipModelEventType.NewProduct);
        }
    }

    public bool HasNewProductTip(int id)
    {
        return m_ModelVo.NewProductList.Contains(id);
    }

    /// <summary>
    /// 持久化数据
    /// </summary>
    public override void SaveCacheData()
    {
        // Saves the whole Vo, with all three lists, under the model name.
        Singleton<UserCacheMananger>.Instance.SaveCache(ModelName, null, m_ModelVo);
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    public override void ClearCacheData()
    {
        RemoveEventListeners();
        // With the Vo gone, any tip call made before the next InitModelCacheData throws a
        // NullReferenceException.
        m_ModelVo = null;
        base.ClearCacheData();
    }
}

/// <summary>
/// Cache payload for the tip model; the lists start empty, so a new instance needs no further
/// setup.
/// </summary>
public class TipModelVo
{
    public List<TipEventType> TipList = new List<TipEventType>();
    public List<int> NewBuildList = new List<int>();
    public List<int> NewProductList = new List<int>();
}
