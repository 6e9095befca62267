/*
 * Logging front end: each call joins its arguments with spaces, keeps the text in an in-memory
 * list and forwards it to the Unity console at the matching level. GetLogs hands out that live
 * list, which holds the latest 200 entries, oldest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 日志管理
/// 输出到控制台，并保留日志供调试界面查看
/// </summary>
public class LogMgr : Singleton<LogMgr>
{
    private const int MaxLogs = 200;

    private List<string> m_Logs = new List<string>();

    public void Log(params object[] args)
    {
        string msg = Format(args);
        Keep(msg);
        Debug.Log(msg);
    }

    public void LogWarning(params object[] args)
    {
        string msg = Format(args);
        Keep(msg);
        Debug.LogWarning(msg);
    }

    public void LogError(params object[] args)
    {
        string msg = Format(args);
        Keep(msg);
        Debug.LogError(msg);
    }

    public void LogException(Exception e)
    {
        // The exception goes in as a single argument, so its ToString text, including the stack
        // trace, is logged as an error.
        LogError(e);
    }

    public List<string> GetLogs()
    {
        return m_Logs;
    }

    private void Keep(string msg)
    {
        m_Logs.Add(msg);
        if (m_Logs.Count > MaxLogs)
        {
            // The 201st entry pushes out the oldest one; RemoveAt(0) shifts every remaining entry
            // down.
            m_Logs.RemoveAt(0);
        }
    }

    private static string Format(object[] args)
    {
        if (args == null)
        {
            // Log(null) passes a null params array, which is logged as "null".
            return "null";
        }
        string[] strs = new string[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            strs[i] = args[i] == null ? "null" : args[i].ToString();
        }
        return string.Join(" ", strs);
    }
}
