/*
 * Links map data held by MapModel (tiles, map parts and the A* grid) to gameplay. It refreshes
 * tile rules and A* node states after edits, searches for nearby walkable or buildable cells, runs
 * A* and turns node lists into world waypoints, and keeps an id-keyed registry of actors plus the
 * range handlers told when an actor leaves. Positions are iso cells, converted through the
 * tilemap's WorldToCell and IsometricUtils. Edits should go through FillMapTile or RefreshTiles so
 * that A* links are rebuilt before tiles and buildings re-evaluate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapManager : Singleton<MapManager> {

    public void FillMapTile(Vector2Int isoPosition, TileRuleType type, AStarNodeState state) {
        FillMapTile(isoPosition.x, isoPosition.y, type, state);
    }

    /// <summary>
    /// 填充地图方格，并刷新周边方格（TileBase和Prefab）
    /// </summary>
    /// <param name="x">x</param>
    /// <param name="y">y</param>
    /// <param name="type">TileBase纹理类型</param>
    /// <param name="state">方格状态</param>
    public void FillMapTile(int x, int y, TileRuleType type, AStarNodeState state) {
        // A coordinate with no tile makes the call do nothing, so no links or neighbours are
        // refreshed.
        MapTile t = Model<MapModel, MapModelEventType>.Instance.GetTile(x, y);
        if(t != null) {
            t.TileVo.RuleType = type;
            t.Node.Type = state;
            RefreshTiles(x, y);
        }
    }

    /// <summary>
    /// 根据自身位置刷新周边方格（TileBase和Prefab）
    /// </summary>
    /// <param name="x">ISO X</param>
    /// <param name="y">ISO Y</param>
    public void RefreshTiles(int x, int y) {
        // Only the centre cell's A* links are rebuilt, but every cell of the 3x3 block around it
        // has its tile refreshed and any building on it revalidated, so neighbours react to the
        // changed rule type and state.
        UpdateNodeState(x, y);
        // For x = 5, y = 7 the block covers x 4..6 and y 6..8, nine cells including the centre.
        int xmin = x - 1;
        int xmax = x + 1;
        int ymin = y - 1;
        int ymax = y + 1;
        for(int i = xmin; i <= xmax; i++) {
            for(int j = ymin; j <= ymax; j++) {
                MapTile t = Model<MapModel, MapModelEventType>.Instance.GetTile(i, j);
                if(t != null) {
                    t.Refresh(Model<MapModel, MapModelEventType>.Instance, true);
                }
                BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(i, j);
                if(build != null) {
                    build.UpdateValidState();
                }
            }
        }
    }

    /// <summary>
    /// 刷新地块
    /// </summary>
    /// <param name="partVo"></param>
    /// <param name="isRefreshTile">是否刷新tile</param>
    public void RefreshPart(MapPartVo partVo, bool isRefreshTile = true) {
        // When isRefreshTile is false the tile rect is skipped, but neighbouring part types are
        // still adjusted.
        if(isRefreshTile) {
            RefreshTiles(partVo.PartRect);
        }
        List<MapPartVo> list = new List<MapPartVo>();
        list = AddValidPartVo(list, partVo.x - 1, partVo.y);
        list = AddValidPartVo(list, partVo.x + 1, partVo.y);
        list = AddValidPartVo(list, partVo.x, partVo.y - 1);
        list = AddValidPartVo(list, partVo.x, partVo.y + 1);
        int len = list.Count;
        for(int i = 0; i < len; i++) {
            MapPartVo vo = list[i];
            // Each of the up to four orthogonal neighbour parts is capped at one step above this
            // part's Type: a part with value 1 pulls a neighbour at 3 down to 2, while neighbours
            // at 2 or below stay. Only direct neighbours change; nothing cascades beyond them.
            if(vo.Type > partVo.Type + 1) {
                vo.Type = partVo.Type + 1;
                if(isRefreshTile) {
                    RefreshTiles(vo.PartRect);
                }
            }
        }
    }

    /// <summary>
    /// Appends the part at (x, y) only when it exists and returns the same list, so the caller's
    /// reassignment keeps one list.
    /// </summary>
    private List<MapPartVo> AddValidPartVo(List<MapPartVo> source, int x, int y) {
        MapPartVo vo = Model<MapModel, MapModelEventType>.Instance.GetMapPart(x, y);
        if(vo != null) {
            source.Add(vo);
        }
        return source;
    }

    /// <summary>
    /// 区间刷新
    /// </summary>
    /// <param name="rect"></param>
    public void RefreshTiles(RectInt rect) {
        // Bounds are half-open: rect (10, 20, 4, 3) covers x 10..13 and y 20..22, twelve cells.
        int xmin = rect.x;
        int xmax = rect.x + rect.width;
        int ymin = rect.y;
        int ymax = rect.y + rect.height;

        for(int i = xmin; i < xmax; i++) {
            for(int j = ymin; j < ymax; j++) {
                MapTile t = Model<MapModel, MapModelEventType>.Instance.GetTile(i, j);
                if(t != null) {
                    BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(t.IsoPosition);
                    // The node state is chosen in priority order: a tile in an Unknown part is
                    // Disable; a cell with a building is HasSundries for a Decorate building and
                    // HasBeenBuilt otherwise; an Enabled grass tile is Buildable; anything else is
                    // Walkable.
                    if(t.PartType == MapPartType.Unknown) {
                        t.Node.Type = AStarNodeState.Disable;
                    } else if(build != null) {
                        if(build.Lo.Type == BuildType.Decorate) {
                            t.Node.Type = AStarNodeState.HasSundries;
                        } else {
                            t.Node.Type = AStarNodeState.HasBeenBuilt;
                        }
                    } else if(t.PartType == MapPartType.Enabled && t.RuleType == TileRuleType.Grass) {
                        t.Node.Type = AStarNodeState.Buildable;
                    } else {
                        t.Node.Type = AStarNodeState.Walkable;
                    }
                    // The state must be set before UpdateNodeState, because the links are rebuilt
                    // from it; the tile refresh and building check then see the new state.
                    UpdateNodeState(i, j);
                    t.Refresh(Model<MapModel, MapModelEventType>.Instance, true);
                    if(build != null) {
                        build.UpdateValidState();
                    }
                }
            }
        }
    }

    public void InitMapActors() {
        // Only residents whose idea state is Null, Idle, LeaveHome or Reset are placed; all others
        // are left alone.
        List<long> resident = Model<RiskerModel, RiskerModelEvent>.Instance.GetRsidentList();
        if(resident != null && resident.Count > 0) {
            int len = resident.Count;
            for(int i = 0; i < len; i++) {
                RiskerVo vo = Model<RiskerModel, RiskerModelEvent>.Instance.GetRiskerVo(resident[i]);
                if(vo.IdeaType == IdeaStateType.Null ||
                    vo.IdeaType == IdeaStateType.Idle ||
                    vo.IdeaType == IdeaStateType.LeaveHome ||
                    vo.IdeaType == IdeaStateType.Reset) {

                    BuildProxy build = null;
                    // A resident with a home that still exists starts inside it at the building's
                    // position; with no home, or a home id that finds no building, the actor is
                    // freed instead.
                    if(vo.Home > 0) {
                        build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(vo.Home);
                        if(build != null) {
                            vo.Position = build.Position;
                            vo.EntryBuildId = vo.Home;
                        }
                    }

                    RiskerActor actor = Model<RiskerModel, RiskerModelEvent>.Instance.UpdateActorVo(vo);
                    if(actor != null) {
                        if(build != null) {
                            build.Entry(actor.Id);
                            // The exit is scheduled after a random delay between 1 and 3 TimerHeap
                            // units, which staggers residents leaving their homes.
                            Singleton<TimerHeap>.Instance.CallLater<RiskerActor>(RandomUtils.GetRandom(1f, 3f), DelayExitHome, actor);
                        } else {
                            actor.FreeActor();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when there is no tile at the cell or when the tile's parent part is Unknown. It
    /// returns false when the tile exists but its parent part cannot be found.
    /// </summary>
    public bool IsUnknown(Vector2Int isoPosition) {
        MapTile tile = Model<MapModel, MapModelEventType>.Instance.GetTile(isoPosition.x, isoPosition.y);
        if(tile != null) {
            Vector2Int part = tile.TileVo.ParentPart;
            MapPartVo vo = Model<MapModel, MapModelEventType>.Instance.GetMapPart(part.x, part.y);
            if(vo != null && vo.Type == MapPartType.Unknown) {
                return true;
            } else {
                return false;
            }
        } else {
            return true;
        }
    }

    /// <summary>
    /// An actor that has fallen down by the time the delay ends is freed rather than walked out.
    /// Otherwise it leaves its home building, if that still exists, and its entry id and idea state
    /// are reset.
    /// </summary>
    private void DelayExitHome(RiskerActor actor) {
        if(actor.IdeaStateType != IdeaStateType.FallDown) {
            BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(actor.Home);
            if(build != null) {
                build.Exit(actor.Id);
            }
            actor.EntryBuildId = 0;
            actor.IdeaStateType = IdeaStateType.Reset;
        } else {
            actor.FreeActor();
        }
    }

    public Vector2Int GetNearValidRoadIsoPosition(Vector2Int isoPosition, bool isRoadPriority = false) {
        Vector3 pos = GetWorldPosition(isoPosition);
        return GetNearValidRoadIsoPosition(pos, isRoadPriority);
    }

    /// <summary>
    /// If the cell itself is walkable it is returned at once; with isRoadPriority it also needs
    /// ExtraCost &lt;= 0. Otherwise squares spanning 1 to 9 cells either side are scanned, and
    /// walkable nodes passing the edge test are collected. The scan stops at the first square that
    /// yields any.
    /// </summary>
    public Vector2Int GetNearValidRoadIsoPosition(Vector3 position, bool isRoadPriority = false) {
        Vector2Int isoPos = GetIsoPosition(position);
        ANode n = GetNode(isoPos.x, isoPos.y);
        if(n != null && n.Walkable) {
            if(isRoadPriority) {
                if(n.ExtraCost <= 0) {
                    return n.IsoPosition;
                }
            } else {
                return n.IsoPosition;
            }
        }

        List<ANode> list = null;
        RectInt rect;
        for(int count = 1; count < 10; count++) {
            rect = new RectInt(isoPos.x, isoPos.y, isoPos.x, isoPos.y);
            rect.xMin = isoPos.x - count;
            rect.yMin = isoPos.y - count;
            rect.xMax = isoPos.x + count;
            rect.yMax = isoPos.y + count;
            for(int i = rect.xMin; i <= rect.xMax; i++) {
                for(int j = rect.yMin; j <= rect.yMax; j++) {
                    ANode node = GetNode(i, j);
                    if((i == rect.xMin || j == rect.yMin || i == rect.xMax - 1 || j == rect.yMax - 1) && node != null) {
                        if(node.Walkable) {
                            if(list == null) {
                                list = new List<ANode>();
                            }
                            // TempDistance is the world distance from the query position, written
                            // onto the shared node and then used as the sort key below.
                            node.TempDistance = VectorUtils.Distance(position, node.Position);
                            list.Add(node);
                        }
                    }
                }
            }
            if(list != null && list.Count > 0) {
                break;
            }
        }

        if(list != null && list.Count > 0) {
            // Nodes are sorted by ExtraCost first and distance second, so in this search road
            // priority only affects ordering: a costed node still wins when it is all that was
            // found. If no walkable node is found the original cell is returned, even when it is
            // not walkable.
            list = list.OrderBy(cost => cost.ExtraCost).ThenBy(distance => distance.TempDistance).ToList();
            return list[0].IsoPosition;
        }
        return isoPos;
    }

    public Vector2Int GetNearValidRoadIsoPosition(Vector3 startPosition, Vector3 position, bool isRoad = false) {
        Vector2Int targetIsoPosition = GetIsoPosition(position);
        return GetNearValidRoadIsoPosition(startPosition, targetIsoPosition, isRoad);
    }

    /// <summary>
    /// Searches around the target cell while measuring distance from startPosition, so the chosen
    /// cell is the reachable side nearest the caller.
    /// </summary>
    public Vector2Int GetNearValidRoadIsoPosition(Vector3 startPosition, Vector2Int targetIsoPosition, bool isRoad = false) {
        ANode n = GetNode(targetIsoPosition.x, targetIsoPosition.y);
        if(n != null && n.Walkable) {
            if(isRoad) {
                if(n.ExtraCost <= 0) {
                    return n.IsoPosition;
                }
            } else {
                return n.IsoPosition;
            }
        }

        List<ANode> list = null;
        RectInt rect;
        for(int count = 1; count < 10; count++) {
            rect = new RectInt();
            rect.xMin = targetIsoPosition.x - count;
            rect.yMin = targetIsoPosition.y - count;
            rect.xMax = targetIsoPosition.x + count;
            rect.yMax = targetIsoPosition.y + count;
            for(int x = rect.xMin; x <= rect.xMax; x++) {
                for(int y = rect.yMin; y <= rect.yMax; y++) {
                    ANode node = GetNode(x, y);
                    if((x == rect.xMin || y == rect.yMin || x == rect.xMax - 1 || y == rect.yMax - 1) && node != null) {
                        if(node.Walkable) {
                            if(list == null) {
                                list = new List<ANode>();
                            }
                            list.Add(node);
                        }
                    }
                }
            }

            if(list != null) {
                // With isRoad, candidates with ExtraCost > 0 are dropped; if none remain, the scan
                // grows to the next square instead of accepting a costed cell.
                if(isRoad) {
                    for(int i = list.Count - 1; i >= 0; i--) {
                        if(list[i].ExtraCost > 0) {
                            list.RemoveAt(i);
                        }
                    }
                }
                if(list.Count > 0) {
                    break;
                }
            }
        }

        if(list != null && list.Count > 0) {
            for(int i = 0; i < list.Count; i++) {
                var n2 = list[i];
                // TempDistance is set from startPosition before Sort, which uses ANode's default
                // comparer.
                n2.TempDistance = VectorUtils.Distance(startPosition, n2.Position);
            }
            list.Sort();
            return list[0].IsoPosition;
        }
        return targetIsoPosition;
    }

    /// <summary>
    /// Collects walkable nodes around the target and tries them from farthest to nearest by
    /// Manhattan distance from the start. It returns the first one that A* can reach from the
    /// start. Each candidate costs a full path search, and the target is returned when none is
    /// reachable within 9 squares.
    /// </summary>
    public Vector2Int GetFarValidPathToIsoPosition(Vector2Int startIsoPosition, Vector2Int targetIsoPosition) {
        List<ANode> list = null;
        RectInt rect;
        for(int count = 1; count < 10; count++) {
            rect = new RectInt(targetIsoPosition.x, targetIsoPosition.y, targetIsoPosition.x, targetIsoPosition.y);
            rect.xMin = targetIsoPosition.x - count;
            rect.yMin = targetIsoPosition.y - count;
            rect.xMax = targetIsoPosition.x + count;
            rect.yMax = targetIsoPosition.y + count;
            for(int i = rect.xMin; i <= rect.xMax; i++) {
                for(int j = rect.yMin; j <= rect.yMax; j++) {
                    ANode node = GetNode(i, j);
                    if((i == rect.xMin || j == rect.yMin || i == rect.xMax - 1 || j == rect.yMax - 1) && node != null) {
                        if(node.Walkable) {
                            if(list == null) {
                                list = new List<ANode>();
                            }
                            node.TempDistance = VectorUtils.Manhattan(startIsoPosition, node.IsoPosition);
                            list.Add(node);
                        }
                    }
                }
            }

            if(list != null && list.Count > 0) {
                // The list keeps nodes from earlier, smaller squares, so each larger square
                // re-sorts and retries them with the new ones.
                list = list.OrderByDescending(e => e.TempDistance).ToList();
                int len = list.Count;
                for(int re = 0; re < len; re++) {
                    ANode e = list[re];
                    if(FindPath(startIsoPosition, e.IsoPosition, true, true) != null) {
                        return e.IsoPosition;
                    }
                }
            }
        }
        return targetIsoPosition;
    }

    public List<Vector3> FindPath(Vector3 startPosition, Vector3 endPosition, bool isSmooth = true, bool isOffset = true) {
        Vector2Int eiso = Singleton<MapManager>.Instance.GetIsoPosition(endPosition);
        return FindPath(startPosition, eiso, isSmooth, isOffset);
    }

    public List<Vector3> FindPath(Vector2Int startIsoPosition, Vector2Int endIsoPosition, bool isSmooth = true, bool isOffset = true) {
        return FindPath(GetWorldPosition(startIsoPosition), endIsoPosition, isSmooth, isOffset);
    }

    /// <summary>
    /// All FindPath overloads end here; it returns null when A* finds no path, and otherwise
    /// converts the node list to world waypoints.
    /// </summary>
    public List<Vector3> FindPath(Vector3 startPosition, Vector2Int endIsoPosition, bool isSmooth = true, bool isOffset = true) {
        Vector2Int siso = Singleton<MapManager>.Instance.GetIsoPosition(startPosition);
        List<ANode> list = Model<MapModel, MapModelEventType>.Instance.AStar.FindPath(siso, endIsoPosition);
        if(list != null) {
            return GetSimplePath(startPosition, list, isSmooth, isOffset);
        } else {
            return null;
        }
    }

    /// <summary>
    /// A one-node path whose node sits exactly at the current position yields just that position.
    /// </summary>
    private List<Vector3> GetSimplePath(Vector3 nowPosition, List<ANode> path, bool isSmooth, bool isOffset) {
        List<Vector3> result = new List<Vector3>();
        if(path.Count == 1) {
            if(VectorUtils.Distance(nowPosition, path[0].Position) <= 0) {
                result.Add(nowPosition);
                return result;
            }
        }

        Vector2Int iso = GetIsoPosition(nowPosition);
        Vector3 worldPosition = GetWorldPosition(iso);
        // A random shift of up to 0.2 along the direction from the current cell's centre to the
        // first node is added to every waypoint, so separate calls along the same route give
        // slightly shifted lines.
        float point = RandomUtils.GetRandom(-0.2f, 0.2f);
        Vector3 offset = (path[0].Position - worldPosition).normalized * point;
        if(!isSmooth) {
            for(int i = 0; i < path.Count; i++) {
                result.Add(path[i].Position + offset);
            }
            return result;
        }

        // A two-node path is returned whole, because there are no interior nodes to drop.
        if(path.Count == 2) {
            result.Add(path[0].Position + offset);
            result.Add(path[1].Position + offset);
            return result;
        }

        result.Add(path[0].Position + offset);
        int len = path.Count;
        for(int i = 0; i < len; i++) {
            if(i > 0 && i < len - 1) {
                ANode left = path[i - 1];
                ANode right = path[i + 1];
                // An interior node is kept only where its neighbours differ in both x and y, which
                // is a turn. For (0,0),(1,0),(2,0),(2,1), node (1,0) is dropped and (2,0) is kept,
                // giving three waypoints with first and last always included.
                if(left.x != right.x && left.y != right.y) {
                    result.Add(path[i].Position + offset);
                }
            }
        }
        result.Add(path[path.Count - 1].Position + offset);
        return result;
    }

    public List<ANode> FindStrollPath(Vector3 startPosition, int step) {
        List<ANode> sysList = null;
        Vector2Int isoPos = GetIsoPosition(startPosition);
        // If the start cell is not the nearest road-preferred cell, an A* path to that cell is put
        // first and the stroll starts from there; otherwise the stroll starts at the start cell.
        Vector2Int sysIso = GetNearValidRoadIsoPosition(startPosition, true);
        if(Vector2Int.Distance(isoPos, sysIso) > 0) {
            sysList = Model<MapModel, MapModelEventType>.Instance.AStar.FindPath(isoPos, sysIso);
        }

        List<ANode> targetList = null;
        if(sysList != null && sysList.Count > 0) {
            targetList = new List<ANode>();
            targetList.AddRange(sysList);
            isoPos = sysIso;
        }
        List<ANode> stepList = Model<MapModel, MapModelEventType>.Instance.AStar.FindStrollPath(isoPos, step);
        if(targetList != null) {
            targetList.AddRange(stepList);
            return targetList;
        } else {
            return Model<MapModel, MapModelEventType>.Instance.AStar.FindStrollPath(isoPos, step);
        }
    }

    public Vector2Int GetIsoPositionFromMousePosition(Vector3 position) {
        // The screen point is moved onto the tilemap's z plane before WorldToCell, so the camera
        // depth does not shift the chosen cell.
        Vector3 vec = Camera.ScreenToWorldPoint(position);
        vec.z = Model<MapModel, MapModelEventType>.Instance.Tilemap.transform.position.z;
        return IsometricUtils.Vector3IntToVector2Int(Model<MapModel, MapModelEventType>.Instance.Tilemap.WorldToCell(vec));
    }

    public Vector2Int GetIsoPosition(Vector3 position) {
        // Vector3 is a struct, so overwriting z here does not change the caller's vector.
        position.z = Model<MapModel, MapModelEventType>.Instance.Tilemap.transform.position.z;
        return IsometricUtils.Vector3IntToVector2Int(Model<MapModel, MapModelEventType>.Instance.Tilemap.WorldToCell(position));
    }

    public ANode GetNode(int x, int y) {
        return Model<MapModel, MapModelEventType>.Instance.AStar.GetNode(x, y);
    }

    /// <summary>
    /// Rebuilds the A* links of one cell from its current node state, so it should run after the
    /// node's Type changes.
    /// </summary>
    public void UpdateNodeState(int x, int y) {
        Model<MapModel, MapModelEventType>.Instance.AStar.UpdateLinks(x, y);
    }

    public ANode GetNode(Vector2Int isoPosition) {
        return Model<MapModel, MapModelEventType>.Instance.AStar.GetNode(isoPosition.x, isoPosition.y);
    }

    /// <summary>
    /// Recounted on every read by scanning all map parts for the Enabled type.
    /// </summary>
    public int MapPartEnableAmount {
        get {
            int count = 0;
            List<MapPartVo> list = Model<MapModel, MapModelEventType>.Instance.MapVo.MapParts;
            int len = list.Count;
            for(int i = 0; i < len; i++) {
                if(list[i].Type == MapPartType.Enabled) {
                    count += 1;
                }
            }
            return count;
        }
    }

    public ANode[] NodeStore {
        get {
            return Model<MapModel, MapModelEventType>.Instance.AStar.NodeStore;
        }
    }

    public bool IsNodeType(Vector2Int isoPosition, AStarNodeState type) {
        var n = GetNode(isoPosition);
        return (n != null && n.Type == type);
    }

    public bool IsWalkabled(int x, int y) {
        ANode n = GetNode(x, y);
        if(n != null && n.Walkable) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Actors are keyed by their Id. Range handlers are told about each actor removed through
    /// RemoveActor.
    /// </summary>
    private Dictionary<long, IActor> m_ActorStore = new Dictionary<long, IActor>();
    private List<RangeHandler> m_RangeHandlers = new List<RangeHandler>();

    /// <summary>
    /// Actors inside a building (EntryBuildId &gt; 0) stay hidden, while HideActors below hides
    /// every actor.
    /// </summary>
    public void ShowActors() {
        using(var iter = m_ActorStore.GetEnumerator()) {
            while(iter.MoveNext()) {
                if(iter.Current.Value.EntryBuildId <= 0) {
                    iter.Current.Value.Visible = true;
                }
            }
        }
    }

    public void HideActors() {
        using(var iter = m_ActorStore.GetEnumerator()) {
            while(iter.MoveNext()) {
                iter.Current.Value.Visible = false;
            }
        }
    }

    public Vector3 GetWorldPosition(Vector2Int isoPosition) {
        return IsometricUtils.GetWorldPosition(isoPosition, true);
    }

    public Camera Camera {
        get { return Singleton<CameraManager>.Instance.Camera; }
    }

    public void DispatchEventToActors(ActorProType proEvent) {
        using(var iter = m_ActorStore.GetEnumerator()) {
            while(iter.MoveNext()) {
                iter.Current.Value.DispatchEvent(proEvent, null);
            }
        }
    }

    /// <summary>
    /// A duplicate id keeps the instance already stored, but the passed actor still gets layer 10
    /// and is moved under the actor transform.
    /// </summary>
    public void AddActor(IActor actor) {
        if (!m_ActorStore.ContainsKey(actor.Id)) {
            m_ActorStore.Add(actor.Id, actor);
        }
        actor.Layer = 10;
        actor.DisplyObject.transform.SetParent(Model<MapModel, MapModelEventType>.Instance.ActorTransform);
    }

    public void RemoveActor(long id, bool isDestroy = false) {
        var target = GetActor(id);
        if (target != null) {
            RemoveActor(target, isDestroy);
        }
    }

    /// <summary>
    /// An id that is not registered does nothing, even with isDestroy set.
    /// </summary>
    public void RemoveActor(IActor actor, bool isDestroy = false) {
        if(m_ActorStore.ContainsKey(actor.Id)) {
            int len = m_RangeHandlers.Count;
            for(int i = 0; i < len; i++) {
                // Range handlers are told before the actor leaves the store; afterwards every
                // remaining actor drops its battle relation to the removed id.
                m_RangeHandlers[i].DestroyActor(actor);
            }
            m_ActorStore.Remove(actor.Id);
            using(var iter = m_ActorStore.GetEnumerator()) {
                while(iter.MoveNext()) {
                    iter.Current.Value.RemoveBattleRelation(actor.Id);
                }
            }
            // The actor is returned to the pool only when isDestroy is set; otherwise the caller
            // keeps ownership.
            if(isDestroy) {
                Singleton<PoolManager>.Instance.Recover(actor);
            }
        }
    }

    public void AddTempBuild(GameObject build) {
        build.gameObject.layer = 10;
        build.gameObject.transform.SetParent(Model<MapModel, MapModelEventType>.Instance.BuildTransform);
    }

    public void RemoveTempBuild(BuildProxy build) {

    }

    /// <summary>
    /// Steps from the reference cell in the town direction until the next node is missing or
    /// Disable, taking the last such node as the edge. It then returns the walkable cell near that
    /// edge, reachable from the reference, that lies farthest from it.
    /// </summary>
    public Vector2Int GetValidTownEntryIsoPosition(Vector2Int refIsoPosition, TownDirType type) {
        Vector2Int dir = MapType.ValidTownDirection[type];
        ANode node = GetNode(refIsoPosition);
        ANode lastNode = node;
        node = GetNode(lastNode.IsoPosition + dir);
        while(node != null && node.Type != AStarNodeState.Disable) {
            lastNode = node;
            node = GetNode(lastNode.IsoPosition + dir);
        }
        return GetFarValidPathToIsoPosition(refIsoPosition, lastNode.IsoPosition);
    }

    public Vector2Int GetHasBuildIsoPosition(Vector3 position) {
        Vector2Int startIsoPosition = GetIsoPosition(position);
        return GetHasBuildIsoPosition(startIsoPosition);
    }

    /// <summary>
    /// A cell qualifies when its node is buildable and a tile in one of the four directions is a
    /// road. The start cell is tried first, then squares spanning 1 to 9 cells either side; if
    /// nothing qualifies the start cell is returned.
    /// </summary>
    public Vector2Int GetHasBuildIsoPosition(Vector2Int startIsoPosition) {
        ANode n = GetNode(startIsoPosition.x, startIsoPosition.y);
        if(n != null && n.Buildable && IsPositionAroundRoad(n.IsoPosition)) {
            return n.IsoPosition;
        }

        bool isCheckOnlyRoad = false;
        while(true) {
            RectInt rect;
            for(int count = 1; count < 10; count++) {
                rect = new RectInt(startIsoPosition.x, startIsoPosition.y, startIsoPosition.x, startIsoPosition.y);
                rect.xMin = startIsoPosition.x - count;
                rect.yMin = startIsoPosition.y - count;
                rect.xMax = startIsoPosition.x + count;
                rect.yMax = startIsoPosition.y + count;
                for(int i = rect.xMin; i <= rect.xMax; i++) {
                    for(int j = rect.yMin; j <= rect.yMax; j++) {
                        ANode node = GetNode(i, j);
                        if((i == rect.xMin || j == rect.yMin || i == rect.xMax - 1 || j == rect.yMax - 1) && node != null) {
                            if(node.Buildable && isCheckOnlyRoad == false && IsPositionAroundRoad(node.IsoPosition)) {
                                return node.IsoPosition;
                            }
                        }
                    }
                }
            }
            if(isCheckOnlyRoad) {
                break;
            }
            isCheckOnlyRoad = true;
        }
        return startIsoPosition;
    }

    /// <summary>
    /// Only the offsets in MapType.FourDirection are checked, and a missing tile there counts as no
    /// road.
    /// </summary>
    private bool IsPositionAroundRoad(Vector2Int isoPosition) {
        int len = MapType.FourDirection.Length;
        for(int i = 0; i < len; i++) {
            Vector2Int pos = isoPosition + MapType.FourDirection[i];
            MapTile t = Model<MapModel, MapModelEventType>.Instance.GetTile(pos.x, pos.y);
            if(t != null && t.RuleType == TileRuleType.Road) {
                return true;
            }
        }
        return false;
    }

    public IActor GetActor(long id) {
        if(m_ActorStore.ContainsKey(id)) {
            return m_ActorStore[id];
        }
        return null;
    }

    /// <summary>
    /// Returns default when the id is missing; a stored actor that is not a T makes the cast throw
    /// InvalidCastException.
    /// </summary>
    public T GetActor<T>(long id) where T : IActor {
        if(m_ActorStore.ContainsKey(id)) {
            return (T)m_ActorStore[id];
        }
        return default(T);
    }

    public bool HasActor(long id) {
        return m_ActorStore.ContainsKey(id);
    }

    /// <summary>
    /// Null and duplicate handlers are ignored, so each handler is told at most once per removed
    /// actor.
    /// </summary>
    public void AddRangeHandler(RangeHandler handler) {
        if(handler == null) {
            return;
        }
        if(!m_RangeHandlers.Contains(handler)) {
            m_RangeHandlers.Add(handler);
        }
    }

    public void RemoveRangeHandler(RangeHandler handler) {
        if(handler == null) {
            return;
        }
        if(m_RangeHandlers.Contains(handler)) {
            m_RangeHandlers.Remove(handler);
        }
    }

    /// <summary>
    /// Every stored actor is returned to the pool and the store is emptied. Unlike RemoveActor,
    /// range handlers and battle relations are not updated.
    /// </summary>
    public void ClearActorStore(bool isDestroy = false) {
        if(m_ActorStore.Count > 0) {
            using (var iter = m_ActorStore.GetEnumerator()) {
                while(iter.MoveNext()) {
                    Singleton<PoolManager>.Instance.Recover(iter.Current.Value);
                }
            }
            m_ActorStore.Clear();
        }
    }

    public void ClearRanges() {
        if(m_RangeHandlers.Count > 0) {
            m_RangeHandlers.Clear();
        }
    }

    /// <summary>
    /// Actors must not be added to or removed from the store during UpdateAi, since changing a
    /// Dictionary while enumerating it throws InvalidOperationException.
    /// </summary>
    public void UpdateActorAi() {
        if(m_ActorStore != null) {
            using(var iter = m_ActorStore.GetEnumerator()) {
                while(iter.MoveNext()) {
                    iter.Current.Value.UpdateAi();
                }
            }
        }
    }
}
