/*
 * Adds a home building id, a sex and log strings to actor data.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResidentVo : ActorVo
{
    // 家建筑
    public long Home;
    // 性别
    public SexType Sex;
    // 日志
    public List<string> Logs = new List<string>();
}
