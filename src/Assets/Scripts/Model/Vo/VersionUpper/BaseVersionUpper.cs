/*
 * Base class for save-data upgrade steps: each subclass names the version it upgrades to, the
 * constructor turns that string into an integer through GameUtils.GetVersionValue, and CompareTo
 * orders upgraders by that integer, so a sorted list runs the oldest first.
 */
using System;
using UnityEngine;

/// <summary>
/// 数据升级器基类
/// </summary>
public abstract class BaseVersionUpper : IVersionUpper, IComparable<IVersionUpper>
{
    private int m_VersionValue;

    /// <summary>
    /// 版本
    /// </summary>
    public abstract string Version { get; }

    public BaseVersionUpper()
    {
        m_VersionValue = GameUtils.GetVersionValue(Version);
    }

    /// <summary>
    /// 解析器
    /// </summary>
    public virtual void Parser()
    {
        Singleton<LogMgr>.Instance.LogWarning("执行版本数据更新：", Version);
    }

    /// <summary>
    /// 版本
    /// </summary>
    public int VersionValue
    {
        get { return m_VersionValue; }
    }

    public int CompareTo(IVersionUpper other)
    {
        if (VersionValue > other.VersionValue)
        {
            return 1;
        }

        if (VersionValue < other.VersionValue)
        {
            return -1;
        }

        return 0;
    }
}
