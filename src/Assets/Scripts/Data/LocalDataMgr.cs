/*
 * Loads every config table in one pass. Each type in the assembly that has a public static urlKey
 * field and a public static Parse(BinaryReader) gets the bytes of the TextAsset at Config/ plus
 * that key. After the loop, HasInited is set and onComplete runs.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 本地配置表管理：读取 Resources/Config/[urlKey] 下的全部配置表
/// </summary>
public class LocalDataMgr : Singleton<LocalDataMgr>
{
    private bool m_HasInited;

    public bool HasInited { get { return m_HasInited; } }

    public void Load(Action onComplete)
    {
        foreach (Type type in typeof(LocalDataMgr).Assembly.GetTypes())
        {
            FieldInfo urlKey = type.GetField("urlKey", BindingFlags.Public | BindingFlags.Static);
            // The parameter list must be exactly one BinaryReader, and only the name Parse is
            // looked up, so ParseData methods are not matched.
            MethodInfo parse = type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(BinaryReader) }, null);
            if (urlKey == null || parse == null)
            {
                continue;
            }
            TextAsset asset = Resources.Load<TextAsset>("Config/" + urlKey.GetValue(null));
            using (BinaryReader br = new BinaryReader(new MemoryStream(asset.bytes)))
            {
                parse.Invoke(null, new object[] { br });
            }
        }
        m_HasInited = true;
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
