using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

// Starts the game as the player does (PlayerHost.Boot), in a fresh world: the stand-in's objects and the
// game's singletons from an earlier test go first, and saves go to a new temporary folder.
internal static class GameRun
{
    public static void Boot()
    {
        // The engine loop is reset before any table or singleton is cleared.
        EngineLoop.Reset();
        foreach (Type type in typeof(MainEntry).Assembly.GetTypes())
        {
            // the config tables load again into empty tables
            if (type.GetField("urlKey") != null)
            {
                foreach (PropertyInfo table in type.GetProperties(BindingFlags.Public | BindingFlags.Static))
                {
                    if (table.SetMethod != null && !table.PropertyType.IsValueType)
                    {
                        table.SetValue(null, null);
                    }
                }
            }
            if (type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && type.GetConstructor(Type.EmptyTypes) != null)
            {
                // Every concrete, non-generic class with a public parameterless constructor gets
                // its Singleton<> instance cleared. If a type was never used as a singleton, its
                // field is already null.
                typeof(Singleton<>).MakeGenericType(type).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }
        // A new GUID in "N" form (32 hex digits) gives each boot its own save folder, so no save
        // carries over from another test.
        PlayerHost.Boot(Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N")));
    }

    public static void ToTitle()
    {
        Boot();
        PlayerHost.Frames(120);
    }

    public static void ToTown()
    {
        ToTitle();
        Assert.True(PlayerHost.Click("NewGameBtn"));
        PlayerHost.Frames(300);
    }

    // The town, the guide's welcome story told to its end
    public static void ToTownPastStory()
    {
        ToTown();
        for (int i = 0; i < 2; i++)
        {
            // The click result is not asserted; the story may have fewer pages.
            PlayerHost.Click("GuildStoryClickArea");
            PlayerHost.Frames(30);
        }
    }

    public static string TextOf(string path)
    {
        return PlayerHost.Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    // Builds from the build menu (unlocking the building if it asks); while the preview is red, or not where
    // `near` wants it, a drag of the map by one tile moves it (DragMap)
    public static BuildProxy Build(string page, int buildId, Func<BuildProxy, bool> near = null)
    {
        BuildModel builds = Model<BuildModel, BuildModelEventType>.Instance;
        Assert.True(PlayerHost.Click("BuildBtn"));
        Assert.True(PlayerHost.Click(page));
        Assert.True(PlayerHost.Click(UIManager.Instance.GetPanel<BuildPreviewPanel>().GetBuild(buildId)));
        // A locked building asks first. Sure unlocks it, and the building then has to be picked
        // again.
        if (UIManager.Instance.IsOpen(typeof(AlertPanel)))
        {
            // 解锁建筑
            Assert.True(PlayerHost.Click("SureBtn"));
            Assert.True(PlayerHost.Click(UIManager.Instance.GetPanel<BuildPreviewPanel>().GetBuild(buildId)));
        }
        PlayerHost.Frames(90);
        DragMap(() => builds.PreviewBuild.OverlayColor.r > 0 || near != null && !near(builds.PreviewBuild));
        // The tile is read before confirming, because the preview goes away on Sure.
        Vector2Int tile = builds.PreviewBuild.IsoPosition;
        Assert.True(PlayerHost.Click("SureBtn"));
        return builds.GetBuild(tile);
    }

    // Drags the map by one tile at a time, in a spiral over every tile around the start, while `moveOn`
    public static void DragMap(Func<bool> moveOn)
    {
        // 一格地块在屏幕上的位移, 沿两条轴
        Tilemap grid = GameObject.Find("GameTilemap").transform.Find("Tilemap").GetComponent<Tilemap>();
        Camera camera = GameObject.Find("GameCamera").GetComponent<Camera>();
        Vector3 origin = camera.WorldToScreenPoint(grid.CellToWorld(new Vector3Int(0, 0, 0)));
        Vector3 alongX = camera.WorldToScreenPoint(grid.CellToWorld(new Vector3Int(1, 0, 0))) - origin;
        Vector3 alongY = camera.WorldToScreenPoint(grid.CellToWorld(new Vector3Int(0, 1, 0))) - origin;
        Vector3[] ways = { alongX, alongY, -alongX, -alongY };
        // 螺线的拐点: 1, 2, 4, 6, 9, 12...
        for (int i = 0, way = 0, turn = 1, k = 1; moveOn(); i++)
        {
            // The drag count is capped at 200, so a place that is never found fails the test
            // instead of looping forever.
            Assert.True(i < 200);
            if (i == turn)
            {
                way++;
                k++;
                // (k + 1) / 2 gives legs of 1, 1, 2, 2, 3, 3 drags, so every second turn widens
                // the spiral by one tile.
                turn += (k + 1) / 2;
            }
            // way % 4 cycles through +x, +y, -x, -y.
            PlayerHost.Drag(ways[way % 4].x, ways[way % 4].y);
        }
    }
}
