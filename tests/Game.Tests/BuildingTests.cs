using UnityEngine;
using Xunit;

public class BuildingTests
{
    private static BuildModel Builds { get { return Model<BuildModel, BuildModelEventType>.Instance; } }
    private static WalletModel Wallet { get { return Model<WalletModel, WalletModelEvent>.Instance; } }

    // The town, past the guide's welcome story, with the build menu open
    private static void OpenBuildMenu()
    {
        GameRun.ToTown();
        PlayerHost.Click("GuildStoryClickArea");
        PlayerHost.Frames(30);
        PlayerHost.Click("GuildStoryClickArea");
        PlayerHost.Frames(30);
        Assert.True(PlayerHost.Click("BuildBtn"));
        Assert.True(UIManager.Instance.IsOpen(typeof(BuildPreviewPanel)));
    }

    private static GameObject Item(int buildId)
    {
        return UIManager.Instance.GetPanel<BuildPreviewPanel>().GetBuild(buildId);
    }

    // The preview of a hut (1101), on the free tile by a road that the camera moves to
    private static BuildProxy PreviewHut()
    {
        OpenBuildMenu();
        Assert.True(PlayerHost.Click(Item(1101)));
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
        Assert.Equal(AStarNodeState.Buildable, Singleton<MapManager>.Instance.GetNode(tile).Type);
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
}
