/*
 * Data shapes for wild enemy groups: rule, spawn position, enemies by id, elapsed time, stored per
 * group id in a model record.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using Newtonsoft.Json;

public class WildEnemyGroupVo : BaseVo
{
    public long Id;
    public int RuleId;
    public Vector2Int BornIsoPosition;
    public Dictionary<long, EnemyVo> Enemys;
    public float PassTime;
}

public class WildEnemyModelVo : BaseVo
{
    public float CheckTime;
    public bool IsUnLock;
    public int KillWave;
    public Dictionary<long, WildEnemyGroupVo> Store;
}
