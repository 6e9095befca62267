public interface IMap
{
    MapTile GetTile(int x, int y);
}
