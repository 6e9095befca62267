using UnityEngine;

/// <summary>
/// One entry of ActorVo.Buffs.
/// </summary>
public class BuffVo
{
    // buff的id
    public long Id;
    // 基础id
    public int BaseId;
    // 结束时间
    public float EndTime;
}
