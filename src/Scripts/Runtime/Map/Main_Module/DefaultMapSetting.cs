/*
 * Asset holding editor-authored map layout values: map size, the part grid, the initial part size,
 * and default building and road placements.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New Default Map Setting", menuName = "IsoMap/DefaultMapSetting")]
public class DefaultMapSetting : ScriptableObject
{
    public int MapWidth;
    public int MapHeight;
    public int InitialPartSize;
    public int PartWidth;
    public int PartHeight;
    public int PartCountX;
    public int PartCountY;
    public List<DefaultBuildConfig> DefaultBuilds;
    public List<Vector2Int> DefaultRoads;
}
