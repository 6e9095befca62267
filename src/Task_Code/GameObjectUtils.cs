/*
 * Applies a layer, a mask interaction or a sorting order to a GameObject and everything beneath
 * it.
 */
using UnityEngine;

public class GameObjectUtils
{
    public static void SetAllChildLayer(GameObject go, int layer)
    {
        go.layer = layer;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            // Recurses depth-first, so the root and every descendant get the layer, whether active
            // or not.
            SetAllChildLayer(go.transform.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// 设置所有图片是否只在遮罩内显示
    /// </summary>
    public static void SetAllChildIsUnderMask(GameObject go, bool isUnderMask)
    {
        // Passing true includes inactive children, and GetComponentsInChildren also returns a
        // renderer on go itself.
        foreach (SpriteRenderer render in go.GetComponentsInChildren<SpriteRenderer>(true))
        {
            render.maskInteraction = isUnderMask ? SpriteMaskInteraction.VisibleInsideMask : SpriteMaskInteraction.None;
        }
    }

    public static void SetSpriteAllChildSortingOrder(GameObject go, int order)
    {
        foreach (SpriteRenderer render in go.GetComponentsInChildren<SpriteRenderer>(true))
        {
            render.sortingOrder = order;
        }
    }
}
