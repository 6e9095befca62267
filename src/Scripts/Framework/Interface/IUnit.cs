using UnityEngine;

/// <summary>
/// 地图单位：角色与建筑共有的部分
/// </summary>
public interface IUnit
{
    /// <summary>
    /// 是否死亡
    /// </summary>
    bool IsDead { get; }

    /// <summary>
    /// 位置
    /// </summary>
    Vector3 Position { get; }

    /// <summary>
    /// 属性
    /// </summary>
    ActorProVo ProVo { get; }
}
