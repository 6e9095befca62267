/*
 * Walks the preload config table once and counts entries toward Progress: prefabs are queued with
 * GameResMgr and counted when their callback fires, while textures and other entries load
 * synchronously and count at once. A prefab that cannot be found never calls back, so Progress
 * then stays below 1.
 */
using System;
using Common;
using UnityEngine;

/// <summary>
/// 预加载管理
/// 按预加载配置表加载资源，Progress为已加载的比例
/// </summary>
public class PreloadManager : Singleton<PreloadManager>
{
    private int m_Total;
    private int m_Loaded;

    public float Progress
    {
        // An empty or missing table reports 1, fully loaded.
        get { return m_Total <= 0 ? 1 : (float)m_Loaded / m_Total; }
    }

    public void Start()
    {
        m_Loaded = 0;
        m_Total = PreloadConfigLO.Dictionary == null ? 0 : PreloadConfigLO.Dictionary.Count;
        if (m_Total <= 0)
        {
            return;
        }
        foreach (var lo in PreloadConfigLO.Dictionary.Values)
        {
            switch (lo.Type)
            {
                case ResourceType.Prefab:
                    // Enum.Parse throws when lo.Folder names no PrefabSubFolderName member, which
                    // stops the rest of the walk.
                    Singleton<GameResMgr>.Instance.GetPrefabAsync(lo.Name, (PrefabSubFolderName)Enum.Parse(typeof(PrefabSubFolderName), lo.Folder), LoadedHandler, null);
                    break;
                case ResourceType.Texture:
                    Singleton<GameResMgr>.Instance.GetTexture(lo.Name, (TextureSubFolderName)Enum.Parse(typeof(TextureSubFolderName), lo.Folder));
                    m_Loaded++;
                    break;
                default:
                    // Other types load a TextAsset without the ResConfig root and discard it; the
                    // entry still counts as loaded.
                    Resources.Load<TextAsset>(lo.Folder + "/" + lo.Name);
                    m_Loaded++;
                    break;
            }
        }
    }

    private void LoadedHandler(object res, object[] args)
    {
        m_Loaded++;
    }
}
