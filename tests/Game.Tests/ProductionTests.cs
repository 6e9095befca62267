using Map;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The building panels: production (BuildInfoPanel), worker picker, home, rally, hotel and research. The
// buildings' colliders do not yet cover their tiles, so the panels open with the arguments
// CommonInputHandler.OnMouseLeftUp passes for a tap on the building.
public class ProductionTests
{
    // A building placed as BuildPreviewManager.OnMouseLeftUp places it: its first product line set
    private static BuildProxy Place(int baseId, int x, int y)
    {
        BuildConfigLO lo = BuildConfigLO.Get(baseId);
        BuildVo vo = BuildModel.Instance.GetBuildVoFromLo(lo, new Vector2Int(x, y));
        if (lo.Produces is not null && lo.Produces.Count > 0)
        {
            vo.JobTask = lo.Produces[0];
        }
        BuildModel.Instance.CreateBuild(vo);
        return BuildModel.Instance.GetBuild(vo.Id);
    }


    private static string Text(string path)
    {
        return PlayerHost.Find(path).GetComponent<Text>().text;
    }


    [Fact]
    public void AProductionBuildingShowsItsLinesAndTogglesExport()
    {
        GameRun.ToTown();
        BuildProxy quarry = Place(1202, 7, 0);
        UIManager.Instance.Open(typeof(BuildInfoPanel), LayerType.PopPanel, new object[] { quarry.Id });
        PlayerHost.Frames(1);

        Assert.Equal("3/天", Text("MaintainValueText"));
        Assert.Equal("0/20", Text("BuildInfoPanel/Window/Capacity/CapacityValueText"));
        Assert.Equal("未指定", Text("AssignerNameText"));
        Assert.Equal("对外销售中", Text("SellStateText"));
        Assert.True(PlayerHost.Click("SellBtn"));
        Assert.False(quarry.IsExport);
        Assert.Equal("仅限内销", Text("SellStateText"));

        Assert.Equal("科技点x10", Text("UnlockValueText"));

    }


    [Fact]
    public void WithNoResidentThePickerListsNoneAndAssignsNoOne()
    {
        GameRun.ToTown();
        BuildProxy quarry = Place(1202, 7, 0);
        UIManager.Instance.Open(typeof(BuildInfoPanel), LayerType.PopPanel, new object[] { quarry.Id });
        PlayerHost.Frames(1);

        Assert.True(PlayerHost.Click("AssignerBg"));
        Assert.NotNull(PlayerHost.Find("DescText"));
        Assert.Null(PlayerHost.Find("ActorInfo(Clone)"));
        Assert.True(PlayerHost.Click("SureBtn"));

        Assert.Equal(0, quarry.BindWorker);
        Assert.Equal("未指定", Text("AssignerNameText"));
    }


    [Fact]
    public void AHotelOpensTheTownPicker()
    {
        GameRun.ToTown();
        BuildProxy inn = Place(1103, 7, 0);
        UIManager.Instance.Open(typeof(HotelBuildInfoPanel), LayerType.StatePanel, new object[] { inn.Id });
        PlayerHost.Frames(1);
        Assert.Equal("未指定", Text("HotelBuildInfoPanel/Window/TownImage/NameText"));

        Assert.True(PlayerHost.Click("TownImage"));
        Assert.True(UIManager.Instance.IsOpen(typeof(TownSelectPanel)));
        // no town is unlocked in a new game (towns unlock by winning their battle)
        Assert.NotNull(PlayerHost.Find("EmptyDesc"));
        Assert.Null(PlayerHost.Find("SelectBtn"));
        Assert.Equal(0, inn.Vo.JobTask);
    }

    [Fact]
    public void TheResearchLabShowsResearchAndStartsAProject()
    {
        GameRun.ToTown();
        BuildProxy lab = Place(1204, 7, 0);
        UIManager.Instance.Open(typeof(BuildInfoPanel), LayerType.PopPanel, new object[] { lab.Id });
        PlayerHost.Frames(1);
        Assert.Equal("研究中", Text("SellStateText"));
        Assert.Null(PlayerHost.Find("SellBtn"));

        UIManager.Instance.Open(typeof(ResearchPanel), lab.Id);
        PlayerHost.Frames(1);
        Assert.Equal("0/50", PlayerHost.Find("ProgressText").GetComponent<Text>().text);
        Assert.True(PlayerHost.Click("ResBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(ResearchPanel)));
        Assert.True(ResearchModel.Instance.IsResearching(5001));
    }
}
