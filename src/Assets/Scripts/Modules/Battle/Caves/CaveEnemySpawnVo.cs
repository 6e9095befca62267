/*
 * Saved state of one cave spawn point: its id, map cell, enemies left to spawn and live enemies by
 * id.
 */
using UnityEngine;

public class CaveEnemySpawnVo : BaseVo
{
    public long Id;
    public int LeftSpawnEnemies;
    public Vector2Int IsoPosition;
    public System.Collections.Generic.Dictionary<long, EnemyVo> EnemyStore = new System.Collections.Generic.Dictionary<long, EnemyVo>();
}
