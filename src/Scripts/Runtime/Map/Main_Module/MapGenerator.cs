/*
 * Editor-run component that sets up the map scene. InitTiles caches the map tile prefab and, when
 * a setting and root exist, initialises MapModel under MapRoot. FillAStarDataTilemap paints the
 * AStar debug tilemap from MapModel's node store, one rule tile per node state, and
 * ShowOrHideAStarTileMap toggles that tilemap. The private helpers build node arrays and tile runs
 * from rectangles. Walls are four runs around the map rect, and node indices map to iso positions
 * through an offset of map origin minus edge origin minus wall size.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;

[ExecuteInEditMode]
public class MapGenerator : MonoBehaviour
{
    public DefaultMapSetting DefaultMapSetting;
    public Transform DefaultBuildTransform;

    public Tilemap GroundTileMap;
    public Tilemap AStarTileMap;
    public Transform BuildTransform;
    public Transform ActorTransform;
    public RuleTile AStarDisableTile;
    public RuleTile AStarWalkableTile;
    public RuleTile AStarBuildableTile;
    public Transform GroundTransform;
    public Transform MapRoot;
    public GameObject MapTilePrefab;

    public Vector2Int PartSize = new Vector2Int(3, 3);
    public int MapPartRow = 3;
    public int InitialPartSize = 2;
    public Vector2Int MapSize = Vector2Int.one;

    /// <summary>
    /// Starts true, so the first ShowOrHideAStarTileMap call hides the tilemap.
    /// </summary>
    private bool IsShowAStartTile = true;
    public ANode[] Nodes;

    
    public void InitTiles()
    {
        // The SystemModel cache is initialised and the prefab cached before the null check, so
        // both happen even when the setting or root is missing.
        Model<SystemModel,BaseModelEvent>.Instance.InitModelCacheData();
        // The cache key is the resource root path joined with the MapTiles prefab subfolder.
        string rootPath = ResConfig.GetResRootPath() + "_5Prefabs/"+PrefabSubFolderName.MapTiles+"/MapTile";
        Singleton<GameResMgr>.Instance.ManualCacheRes(rootPath,MapTilePrefab);
        if (DefaultMapSetting == null ||MapRoot == null)
        {
            return;
        }
        Model<MapModel,MapModelEventType>.Instance.InitModelCacheData();
        Model<MapModel,MapModelEventType>.Instance.Init(MapRoot);
    }



    public void ClearTiles()
    {
      Model<MapModel, MapModelEventType>.Instance.ClearMapTiles(GroundTransform);
    }

    public void ResetAStar()
    {
    }

    public void FillAStarDataTilemap()
    {
        if (AStarTileMap != null)
        {
            // Clearing first removes tiles at positions that are no longer in the node store.
            AStarTileMap.ClearAllTiles();
            ANode[] nodes = Model<MapModel, MapModelEventType>.Instance.NodeStore;
            int len = nodes.Length;
            // Fixed-size lists keep index i of positions and tiles paired for SetTiles.
            List<Vector3Int> positions = new Vector3Int[len].ToList();
            List<TileBase> tiles = new TileBase[len].ToList();

            for (int i = 0; i < len; i++)
            {
                ANode node = nodes[i];
                positions[i] = IsometricUtils.Vector2IntToVector3Int(node.IsoPosition, 0);
                // States with no matching case give null, which leaves that cell empty.
                tiles[i] = GetTilePaletteFromNodeType(node.Type);
            }
            AStarTileMap.SetTiles(positions.ToArray(), tiles.ToArray());
        }
    }


    private RuleTile GetTilePaletteFromNodeType(AStarNodeState type)
    {
        switch (type)
        {
            case AStarNodeState.Disable:
                return AStarDisableTile;
            case AStarNodeState.Walkable:
                return AStarWalkableTile;
            case AStarNodeState.Buildable:
                return AStarBuildableTile;
            default:
                return null;
        }
    }

    private void InitTiles(RectInt mapRect, MapTileData tileData)
    {
        for (int x = mapRect.x; x < mapRect.width; x++)
        {
            for (int y = mapRect.y; y < mapRect.height; y++)
            {
               
            }
        }
    }
    
    private void FillTiles(List<Vector2Int> positionList, Tilemap map, RuleTile tile, bool isForceFillTile = false)
    {
        int len = positionList.Count;
        List<Vector3Int> poses = new Vector3Int[len].ToList();
        List<TileBase> tiles = new TileBase[len].ToList();
        for (int i = 0; i < len; i++)
        {
            Vector3Int pos = new Vector3Int(positionList[i].x, positionList[i].y, 0);
            poses[i] = pos;
            // Tiles already present are kept unless isForceFillTile is true.
            tiles[i] = (map.HasTile(pos) && !isForceFillTile) ? map.GetTile(pos) : tile;
        }
        map.SetTiles(poses.ToArray(), tiles.ToArray());
    }
    
    /// <summary>
    /// Four runs at height wallHeight trace the border one cell outside mapRect. Example: mapRect
    /// (0,0,3,2) gives column x -1 for y -1..2 (4 tiles), row y -1 for x 0..3 (4), column x 3 for y
    /// 0..2 (3) and row y 2 for x 0..2 (3).
    /// </summary>
    private void FileWall(RectInt mapRect, RectInt edgeRect, int wallHeight, int wallSize, Tilemap map, RuleTile tile)
    {
        FilleRow(new Vector3Int(mapRect.x - 1, mapRect.y - 1, wallHeight), new Vector3Int(0, 1, 0), mapRect.height + 2, map, tile);
        FilleRow(new Vector3Int(mapRect.x, mapRect.y - 1, wallHeight), new Vector3Int(1, 0, 0), mapRect.width + 1, map, tile);
        FilleRow(new Vector3Int(mapRect.x + mapRect.width, mapRect.y, wallHeight), new Vector3Int(0, 1, 0), mapRect.height + 1, map, tile);
        FilleRow(new Vector3Int(mapRect.x, mapRect.y + mapRect.height, wallHeight), new Vector3Int(1, 0, 0), mapRect.width, map, tile);
    }
    
    /// <summary>
    /// Places len copies of tile starting at pos and stepping by axis; axis (1,0,0) gives a row and
    /// (0,1,0) a column.
    /// </summary>
    private void FilleRow(Vector3Int pos, Vector3Int axis, int len, Tilemap map, RuleTile tile)
    {
        List<Vector3Int> poses = new Vector3Int[len].ToList();
        List<TileBase> tiles = new TileBase[len].ToList();
        for (int i = 0; i < len; i++)
        {
            Vector3Int p = pos + (axis * i);
            poses[i] = p;
            tiles[i] = tile;
        }
        map.SetTiles(poses.ToArray(), tiles.ToArray());
    }
    
    /// <summary>
    /// Every node starts as Disable; FillAStarTilemap later marks the Buildable and Walkable ones.
    /// </summary>
    private ANode[] FillAStar(RectInt mapRect, RectInt edgeRect, int wallSize)
    {
        Vector2Int storeSize = new Vector2Int();
        int len = storeSize.x * storeSize.y;
        ANode[] nodes = new ANode[len];

        for (int i = 0; i < len; ++i)
        {
            ANode node = new ANode();
            node.IsoPosition = IsometricUtils.GetIsoPositionFromAStarPosition(i, mapRect, edgeRect, storeSize, wallSize);
            node.Position = IsometricUtils.GetWorldPosition(node.IsoPosition, true);
            node.Type = AStarNodeState.Disable;
            nodes[i] = node;
        }
        return nodes;
    }

    private ANode[] FillAStarTilemap(ANode[] nodes, RectInt mapRect, RectInt edgeRect, int wallSize, int wallHeight, Tilemap gameTilemap, Tilemap aStarTilemap)
    {
        aStarTilemap.ClearAllTiles();
        // Node states come from the rule tile type painted at each position in gameTilemap.
        List<Vector2Int> buildableList = GetTilePositionListFromType(mapRect, edgeRect, wallSize, 0, gameTilemap, AStarNodeState.Buildable);
        nodes = FillAStarFromNodeList(nodes, mapRect, edgeRect, wallSize, 0, buildableList, AStarNodeState.Buildable);

        List<Vector2Int> walkableList = GetTilePositionListFromType(mapRect, edgeRect, wallSize, 0, gameTilemap, AStarNodeState.Walkable);
        nodes = FillAStarFromNodeList(nodes, mapRect, edgeRect, wallSize, 0, walkableList, AStarNodeState.Walkable);
        
        return nodes;
    }

    private List<Vector2Int> GetTilePositionListFromType(RectInt mapRect, RectInt edgeRect, int wallSize, int z, Tilemap map, AStarNodeState type)
    {
        List<Vector2Int> list = new List<Vector2Int>();
        
        Vector2Int storeSize = new Vector2Int();
        int len = storeSize.x * storeSize.y;
        for (int i = 0; i < len; ++i)
        {
            // Index i maps to column i % storeSize.x and row i / storeSize.x, shifted by mapRect
            // origin minus edgeRect origin minus wallSize, the same offset GetAStarOffset returns.
            Vector3Int pos = new Vector3Int(i % storeSize.x - edgeRect.x + mapRect.x - wallSize, i / storeSize.x - edgeRect.y + mapRect.y - wallSize, z);
            RuleTile tile = map.GetTile(pos) as RuleTile;
            if (tile != null && tile.TileType == type)
            {
                list.Add(new Vector2Int(pos.x, pos.y));
            }
        }
        return list;
    }

    private ANode[] FillAStarFromNodeList(ANode[] nodes, RectInt mapRect, RectInt edgeRect, int wallSize, int z, List<Vector2Int> list, AStarNodeState type)
    {
        Vector2Int storeSize = new Vector2Int();
        Vector2Int offset = GetAStarOffset(mapRect, edgeRect, wallSize);
        for (int i = 0, len = list.Count; i < len; ++i)
        {
            Vector2Int aStarPosition = IsometricUtils.GetAStarPositionFromIsoPosition(list[i], offset);
            // Nodes are stored row-major, at index x + y * store width.
            nodes[aStarPosition.x + aStarPosition.y * storeSize.x].Type = type;
        }
        return nodes;
    }

    private Vector2Int GetAStarOffset(RectInt mapRect, RectInt edgeRect, int wallSize)
    {
        Vector2Int offset = Vector2Int.zero;
        // Example: mapRect x 0, edgeRect x -2 and wallSize 1 give offset x = 0 - (-2) - 1 = 1.
        offset.x = mapRect.x - edgeRect.x - wallSize;
        offset.y = mapRect.y - edgeRect.y - wallSize;
        return offset;
    }
    
    public void ShowOrHideAStarTileMap()
    {
        IsShowAStartTile = !IsShowAStartTile;
        AStarTileMap.gameObject.SetActive(IsShowAStartTile);
    }

    public void Clear()
    {
        // Clears only the ground tilemap; the AStar tilemap keeps its tiles.
        if (GroundTileMap != null)
        {
            GroundTileMap.ClearAllTiles();
        }
    }
}
