/*
 * Drives the building panels through the running game as a player would. Helpers reach the town,
 * place or build buildings, accept immigrants, tap tiles and confirm the worker picker, and each
 * test then reads model state and on-screen text. The models are reached through static
 * Model<,>.Instance accessors, so every test works on whatever state GameRun leaves in them. Most
 * tests enter through Town, which passes the guide story. The last three use ToTown and Place
 * instead, and open their panel directly through UIManager with the building id as the argument.
 */
using System.Collections.Generic;
using System.Linq;
using Map;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The building panels: production (BuildInfoPanel), worker picker, home, rally, hotel and research. Buildings are
// built from the build menu and opened by a tap on the map; residents are accepted as ImmigrantPanel's accept
// button does (RiskerModel.AcceptImmigrant).
public class ProductionTests
{
    /// <summary>
    /// Shorthands for the shared model singletons; they hold no state of their own.
    /// </summary>
    private static BuildModel Builds { get { return Model<BuildModel, BuildModelEventType>.Instance; } }
    private static RiskerModel Riskers { get { return Model<RiskerModel, RiskerModelEvent>.Instance; } }
    private static WalletModel Wallet { get { return Model<WalletModel, WalletModelEvent>.Instance; } }

    // A building placed as BuildPreviewManager.OnMouseLeftUp places it: its first product line set
    private static BuildProxy Place(int baseId, int x, int y)
    {
        // Only a config with at least one product gets a JobTask here, and the created proxy is
        // read back by the vo's id rather than by keeping the vo.
        BuildConfigLO lo = BuildConfigLO.Get(baseId);
        BuildVo vo = BuildModel.Instance.GetBuildVoFromLo(lo, new Vector2Int(x, y));
        if (lo.Produces is not null && lo.Produces.Count > 0)
        {
            vo.JobTask = lo.Produces[0];
        }
        BuildModel.Instance.CreateBuild(vo);
        return BuildModel.Instance.GetBuild(vo.Id);
    }

    // The town past the guide's story, the guide panel (which locks the camera) closed
    private static void Town()
    {
        GameRun.ToTownPastStory();
        UIManager.Instance.Close(typeof(GuidePanel));
        // Two frames pass so that the next input comes after the close has been processed.
        PlayerHost.Frames(2);
    }

    private static long Accept()
    {
        // Always takes the head of the immigrant list; accepting replaces the candidates (as
        // ResidentTests checks), so a second call takes a different one.
        long id = Riskers.GetImmigrantList()[0].Id;
        Riskers.AcceptImmigrant(id);
        PlayerHost.Frames(2);
        return id;
    }

    private static void Tap(BuildProxy build)
    {
        // Taps the building's own iso tile, then waits two frames so the panel it opens is up
        // before the assertions read it.
        PlayerHost.TapMap(build.IsoPosition.x, build.IsoPosition.y);
        PlayerHost.Frames(2);
    }

    // In the open picker: these residents' rows clicked (ticked or unticked), then 确定
    private static void Pick(params long[] ids)
    {
        Assert.True(UIManager.Instance.IsOpen(typeof(WorkerSelectPanel)));
        foreach (long id in ids)
        {
            // Each id is turned into the actor's name, the UI object with that name is found, and
            // its parent (the picker row) is clicked; a missing row makes Find return null, and
            // the .transform access then throws.
            Assert.True(PlayerHost.Click(PlayerHost.Find(Singleton<MapManager>.Instance.GetActor(id).Name).transform.parent.gameObject));
        }
        Assert.True(PlayerHost.Click("SureBtn"));
    }

    [Fact]
    public void AQuarryStopsStartsAndUnlocksItsLinesAndTogglesExport()
    {
        Town();
        // Built through the build menu's category tab and base id, so the build is paid for and
        // placed as in play; the panel below is then opened by a tap.
        BuildProxy quarry = GameRun.Build("生产", 1202);
        Tap(quarry);
        Assert.True(UIManager.Instance.IsOpen(typeof(BuildInfoPanel)));
        // A fresh building shows its upkeep, an empty 0/20 store and no assigned worker.
        Assert.Equal("3/天", GameRun.TextOf("MaintainValueText"));
        Assert.Equal("0/20", GameRun.TextOf("BuildInfoPanel/Window/Capacity/CapacityValueText"));
        Assert.Equal("未指定", GameRun.TextOf("AssignerNameText"));
        // One click on SellBtn leaves the building not exporting, and the state text follows the
        // model.
        Assert.True(PlayerHost.Click("SellBtn"));
        Assert.False(quarry.IsExport);
        Assert.Equal("仅限内销", GameRun.TextOf("SellStateText"));

        // 采石 生产中: 停止, 再生产
        Assert.Equal(2002, quarry.Vo.JobTask);
        // Stopping clears JobTask to 0, and starting restores the first line, 2002.
        Assert.True(PlayerHost.Click("停止"));
        Assert.Equal(0, quarry.Vo.JobTask);
        Assert.True(PlayerHost.Click("生产"));
        Assert.Equal(2002, quarry.Vo.JobTask);

        // 采铁 花科技点解锁后可生产
        int research = Wallet.Research;
        Assert.Equal("科技点x10", GameRun.TextOf("UnlockValueText"));
        Assert.True(PlayerHost.Click("解锁"));
        Assert.Contains("是否花费10科技点解锁采铁", PlayerHost.Ui());
        Assert.True(PlayerHost.Click("AlertPanel/Window/Btns/SureBtn"));
        Assert.True(Builds.IsUnlockProduce(2003));
        Assert.Equal(research - 10, Wallet.Research);
        Assert.Null(PlayerHost.Find("解锁"));
        Assert.True(PlayerHost.Click("生产"));
        Assert.Equal(2003, quarry.Vo.JobTask);
    }

    [Fact]
    public void AResidentPickedForTheQuarryFillsItsStore()
    {
        Town();
        BuildProxy quarry = GameRun.Build("生产", 1202);
        long id = Accept();
        long other = Accept();
        Tap(quarry);
        // AssignerBg is the panel's worker slot; clicking it opens WorkerSelectPanel, which Pick
        // asserts.
        Assert.True(PlayerHost.Click("AssignerBg"));
        Pick(id);

        Assert.Equal(id, quarry.BindWorker);
        // 指派了工人的工作不再对别的居民公开
        Assert.False(quarry.HasAnyValidJob(other));
        Assert.True(UIManager.Instance.IsOpen(typeof(BuildInfoPanel)));
        Assert.Equal(Singleton<MapManager>.Instance.GetActor(id).Name, GameRun.TextOf("AssignerNameText"));
        // Waits up to 40 x 30 = 1200 frames for the worker's first delivery; a non-zero
        // StoreCapacity ends the wait early, and a timeout shows up in the assertions below.
        for (int i = 0; i < 40 && quarry.StoreCapacity == 0; i++)
        {
            PlayerHost.Frames(30);
        }
        // 采石 每次2块石料
        Assert.Equal(2, quarry.GetItemAmount(100102));
        Assert.Equal("2/20", GameRun.TextOf("BuildInfoPanel/Window/Capacity/CapacityValueText"));

        // 换人: 被换下的居民不再指派
        Assert.True(PlayerHost.Click("AssignerBg"));
        Pick(other);
        Assert.Equal(other, quarry.BindWorker);
        Assert.Empty(Singleton<MapManager>.Instance.GetActor<RiskerActor>(id).AssignWorks);
    }

    [Fact]
    public void AHomeAndTheRallyPointTakeResidentsFromThePicker()
    {
        Town();
        long first = Accept();
        long second = Accept();
        // 新木屋分给第一个无家可归的居民
        BuildProxy hut = GameRun.Build("生活", 1101);
        Assert.Equal(first, hut.BindWorker);

        // The home panel's slot opens the same picker; picking the second resident moves the home
        // to them and leaves the first homeless (Home <= 0).
        Tap(hut);
        Assert.True(UIManager.Instance.IsOpen(typeof(HomeBuildInfoPanel)));
        Assert.True(PlayerHost.Click("AssignerBg"));
        Pick(second);
        Assert.Equal(second, hut.BindWorker);
        Assert.Equal(hut.Id, Singleton<MapManager>.Instance.GetActor<RiskerActor>(second).Home);
        Assert.True(Singleton<MapManager>.Instance.GetActor<RiskerActor>(first).Home <= 0);
        Assert.Equal(Singleton<MapManager>.Instance.GetActor(second).Name, GameRun.TextOf("AssignerNameText"));
        UIManager.Instance.Close(typeof(HomeBuildInfoPanel));
        PlayerHost.Frames(30);

        // The rally point is looked up by type as a single building. Its slot Assigner0 opens a
        // picker that takes several residents, bound in the order they were picked.
        BuildProxy rally = Builds.GetSingleBuild(BuildType.Rally);
        Tap(rally);
        Assert.True(UIManager.Instance.IsOpen(typeof(RallyBuildInfoPanel)));
        Assert.True(PlayerHost.Click("Assigner0"));
        Pick(first, second);
        Assert.Equal(new List<long> { first, second }, rally.BindWorkers);
        // The message names the building by its config name.
        Assert.Contains("开始在" + rally.Lo.Name + "工作", PlayerHost.Ui());
    }

    [Fact]
    public void AResearcherAtTheLabRaisesResearchPoints()
    {
        Town();
        // 研究所 解锁需10科技点
        int research = Wallet.Research;
        BuildProxy lab = GameRun.Build("生产", 1204);
        Assert.Equal(research - 10, Wallet.Research);
        long id = Accept();
        Tap(lab);
        // Before any worker is assigned, the lab's state text reads 研究中 where a production
        // building shows its sale state.
        Assert.Equal("研究中", GameRun.TextOf("SellStateText"));
        Assert.True(PlayerHost.Click("AssignerBg"));
        Pick(id);

        // Waits up to 60 x 30 = 1800 frames for the first research payout; for example, from 30
        // points, building leaves 20 and one payout makes 25.
        for (int i = 0; i < 60 && Wallet.Research == research - 10; i++)
        {
            PlayerHost.Frames(30);
        }
        // 基础研究 每次5科技点
        Assert.Equal(research - 10 + 5, Wallet.Research);
    }

    [Fact]
    public void TooFewResearchPointsLeaveALineLocked()
    {
        Town();
        BuildProxy quarry = GameRun.Build("生产", 1202);
        // Set one point below the 10-point price, so the confirm must be refused.
        Wallet.Research = 9;
        Tap(quarry);
        Assert.True(PlayerHost.Click("解锁"));
        Assert.True(PlayerHost.Click("AlertPanel/Window/Btns/SureBtn"));

        // The refusal leaves the line locked, the balance untouched, a warning on screen and the
        // unlock button still shown.
        Assert.False(Builds.IsUnlockProduce(2003));
        Assert.Equal(9, Wallet.Research);
        Assert.Contains("科技点不足!", PlayerHost.Ui());
        Assert.NotNull(PlayerHost.Find("解锁"));
    }

    [Fact]
    public void WithNoResidentThePickerListsNoneAndAssignsNoOne()
    {
        // ToTown rather than Town, and Place at tile (7, 0) rather than the build menu; the panel
        // is then opened directly with the building id.
        GameRun.ToTown();
        BuildProxy quarry = Place(1202, 7, 0);
        UIManager.Instance.Open(typeof(BuildInfoPanel), LayerType.PopPanel, new object[] { quarry.Id });
        PlayerHost.Frames(1);

        Assert.True(PlayerHost.Click("AssignerBg"));
        // With no residents, the picker shows its DescText and creates no ActorInfo rows;
        // confirming still closes it and assigns nobody, so BindWorker stays 0.
        Assert.NotNull(PlayerHost.Find("DescText"));
        Assert.Null(PlayerHost.Find("ActorInfo(Clone)"));
        Assert.True(PlayerHost.Click("SureBtn"));

        Assert.Equal(0, quarry.BindWorker);
        Assert.Equal("未指定", GameRun.TextOf("AssignerNameText"));
    }

    [Fact]
    public void AHotelOpensTheTownPicker()
    {
        GameRun.ToTown();
        BuildProxy inn = Place(1103, 7, 0);
        // The hotel panel opens on the StatePanel layer, not PopPanel as the other building panels
        // here do.
        UIManager.Instance.Open(typeof(HotelBuildInfoPanel), LayerType.StatePanel, new object[] { inn.Id });
        PlayerHost.Frames(1);
        Assert.Equal("未指定", GameRun.TextOf("HotelBuildInfoPanel/Window/TownImage/NameText"));

        Assert.True(PlayerHost.Click("TownImage"));
        Assert.True(UIManager.Instance.IsOpen(typeof(TownSelectPanel)));
        // no town is unlocked in a new game (towns unlock by winning their battle)
        Assert.NotNull(PlayerHost.Find("EmptyDesc"));
        Assert.Null(PlayerHost.Find("SelectBtn"));
        // Nothing was picked, so the hotel keeps JobTask 0.
        Assert.Equal(0, inn.Vo.JobTask);
    }

    [Fact]
    public void TheResearchLabShowsResearchAndStartsAProject()
    {
        GameRun.ToTown();
        BuildProxy lab = Place(1204, 7, 0);
        UIManager.Instance.Open(typeof(ResearchPanel), lab.Id);
        PlayerHost.Frames(1);
        // The progress text reads 0/50 before anything is researched.
        Assert.Equal("0/50", PlayerHost.Find("ProgressText").GetComponent<Text>().text);
        // ResBtn starts project 5001 and closes the panel.
        Assert.True(PlayerHost.Click("ResBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(ResearchPanel)));
        Assert.True(ResearchModel.Instance.IsResearching(5001));
    }
}
