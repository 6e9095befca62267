/*
 * Saved data for one placed building, with bound workers, grid position, job, stored items and
 * combat stats, plus the unlocked building and produce config id lists.
 */
using System.Collections.Generic;
using UnityEngine;
public class BuildVo:BaseVo
{
    public long Id;
    public int BaseId;
    public List<long> BindWorkers = new List<long>();
    public bool IsPreview;
    public Vector2Int IsoPosition;
    public DirectionType Direction;
    public int JobTask;
    public float CooldownTime;
    public Dictionary<int,ItemVo> Store = new Dictionary<int,ItemVo>();
    public bool IsExport = true;
    public ActorProVo ProVo;
}
public class BuildModelVo
{
    public List<int> UnlockBuilds = new List<int>();
    public List<int> UnlockProduces = new List<int>();
}
