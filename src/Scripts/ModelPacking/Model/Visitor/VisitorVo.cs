using Newtonsoft.Json;
using System;

/// <summary>
/// 游客模型属性
/// </summary>
[Serializable]
public class VisitorVo : ResidentVo
{
    /// <summary>
    /// 从哪个城镇过来的
    /// </summary>
    public int FromTown;
    /// <summary>
    /// 入住哪个酒店
    /// </summary>
    public long Hotel;
    /// <summary>
    /// Defaults to 0 when missing from deserialized data.
    /// </summary>
    public int ShoppingCount;
}
