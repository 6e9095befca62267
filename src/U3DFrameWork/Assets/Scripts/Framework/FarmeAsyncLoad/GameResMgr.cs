/*
 * Loads Resources assets by folder-based path and caches each result by path, reusing it while the
 * cached object is alive and of the requested type. Asynchronous prefab requests are queued as
 * pooled LoaderArgs and all served in the next OnUpdate, where each load is synchronous and a
 * missing asset is logged instead of called back. The returned id lets a caller cancel a request
 * that has not been served yet. CacheTransform gives a hidden parent that survives scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UObject = UnityEngine.Object;

/// <summary>
/// 游戏资源管理
/// 预制体: _5Prefabs/{子目录}/{名字}，界面: _5Prefabs/UI/{名字}，贴图: Textures/{子目录}/{名字}，材质: Materials/{子目录}/{名字}
/// 加载过的资源按路径缓存；异步加载在下一帧回调
/// </summary>
public class GameResMgr : Singleton<GameResMgr>, IForceUpdate
{
    private Dictionary<string, UObject> m_ResCache = new Dictionary<string, UObject>();
    private List<LoaderArgs> m_Loaders = new List<LoaderArgs>();
    private uint m_AsyncId;
    private Transform m_CacheTransform;

    public GameResMgr()
    {
        // Registers with UpdateManager on construction; OnUpdate is what serves queued async
        // loads.
        Singleton<UpdateManager>.Instance.AddHandler(this);
    }

    /// <summary>
    /// 缓存对象的父节点(隐藏)
    /// </summary>
    public Transform CacheTransform
    {
        get
        {
            if (m_CacheTransform == null)
            {
                // Inactive, so children parked here neither render nor run their updates; if it is
                // destroyed, Unity's null check makes the next access build a new one.
                GameObject go = new GameObject("ResCache");
                go.SetActive(false);
                UObject.DontDestroyOnLoad(go);
                m_CacheTransform = go.transform;
            }
            return m_CacheTransform;
        }
    }

    public GameObject GetPrefab(string name, PrefabSubFolderName folder)
    {
        return Load<GameObject>(GetPrefabPath(name, folder));
    }

    public Texture2D GetTexture(string name, TextureSubFolderName folder)
    {
        // The enum member's name becomes the folder, so member X and name n load Textures/X/n;
        // unlike prefab paths, this path does not start with ResConfig's root.
        return Load<Texture2D>("Textures/" + folder + "/" + name);
    }

    public Sprite GetSprite(string name, TextureSubFolderName folder)
    {
        // Shares the texture path pattern; when the cached object for that path is not a Sprite,
        // Load fetches a Sprite and replaces the cache entry.
        return Load<Sprite>("Textures/" + folder + "/" + name);
    }

    public Material GetMaterial(string name, MaterialSubFolderName folder)
    {
        return Load<Material>("Materials/" + folder + "/" + name);
    }

    /// <summary>
    /// 手动缓存已有的资源
    /// </summary>
    public void ManualCacheRes(string path, GameObject go)
    {
        if (go != null)
        {
            // Overwrites any entry for path; for later lookups to find it, the key must be the
            // full path Load would build, including the root.
            m_ResCache[path] = go;
        }
    }

    public uint GetPrefabAsync(string name, PrefabSubFolderName folder, Action<object, object> handler)
    {
        // Wraps the single-argument handler; it receives the args array, which is null here.
        return AddLoader(GetPrefabPath(name, folder), (res, args) => handler(res, args), null);
    }

    public uint GetPrefabAsync(string name, PrefabSubFolderName folder, Action<object, object[]> handler, object[] args)
    {
        return AddLoader(GetPrefabPath(name, folder), handler, args);
    }

    public uint GetUIPrefabAsync(string name, Action<object, object> handler)
    {
        return AddLoader(ResConfig.GetResRootPath() + "_5Prefabs/UI/" + name, (res, args) => handler(res, args), null);
    }

    /// <summary>
    /// 取消异步加载
    /// </summary>
    public void RemoveLoader(uint asyncId)
    {
        // Ids that are not in the queue, including ones already served, are ignored.
        for (int i = 0; i < m_Loaders.Count; i++)
        {
            if (m_Loaders[i].AsyncId == asyncId)
            {
                Singleton<PoolManager>.Instance.Recover(m_Loaders[i]);
                m_Loaders.RemoveAt(i);
                return;
            }
        }
    }

    public void OnUpdate(float deltaTime)
    {
        // Drains the whole queue, including requests that handlers add during this loop, so those
        // are served in the same update.
        while (m_Loaders.Count > 0)
        {
            LoaderArgs loader = m_Loaders[0];
            m_Loaders.RemoveAt(0);
            // Reads the fields before Recover returns the object to the pool, after which it can
            // be handed to a new request.
            var handler = loader.Handler;
            var args = loader.Args;
            var path = loader.Path;
            // Always loads a GameObject, since every queued request is for a prefab.
            var res = Load<GameObject>(path);
            Singleton<PoolManager>.Instance.Recover(loader);
            if (res == null)
            {
                Singleton<LogMgr>.Instance.LogError("找不到资源:", path);
                continue;
            }
            // The handler receives the prefab asset itself, not an instance of it.
            handler(res, args);
        }
    }

    private uint AddLoader(string path, Action<object, object[]> handler, object[] args)
    {
        LoaderArgs loader = Singleton<PoolManager>.Instance.Impl<LoaderArgs>();
        // Ids start at 1 and each request gets the next one.
        loader.Init(++m_AsyncId, path, handler, args);
        m_Loaders.Add(loader);
        return loader.AsyncId;
    }

    private string GetPrefabPath(string name, PrefabSubFolderName folder)
    {
        return ResConfig.GetResRootPath() + "_5Prefabs/" + folder + "/" + name;
    }

    private T Load<T>(string path) where T : UObject
    {
        UObject res;
        // Reloads when the path is not cached, the cached object was destroyed (Unity's null), or
        // it is of another type.
        if (!m_ResCache.TryGetValue(path, out res) || res == null || !(res is T))
        {
            res = Resources.Load<T>(path);
            if (res != null)
            {
                // A failed load is not cached, so it is tried again on every call.
                m_ResCache[path] = res;
            }
        }
        return res as T;
    }
}
