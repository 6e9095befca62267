using UnityEngine;

/// <summary>
/// 坐标转换
/// </summary>
public class IsometricUtils
{
    /// <summary>
    /// IsoPosition = > WorldPosition
    /// </summary>
    /// <param name="isoPosition">位置</param>
    public static Vector3 GetWorldPosition(Vector2Int isoPosition, bool isFixZ = true)
    {
        var position = Vector3.zero;
        // Example: iso (2,1) gives x = 2*0.5 - 1*0.5 = 0.5 and y = 3*0.29 = 0.87.
        position.x = isoPosition.x * GridSize.x - isoPosition.y * GridSize.x;
        position.y = (isoPosition.x + isoPosition.y) * GridSize.y;
        // z轴越小，层级最高
        if (isFixZ)
        {
            // z copies y, so a cell lower on screen sorts in front of the cells behind it.
            position.z = position.y;
        }

        return position;
    }
    /// <summary>
    /// /// IsoPosition = > WorldPosition
    /// </summary>
    /// <param name="x">横坐标</param>
    /// <param name="y">纵坐标</param>
    /// <param name="isFixZ">是否更新Z值</param>
    public static Vector3 GetWorldPosition(int x, int y, bool isFixZ = true)
    {
        var position = Vector3.zero;
        // Same mapping as the Vector2Int overload; change both together.
        position.x = x * GridSize.x - y * GridSize.x;
        position.y = (x + y) * GridSize.y;
        // z轴越小，层级最高
        if (isFixZ)
        {
            position.z = position.y;
        }

        return position;
    }

    /// <summary>
    /// Vector3I 转 Vector2I
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public static Vector2Int Vector3IntToVector2Int(Vector3Int position)
    {
        return new Vector2Int(position.x, position.y);
    }
    
    /// <summary>
    /// Vector2I 转 Vector3I
    /// </summary>
    /// <param name="position">位置</param>
    /// <param name="z"></param>
    /// <returns></returns>
    public static Vector3Int Vector2IntToVector3Int(Vector2Int position, int z = 0)
    {
        return new Vector3Int(position.x, position.y, z);
    }
    /// <summary>
    /// 将isometric坐标 转 A *的坐标
    /// </summary>
    /// <param name="isoPosition">isometric坐标</param>
    /// <param name="offset">偏移值</param> 由isoPosition实际值 转 MapIsoPosition表达的坐标偏移
    public static Vector2Int GetAStarPositionFromIsoPosition(Vector2Int isoPosition, Vector2Int offset)
    {
        // Subtracts the offset; the GetIsoPositionFromAStarPosition overloads add the same offset
        // back.
        return new Vector2Int(isoPosition.x - offset.x, isoPosition.y - offset.y);
    }

    /// <summary>
    /// 获取当前位置的下标（范围在 -MapW ~ -MapH之间）
    /// </summary>
    public static Vector3Int GetAStarPositionFromIsoPosition(Vector3Int isoPosition, Vector2Int offset)
    {
        // z is always reset to 0, whatever the input z was.
        return new Vector3Int(isoPosition.x - offset.x, isoPosition.y - offset.y, 0);
    }

    /// <summary>
    /// 将isometric坐标 转 A *的坐标
    /// </summary>
    /// <param name="isox">isometric坐标</param>
    /// <param name="isoy">isometric坐标</param>
    /// <param name="offset">偏移值</param> 由isoPosition实际值 转 MapIsoPosition表达的坐标偏移
    public static Vector2Int GetAStarPositionFromIsoPosition(int isox, int isoy, Vector2Int offset)
    {
        return new Vector2Int(isox - offset.x, isoy - offset.y);
    }

    /// <summary>
    /// 将isometric坐标 转 A *的坐标
    /// </summary>
    public static int GetAStarPositionFromIsoPosition(int x, int y, Vector2Int mapSize, Vector2Int offset)
    {
        var position = GetAStarPositionFromIsoPosition(x, y, offset);
        // Row-major index: shifted (3,2) with mapSize.x 10 gives 3 + 2*10 = 23. Nothing is range
        // checked, so an x outside 0..mapSize.x-1 lands in a neighbouring row.
        return position.x + position.y * mapSize.x;        
    }

    /// <summary>
    /// 将 A *的坐标 转 isometric坐标
    /// </summary>
    /// <returns></returns>
    public static Vector2Int GetIsoPositionFromAStarPosition(Vector2Int isoPosition, Vector2Int offset)
    {
        return new Vector2Int(isoPosition.x + offset.x, isoPosition.y + offset.y);
    }

    /// <summary>
    /// 将 A *的坐标 转 isometric坐标
    /// </summary>
    public static Vector3Int GetIsoPositionFromAStarPosition(Vector3Int isoPosition, Vector2Int offset)
    {
        return new Vector3Int(isoPosition.x + offset.x, isoPosition.y + offset.y, 0);
    }

    /// <summary>
    /// 将 A *的坐标 转 isometric坐标
    /// </summary>
    public static Vector2Int GetIsoPositionFromAStarPosition(int isox, int isoy, Vector2Int offset)
    {
        return new Vector2Int(isox + offset.x, isoy + offset.y);
    }
    
    /// <summary>
    /// 将A *的位置转 isometric
    /// </summary>
    public static Vector2Int GetIsoPositionFromAStarPosition(int position, RectInt mapRect, RectInt edgeRect, Vector2Int mapSize, int wallSize)
    {
        // Inverse of the row-major index: 23 with width 10 gives (3,2). The shift below equals
        // adding GetAStarOffset(mapRect, edgeRect) and then subtracting wallSize.
        int x = position % mapSize.x;
        int y = position / mapSize.x;
        return new Vector2Int(x - edgeRect.x + mapRect.x - wallSize, y - edgeRect.y + mapRect.y - wallSize);
    }

    /// <summary>
    /// 将MapHelper的坐标 转 行列坐标（用于地图大对象映射）
    /// </summary>
    public static int GetIndexFromMapPosition(int x, int y, int width, int height, int row)
    {
        if (x < 0 || x >= width || y < 0 || y >= height)
        {
            // -1 marks a position outside width x height; callers must check for it before
            // indexing.
            return -1;
        }

        // row is the stride: x 2, y 3, row 5 gives 17.
        return x % row + y * row;
    }
    /// <summary>
    /// 设置建筑的Z值
    /// </summary>
    /// <param name="position"></param>
    /// <param name="size"></param>
    /// <returns></returns>
    public static Vector3 FixBuildPositionZ(Vector3 position, Vector2Int size)
    {
        // z轴越小，层级最高
        position.z = position.y + (size.y - 1) * MapType.MapCellOffset.y;

        // A building of size.y 3 has its z pushed back by 2*0.29 = 0.58, so it sorts as its
        // rearmost row.
        return position;
    }

    /// <summary>
    /// 设置生物的Z值
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public static Vector3 FixActorPositionZ(Vector3 position)
    {
        position.z = position.y;
        return position;
    }

    
    /// <summary>
    /// 每方格格子之间的偏移量
    /// </summary>
    public static readonly Vector2 GridSize = new Vector2(0.5f, 0.29f);

    /// <summary>
    /// z repeats GridSize.y because z tracks y.
    /// </summary>
    public static readonly Vector3 GridSizeVector3 = new Vector3(GridSize.x, GridSize.y, GridSize.y);
}
