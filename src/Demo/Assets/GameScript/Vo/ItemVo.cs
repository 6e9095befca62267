using UnityEngine;

/// <summary>
/// Durability defaults to 100, but RiskerModel's starter equipment sets it to 1.
/// </summary>
public class ItemVo : BaseVo
{
    // 物品基础Id
    public int Id;
    // 耐久度
    public float Durability = 100;
    // 数量
    public int Amount;
    // 来源建筑
    public long FromBuild = 0;
}
