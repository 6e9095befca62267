using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TaskRewardTests
{
    private static WalletModel Wallet { get { return Model<WalletModel, WalletModelEvent>.Instance; } }
    private static TaskModel Tasks { get { return Model<TaskModel, TaskModelEvent>.Instance; } }

    private static string TextOf(string panel, string path)
    {
        // The path is resolved under the panel, so objects of the same name elsewhere cannot
        // match.
        return PlayerHost.Find(panel).transform.Find(path).GetComponent<Text>().text;
    }

    // The welcome story told to its end, then a hut built as the guide's finger leads (task 1)
    private static void BuildFirstHut()
    {
        GameRun.ToTownPastStory();
        Assert.True(PlayerHost.Click("BuildBtn"));
        Assert.True(PlayerHost.Click("木屋"));
        PlayerHost.Frames(90);
        Assert.True(PlayerHost.Click("SureBtn"));
        PlayerHost.Frames(5);
    }

    [Fact]
    public void TheGuideTellsItsStoryThenPointsAtTheBuildButton()
    {
        GameRun.ToTown();
        GameObject story = PlayerHost.Find("GuildStory");
        Assert.True(story.activeInHierarchy);
        Assert.Equal("欢迎来到幸存者小镇！我是你的向导。", GameRun.TextOf("ContentText"));
        // a click goes on to the next line, typed out word by word
        Assert.True(PlayerHost.Click("GuildStoryClickArea"));
        // The click clears the line at once; the next one is typed in over the following frames.
        Assert.Equal("", GameRun.TextOf("ContentText"));
        PlayerHost.Frames(30);
        Assert.Equal("先为居民建造一座住所吧。", GameRun.TextOf("ContentText"));
        Assert.True(PlayerHost.Click("GuildStoryClickArea"));

        Assert.False(story.activeInHierarchy);
        GameObject finger = PlayerHost.Find("GuideElm");
        Assert.True(finger.activeInHierarchy);
        Vector3 target = UIManager.Instance.GetCanvasFitPosition(UIManager.Instance.Camera.WorldToScreenPoint(PlayerHost.Find("BuildBtn").transform.position));
        // The finger sits 30 units above the button, taken from world to screen to canvas
        // position.
        Assert.Equal(new Vector3(target.x, target.y + 30, 0), finger.transform.localPosition);

        Assert.True(PlayerHost.Click("BuildBtn"));
        Assert.False(finger.activeInHierarchy);
    }

    [Fact]
    public void BuildingTheHutCompletesTheFirstTaskAndPaysItsReward()
    {
        GameRun.ToTown();
        Assert.Equal("建造住所", GameRun.TextOf("NameText"));
        BuildFirstHut();

        Assert.Equal("达成目标<color=#33CC33>[建造住所]</color>\n获得：金币+200", TextOf("PopMsgPanel", "LayoutRect/Root(Clone)/MsgInfo/Rect/Text"));
        // Starting gold minus the 80 the hut took plus the task reward: 1000 - 80 + 200 = 1120.
        Assert.Equal(1000 - 80 + 200, Wallet.Gold);
        Assert.True(Tasks.IsFinished(1));
        // the next task shows, in the corner and in the task pop
        Assert.Equal("接纳居民", TextOf("TaskMenuPanel", "BackgroundImage/NameText"));
        UIManager.Instance.Open(typeof(TaskPopPanel), LayerType.Tooltip);
        PlayerHost.Frames(2);
        Assert.Equal("在移民局接纳两名居民。(<color=#00FF00>0/2</color>)", TextOf("TaskPopPanel", "BackgroundImage/Text"));
        // and the guide tells the next story
        PlayerHost.Frames(30);
        Assert.Equal("有了住所，就去移民局接纳新居民。", GameRun.TextOf("ContentText"));
        // the message scrolls away after its time
        PlayerHost.Frames(60);
        // The message must be hidden once its display time has run out.
        Assert.False(PlayerHost.Find("PopMsgPanel").transform.Find("LayoutRect/Root(Clone)").gameObject.activeSelf);
    }

    [Fact]
    public void ATaskPaysOnceAndOnlyWhenItsConditionHolds()
    {
        BuildFirstHut();
        int gold = Wallet.Gold;
        // a second hut: task 1 is done and pays no more, task 2 (two residents) does not hold
        Model<BuildModel, BuildModelEventType>.Instance.DispatchEvent(BuildModelEventType.AmountUpdate);
        Assert.Equal(gold, Wallet.Gold);
        Assert.False(Tasks.IsFinished(2));
        // Task 2 is now the one in progress.
        Assert.Equal(2, Tasks.GetAnyProgressTask().Id);
    }

    // 木屋、两名居民、伐木场之后, 建成研究所即完成任务4
    [Fact]
    public void TheFirstTasksLeadToTheLab()
    {
        BuildFirstHut();
        Recruit();
        Recruit();
        UIManager.Instance.Close(typeof(GuidePanel));
        GameRun.Build("生产", 1201);
        Assert.True(Tasks.IsFinished(3));
        Assert.False(Tasks.IsFinished(4));
        UIManager.Instance.Close(typeof(GuidePanel));
        GameRun.Build("生产", 1204);

        Assert.True(Tasks.IsFinished(4));
    }

    [Fact]
    public void AWatchedOfferGivesABuffAndASkippedOneGoes()
    {
        BuildFirstHut();
        // the one-time gift comes 120 s after the first task
        PlayerHost.Frames(3700);
        Assert.True(PlayerHost.Click("PushItem"));
        Assert.StartsWith("观看影片获得以下奖励：\n", GameRun.TextOf("InfoText"));
        // Switched on only around the click and reset in finally, so a failure cannot leak rewards
        // into later tests.
        Together.TGSDK.SetRewardForTest(true);
        try
        {
            Assert.True(PlayerHost.Click("VideoBtn"));
        }
        finally
        {
            Together.TGSDK.SetRewardForTest(false);
        }
        PlayerHost.Frames(2);

        Assert.Single(Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetValidBuffs());
        Assert.True(PlayerHost.Find("BuffItem(Clone)").activeInHierarchy);
        // The one-time offer is gone once it has been used.
        Assert.Null(PlayerHost.Find("OncePush(Clone)"));

        // a new game from the title keeps no bonus of the last one
        Assert.True(PlayerHost.Click("SystemBtn"));
        Assert.True(PlayerHost.Click("BackToMainBtn"));
        PlayerHost.Frames(120);
        Assert.True(PlayerHost.Click("NewGameBtn"));
        PlayerHost.Frames(300);
        // Both gold and research bonus rates are back to 0 in the new game.
        Assert.Equal(0f, Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetProFixRate(PlayerBuffType.PlayerGold));
        Assert.Equal(0f, Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetProFixRate(PlayerBuffType.PlayerResearch));
    }

    [Fact]
    public void AnUnwatchedOfferIsSkippedWithoutABuff()
    {
        BuildFirstHut();
        PlayerHost.Frames(3700);
        Assert.True(PlayerHost.Click("PushItem"));
        Assert.True(PlayerHost.Click("VideoBtn"));

        // GetValidBuffs returns null, not an empty list, when there are no buffs.
        Assert.Null(Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetValidBuffs());
        Assert.Null(PlayerHost.Find("OncePush(Clone)"));
        // Skipping still spends the offer, so it cannot be taken again.
        Assert.False(PushRewardModel.Instance.IsValid(2));
    }

    [Fact]
    public void TheDailySupplyLetterPaysItsGoldButNoVideoRewardOnceDrawn()
    {
        GameRun.ToTown();
        UIManager.Instance.Open(typeof(DailySupplyPanel), 5);
        PlayerHost.Frames(2);
        Assert.Equal("+100", GameRun.TextOf("NormalGoldText"));
        Assert.True(PlayerHost.Click("SureBtn"));
        // Starting gold plus the daily supply: 1000 + 100 = 1100.
        Assert.Equal(1000 + 100, Wallet.Gold);
        Assert.Equal("领取了每日补给：<color=#FFEB04>+100</color>", TextOf("PopMsgPanel", "LayoutRect/Root(Clone)/MsgInfo/Rect/Text"));
        Assert.False(UIManager.Instance.IsOpen(typeof(DailySupplyPanel)));

        // the three-fold video reward only while the day's offer stands: drawn today, it pays nothing
        UIManager.Instance.Open(typeof(DailySupplyPanel), 5);
        PlayerHost.Frames(2);
        Assert.Equal("+300", GameRun.TextOf("VideoGoldText"));
        Assert.True(PlayerHost.Click("VideoBtn"));
        // Gold stays unchanged and the panel stays open, since today's supply was already drawn.
        Assert.Equal(1000 + 100, Wallet.Gold);
        Assert.True(UIManager.Instance.IsOpen(typeof(DailySupplyPanel)));
    }

    // 在招募建筑接纳一名居民
    private static RiskerActor Recruit()
    {
        BuildProxy recruit = Model<BuildModel, BuildModelEventType>.Instance.GetSingleBuild(BuildType.Recruit);
        PlayerHost.TapMap(recruit.IsoPosition.x, recruit.IsoPosition.y + 1);
        PlayerHost.Frames(2);
        Assert.True(PlayerHost.Click("AcceptBtn"));
        UIManager.Instance.Close(typeof(ImmigrantPanel));
        PlayerHost.Frames(30);
        // Returns the first resident in the list, which is not necessarily the one just accepted
        // when there are several.
        long id = Model<RiskerModel, RiskerModelEvent>.Instance.GetRsidentList()[0];
        return Singleton<MapManager>.Instance.GetActor<RiskerActor>(id);
    }

    private static void PayResident(RiskerActor actor, params jsonDataLo.RewardLo[] rewards)
    {
        Model<RewardModel, BaseModelEvent>.Instance.GetRewardList(new System.Collections.Generic.List<jsonDataLo.RewardLo>(rewards)).WriteIn(actor.Id);
    }

    private static string[] Pops()
    {
        Transform pops = GameObject.Find("RewardPops").transform;
        // Only the active pops, in child order, are listed.
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(System.Linq.Enumerable.Cast<Transform>(pops), p => p.gameObject.activeSelf), p => p.GetComponent<TMPro.TextMeshPro>().text));
    }

    // 奖励写入居民(金币、物品)，在居民头上弹出，上飘后消失
    [Fact]
    public void ARewardPaidToAResidentGoesIntoThemAndPopsAboveThem()
    {
        GameRun.ToTown();
        // 节俭(7005): 金币收入+20%
        foreach (RiskerVo vo in Model<RiskerModel, RiskerModelEvent>.Instance.GetImmigrantList())
        {
            // Every immigrant gets the same natures, so whoever is recruited has 7005.
            vo.Natures = new System.Collections.Generic.List<int> { 7001, 7005, 7007 };
        }
        RiskerActor actor = Recruit();
        int gold = actor.Gold;

        PayResident(actor, new jsonDataLo.RewardLo { Type = RewardType.ActorGold, Amount = 20 },
            new jsonDataLo.RewardLo { Type = RewardType.ActorItem, Code = 200101, Amount = 2 });

        // 20 gold at +20% is 24.
        Assert.Equal(gold + 24, actor.Gold);
        Assert.True(actor.HasItem(200101, 2));
        Assert.Equal(new[] { "ActorGold+24", "Cargo+2" }, Pops());
        Transform pop = GameObject.Find("RewardPops").transform.GetChild(0);
        Vector3 at = pop.position;
        // The pop starts 0.3 above the resident.
        Assert.Equal(actor.Position + new Vector3(0, 0.3f, 0), at);
        PlayerHost.Frames(15);
        Assert.True(pop.position.y > at.y);
        PlayerHost.Frames(30);
        Assert.False(pop.gameObject.activeSelf);
    }

    // 居民在建筑里时奖励先记下，出来时才弹出
    [Fact]
    public void AResidentsRewardsInsideABuildingPopWhenTheyComeOut()
    {
        BuildFirstHut();
        RiskerActor actor = Recruit();
        Assert.True(actor.Home > 0);
        actor.Energy = 20;
        // Waits up to 60 * 30 = 1800 frames for the resident to enter their home.
        for (int i = 0; i < 60 && actor.EntryBuildId != actor.Home; i++)
        {
            PlayerHost.Frames(30);
        }
        Assert.Equal(actor.Home, actor.EntryBuildId);
        int gold = actor.Gold;

        PayResident(actor, new jsonDataLo.RewardLo { Type = RewardType.ActorGold, Amount = 20 });
        PayResident(actor, new jsonDataLo.RewardLo { Type = RewardType.ActorGold, Amount = 5 });
        float rate = 1 + actor.GetNatureFixRewardRate(RewardType.ActorGold);
        // Each payment is floored on its own. With a rate of 1.18 this gives 23 + 5 = 28, while
        // floor(25 * 1.18) would be 29.
        int paid = Mathf.FloorToInt(20 * rate) + Mathf.FloorToInt(5 * rate);
        Assert.Equal(gold + paid, actor.Gold);
        // Nothing pops while the resident is inside.
        Assert.Empty(Pops());

        // Waits up to 400 * 5 = 2000 frames for the resident to come out.
        for (int i = 0; i < 400 && Pops().Length == 0; i++)
        {
            PlayerHost.Frames(5);
        }
        // Both rewards come out as a single pop with their sum.
        Assert.Equal(new[] { "ActorGold+" + paid }, Pops());
        // EntryBuildId is 0 once the resident is outside.
        Assert.Equal(0, actor.EntryBuildId);
    }
}
