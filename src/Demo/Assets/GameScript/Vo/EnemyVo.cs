/*
 * Adds a boss flag and a list of drop rewards to actor data.
 */
using jsonDataLo;
using System.Collections.Generic;
using UnityEngine;

public class EnemyVo : ActorVo
{
    // 是否为boss
    public bool IsBoss;
    // 掉落
    public List<RewardLo> Rewards;
}
