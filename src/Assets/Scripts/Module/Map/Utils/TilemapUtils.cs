/*
 * Maps a cell of one tilemap to the cell at the same world position in another tilemap.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class TilemapUtils
{
    public static Vector3Int GetPositionFrom2Tilemap(Tilemap from, Tilemap to, Vector3Int position)
    {
        var worldPos = from.CellToWorld(position);
        return to.WorldToCell(worldPos);
    }
}
