using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared actor state. Packages and Buffs start empty. Equips, SkinVo, the pro vos and Natures stay
/// null until filled; RiskerModel uses 7 equip slots.
/// </summary>
public class ActorVo : BaseVo
{    
    // id
    public long Id;
    // 建筑内的id
    public long EntryBuildId;
    // 是否死亡
    public bool IsDead;
    // 角色编号
    public int BattleIndex;
    // 类型
    public ActorType Type;
    // 阵营
    public ForceType ForceType;
    // 意识类型
    public IdeaStateType IdeaType;
    // 坐标
    public Vector3 Position;
    // 空闲时间
    public float IdleTime;
    // 等级
    public int Level;
    // 当前等级经验值
    public int Exp;
    // 名字
    public string Name;
    // 金钱
    public int Gold;
    // 装备
    public ItemVo[] Equips;

    // 皮肤
    public SkinVo SkinVo;
    // 背包
    public Dictionary<int/*itemId*/, ItemVo/*vo*/> Packages = new Dictionary<int, ItemVo>();
    // buffs
    public List<BuffVo> Buffs = new List<BuffVo>();

    // 基础属性
    public ActorProVo BaseProVo;
    // 当前属性
    public ActorProVo ProVo;
    // 成长属性(当前等级加成)
    public ActorProVo GrowProVo;

    // 性格
    public List<int> Natures;
}
