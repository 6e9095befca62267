using System;
using System.Collections.Generic;
using UnityEngine;
using Map;

public class BuildProxy : MonoBehaviourEventListener<BuildUpdateType>, IUnit, IPoolInstance, IComparable<BuildProxy>
{
    public bool IsDead { get { return false; } }
    public Vector3 Position { get { return Vector3.zero; } }
    public ActorProVo ProVo { get { return null; } }
    public void Impl() { }
    public void Recover() { }
    public int CompareTo(BuildProxy other) { return 0; }
}
