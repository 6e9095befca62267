/// <summary>
/// Looks up a MapTile or BuildProxy by integer x, y cell coordinates.
/// </summary>
public interface IMap
{
    MapTile GetTile(int x, int y);
    BuildProxy GetProxy(int x, int y);
}
