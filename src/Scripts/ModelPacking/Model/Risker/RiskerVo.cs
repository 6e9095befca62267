using System.Collections.Generic;

/// <summary>
/// Both lists start empty, so new instances need no null checks.
/// </summary>
public class RiskerVo : ResidentVo
{
    /// <summary>
    /// 任务类型
    /// </summary>
    public List<long> AssignWorks = new List<long>();
    /// <summary>
    /// 拥有的天赋
    /// </summary>
    public List<int> Talents = new List<int>();
}
