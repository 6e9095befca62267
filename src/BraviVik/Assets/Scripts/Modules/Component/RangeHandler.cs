/*
 * Tracks which actors are inside a sphere or box trigger attached to a source actor. It sorts them
 * into friends, meaning the same ForceType as the source, and enemies, and answers nearest-target
 * and count queries over them. Init takes a collider from a per-object cache, wires its enter and
 * exit callbacks and registers the handler with MapManager; Clear undoes this, and Init calls it
 * first. Trigger callbacks filter by tag, resolve the actor through MapManager, update m_Targets
 * and m_ForceStore, and dispatch RangeEventType.Update. Actors added as sharers add their own
 * same-type handler's targets to every query, and updates are forwarded to them one level deep.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 地图检测View
/// </summary>
public class RangeHandler : MonoBehaviourEventListener<RangeEventType>
{
    /// <summary>
    /// 类型
    /// </summary>
    private RangeType m_Type;
    /// <summary>
    /// 范围源
    /// </summary>
    private IActor m_Actor;
    /// <summary>
    /// 目标IActors
    /// </summary>
    private List<IActor> m_Targets = new List<IActor>();
    /// <summary>
    /// 共享改范围IActor
    /// </summary>
    private List<IActor> m_ShareRangeActors = new List<IActor>();
    /// <summary>
    /// 阵营列表
    /// </summary>
    private Dictionary<ForceType, List<IActor>> m_ForceStore = new Dictionary<ForceType, List<IActor>>();
    /// <summary>
    /// 碰撞器列表
    /// </summary>
    private Dictionary<Type, IColliderHandler> m_ColliderStore = new Dictionary<Type, IColliderHandler>();
    /// <summary>
    /// 碰撞器
    /// </summary>
    private IColliderHandler m_Collider;
    /// <summary>
    /// 标签
    /// </summary>
    private string m_CareTag;

    /// <summary>
    /// Sphere variant, where offset and range become the sphere's offset and radius. Calling Init
    /// again reuses the cached colliders: Clear disables the previous one and this enables the
    /// chosen one. The Friend and Enemy lists are created once and kept; AddActor and RemoveActor
    /// index them directly, so they depend on Init having run.
    /// </summary>
    public void Init(IActor actor,RangeType type, Vector3 offset,float range,TagType tagType)
    {
        Clear();
        InitCollders();
        m_Collider = GetCollider(typeof(SphereColliderHandler));
        m_Collider.Init(TriggerEnter, TriggerExit);
        m_Collider.Enabled = true;
        m_Collider.Offset = offset;
        m_Collider.Radius = range;
        m_Actor = actor;
        m_Type = type;
        // Trigger filtering compares the collider's tag with this enum name, so the TagType value
        // must equal the Unity tag string exactly.
        m_CareTag = tagType.ToString();
        if (!m_ForceStore.ContainsKey(ForceType.Friend))
        {
            m_ForceStore.Add(ForceType.Friend, new List<IActor>());
        }
        if (!m_ForceStore.ContainsKey(ForceType.Enemy))
        {
            m_ForceStore.Add(ForceType.Enemy, new List<IActor>());
        }
        Enabled = true;
        Singleton<MapManager>.Instance.AddRangeHandler(this);
    }

    public void Init(IActor actor, RangeType type, Vector3 offset,Vector3 size, TagType tagType)
    {
        Clear();
        InitCollders();
        m_Collider = GetCollider(typeof(BoxColliderHandler));
        m_Collider.Init(TriggerEnter, TriggerExit);
        m_Collider.Enabled = true;
        m_Collider.Offset = offset;
        m_Collider.Size = size;
        m_Actor = actor;
        m_Type = type;
        m_CareTag = tagType.ToString();
        if (!m_ForceStore.ContainsKey(ForceType.Friend))
        {
            m_ForceStore.Add(ForceType.Friend, new List<IActor>());
        }
        if (!m_ForceStore.ContainsKey(ForceType.Enemy))
        {
            m_ForceStore.Add(ForceType.Enemy, new List<IActor>());
        }
        Enabled = true;

        Singleton<MapManager>.Instance.AddRangeHandler(this);
    }

    /// <summary>
    /// Adds one SphereColliderHandler and one BoxColliderHandler to this GameObject, disabled, and
    /// caches them by type. Later calls find both keys and do nothing, so the object holds at most
    /// one of each.
    /// </summary>
    private void InitCollders()
    {
        //sphere
        if (!m_ColliderStore.ContainsKey(typeof(SphereColliderHandler)))
        {
            SphereColliderHandler _sphere = base.gameObject.GetComponent<SphereColliderHandler>();
            _sphere = base.gameObject.AddComponent<SphereColliderHandler>();
            _sphere.Enabled = false;
            m_ColliderStore.Add(typeof(SphereColliderHandler), _sphere);

        }
        //box
        if (!m_ColliderStore.ContainsKey(typeof(BoxColliderHandler)))
        {
            BoxColliderHandler _box = base.gameObject.GetComponent<BoxColliderHandler>();
            _box = base.gameObject.AddComponent<BoxColliderHandler>();
            _box.Enabled = false;
            m_ColliderStore.Add(typeof(BoxColliderHandler), _box);
        }
    }

    private IColliderHandler GetCollider(Type type)
    {
        if (m_ColliderStore.ContainsKey(type))
        {
            return m_ColliderStore[type];
        }
        return null;
    }

    /// <summary>
    /// Offset, Size and Radius forward to whichever collider Init selected, so they only work while
    /// m_Collider is set, between Init and Clear.
    /// </summary>
    public Vector3 Offset
    {
        set { m_Collider.Offset = value; }
        get { return m_Collider.Offset; }
    }

    public Vector3 Size
    {
        set { m_Collider.Size = value; }
        get { return m_Collider.Size; }
    }

    public float Radius
    {
        set { m_Collider.Radius = value; }
        get { return m_Collider.Radius; }
    }

    /// <summary>
    /// 获取最近Enemy
    /// </summary>
    /// <returns></returns>
    public IActor GetNearlyEnemy(bool includeDead = false)
    {
        return GetNearTarget(ForceType.Enemy, includeDead);
    }

    /// <summary>
    /// 获取最近某类单位的Enemy
    /// </summary>
    public IUnit GetNearlyEnemy(UnitType type)
    {
        return GetNearTarget(ForceType.Enemy, false, type);
    }

    /// <summary>
    /// 获取最近Friend
    /// </summary>
    /// <returns></returns>
    public IActor GetNearFriend(bool includeDead = false)
    {
        return GetNearTarget(ForceType.Friend, includeDead);
    }

    /// <summary>
    /// 获取最近目标
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public IActor GetNearTarget(ForceType type,bool includeDead = false, UnitType unitType = UnitType.All)
    {
        // Scans the merged own and shared targets of the requested force and keeps the one closest
        // to this handler's transform, not the source actor. Actors at 99999 units or more are
        // never chosen, and on ties the earlier actor wins because the comparison is strict. For
        // example, distances 5, 3, 3 yield the first actor at 3. Returns null when nothing
        // qualifies.
        IActor _result = null;
        List<IActor> _targets = GetTargets(type,includeDead);
        int _length = _targets.Count;
        if (_length > 0)
        {
            float _distance = 99999f;
            for (int i = 0; i < _length; i++)
            {
                IActor _actor = _targets[i];
                if ((!_actor.IsDead || includeDead) && IsUnitType(_actor, unitType))
                {
                    float _curDistance = VectorUtils.Distance(this.transform.position, _actor.Position);
                    if (_curDistance < _distance)
                    {
                        _distance = _curDistance;
                        _result = _actor;
                    }
                }
            }
        }
        return _result;
    }

    /// <summary>
    /// Trigger开始
    /// </summary>
    /// <param name="collider"></param>
    public void TriggerEnter(Collider collider)
    {
        // Only colliders carrying the cared tag count; the ActorColliderHandler's Id is resolved
        // through MapManager, and ids it does not know are ignored.
        if (collider.gameObject.tag == m_CareTag)
        {
            ActorColliderHandler _view = collider.gameObject.GetComponent<ActorColliderHandler>();
            IActor _actor = Singleton<MapManager>.Instance.GetActor(_view.Id);
            if (_actor != null)
            {
                AddActor(_actor);
            }
        }
    }

    /// <summary>
    /// Trigger结束
    /// </summary>
    /// <param name="collider"></param>
    public void TriggerExit(Collider collider)
    {
        if (collider.gameObject.tag == m_CareTag)
        {
            ActorColliderHandler _view = collider.gameObject.GetComponent<ActorColliderHandler>();
            IActor _actor = Singleton<MapManager>.Instance.GetActor(_view.Id);
            if (_actor != null)
            {
                RemoveActor(_actor);
            }
        }
    }

    /// <summary>
    /// 添加目标
    /// </summary>
    /// <param name="target"></param>
    public void AddActor(IActor target, bool isCallHandler = true)
    {
        // Rejects null, the source actor itself and actors already tracked, so a repeated enter
        // adds no duplicate and sends no second update. Reads m_Actor, so Init must have run.
        if (target != null &&
            target.Id != m_Actor.Id && 
            m_Targets.IndexOf(target) < 0)
        {
            m_Targets.Add(target);
            List<IActor> forceActors = null;
            // Force is relative to the source: an equal ForceType goes to Friend and any other to
            // Enemy. The same actor can therefore be a friend in one handler and an enemy in
            // another.
            if (m_Actor.ForceType == target.ForceType)
            {
                forceActors = m_ForceStore[ForceType.Friend];
            }
            else
            {
                forceActors = m_ForceStore[ForceType.Enemy];
            }
            if (forceActors != null && forceActors.IndexOf(target) < 0)
            {
                forceActors.Add(target);
            }
            // With false the lists change but no Update event is sent, neither here nor to
            // sharers.
            if (isCallHandler)
            {
                CallUpdateHandler();
            }
        }
    }

    /// <summary>
    /// 移除目标
    /// </summary>
    /// <param name="target"></param>
    public void RemoveActor(IActor target, bool isCallHandler = true)
    {
        // Only actors currently in m_Targets are removed, so an exit without a matching enter is
        // ignored.
        if (target != null && 
            target.Id != m_Actor.Id && 
            m_Targets.IndexOf(target) >= 0)
        {
            m_Targets.Remove(target);
            List<IActor> forceActors = null;
            // The force list is chosen again from the current ForceTypes, so it matches the one
            // AddActor used only while both ForceTypes are unchanged.
            if (m_Actor.ForceType == target.ForceType)
            {
                forceActors = m_ForceStore[ForceType.Friend];
            }
            else
            {
                forceActors = m_ForceStore[ForceType.Enemy];
            }
            if (forceActors != null && forceActors.IndexOf(target) >= 0)
            {
                forceActors.Remove(target);
            }

            if (isCallHandler)
            {
                CallUpdateHandler();
            }
        }
        
    }

    /// <summary>
    /// 添加共享范围Actor
    /// </summary>
    /// <param name="actor"></param>
    public void AddShareRangeActor(IActor actor)
    {
        // Uses reference equality here, whereas AddActor compares Ids.
        if (actor == m_Actor)
        {
            return;
        }
        m_ShareRangeActors.Add(actor);
    }

    /// <summary>
    /// 添加共享范围Actors
    /// </summary>
    /// <param name="actors"></param>
    public void AddShareRangeActor(List<IActor> actors)
    {
        int _length = actors.Count;
        for(int i = 0; i < _length; i++)
        {
            if (actors[i] != m_Actor)
            {
                AddShareRangeActor(actors[i]);
            }
        }
    }

    /// <summary>
    /// 消除目标
    /// </summary>
    /// <param name="target"></param>
    public void DestroyActor(IActor target)
    {
        // Removes the target from this handler's lists, dispatching Update if it was tracked, and
        // also stops treating it as a sharer.
        RemoveActor(target);
        if (m_ShareRangeActors.Count > 0 && m_ShareRangeActors.IndexOf(target) >= 0)
        {
            m_ShareRangeActors.Remove(target);
        }
    }

    /// <summary>
    /// 激活
    /// </summary>
    public bool Enabled
    {
        get 
        {
            // Enabled is the GameObject's own active flag, so setting it turns the colliders and
            // every other component on that object on or off.
            return this.gameObject.activeSelf;
        }
        set
        {
            this.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Dispatches Update to this handler's listeners, then to each sharer's handler of the same
    /// RangeType with isFromShare set, which stops those handlers from forwarding again. If A
    /// shares with B and B with A, a change in A reaches B once and does not bounce back.
    /// </summary>
    private void CallUpdateHandler(bool isFromShare = false)
    {
        this.DispatchEvent(RangeEventType.Update);
        if (!isFromShare && m_ShareRangeActors.Count > 0)
        {
            int _length = m_ShareRangeActors.Count;
            for (int i = 0; i < _length; i ++)
            {
                RangeHandler _handler = m_ShareRangeActors[i].GetRangeHandler(this.Type);
                if (_handler != null)
                {
                    _handler.CallUpdateHandler(true);
                }
            }
        }
    }

    /// <summary>
    /// 目标数量
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetTargetCount(ForceType type = ForceType.All, bool includeDead = false)
    {
        // Counts the merged list, so sharers' targets are included and an actor seen by several
        // handlers counts once.
        List<IActor> _targets = GetTargets(type,includeDead);
        if (_targets != null)
        {
            return _targets.Count;
        }
        return 0;
    }


    /// <summary>
    /// 敌人数量
    /// </summary>
    /// <returns></returns>
    public int GetEnemyCount(bool includeDead = false)
    {
        return GetTargetCount(ForceType.Enemy,includeDead);
    }

    /// <summary>
    /// 某类单位的敌人数量
    /// </summary>
    public int GetEnemyCount(UnitType type)
    {
        return GetTargets(ForceType.Enemy).FindAll(actor => IsUnitType(actor, type)).Count;
    }

    /// <summary>
    /// 是否某类单位（范围只检测角色，建筑类单位不在其中）
    /// </summary>
    private bool IsUnitType(IActor actor, UnitType type)
    {
        // Any UnitType other than the four listed matches nothing, so passing one makes
        // nearest-target queries return null and counts return zero.
        switch (type)
        {
            case UnitType.All: return true;
            case UnitType.Risker: return actor.ActorType == ActorType.Risker;
            case UnitType.Visitor: return actor.ActorType == ActorType.Visitor;
            case UnitType.VisitorBus: return actor.ActorType == ActorType.VisitorBus;
            default: return false;
        }
    }

    /// <summary>
    /// 朋友数量
    /// </summary>
    /// <returns></returns>
    public int GetFriendCount(bool includeDead = false)
    {
        return GetTargetCount(ForceType.Friend, includeDead);
    }

    /// <summary>
    /// 目标列表
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<IActor> GetTargets(ForceType type,bool includeDead = false)
    {
        // Starts from this handler's own filtered list and appends each sharer's targets not yet
        // present. For example, own enemies A and B plus a sharer's B and C give A, B, C. The
        // result is always a new list, so callers may modify it without touching stored state.
        List<IActor> _targets = GetThisTargets(type, includeDead);

        if (_targets == null)
        {
            _targets = new List<IActor>();
        }

        if (m_ShareRangeActors.Count > 0)
        {
            int _length = m_ShareRangeActors.Count;
            for(int i = 0; i < _length; i++)
            {
                RangeHandler _handler = m_ShareRangeActors[i].GetRangeHandler(this.Type);
                if (_handler != null)
                {
                    List<IActor> _shareTargets = _handler.GetThisTargets(type, includeDead);
                    if (_shareTargets != null && _shareTargets.Count > 0)
                    {
                        int _subLength = _shareTargets.Count;
                        for(int j = 0; j < _subLength; j++)
                        {
                           IActor _actor = _shareTargets[j];
                            if (!_targets.Contains(_actor))
                            {
                                _targets.Add(_actor);
                            }
                        }
                    }
                }
            }
        }
        return _targets;
    }

       /// <summary>
    /// 目标列表
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<IActor> GetThisTargets(ForceType type,bool includeDead = false)
    {
        // ForceType.All reads the full target list, and Friend or Enemy read their force lists;
        // any other value finds no entry and returns null.
        List<IActor> _targets = null;
        if (type == ForceType.All)
        {
            _targets = m_Targets;
        }
        else if(m_ForceStore.ContainsKey(type))
        {
          _targets = m_ForceStore[type];
        }
        if (_targets == null)
        {
            return null;
        }
        // With includeDead the list is copied, even when empty. Otherwise living actors go into a
        // new list, which is empty if all are dead. An empty source returns null in that case.
        if (includeDead)
        {
            return new List<IActor>(_targets);
        }
        else if (_targets.Count > 0)
        {
            List<IActor> results = new List<IActor>();
            int _length = _targets.Count;
            for(int i = 0; i < _length; i ++)
            {
                IActor _actor = _targets[i];
                if (!_actor.IsDead)
                {
                    results.Add(_actor);
                }
            }
            return results;
        }
        return null;
    }

    /// <summary>
    /// 类型
    /// </summary>
    public RangeType Type
    {
        get
        {
            return m_Type;
        }
    }

    /// <summary>
    /// 清空
    /// </summary>
    public void Clear()
    {

        // Removes every event listener, so anything waiting for Update must subscribe again after
        // the next Init.
        ClearEventListener();

        if (m_Collider != null)
        {
            // The collider stays cached in m_ColliderStore and is only disabled, ready for Init to
            // reuse.
            m_Collider.Enabled = false;
            m_Collider = null;
        }
        m_Targets.Clear();
        m_ShareRangeActors.Clear();
        if (m_ForceStore.ContainsKey(ForceType.Friend))
        {
            m_ForceStore[ForceType.Friend].Clear();
        }
        if (m_ForceStore.ContainsKey(ForceType.Enemy))
        {
            m_ForceStore[ForceType.Enemy].Clear();
        }
        m_Actor = null;
        Enabled = false;
        Singleton<MapManager>.Instance.RemoveRangeHandler(this);
    }
}
