/*
 * Holds process-wide values (Uid, width, height, resource path) and per-type Id counters, and
 * creates objects through reflection from a type name or a Type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

/// <summary>
/// 系统管理器类
/// 存储全局系统数据
/// 程序集反射
/// 资源加载
/// </summary>
public class SystemManager : Singleton<SystemManager>
{
    private Assembly m_Assembly;
    public SystemManager()
    {
        m_Assembly = Assembly.GetExecutingAssembly();//获取当前程序集
        m_IdStore = new Dictionary<string, long>();
    }

    private Dictionary<string, long> m_IdStore;

    /// <summary>
    /// 唯一Id自增方法
    /// </summary>
    /// <param name="type">类型以不同类型Id分开递增</param>
    /// <returns>Id</returns>
    public long GetId(string type)
    {
        // Each type string has its own counter starting at 0, and the post-increment returns the
        // current value. The first two calls with "System" therefore return 0 and then 1.
        if (!m_IdStore.ContainsKey(type))
        {
            m_IdStore[type] = 0;
        }

        return m_IdStore[type]++;
    }

    public Assembly Assembly
    {
        get { return m_Assembly; }
    }

    /// <summary>
    /// 根据字符串来创建对应实例
    /// </summary>
    public object GetInstance(string classPath)
    {
        // Looks the name up only in this executing assembly. Assembly.CreateInstance returns null
        // when no such type is found.
        return m_Assembly.CreateInstance(classPath);
    }

    /// <summary>
    /// 根据类型来创建对应实例
    /// </summary>
    public object GetInstance(Type type)
    {
        // Activator.CreateInstance needs a public parameterless constructor and throws otherwise.
        return Activator.CreateInstance(type);
    }

    /// <summary>
    /// 根据T返回对应类型的对象
    /// </summary>
    public T GetInstance<T>(Type type)
    {
        // The cast throws InvalidCastException if the created object is not a T.
        return (T)Activator.CreateInstance(type);
    }

    private string m_Uid;

    /// <summary>
    /// 设置或返回Uid
    /// </summary>
    public string Uid
    {
        get { return m_Uid; }
        set { m_Uid = value; }
    }

    private float m_Width;
    /// <summary>
    /// 设置或返回宽度
    /// </summary>
    public float Width
    {
        get { return m_Width; }
        set { m_Width = value; }
    }
    private float m_Height;
    /// <summary>
    /// 设置或返回高度
    /// </summary>
    public float Height
    {
        get { return m_Height; }
        set { m_Height = value; }
    }

    private string m_ResourcePath;
    public string ResourcePath
    {
        get
        {
            return m_ResourcePath;
        }
        set { m_ResourcePath = value; }
    }
}
