using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collections have no initializers and are null until the owner assigns them.
/// </summary>
[Serializable]
public class BattleConfigVo
{
    /// <summary>
    /// 当前或者下一个关卡索引
    /// </summary>
    public int Index;
    /// <summary>
    /// 关卡类型
    /// </summary>
    public BattleType Type;
    /// <summary>
    /// 关卡入口坐标
    /// </summary>
    public Vector2Int EntryIsoPosition;
    /// <summary>
    /// 出征的轮戍勇士
    /// </summary>
    public List<long> Fighters;
    /// <summary>
    /// 当前存活中的战士
    /// </summary>
    public Dictionary<long, float> InBattleFighters;
    /// <summary>
    /// 联盟出征的轮戍勇士
    /// </summary>
    public List<long> RallyFighters;
    /// <summary>
    /// 最大事件量
    /// </summary>
    public int MaxEvent;
    /// <summary>
    /// 关卡事件信息
    /// </summary>
    public List<BattleEventVo> Events;
    /// <summary>
    /// 残留距离
    /// </summary>
    public float Distance;
    /// <summary>
    /// 关卡模板
    /// </summary>
    public string MapTileName;
    /// <summary>
    /// 战斗日志
    /// </summary>
    public List<string> Logs;
    /// <summary>
    /// 战斗结果
    /// </summary>
    public BattleResultType ResultType;
}

/// <summary>
/// Enemys is null on a new instance until assigned.
/// </summary>
[Serializable]
public class BattleEventVo
{
    /// <summary>
    /// 触发位置，战局开始时设置
    /// </summary>
    public float Distance;
    /// <summary>
    /// 需要通过的敌人
    /// </summary>
    public List<EnemyVo> Enemys;
    /// <summary>
    /// 战胜后获取的宝箱数量
    /// </summary>
    public int BoxReward;
}
