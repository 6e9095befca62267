using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LifeTests
{
    private static RiskerModel Riskers { get { return Model<RiskerModel, RiskerModelEvent>.Instance; } }
    private static BuildModel Builds { get { return Model<BuildModel, BuildModelEventType>.Instance; } }
    private static WalletModel Wallet { get { return Model<WalletModel, WalletModelEvent>.Instance; } }
    private static UserModel User { get { return Model<UserModel, UserModelEventType>.Instance; } }

    // The clock set to 16 s before the next day (as a loaded save sets it), then the frames to the new day
    private static void PassToNextDay()
    {
        int day = User.GetTotalDay();
        float next = (Mathf.FloorToInt(TimerHeap.Instance.Timestamp / User.OneDaySecond) + 1f) * User.OneDaySecond;
        TimerHeap.Instance.FixTime(next - 16);
        for (int i = 0; i < 40 && User.GetTotalDay() == day; i++)
        {
            PlayerHost.Frames(30);
        }
        Assert.Equal(day + 1, User.GetTotalDay());
    }

    [Fact]
    public void ANewDayTakesTheUpkeepAndABankruptTownGetsAid()
    {
        GameRun.ToTown();
        int gold = Wallet.Gold;
        int upkeep = Builds.GetTotalMaintain();
        Assert.True(upkeep > 0);

        PassToNextDay();
        Assert.Equal(gold - upkeep, Wallet.Gold);
        Assert.Contains("新的一天开始了,支出维护费用共计:" + -upkeep + "金币", PlayerHost.Ui());

        // 破产时获得援助
        Wallet.Gold = 1;
        PassToNextDay();
        Assert.Equal(300, Wallet.Gold);
        Assert.Contains("小镇破产了！邻近城镇送来了300金币的援助。", PlayerHost.Ui());
    }

    [Fact]
    public void TheTownButtonShowsTheTownAndItsReports()
    {
        GameRun.ToTown();
        PassToNextDay();
        Assert.True(PlayerHost.Click("TownBtn"));
        Assert.True(UIManager.Instance.IsOpen(typeof(TownInfoPanel)));
        Assert.Equal(User.UserName, PlayerHost.Find("TownNameText").GetComponent<Text>().text);
        Assert.Equal(Builds.GetBuildAmount().ToString(), PlayerHost.Find("TownInfo/BuildValueText").GetComponent<Text>().text);

        Assert.True(PlayerHost.Click("日报"));
        Assert.Equal(StringUtils.GetSimpleValue(User.GetDayReportVo().Tax, true, true), PlayerHost.Find("DayReportInfo/TaxValueText").GetComponent<Text>().text);
        Assert.Null(PlayerHost.Find("TownInfo"));
        Assert.True(PlayerHost.Click("周报"));
        Assert.NotNull(PlayerHost.Find("WeekReportInfo"));
        Assert.True(PlayerHost.Click("CloseBtn"));
        PlayerHost.Frames(30);
        Assert.False(UIManager.Instance.IsOpen(typeof(TownInfoPanel)));
    }

    // A resident (accepted as ImmigrantPanel's accept button does) with a hut built from the build menu
    [Fact]
    public void ATiredResidentGoesHomeToRest()
    {
        GameRun.ToTown();
        for (int i = 0; i < 2; i++)
        {
            PlayerHost.Click("GuildStoryClickArea");
            PlayerHost.Frames(30);
        }
        Assert.True(PlayerHost.Click("BuildBtn"));
        Assert.True(PlayerHost.Click(UIManager.Instance.GetPanel<BuildPreviewPanel>().GetBuild(1101)));
        PlayerHost.Frames(90);
        Assert.True(PlayerHost.Click("SureBtn"));
        long id = Riskers.GetImmigrantList()[0].Id;
        Riskers.AcceptImmigrant(id);
        RiskerActor actor = Singleton<MapManager>.Instance.GetActor<RiskerActor>(id);
        Assert.True(actor.Home > 0);
        PlayerHost.Frames(60);

        // 精力低于30时回家休息
        actor.Energy = 20;
        for (int i = 0; i < 60 && actor.EntryBuildId != actor.Home; i++)
        {
            PlayerHost.Frames(30);
        }
        Assert.Equal("GoHomeRest", actor.IdeaHandler.Idea);
        Assert.Equal(actor.Home, actor.EntryBuildId);
        PlayerHost.Frames(6 * 30);
        Assert.True(actor.Energy > 90);
        Assert.NotEqual("GoHomeRest", actor.IdeaHandler.Idea);
    }
}
