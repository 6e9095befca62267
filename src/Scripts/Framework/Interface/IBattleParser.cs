using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗负责器
/// </summary>
public interface IBattleParser : IEventListener<BattleEventType>, IPoolInstance
{
    /// <summary>
    /// 初始化
    /// </summary>
    void Init(BattleConfigVo config, Transform parent);

    /// <summary>
    /// 角色进入
    /// </summary>
    void ActorEntry(long id, float distance = 0);

    /// <summary>
    /// 角色离开
    /// </summary>
    void ActorExit(long id);

    /// <summary>
    /// 角色完成集结
    /// </summary>
    void ActorRallyDone(long id);

    /// <summary>
    /// 是否集结完成
    /// </summary>
    bool IsRallyDone();

    /// <summary>
    /// 移除角色
    /// </summary>
    void RemoveActor(long id);

    /// <summary>
    /// 撤离
    /// </summary>
    void Repatriate();

    /// <summary>
    /// 重新生成
    /// </summary>
    void ReMakeTeam(List<long> menbers);

    /// <summary>
    /// 设置敌方死亡
    /// </summary>
    void SetEnemyDead(long id);

    /// <summary>
    /// 设置我方死亡
    /// </summary>
    void SetFriendDead(long id);

    /// <summary>
    /// 战斗胜利
    /// </summary>
    void BattleVictory();

    /// <summary>
    /// 战斗失败
    /// </summary>
    void BattleFail();

    /// <summary>
    /// 战斗取消
    /// </summary>
    void BattleCancel();

    /// <summary>
    /// 获取剩余事件数量
    /// </summary>
    int RemainEventAmount { get; }

    /// <summary>
    /// 是否拥有战斗人员
    /// </summary>
    bool HasFighter(long id);

    /// <summary>
    /// 是否正在战斗
    /// </summary>
    bool IsFighting(long id);

    /// <summary>
    /// 角色距离
    /// </summary>
    float Distance { get; }

    /// <summary>
    /// 是否关注
    /// </summary>
    bool IsFocus { get; set; }

    /// <summary>
    /// 战斗进度
    /// </summary>
    float Progress { get; }

    /// <summary>
    /// 显示相关日志
    /// </summary>
    void AddLog(string info);

    /// <summary>
    /// 索引
    /// </summary>
    int Index { get; }

    /// <summary>
    /// 配置
    /// </summary>
    BattleConfigVo Config { get; }
}
