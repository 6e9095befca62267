/// <summary>
/// 数据模型
/// </summary>
public interface IModel
{
    /// <summary>
    /// 初始化缓存数据
    /// </summary>
    void InitModelCacheData();

    /// <summary>
    /// 保存缓存
    /// </summary>
    void SaveCacheData();

    /// <summary>
    /// 清理缓存
    /// </summary>
    void ClearCacheData();
}
