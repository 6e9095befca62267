/*
 * Holds a count and, keyed by long id, cave records whose fields mirror ExploreVo's, including a
 * battle configuration, map position and fighter ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class CaveModelVo
{
    public int ExploreCount = 0;

    public Dictionary<long, CaveVo> DataStore = new Dictionary<long, CaveVo>();
}

public class CaveVo : BaseVo
{
    public long Id;
    public Vector2Int IsoPosition;
    public int RuleId;
    public List<long> Fighters;
    public List<BattleEventVo> Events;
    public float Distance;
    public string MapTileName;
    public BattleConfigVo ConfigVo;
}
