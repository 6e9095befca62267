/*
 * Geometry helpers for a 2D scene that uses z for sorting: planar distance and movement that leave
 * z out, integer grid distances, and setting every field of a RectInt.
 */
using UnityEngine;

public class VectorUtils
{
    /// <summary>
    /// 平面距离(忽略用于排序的z)
    /// </summary>
    public static float Distance(Vector3 a, Vector3 b)
    {
        float x = a.x - b.x;
        float y = a.y - b.y;
        return Mathf.Sqrt(x * x + y * y);
    }

    public static float Distance(Vector2Int a, Vector2Int b)
    {
        return Vector2Int.Distance(a, b);
    }

    public static int Manhattan(Vector2Int a, Vector2Int b)
    {
        // Counts steps along the grid axes: from (0,0) to (3,-2) is 5.
        return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y);
    }

    /// <summary>
    /// 在平面上向目标移动，z保持不变
    /// </summary>
    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        // Zeroes z on both ends so the whole of maxDistanceDelta is spent in the plane, then
        // restores the original z.
        Vector3 moved = Vector3.MoveTowards(new Vector3(current.x, current.y, 0), new Vector3(target.x, target.y, 0), maxDistanceDelta);
        return new Vector3(moved.x, moved.y, current.z);
    }

    public static RectInt UpdateRect(RectInt rect, int x, int y, int width, int height)
    {
        rect.x = x;
        rect.y = y;
        rect.width = width;
        rect.height = height;
        // RectInt is a struct, so the caller must use the returned copy.
        return rect;
    }
}
