/*
 * Drives the building flows through the UI the way a player would: PlayerHost clicks named buttons
 * and steps frames, while the assertions read BuildModel, WalletModel, MapManager's node states
 * and InputManager's mode. Each test starts from a GameRun state, and the helpers open the build
 * menu and preview a hut, so that placing, rotating, laying roads, dismantling, moving and
 * repairing are each checked against the gold they take and the tiles they change. The gold
 * figures assume the starting wallet of 1000 that the assertions count from.
 */
using UnityEngine;
using Xunit;

public class BuildingTests
{
    /// <summary>
    /// Both properties fetch the model instance again on every access rather than keeping a copy.
    /// </summary>
    private static BuildModel Builds { get { return Model<BuildModel, BuildModelEventType>.Instance; } }
    private static WalletModel Wallet { get { return Model<WalletModel, WalletModelEvent>.Instance; } }

    // The town, past the guide's welcome story, with the build menu open
    private static void OpenBuildMenu()
    {
        GameRun.ToTownPastStory();
        // The button must be found and clicked, and the panel must then be open, because Item
        // below reads its entries from that panel.
        Assert.True(PlayerHost.Click("BuildBtn"));
        Assert.True(UIManager.Instance.IsOpen(typeof(BuildPreviewPanel)));
    }

    private static GameObject Item(int buildId)
    {
        // This only works while BuildPreviewPanel is open; the returned entry GameObject is what
        // PlayerHost.Click takes.
        return UIManager.Instance.GetPanel<BuildPreviewPanel>().GetBuild(buildId);
    }

    // The preview of a hut (1101), on the free tile by a road that the camera moves to
    private static BuildProxy PreviewHut()
    {
        OpenBuildMenu();
        // Clicking an entry starts a preview and closes the menu, as AHutIsPlacedRotatedForItsGold
        // asserts.
        Assert.True(PlayerHost.Click(Item(1101)));
        // The 90 frames give the camera time to reach the tile before the preview's position is
        // read.
        PlayerHost.Frames(90);
        return Builds.PreviewBuild;
    }

    [Fact]
    public void AHutIsPlacedRotatedForItsGold()
    {
        BuildProxy preview = PreviewHut();

        Assert.False(UIManager.Instance.IsOpen(typeof(BuildPreviewPanel)));
        Assert.Equal("木屋", PlayerHost.Find("StateNameText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("80", PlayerHost.Find("StateGoldText").GetComponent<UnityEngine.UI.Text>().text);
        Vector2Int tile = preview.IsoPosition;
        // The tile has to be Buildable before Sure is pressed, so that the confirm is not refused.
        Assert.Equal(AStarNodeState.Buildable, Singleton<MapManager>.Instance.GetNode(tile).Type);
        // A single rotate turns the hut to LeftUp, which is checked once it is placed.
        Assert.True(PlayerHost.Click("RotateBtn"));
        Assert.True(PlayerHost.Click("SureBtn"));

        BuildProxy hut = Builds.GetBuild(tile);
        Assert.Equal(1101, hut.Vo.BaseId);
        Assert.Equal(DirectionType.LeftUp, hut.Direction);
        Assert.Null(Builds.PreviewBuild);
        Assert.Equal(InputType.Common, Singleton<InputManager>.Instance.Type);
        // 80 for the hut, 200 the reward of the first task (build a home)
        Assert.Equal(1000 - 80 + 200, Wallet.Gold);
    }

    [Fact]
    public void ARoadIsLaidOnGrassForItsGold()
    {
        OpenBuildMenu();
        // The toggle switches the menu to the tab that holds the road entry 100003.
        Assert.True(PlayerHost.Click("ToggleItem(Clone)"));
        Assert.True(PlayerHost.Click(Item(100003)));
        Vector2Int tile = Builds.PreviewBuild.IsoPosition;
        Assert.Equal(AStarNodeState.Buildable, Singleton<MapManager>.Instance.GetNode(tile).Type);
        Assert.True(PlayerHost.Click("SureBtn"));

        // A road turns the tile Walkable instead of HasBeenBuilt, and it costs 5, so 1000 - 5 =
        // 995.
        Assert.Equal(AStarNodeState.Walkable, Singleton<MapManager>.Instance.GetNode(tile).Type);
        Assert.Equal(TileRuleType.Road, Model<MapModel, MapModelEventType>.Instance.GetTile(tile.x, tile.y).RuleType);
        Assert.Equal(1000 - 5, Wallet.Gold);
        // Laying a road keeps the preview active, so Cancel is needed to return input to Common.
        Assert.True(PlayerHost.Click("CancelBtn"));
        Assert.Equal(InputType.Common, Singleton<InputManager>.Instance.Type);
    }

    [Fact]
    public void APlacedHutIsDismantled()
    {
        PreviewHut();
        // The tile and type are read before Sure, because confirming clears PreviewBuild.
        Vector2Int tile = Builds.PreviewBuild.IsoPosition;
        BuildType type = Builds.PreviewBuild.Lo.Type;
        Assert.True(PlayerHost.Click("SureBtn"));
        Assert.True(Builds.HasBuild(type));
        Assert.True(PlayerHost.Click("BuildBtn"));
        Assert.True(PlayerHost.Click("ToggleItem(Clone)"));
        // Entry 100004 previews on the hut's own tile, and its DismantleBtn removes the hut.
        Assert.True(PlayerHost.Click(Item(100004)));
        Assert.Equal(tile, Builds.PreviewBuild.IsoPosition);
        int gold = Wallet.Gold;
        Assert.True(PlayerHost.Click("DismantleBtn"));

        Assert.Null(Builds.GetBuild(tile));
        Assert.Equal(AStarNodeState.Buildable, Singleton<MapManager>.Instance.GetNode(tile).Type);
        // The gold is read just before the dismantle, so only GetDismantleBuildCost is subtracted.
        Assert.Equal(gold - Builds.GetDismantleBuildCost(), Wallet.Gold);
        Assert.False(Builds.HasBuild(type));
    }

    [Fact]
    public void WithoutGoldNothingIsBuilt()
    {
        BuildProxy preview = PreviewHut();
        // 79 is one short of the hut's 80.
        Wallet.Gold = 79;
        Assert.True(PlayerHost.Click("SureBtn"));

        Assert.Null(Builds.GetBuild(preview.IsoPosition));
        // The same preview object survives the refusal, so the player can still cancel or retry.
        Assert.Same(preview, Builds.PreviewBuild);
        Assert.Equal(79, Wallet.Gold);
        Assert.Contains("金币不足,无法建造!", PlayerHost.Ui());
        Assert.True(PlayerHost.Click("CancelBtn"));
        Assert.Null(Builds.PreviewBuild);
    }

    [Fact]
    public void NoRoadIsLaidOnABuiltTile()
    {
        PreviewHut();
        Vector2Int tile = Builds.PreviewBuild.IsoPosition;
        Assert.True(PlayerHost.Click("SureBtn"));
        // The gold is taken after the hut is paid for, so the road attempt alone is measured.
        int gold = Wallet.Gold;
        Assert.True(PlayerHost.Click("BuildBtn"));
        Assert.True(PlayerHost.Click("ToggleItem(Clone)"));
        Assert.True(PlayerHost.Click(Item(100003)));
        Assert.Equal(tile, Builds.PreviewBuild.IsoPosition);
        Assert.True(PlayerHost.Click("SureBtn"));

        // A road on a built tile is refused: the node stays HasBeenBuilt and no gold is taken.
        Assert.Equal(AStarNodeState.HasBeenBuilt, Singleton<MapManager>.Instance.GetNode(tile).Type);
        Assert.Equal(gold, Wallet.Gold);
    }

    [Fact]
    public void ALockedBuildingIsUnlockedOnlyWithEnoughResearch()
    {
        OpenBuildMenu();
        Assert.True(PlayerHost.Click(Item(1104)));
        // Entry 1104 asks for research before it can be unlocked; confirming without enough leaves
        // it locked and opens no preview.
        Assert.Contains("解锁建筑需要消耗50科技点", PlayerHost.Ui());
        Assert.True(PlayerHost.Click("AlertPanel/Window/Btns/SureBtn"));
        Assert.False(Builds.IsUnlockBuild(1104));
        Assert.Contains("科技点不足!", PlayerHost.Ui());
        Assert.Null(Builds.PreviewBuild);

        Assert.True(PlayerHost.Click(Item(1102)));
        // Unlocking 1102 uses up the whole research balance (it is 0 afterwards), and the entry
        // then shows the building's name.
        Assert.True(PlayerHost.Click("AlertPanel/Window/Btns/SureBtn"));
        Assert.True(Builds.IsUnlockBuild(1102));
        Assert.Equal(0, Wallet.Research);
        Assert.Equal("砖房", Item(1102).transform.Find("BuildNameText").GetComponent<UnityEngine.UI.Text>().text);
    }

    // The building's menu, opened on a placed hut with its id as the game opens it: Move lifts the hut to the
    // screen's centre, a drag of the map carries it to a free tile, BuildOperatePanel's Sure puts it there
    [Fact]
    public void APlacedHutIsMovedThroughItsMenu()
    {
        GameRun.ToTownPastStory();
        BuildProxy hut = GameRun.Build("生活", 1101);
        Vector2Int from = hut.IsoPosition;
        // 引导剧情锁住镜头
        UIManager.Instance.Close(typeof(GuidePanel));
        // The hut's Id is passed as the panel argument, which is how the menu knows its building.
        UIManager.Instance.Open(typeof(SelectBuildMenuPanel), hut.Id);
        PlayerHost.Frames(1);
        Assert.Equal(Builds.GetMoveBuildCost().ToString(), GameRun.TextOf("MoveCostText"));
        Assert.True(PlayerHost.Click("MoveBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(SelectBuildMenuPanel)));
        // BuildOperatePanel is opened by hand on the Menu layer after Move.
        UIManager.Instance.Open(typeof(BuildOperatePanel), LayerType.Menu);
        PlayerHost.Frames(1);
        Assert.Equal("木屋", GameRun.TextOf("BuildOperatePanel/StateNameText"));
        Vector2Int to = from;
        // DragMap keeps dragging while the predicate returns true, so it stops once the screen's
        // centre lands on a Buildable tile other than the hut's; `to` holds that tile.
        GameRun.DragMap(() =>
        {
            to = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
            return to == from || Singleton<MapManager>.Instance.GetNode(to).Type != AStarNodeState.Buildable;
        });
        int gold = Wallet.Gold;
        Assert.True(PlayerHost.Click("BuildOperatePanel/SureBtn"));

        Assert.Null(Builds.GetBuild(from));
        Assert.Equal(1101, Builds.GetBuild(to).Vo.BaseId);
        Assert.Equal(gold - Builds.GetMoveBuildCost(), Wallet.Gold);
        Assert.Equal(InputType.Common, Singleton<InputManager>.Instance.Type);
    }

    [Fact]
    public void RepairFromTheMenuFillsADamagedBuildingForItsCost()
    {
        GameRun.ToTown();
        BuildProxy rally = Builds.GetBuild(2);
        // The repair cost is read from the level before the damage, and it is the exact amount
        // charged.
        int cost = Builds.GetRepairCost(rally.Level);
        // -30 HP makes the building need a repair.
        rally.FixHp(-30);
        int gold = Wallet.Gold;
        UIManager.Instance.Open(typeof(SelectBuildMenuPanel), rally.Id);
        PlayerHost.Frames(1);
        Assert.True(PlayerHost.Click("RepairBtn"));
        Assert.Equal(rally.ProVo.HpMax, rally.ProVo.Hp);
        Assert.Equal(gold - cost, Wallet.Gold);

        // 满血：无需修理，不收费
        Assert.True(PlayerHost.Click("RepairBtn"));
        // The second click, at full HP, takes nothing.
        Assert.Equal(gold - cost, Wallet.Gold);
        Assert.Contains("这座建筑无需修理", PlayerHost.Ui());
    }
}
