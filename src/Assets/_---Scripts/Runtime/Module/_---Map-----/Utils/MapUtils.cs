/*
 * Map helpers: random jitter inside a cell, the offset and size that relate map rects to the A*
 * grid, expansion of a map part's rect, and adding or reusing collider handler components on a
 * GameObject. Every method is static and keeps no state.
 */
using UnityEngine;

/// <summary>
/// 地图相关的工具类
/// </summary>
public class MapUtils
{
    /// <summary>
    /// 格子内随机移动偏移
    /// </summary>
    public static Vector3 GetRandomMovePositionOffset()
    {
        // x varies by up to 0.2 and y by up to 0.1 either way. z stays 0, so adding the offset
        // keeps a position's z.
        return new Vector3(RandomUtils.GetRandom(-0.2f, 0.2f), RandomUtils.GetRandom(-0.1f, 0.1f), 0);
    }

    /// <summary>
    /// 获取A*偏移量
    /// </summary>
    /// <param name="mapRect"></param>
    /// <param name="edgeRect"></param>
    /// <returns></returns>
    public static Vector2Int GetAStarOffset(RectInt mapRect, RectInt edgeRect)
    {
        var offset = Vector2Int.zero;
        // Example: mapRect.x 10 and edgeRect.x 2 give offset.x 8, so
        // IsometricUtils.GetAStarPositionFromIsoPosition turns iso x 10 into A* x 2.
        offset.x = mapRect.x - edgeRect.x;
        offset.y = mapRect.y - edgeRect.y;

        return offset;
    }

    /// <summary>
    /// 获取地图尺寸
    /// </summary>
    /// <param name="mapRect"></param>
    /// <param name="edgeRect"></param>
    /// <returns></returns>
    public static Vector2Int GetMapSize(RectInt mapRect, RectInt edgeRect)
    {
        // edgeRect.x and edgeRect.y act as the margin before the map, and its width and height as
        // the margin after it. For example, a map width of 20 with edgeRect.x 2 and edgeRect.width
        // 3 gives 25.
        return new Vector2Int(mapRect.width + edgeRect.x + edgeRect.width, mapRect.height + edgeRect.y + edgeRect.height);
    }

    /// <summary>
    /// 部分的Rect扩大的规则
    /// </summary>
    /// <param name="partRect"></param>
    /// <param name="outside"></param>
    /// <returns></returns>
    public static RectInt GetMapRect(RectInt partRect, int outside)
    {
        int partWidth = partRect.width;
        int partHeight = partRect.height;

        // Grows the rect by outside whole part sizes on every side: (4,4,10,10) with outside 1
        // becomes (-6,-6,30,30). An outside of 0 returns the same rect.
        return new RectInt
        {
            x = partRect.x - partWidth * outside,
            y = partRect.y - partHeight * outside,
            width = partWidth + partWidth * outside * 2,
            height = partHeight + partHeight * outside * 2,
        };
    }

    public static ActorColliderHandler AddActorCollder(GameObject go, long id, TagType tag, float offsetY)
    {
        // An existing handler is reused, so repeated calls never add a second one. Its fields are
        // overwritten on each call.
        var actorCollder = go.GetComponent<ActorColliderHandler>();
        if (actorCollder == null)
        {
            actorCollder = go.AddComponent<ActorColliderHandler>();
        }

        actorCollder.Id = id;
        actorCollder.TagType = tag;
        actorCollder.Enabled = true;
        actorCollder.Offset = new Vector3(0, offsetY, 0);
        return actorCollder;
    }

    public static InputColliderHandler AddInputCollderHandler(GameObject go, long id, TagType tag, bool enabled = false)
    {
        var inputCollder = go.GetComponent<InputColliderHandler>();
        if (inputCollder == null)
        {
            inputCollder = go.AddComponent<InputColliderHandler>();
        }

        inputCollder.Id = id;
        inputCollder.TagType = tag;
        // Unlike the actor handler, which is always enabled here, this one stays disabled unless
        // the caller passes true.
        inputCollder.Enabled = enabled;
        return inputCollder;
    }
}
