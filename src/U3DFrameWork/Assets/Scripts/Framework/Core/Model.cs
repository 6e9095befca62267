/// <summary>
/// 没有专属事件的数据模型使用的事件类型
/// </summary>
public enum BaseModelEvent
{
    Update,
}

/// <summary>
/// 数据模型基类
/// Model<X, E>.Instance 与 X.Instance 是同一个对象，创建时登记到ModelManager
/// </summary>
public abstract class Model<TModel, TEvent> : EventListener<TEvent>, IModel where TModel : class, new()
{
    public static TModel Instance
    {
        get { return Singleton<TModel>.Instance; }
    }

    protected Model()
    {
        Singleton<ModelManager>.Instance.AddModel(this);
    }

    /// <summary>
    /// 缓存名
    /// </summary>
    public abstract string ModelName { get; }

    public abstract void InitModelCacheData();

    public abstract void SaveCacheData();

    /// <summary>
    /// 清理缓存，同时清空事件监听
    /// </summary>
    public virtual void ClearCacheData()
    {
        ClearEventListener();
    }
}
