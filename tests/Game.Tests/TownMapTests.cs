/*
 * Checks the town map by tapping isometric tiles, stepping frames and dragging or scrolling the
 * camera. It asserts which building or exploration panel opens, what the HUD shows, and how the
 * camera moves. A tap is only handled once frames have been stepped, which is why Tap always steps
 * two frames.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TownMapTests
{
    /// <summary>
    /// Returns the single building of the given type from the build model.
    /// </summary>
    private static BuildProxy Build(BuildType type)
    {
        return Model<BuildModel, BuildModelEventType>.Instance.GetSingleBuild(type);
    }

    /// <summary>
    /// Taps an isometric tile, then steps two frames so the tap is processed before any assertion.
    /// </summary>
    private static void Tap(int x, int y)
    {
        PlayerHost.TapMap(x, y);
        PlayerHost.Frames(2);
    }

    [Fact]
    public void TheHudShowsTheTownAndMovesWithTime()
    {
        GameRun.ToTown();
        Assert.Equal("0/" + Model<RiskerModel, RiskerModelEvent>.Instance.ResidentMax, GameRun.TextOf("ResidentValueText"));
        Assert.Equal(Model<WalletModel, WalletModelEvent>.Instance.Research.ToString(), GameRun.TextOf("ResearchValueText"));
        // 次日零点过5秒起, 每300帧(10秒)一小时, 一次走一格
        float day = Model<UserModel, UserModelEventType>.Instance.OneDaySecond;
        // Sets the clock 5 seconds past the next day boundary, so that the hourly checks fall
        // between hour changes.
        TimerHeap.Instance.FixTime((Mathf.Floor(TimerHeap.Instance.Timestamp / day) + 1) * day + 5f);
        for (int hour = 0; hour <= 24; hour++)
        {
            // Hour 0 needs only one frame to refresh the HUD. Each later hour takes 300 frames,
            // and hour 24 wraps to "0时" through hour % 24.
            PlayerHost.Frames(hour == 0 ? 1 : 300);
            Assert.EndsWith("日" + hour % 24 + "时", GameRun.TextOf("DateText"));
        }
        Assert.Equal(Model<UserModel, UserModelEventType>.Instance.GetDate(), GameRun.TextOf("DateText"));
        Model<WalletModel, WalletModelEvent>.Instance.Gold += 234;
        Assert.Equal(Model<WalletModel, WalletModelEvent>.Instance.Gold.ToString(), GameRun.TextOf("GoldValueText"));
        Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.AddBuff(1, false);
        PlayerHost.Frames(1);
        // The buff item is accepted either at its full path or found by name anywhere.
        Assert.NotNull(PlayerHost.Find("DateMenuPanel/BuffScrollView/Viewport/Content/BuffItem(Clone)") ?? PlayerHost.Find("BuffItem"));
    }

    [Fact]
    public void ATapOnABuildingOpensItsPanel()
    {
        GameRun.ToTown();
        BuildProxy rally = Build(BuildType.Rally);
        // any tile of its footprint
        Tap(rally.IsoPosition.x + 1, rally.IsoPosition.y + 1);
        Assert.True(UIManager.Instance.IsOpen(typeof(RallyBuildInfoPanel)));
        UIManager.Instance.Close(typeof(RallyBuildInfoPanel));
        PlayerHost.Frames(30);

        BuildProxy recruit = Build(BuildType.Recruit);
        Tap(recruit.IsoPosition.x, recruit.IsoPosition.y + 1);
        Assert.True(UIManager.Instance.IsOpen(typeof(ImmigrantPanel)));

        // 建筑面板借去的皮肤回到池里后, 再建的建筑仍在地图层上, 点得开
        UIManager.Instance.Close(typeof(ImmigrantPanel));
        UIManager.Instance.Close(typeof(GuidePanel));
        PlayerHost.Frames(30);
        // Each production building is built through GameRun. The guide panel is closed afterwards
        // so that it does not block the tap.
        BuildProxy quarry = GameRun.Build("生产", 1202);
        UIManager.Instance.Close(typeof(GuidePanel));
        Tap(quarry.IsoPosition.x, quarry.IsoPosition.y);
        Assert.True(UIManager.Instance.IsOpen(typeof(BuildInfoPanel)));
        UIManager.Instance.Close(typeof(BuildInfoPanel));
        PlayerHost.Frames(30);
        BuildProxy farm = GameRun.Build("生产", 1203);
        UIManager.Instance.Close(typeof(GuidePanel));
        Tap(farm.IsoPosition.x, farm.IsoPosition.y);
        Assert.True(UIManager.Instance.IsOpen(typeof(BuildInfoPanel)));
        // The panel title must match the tapped building's Name, so the panel shows the farm and
        // not an earlier building.
        Assert.Equal(farm.Lo.Name, GameRun.TextOf("BuildInfoPanel/Window/TitleText"));
    }

    [Fact]
    public void ATapOnALockedPartOpensExplorationOnceTheTaskIsDone()
    {
        GameRun.ToTown();
        MapPartVo part = Model<MapModel, MapModelEventType>.Instance.GetMapParts(MapPartType.Locked)[0];
        // Uses the centre tile of the first locked part. Example: x 10 with width 5 gives 10 + 5/2
        // = 12 by integer division.
        Vector2Int tile = new Vector2Int(part.PartRect.x + part.PartRect.width / 2, part.PartRect.y + part.PartRect.height / 2);
        Tap(tile.x, tile.y);
        Assert.False(UIManager.Instance.IsOpen(typeof(ExplorePanel)));

        // 探索在任务2完成后开启
        object vo = typeof(TaskModel).GetField("m_ModelVo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Model<TaskModel, TaskModelEvent>.Instance);
        ((List<int>)vo.GetType().GetField("Finished").GetValue(vo)).Add(2);
        Tap(tile.x, tile.y);
        Assert.True(UIManager.Instance.IsOpen(typeof(ExplorePanel)));
        Assert.Equal("探索新区域", GameRun.TextOf("TitleText"));
    }

    [Fact]
    public void DragAndWheelMoveAndZoomTheCamera()
    {
        GameRun.ToTown();
        Camera camera = GameObject.Find("GameCamera").GetComponent<Camera>();
        Vector3 start = camera.transform.position;
        float size = camera.orthographicSize;

        // 引导剧情锁住镜头
        PlayerHost.Drag(100, 0);
        Assert.Equal(start, camera.transform.position);

        // Two clicks on the story area, each followed by 30 frames, move the guide story forward
        // so it no longer holds the camera.
        for (int i = 0; i < 2; i++)
        {
            Assert.True(PlayerHost.Click("GuildStoryClickArea"));
            PlayerHost.Frames(30);
        }
        // 引导手指也锁住点击，没有引导面板时镜头才能拖动
        PlayerHost.Drag(100, 0);
        Assert.Equal(start, camera.transform.position);
        UIManager.Instance.Close(typeof(GuidePanel));
        PlayerHost.Frames(2);
        PlayerHost.Drag(100, 0);
        // The visible world height is 2 × orthographicSize across Screen.height pixels. Example:
        // size 5 on 1000 pixels moves 100 × 10 / 1000 = 1 unit, opposite to the drag.
        Assert.Equal(start.x - 100 * size * 2 / Screen.height, camera.transform.position.x, 3);
        Assert.Equal(start.y, camera.transform.position.y, 3);

        Input.SetAxis("Mouse ScrollWheel", 0.5f);
        PlayerHost.Frames(1);
        Input.SetAxis("Mouse ScrollWheel", 0f);
        // A wheel input of 0.5 over one frame shrinks the orthographic size by exactly 1.
        Assert.Equal(size - 1f, camera.orthographicSize, 3);
    }
}
