/*
 * Keeps a list of registered models and passes each of the three cache operations to every one, in
 * the order they were added. AddModel ignores a model that is already in the list, so each model
 * gets every call once.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 数据管理类
/// </summary>
public class ModelManager : Singleton<ModelManager>
{
    private List<IModel> models = new List<IModel>();
    public void AddModel(IModel model)
    {
        if (!models.Contains(model))
        {
            models.Add(model);
        }
    }
    /// <summary>
    /// Removing a model that was never added does nothing.
    /// </summary>
    public void DelModel(IModel model)
    {
        if (models.Contains(model))
        {
            models.Remove(model);
        }
    }
    public void InitModelCacheData()
    {
        for (int i = 0; i < models.Count; i++)
        {
            models[i].InitModelCacheData();
        }
    }
    public void SaveModelCacheData()
    {
        for (int i = 0; i < models.Count; i++)
        {
            models[i].SaveCacheData();
        }
    }
    public void ClearModelCache()
    {
        for (int i = 0; i < models.Count; i++)
        {
            models[i].ClearCacheData();
        }
    }
}
