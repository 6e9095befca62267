/*
 * Copies building settings placed on a GameObject in the Unity editor into a serializable
 * DefaultBuildConfig, with the component also running in edit mode; GetConfig is the only link
 * between the two types.
 */
using System;
using UnityEngine;

/// <summary>
/// 在Unity编辑器Build地图的默认配置
/// </summary>
[Serializable]
public class DefaultBuildConfig
{
    public int      x;
    public int      y;
    public Vector2Int Size;
    public int      BaseId    = -1;
    public int      Level = 1;
    public DirectionType Direction = DirectionType.RightDown;
}

[ExecuteInEditMode]
public class DefaultBuildMono : MonoBehaviour
{
    public int          BaseId        = -1;
    public int          Level         = 1;
    public Vector2Int   Size          = Vector2Int.one;
    public Vector2Int   IsoPosition   = Vector2Int.zero;
    public DirectionType Direction = DirectionType.RightDown;

    /// <summary>
    /// Each call returns a new config with IsoPosition split into x and y, e.g. (3,5) gives x=3,
    /// y=5; the other fields are copied unchanged.
    /// </summary>
    public DefaultBuildConfig GetConfig()
    {
        return new DefaultBuildConfig()
        {
            BaseId = BaseId,
            Level = Level,
            Size = Size,
            x = IsoPosition.x,
            y = IsoPosition.y,
            Direction = Direction
        };
    }
}
