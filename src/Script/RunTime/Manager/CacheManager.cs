/*
 * Keeps reusable GameObjects in per-name lists. ReocverGameObject files an object under a name and
 * reparents it beneath the resource manager's cache transform. GetGameObject hands out the
 * earliest stored object. ClearAllCache destroys everything stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabCacheManager : Singleton<PrefabCacheManager>
{
    private Dictionary<string, List<GameObject>> m_Store = new Dictionary<string, List<GameObject>>();

    public GameObject GetGameObject(string name)
    {
        if (m_Store.ContainsKey(name))
        {
            List<GameObject> objs = m_Store[name];
            if (objs.Count > 0)
            {
                GameObject go = objs[0];
                objs.RemoveAt(0);
                return go;
            }
        }
        // Null means nothing is cached under that name, and the caller must create the object
        // itself.
        return null;
    }

    public void ReocverGameObject(string name, GameObject go)
    {
        if (!m_Store.ContainsKey(name))
        {
            m_Store.Add(name, new List<GameObject>());
        }
        m_Store[name].Add(go);
        go.transform.SetParent(Singleton<GameResMgr>.Instance.CacheTransform);
    }

    public void ClearAllCache()
    {
        var e = m_Store.GetEnumerator();
        while (e.MoveNext())
        {
            var gos = e.Current.Value;
            if (gos.Count > 0)
            {
                for (int i = 0, len = gos.Count; i < len; i++)
                {
                    var go = gos[i];
                    // Objects are destroyed immediately and the lists emptied, but the name keys
                    // remain, so later recovers reuse them.
                    Object.DestroyImmediate(go);
                }
                gos.Clear();
            }
        }
        e.Dispose();
    }
}
