/*
 * Holds the sprite, SpriteMesh and collider Bounds cached for one skin.
 */
using Anima2D;
using UnityEngine;

public class SkinCacheVo
{
    // skin贴图
    public Sprite Sprite;
    // 骨骼节点信息
    public SpriteMesh SpriteMesh;
    // boxCollider大小
    public Bounds Bounds;
}
