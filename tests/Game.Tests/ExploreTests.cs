using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ExploreTests
{
    private static RiskerModel Riskers { get { return Model<RiskerModel, RiskerModelEvent>.Instance; } }

    // The town with two huts and two residents (task 2 done, so exploring is open), and a locked part tapped
    private static MapPartVo TapALockedPartWithTwoResidents()
    {
        GameRun.ToTown();
        for (int i = 0; i < 2; i++)
        {
            PlayerHost.Click("GuildStoryClickArea");
            PlayerHost.Frames(30);
        }
        for (int i = 0; i < 2; i++)
        {
            Assert.True(PlayerHost.Click("BuildBtn"));
            Assert.True(PlayerHost.Click(UIManager.Instance.GetPanel<BuildPreviewPanel>().GetBuild(1101)));
            PlayerHost.Frames(90);
            Assert.True(PlayerHost.Click("SureBtn"));
        }
        // the accept of ImmigrantPanel (ImmigrantActorSubPanel) calls this
        for (int i = 0; i < 2; i++)
        {
            Riskers.AcceptImmigrant(Riskers.GetImmigrantList()[0].Id);
            PlayerHost.Frames(2);
        }
        MapPartVo part = Model<MapModel, MapModelEventType>.Instance.GetMapParts(MapPartType.Locked)[0];
        PlayerHost.TapMap(part.PartRect.x + part.PartRect.width / 2, part.PartRect.y + part.PartRect.height / 2);
        PlayerHost.Frames(2);
        Assert.True(UIManager.Instance.IsOpen(typeof(ExplorePanel)));
        return part;
    }

    private static void TapPart(MapPartVo part)
    {
        PlayerHost.TapMap(part.PartRect.x + part.PartRect.width / 2, part.PartRect.y + part.PartRect.height / 2);
        PlayerHost.Frames(2);
    }

    [Fact]
    public void ATeamSetsOutToExploreAndIsRecalled()
    {
        MapPartVo part = TapALockedPartWithTwoResidents();
        int gold = WalletModel.Instance.Gold;
        Assert.True(PlayerHost.Click("ActorInfo(Clone)"));
        Assert.Equal("1/4", PlayerHost.Find("MemberInfoValueText").GetComponent<Text>().text);
        int cost = int.Parse(PlayerHost.Find("CostInfoValueText").GetComponent<Text>().text);
        Assert.True(PlayerHost.Click("StartBtn"));

        Assert.False(UIManager.Instance.IsOpen(typeof(ExplorePanel)));
        Assert.Equal(MapPartType.Exploring, part.Type);
        Assert.Equal(gold - cost, WalletModel.Instance.Gold);
        PlayerHost.Frames(600);
        ExploreVo explore = Model<ExploreModel, ExploreModelEventType>.Instance.GetExploreVo(part);
        IActor fighter = Singleton<MapManager>.Instance.GetActor(explore.Fighters[0]);
        Assert.Equal(IdeaStateType.BattleActor, fighter.IdeaStateType);

        // 出征中再点该区域：战斗界面
        TapPart(part);
        Assert.True(UIManager.Instance.IsOpen(typeof(BattleViewePanel)));
        Assert.Equal(fighter.Name, PlayerHost.Find("BattleViewePanel/Window/RiskerrInfos/RiskerInfo(Clone)/NameText").GetComponent<Text>().text);
        Assert.StartsWith("探索进度", PlayerHost.Find("ProgressText").GetComponent<Text>().text);
        Assert.Contains("被委任前往探险", PlayerHost.Ui());
        Assert.True(PlayerHost.Click("RepatriateBtn"));
        PlayerHost.Frames(2);

        Assert.False(UIManager.Instance.IsOpen(typeof(BattleViewePanel)));
        Assert.Equal(0, fighter.BattleIndex);
        Assert.Equal(MapPartType.Locked, part.Type);
        Assert.Null(Model<ExploreModel, ExploreModelEventType>.Instance.GetExploreVo(part));
    }

    [Fact]
    public void NoTeamNoExpedition()
    {
        MapPartVo part = TapALockedPartWithTwoResidents();
        int gold = WalletModel.Instance.Gold;
        Assert.True(PlayerHost.Click("StartBtn"));

        Assert.Contains("没有选择出战成员，不可探索。", PlayerHost.Ui());
        Assert.True(UIManager.Instance.IsOpen(typeof(ExplorePanel)));
        Assert.Equal(MapPartType.Locked, part.Type);
        Assert.Equal(gold, WalletModel.Instance.Gold);
    }
}
