/*
 * Serializable bus actor state: FormTown, a hotel id, and the long ids of visitors to pick up and
 * visitors sent off.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class VisitorBusVo : ActorVo
{
    public int FormTown;
    public long Hotel;
    /// <summary>
    /// 将要搭载的游客
    /// </summary>
    public List<long> EntryActors = new List<long>();
    /// <summary>
    /// 送走的游客
    /// </summary>
    public List<long> LeaveActors = new List<long>();
}
