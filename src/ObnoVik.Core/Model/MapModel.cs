/*
 * Builds and owns the map state. It loads the cached map data or generates a new map, then turns
 * that data into tile objects, an A* graph and a camera focus point. Generation picks a random
 * block of unlocked parts, marks the parts next to it, then places default roads and buildings,
 * caves and clustered decorations. It keeps a list of free tile positions so that nothing is
 * placed twice on the same tile. InitModelCacheData must run before Init(mapRoot), because Init
 * builds tiles only when m_MapVo is already set and every lookup reads m_MapSetting.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// [地图模块]数据/逻辑
/// </summary>
public partial class MapModel : Model<MapModel, MapModelEventType>, IMap
{
    #region IModel
    /// <summary>
    /// 默认模的名称
    /// </summary>
    public override string ModelName { get { return "MapModel"; } }
    #endregion

    #region 方法

    #region 模块数据

    #region 初始化
    /// <summary>
    /// 初始化模块数据
    /// </summary>
    public override void InitModelCacheData()
    {
        //缓存的数据用户手动触发同步，而不是此处主动请求数据同步
        m_MapSetting = Resources.Load<DefaultMapSetting>("_12SerializData/DefaultMapSetting");
        // The cached map is stored under ModelName, the same key SaveCacheData writes.
        m_MapVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<MapVo>(ModelName, null);
        if (m_MapVo == null)
        {
            // A newly generated map is only held in memory here; it is persisted when
            // SaveCacheData runs.
            m_MapVo = GetNewMapVo(m_MapSetting, TileRuleType.Grass);
        }
    }

    /// <summary>
    /// 初始化所有地块
    /// </summary>
    private void InitMapTiles(MapVo mapVo)
    {
        // Destroys any tile objects left from an earlier build so that calling InitMapTiles again
        // does not duplicate children under the ground node.
        ClearMapTiles();

        if (m_MapTils == null)
        {
            m_MapTils = new List<MapTile>();
        }

        UnityEngine.Object prefab = Singleton<GameResMgr>.Instance.GetPrefab("MapTile", PrefabSubFolderName.MapTiles);
        int tileLen = mapVo.Tiles.Count;
        // tileNodes, mapVo.Tiles and m_MapTils share one index order because each is filled in the
        // same loop, and GetTile and the A* graph depend on that.
        ANode[] tileNodes = new ANode[tileLen];
        for (int i = 0; i < tileLen; i++)
        {
            MapTileVo mapTileVo = mapVo.Tiles[i];
            GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
            go.name = "Tile|" + mapTileVo.x + "," + mapTileVo.y;
            MapTile tile = go.GetComponent<MapTile>();
            tile.tag = TagType.MapTile.ToString();
            tile.gameObject.layer = 10;

            ANode node = new ANode();
            // The node is passed to the tile before its fields are set; the lines below then copy
            // the tile's computed values back into it.
            tile.UpdateTileData(mapTileVo, node);
            tile.gameObject.transform.SetParent(m_GroundTransform);
            m_MapTils.Add(tile);

            node.IsoPosition = tile.IsoPosition;
            // The world position is read after SetParent, so it reflects the ground node's
            // transform.
            node.Position = tile.gameObject.transform.position;
            node.ExtraCost = tile.ExtraCost;

            // Grass in an enabled part is buildable, and a tile in an Unknown part is blocked.
            // Everything else is walkable, for example a Road tile in an enabled part or any tile
            // in a part that is locked but not Unknown.
            if (tile.PartType == MapPartType.Enabled && tile.RuleType == TileRuleType.Grass)
            {
                node.Type = AStarNodeState.Buildable;
            }
            else if (tile.PartType == MapPartType.Unknown)
            {
                node.Type = AStarNodeState.Disable;
            }
            else
            {
                node.Type = AStarNodeState.Walkable;
            }

            tileNodes[i] = node;
        }

        for (int i = 0; i < tileLen; i++)
        {
            //--更新所有地块的状态，这里需要先初始化完所有地块，然后才进行地块显示状态的刷新
            m_MapTils[i].Refresh(this, true);
        }

        //--初始化寻路图
        if (m_AStar == null)
        {
            // The graph object is reused across rebuilds and is only recreated after
            // ClearCacheData sets it to null.
            m_AStar = new AStar();
        }
        // The grid is MapWidth by MapHeight tiles with its origin at zero, and the nodes array
        // must be in the same index order the graph expects.
        m_AStar.InitAStar(tileNodes, new Vector2Int(mapVo.MapWidth, mapVo.MapHeight), Vector2Int.zero);

        int partLen = mapVo.MapParts.Count;
        // The minimums start at the largest possible value so that the first enabled part lowers
        // them. Part coordinates are scaled to tiles by PartWidth on both axes.
        int minX = mapVo.PartCountX * mapVo.PartWidth;
        int maxX = 0;
        int minY = mapVo.PartCountY * mapVo.PartWidth;
        int maxY = 0;
        //--找到最靠近左上方解锁的地块
        //--找到最靠近右下方解锁的地块
        for (int i = 0; i < partLen; i++)
        {
            MapPartVo part = mapVo.MapParts[i];
            // Index is rewritten on every build, so it always equals the part's position in
            // MapParts.
            part.Index = i;
            if (part.Type == MapPartType.Enabled)
            {
                // Each part contributes its starting tile, so the maximums point at the start of
                // the furthest enabled part, not its far edge.
                minX = Mathf.Min(minX, part.x * mapVo.PartWidth);
                maxX = Mathf.Max(maxX, part.x * mapVo.PartWidth);
                minY = Mathf.Min(minY, part.y * mapVo.PartWidth);
                maxY = Mathf.Max(maxY, part.y * mapVo.PartWidth);
            }
        }
        //--得到最左上，最右下地块的中心点
        int focusX = minX + (maxX - minX) / 2;
        // Example: enabled parts from x 2 to 4 with PartWidth 10 give minX 20 and maxX 40, so
        // focusX is 30. With no enabled part and PartCountX 8, minX stays 80 and maxX stays 0, so
        // focusX is 80 + (-80)/2 = 40, the middle of the map.
        int focusY = minY + (maxY - minY) / 2;
        // The world focus point is lifted by one unit on the y axis before the camera is moved
        // there.
        Vector3 focusPos = IsometricUtils.GetWorldPosition(new Vector2Int(focusX, focusY), true) + new Vector3(0f, 1f);
        //--设置摄像机的位置
        Singleton<CameraManager>.Instance.SetPosition(focusPos.x, focusPos.y, true);
    }

    /// <summary>
    /// 清理所有地块
    /// </summary>
    public void ClearMapTiles(Transform groundTransform = null)
    {
        if (m_MapTils != null)
        {
            // Clearing the list only drops references; the GameObjects are destroyed below.
            m_MapTils.Clear();
        }

        if (groundTransform == null)
        {
            groundTransform = m_GroundTransform;
        }

        if (groundTransform != null)
        {
            // DestroyImmediate removes the child at once, so childCount falls each pass. A
            // deferred Destroy would leave childCount unchanged and the loop would never end.
            while (groundTransform.childCount > 0)
            {
                UnityEngine.Object.DestroyImmediate(groundTransform.GetChild(0).gameObject);
            }
        }
    }

    /// <summary>
    /// 设置地图的初始化路径
    /// </summary>
    public void Init(Transform mapRoot)
    {
        // Find returns null for a missing child, so mapRoot must contain these exact names. The
        // Tilemap chain on the next lines throws if GameTilemap or Tilemap is missing.
        m_GroundTransform = mapRoot.Find("GroundTransform");
        m_ActorTransform = mapRoot.Find("ActorTransform");
        m_BuildTransform = mapRoot.Find("BuildTransform");
        m_EffectTransform = mapRoot.Find("EffectTransform");
        m_AStarTransform = mapRoot.Find("AStarTransform");
        m_MathTransform = mapRoot.Find("MathTransform");
        m_BattleStageTransform = mapRoot.Find("BattleTransform");
        m_Tilemap = mapRoot.Find("GameTilemap").Find("Tilemap").GetComponent<Tilemap>();

        Camera cam = mapRoot.Find("GameCamera").GetComponent<Camera>();
        // The camera is initialised before the tiles are built because InitMapTiles finishes by
        // moving the camera.
        Singleton<CameraManager>.Instance.Init(cam, 1.5f, 6.0f, 6.0f, new Rect(0, 0, 1280, 800));

        //初始化地块
        if (m_MapVo != null)
        {
            // Tiles are built only if InitModelCacheData has already loaded or generated m_MapVo.
            InitMapTiles(m_MapVo);
        }
    }

    /// <summary>
    /// 根据地块类型得到地块的数据
    /// </summary>
    public MapTileData GetTileData(TileRuleType type)
    {
        if (m_TileDataStore == null)
        {
            m_TileDataStore = new Dictionary<TileRuleType, MapTileData>();
        }

        // Each tile type is loaded from Resources only once. The path comes from the enum name, so
        // Grass loads "_3Palette/CustomTiles/GrassTile". A null load result is cached too and is
        // never retried.
        if (!m_TileDataStore.ContainsKey(type))
        {
            MapTileData md = Resources.Load<MapTileData>($"_3Palette/CustomTiles/{type}Tile");
            m_TileDataStore.Add(type, md);
        }
        return m_TileDataStore[type];
    }

    /// <summary>
    /// 获取指定地块块数据
    /// </summary>
    private MapPartVo GetMapPart(List<MapPartVo> parts, int x, int y)
    {
        // This overload searches a caller-supplied list and returns null instead of throwing when
        // the computed index falls outside it.
        int index = IsometricUtils.GetIndexFromMapPosition(x, y, m_MapSetting.PartCountX, m_MapSetting.PartCountY, m_MapVo.PartCountX);
        if (index >= 0 && index < parts.Count)
        {
            return parts[index];
        }
        return null;
    }

    /// <summary>
    /// 获取指定地块块数据
    /// </summary>
    public MapPartVo GetMapPart(int x, int y)
    {
        int index = IsometricUtils.GetIndexFromMapPosition(x, y, m_MapSetting.PartCountX, m_MapSetting.PartCountY, m_MapVo.PartCountX);
        if (index >= 0 && index < m_MapVo.MapParts.Count)
        {
            return m_MapVo.MapParts[index];
        }
        return null;
    }

    /// <summary>
    /// 获取地块块数据
    /// </summary>
    public MapPartVo GetMapPart(int index)
    {
        // No bounds check is made here, so an invalid index throws ArgumentOutOfRangeException.
        return m_MapVo.MapParts[index];
    }

    /// <summary>
    /// 获取指定类型的地块块
    /// </summary>
    public List<MapPartVo> GetMapParts(MapPartType type)
    {
        List<MapPartVo> parts = new List<MapPartVo>();
        for (int i = 0, iLen = m_MapVo.MapParts.Count; i < iLen; i++)
        {
            MapPartVo part = m_MapVo.MapParts[i];
            if (part.Type == type)
            {
                parts.Add(part);
            }
        }

        // Callers must handle null, because no match returns null rather than an empty list.
        if (parts.Count > 0)
        {
            return parts;
        }
        return null;
    }

    /// <summary>
    /// 得到指定位置的地块
    /// </summary>
    public MapTile GetTile(Vector2Int position)
    {
        return GetTile(position.x, position.y);
    }

    /// <summary>
    /// 得到指定位置的地块
    /// </summary>
    public MapTile GetTile(int x, int y)
    {
        // The index uses m_MapSetting's dimensions, so it lines up with m_MapTils only while the
        // loaded map has the setting's size.
        int index = IsometricUtils.GetIndexFromMapPosition(x, y, m_MapSetting.MapWidth, m_MapSetting.MapHeight, m_MapSetting.MapWidth);
        if (index >= 0 && index < m_MapTils.Count)
        {
            return m_MapTils[index];
        }
        return null;
    }

    public BuildProxy GetProxy(int x, int y)
    {
        // Building lookups are delegated to the BuildModel singleton by tile coordinate.
        return Model<BuildModel, BuildModelEventType>.Instance.GetBuild(x, y);
    }

    /// <summary>
    /// 节点信息
    /// </summary>
    public ANode[] NodeStore { get { return m_AStar.NodeStore; } }

    /// <summary>
    /// 构建一份新的地图数据
    /// </summary>
    private MapVo GetNewMapVo(DefaultMapSetting mapSetting, TileRuleType defaultTileType)
    {
        MapVo mapVo = new MapVo();
        mapVo.PartWidth = mapSetting.PartWidth;
        mapVo.PartHeight = mapSetting.PartHeight;
        // allPos holds the tiles still free for caves and decorations. Enabled parts, roads,
        // building anchors and every placement are removed from it as generation proceeds.
        List<Vector2Int> allPos = new List<Vector2Int>();
        List<MapPartVo> parts = new List<MapPartVo>();
        //--初始化所有地块数据信息
        for (int y = 0; y < mapSetting.PartCountY; y++)
        {
            for (int x = 0; x < mapSetting.PartCountX; x++)
            {
                MapPartVo partVo = new MapPartVo();
                partVo.x = x;
                partVo.y = y;
                // Part rectangles are in tile units. With PartWidth and PartHeight of 10, part
                // (2,1) covers tiles x 20 to 29 and y 10 to 19.
                partVo.PartRect = new RectInt(x * mapSetting.PartWidth, y * mapSetting.PartHeight, mapSetting.PartWidth, mapSetting.PartHeight);
                // Every part starts as Unknown, and the enabled block and its neighbours are
                // lowered from there.
                partVo.Type = MapPartType.Unknown;
                parts.Add(partVo);
            }
        }
        //--根据地块最大尺寸构建所有地块数据信息
        //--初始化所有tile数据
        int mapWidth = mapSetting.MapWidth;
        int mapHeight = mapSetting.MapHeight;
        List<MapTileVo> tiles = new List<MapTileVo>();
        for (int y = 0; y < mapHeight; y++)
        {
            for (int x = 0; x < mapWidth; x++)
            {
                MapTileVo tileVo = new MapTileVo();
                tileVo.x = x;
                tileVo.y = y;
                tileVo.RuleType = defaultTileType;
                tiles.Add(tileVo);
                allPos.Add(new Vector2Int(x, y));
            }
        }
        //--随机得到初始解锁区域
        int partMinX = 1;
        // The range leaves a one-part margin on each side. With PartCountX 8 and InitialPartSize
        // 2, partMaxX is 5, so a block starting at 5 covers parts 5 and 6 and still leaves column
        // 7.
        int partMaxX = mapSetting.PartCountX - mapSetting.InitialPartSize - 1;
        int partMinY = 1;
        int partMaxY = mapSetting.PartCountY - mapSetting.InitialPartSize - 1;
        int enablePartX = RandomUtils.GetRandom(partMinX, partMaxX);
        int enablePartY = RandomUtils.GetRandom(partMinY, partMaxY);
        // moveX and moveY are the block's tile offset and are used to shift the default buildings
        // into it.
        int moveX = enablePartX * mapSetting.PartWidth;
        int moveY = enablePartY * mapSetting.PartHeight;
        Vector2Int enableVector = new Vector2Int(enablePartX * mapSetting.PartWidth, enablePartY * mapSetting.PartHeight);
        //--指定块为可用状态
        for (int x = enablePartX; x < enablePartX + mapSetting.InitialPartSize; x++)
        {
            for (int y = enablePartY; y < enablePartY + mapSetting.InitialPartSize; y++)
            {
                int index = IsometricUtils.GetIndexFromMapPosition(x, y, mapSetting.PartCountX, mapSetting.PartCountY, mapSetting.PartCountX);
                MapPartVo part = parts[index];
                part.Type = MapPartType.Enabled;
                // Neighbours are only ever lowered, so a part enabled earlier in this loop is not
                // raised when a later part of the block is processed.
                InitLockedPartState(parts, part);
                // Tiles inside enabled parts are excluded from random cave and decoration
                // placement.
                RemoveValidPosFromEnablePart(allPos, part);
            }
        }
        //--根据初始位置得到初始的道路信息
        if (mapSetting.DefaultRoads != null)
        {
            for (int i = 0, iLen = mapSetting.DefaultRoads.Count; i < iLen; i++)
            {
                Vector2Int road = mapSetting.DefaultRoads[i];
                // Default road positions are relative to the enabled block's first tile, and
                // positions that fall outside the map are skipped.
                Vector2Int tilePos = road + enableVector;
                int index = IsometricUtils.GetIndexFromMapPosition(tilePos.x, tilePos.y, mapWidth, mapHeight, mapWidth);
                if (index >= 0 && index < tiles.Count)
                {
                    tiles[index].RuleType = TileRuleType.Road;

                    if (allPos.Contains(tilePos))
                    {
                        allPos.Remove(tilePos);
                    }
                }
            }
        }
        //--根据初始位置得到初始的建筑数据
        mapVo.Builds = new Dictionary<long, BuildVo>();
        if (mapSetting.DefaultBuilds != null)
        {
            for (int i = 0, iLen = mapSetting.DefaultBuilds.Count; i < iLen; i++)
            {
                DefaultBuildConfig buildConfig = mapSetting.DefaultBuilds[i];
                BuildVo buildVo = Model<BuildModel, BuildModelEventType>.Instance.GetBuildVoFromDefaultConfig(buildConfig);
                buildVo.IsoPosition.x += moveX;
                buildVo.IsoPosition.y += moveY;
                // Only the building's anchor tile is removed from the free list.
                if (allPos.Contains(buildVo.IsoPosition))
                {
                    allPos.Remove(buildVo.IsoPosition);
                }
                // Dictionary.Add throws if two default buildings produce the same Id.
                mapVo.Builds.Add(buildVo.Id, buildVo);
            }
        }
        //--组合返回数据
        mapVo.MapWidth = mapWidth;
        mapVo.MapHeight = mapHeight;
        mapVo.PartCountX = mapSetting.PartCountX;
        mapVo.PartCountY = mapSetting.PartCountY;
        mapVo.MapParts = parts;
        mapVo.Tiles = tiles;

        // Build configs are grouped by type so that caves and decorations can be drawn from their
        // own lists.
        Dictionary<BuildType, List<Map.BuildConfigLO>> dic = new Dictionary<BuildType, List<Map.BuildConfigLO>>();
        Dictionary<int, Map.BuildConfigLO>.Enumerator it = Map.BuildConfigLO.Dictionary.GetEnumerator();
        while (it.MoveNext())
        {
            if (!dic.ContainsKey(it.Current.Value.Type))
            {
                dic.Add(it.Current.Value.Type, new List<Map.BuildConfigLO>());
            }
            dic[it.Current.Value.Type].Add(it.Current.Value);
        }

        it.Dispose();

        // The count below includes only parts whose type is not Enabled, so the cave total scales
        // with the locked area.
        int enableParts = 0;
        for (int i = 0; i < parts.Count; i++)
        {
            if (parts[i].Type != MapPartType.Enabled)
            {
                enableParts++;
            }
        }
        //--洞穴   地图上可显示的类型比例（配置化）
        Map.BuildConfigLO caveConfig = dic[BuildType.Cave][0];
        Common.GameSettingLO caveRate = Common.GameSettingLO.Get("Map_InitCave");
        // Example: 60 non-enabled parts and a setting of "0.1" give floor(6.0) = 6 caves.
        // Placement stops early if the free list runs out, and invariant-culture parsing makes
        // "0.1" read the same in every locale.
        for (int i = Mathf.FloorToInt(enableParts * float.Parse(caveRate.Content, CultureInfo.InvariantCulture)); i > 0 && allPos.Count > 0; i--)
        {
            int index = RandomUtils.GetRandom(0, allPos.Count - 1);
            Vector2Int pos = allPos[index];
            allPos.Remove(pos);
            BuildVo buildVo = Model<BuildModel, BuildModelEventType>.Instance.GetBuildVoFromLo(caveConfig, pos);
            mapVo.Builds.Add(buildVo.Id, buildVo);
        }

        List<Map.BuildConfigLO> decConfigs = dic[BuildType.Decorate];
        Map.BuildConfigLO decConfig = null;
        //--初始化地图装饰
        Common.GameSettingLO decorateRateConfig = Common.GameSettingLO.Get("Map_DecorateRate");
        Common.GameSettingLO decorateDensityConfig = Common.GameSettingLO.Get("Map_DecorateDensity");
        float decorateRate = float.Parse(decorateRateConfig.Content, CultureInfo.InvariantCulture);
        float decorateDensity = Mathf.Clamp(float.Parse(decorateDensityConfig.Content, CultureInfo.InvariantCulture), 0.0f, 1.0f);
        // The decoration count is taken after the caves are placed, so it applies to the tiles
        // still free.
        int decorateCount = Mathf.RoundToInt(allPos.Count * decorateRate);
        //--初始化地图装饰生成方向数据
        List<Vector2Int> eightDirections = MapType.EightDirection.ToList();
        // -1 skips the loop when no free tile remains.
        int firstIndex = allPos.Count > 0 ? RandomUtils.GetRandom(0, allPos.Count - 1) : -1;
        while (firstIndex >= 0 && decorateCount > 0)
        {
            Vector2Int pos = allPos[firstIndex];
            allPos.RemoveAt(firstIndex);
            decorateCount--;
            // With a 50% chance the previous decoration config is kept, which produces runs of the
            // same decoration.
            if (decConfig == null || RandomUtils.GetRandomHit(0.5f))
            {
                decConfig = RandomUtils.GetRandomElm<Map.BuildConfigLO>(decConfigs);
            }

            BuildVo buildVo = Model<BuildModel, BuildModelEventType>.Instance.GetBuildVoFromLo(decConfig, pos);
            mapVo.Builds.Add(buildVo.Id, buildVo);

            // With probability decorateDensity the next decoration goes on a free neighbour, which
            // clusters decorations; otherwise it goes on a random free tile.
            if (RandomUtils.GetRandomHit(decorateDensity))
            {
                firstIndex = GetNextValidTile(allPos, eightDirections, pos);
            }
            else if (allPos.Count > 0)
            {
                firstIndex = RandomUtils.GetRandom(0, allPos.Count - 1);
            }
            else
            {
                firstIndex = -1;
            }
        }

        // Parent parts are assigned only after all tiles and parts exist.
        SetTileParentPart(mapVo);
        return mapVo;
    }

    /// <summary>
    /// 获得下一个可用的坐标
    /// </summary>
    private int GetNextValidTile(List<Vector2Int> list, List<Vector2Int> dirs, Vector2Int now)
    {
        //--先获得方向数据，随机化处理
        RandomUtils.RandomSort(dirs);
        // dirs is shuffled in place first, so the first free neighbour found is a random one.
        for (int i = 0, iLen = dirs.Count; i < iLen; i++)
        {
            //--第一个，按随机顺序位置最先找到的位置，则直接使用这个位置点作为标的
            Vector2Int pos = now + dirs[i];
            if (list.Contains(pos))
            {
                // The index is returned so the caller can RemoveAt that entry directly.
                return list.IndexOf(pos);
            }
        }

        if (list.Count > 0)
        {
            return RandomUtils.GetRandom(0, list.Count - 1);
        }

        // -1 ends the caller's decoration loop.
        return -1;
    }

    /// <summary>
    /// 移除指定可用块中的指定位置
    /// </summary>
    private void RemoveValidPosFromEnablePart(List<Vector2Int> list, MapPartVo partVo)
    {
        // RectInt xMax and yMax are exclusive, so the loops cover exactly the part's tiles.
        for (int x = partVo.PartRect.xMin; x < partVo.PartRect.xMax; x++)
        {
            for (int y = partVo.PartRect.yMin; y < partVo.PartRect.yMax; y++)
            {
                Vector2Int pos = new Vector2Int(x, y);
                if (list.Contains(pos))
                {
                    list.Remove(pos);
                }
            }
        }
    }

    /// <summary>
    /// 设置每个地块所属的块
    /// </summary>
    private void SetTileParentPart(MapVo mapVo)
    {
        // Each tile in a part's rectangle records that part's grid coordinates.
        int len = mapVo.MapParts.Count;
        if (len > 0)
        {
            for (int i = 0; i < len; i++)
            {
                MapPartVo part = mapVo.MapParts[i];
                int minX = part.PartRect.x;
                int maxX = minX + part.PartRect.width;
                int minY = part.PartRect.y;
                int maxY = minY + part.PartRect.height;
                for (int x = minX; x < maxX; x++)
                {
                    for (int y = minY; y < maxY; y++)
                    {
                        int tileIndex = IsometricUtils.GetIndexFromMapPosition(x, y, mapVo.MapWidth, mapVo.MapHeight, mapVo.MapWidth);
                        mapVo.Tiles[tileIndex].ParentPart = new Vector2Int(part.x, part.y);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 根据中间部分的解锁状态，初始化周边的数据数据
    /// </summary>
    private void InitLockedPartState(List<MapPartVo> allParts, MapPartVo partVo)
    {
        // Only the four orthogonal neighbours are considered, not the diagonals.
        List<MapPartVo> aroundArea = new List<MapPartVo>();
        aroundArea = AddValidPartVo(allParts, aroundArea, partVo.x - 1, partVo.y);
        aroundArea = AddValidPartVo(allParts, aroundArea, partVo.x + 1, partVo.y);
        aroundArea = AddValidPartVo(allParts, aroundArea, partVo.x, partVo.y - 1);
        aroundArea = AddValidPartVo(allParts, aroundArea, partVo.x, partVo.y + 1);
        for (int i = 0, iLen = aroundArea.Count; i < iLen; i++)
        {
            MapPartVo temp = aroundArea[i];
            // This comparison relies on the declaration order of MapPartType: a neighbour is
            // lowered to the value after partVo's type, and never raised.
            if (temp.Type > (partVo.Type + 1))
            {
                temp.Type = partVo.Type + 1;
            }
        }
    }

    /// <summary>
    /// 添加有效的地块数据
    /// </summary>
    private List<MapPartVo> AddValidPartVo(List<MapPartVo> allParts, List<MapPartVo> source, int x, int y)
    {
        // Positions whose index falls outside allParts are skipped, so parts on the map edge
        // gather fewer neighbours.
        int index = IsometricUtils.GetIndexFromMapPosition(x, y, m_MapSetting.PartCountX, m_MapSetting.PartCountY, m_MapSetting.PartCountX);
        if (index >= 0 && index < allParts.Count)
        {
            MapPartVo part = allParts[index];
            if (part != null)
            {
                source.Add(part);
            }
        }
        return source;
    }
    #endregion
    #endregion
    #region 属性
    public MapVo MapVo { get { return m_MapVo; } }

    /// <summary>
    /// 得到地图层
    /// </summary>
    public Tilemap Tilemap { get { return m_Tilemap; } }

    /// <summary>
    /// 得到地面节点
    /// </summary>
    public Transform GroundTransform { get { return m_GroundTransform; } }

    /// <summary>
    /// 得到建筑节点
    /// </summary>
    public Transform BuildTransform { get { return m_BuildTransform; } }

    /// <summary>
    /// 得到角色节点
    /// </summary>
    public Transform ActorTransform { get { return m_ActorTransform; } }

    /// <summary>
    /// 得到特效节点
    /// </summary>
    public Transform EffectTransform { get { return m_EffectTransform; } }

    /// <summary>
    /// 得到A*辅助节点
    /// </summary>
    public Transform AStarTransform { get { return m_AStarTransform; } }

    /// <summary>
    /// 得到数学辅助节点
    /// </summary>
    public Transform MathTransform { get { return m_MathTransform; } }

    /// <summary>
    /// 得到战斗舞台节点
    /// </summary>
    public Transform BattleStageTransform { get { return m_BattleStageTransform; } }

    public AStar AStar { get { return m_AStar; } }
    #endregion

    #region 清理
    /// <summary>
    /// 当前模块内临时缓存数据存储到服务端，单机模式为：更新到对应文件
    /// </summary>
    public override void SaveCacheData()
    {
        // The map is written under ModelName, the key InitModelCacheData reads back.
        Singleton<UserCacheMananger>.Instance.SaveCache(ModelName, null, m_MapVo);
    }

    /// <summary>
    /// 清理当前模块的临时缓存数据
    /// </summary>
    public override void ClearCacheData()
    {
        // Clearing m_AStar makes the next InitMapTiles create a fresh graph, and base cleanup runs
        // after the MapManager ranges and actors are cleared.
        m_AStar = null;
        Singleton<MapManager>.Instance.ClearRanges();
        Singleton<MapManager>.Instance.ClearActorStore(false);
        base.ClearCacheData();
    }
    #endregion
    #endregion
}
