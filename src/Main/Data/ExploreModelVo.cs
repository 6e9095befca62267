/*
 * Saved exploration state for ExploreModel: each ExploreVo is keyed by its map part index, which
 * is also its Id.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExploreModelVo
{
    public Dictionary<int, ExploreVo> DataStore = new Dictionary<int, ExploreVo>();
}

public class ExploreVo : BaseVo
{
    public int Id;
    public Vector2Int IsoPosition;
    public int RuleId;
    public List<long> Fighters;
    public List<BattleEventVo> Events;
    public float Distance;
    public string MapTileName;
    public BattleConfigVo ConfigVo;
}
