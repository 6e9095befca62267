using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// A short name for the wild enemy model, which these tests read often.
    /// </summary>
    private static WildEnemyModel Wild => Model<WildEnemyModel, WildEnemyModelEvent>.Instance;

    // 任务5 unlocks the wild enemies and diplomacy; a new game has to explore 5 map parts for it, so the test marks it finished
    private static void FinishTask5()
    {
        // This reaches the private save object by reflection, since the task list has no public
        // setter.
        object vo = typeof(TaskModel).GetField("m_ModelVo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Model<TaskModel, TaskModelEvent>.Instance);
        ((List<int>)vo.GetType().GetField("Finished").GetValue(vo)).Add(5);
        // The event makes listeners act at once; the first wave check in AWaveSpawns... relies on
        // it. Adding to the list alone would go unseen until they next looked.
        Model<TaskModel, TaskModelEvent>.Instance.DispatchEvent(TaskModelEvent.TaskComplete);
    }

    private static List<IActor> Actors()
    {
        object store = typeof(MapManager).GetField("m_ActorStore", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Singleton<MapManager>.Instance);
        // The result is copied into a list, so callers can keep reading it while actors die and
        // leave the store.
        return ((Dictionary<long, IActor>)store).Values.ToList();
    }

    private static VisitorModel Visitors => Model<VisitorModel, VisitorModelEventType>.Instance;

    // the towns FriendshipPanel lists, each with whether its friendship shows
    private static string Towns => string.Join(",", PlayerHost.Find("FriendshipPanel/Window/ScrollView/Viewport/Content").transform.Cast<UnityEngine.Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.Find("NameText").GetComponent<Text>().text + ":" + t.Find("FriendshipValueText").gameObject.activeSelf));

    // task 5 done and a resident with a home (a hut placed as BuildPreviewManager.OnMouseLeftUp places it, the
    // immigrant accepted as ImmigrantPanel's accept does), sent from FriendshipPanel to clear the road to the first town
    private static TownVo SendAResidentToClearTheRoad()
    {
        GameRun.ToTown();
        // 外交在任务5完成后开启
        Assert.True(PlayerHost.Click("DiplomacyBtn"));
        // Before task 5 the button only shows a notice and opens nothing.
        Assert.False(UIManager.Instance.IsOpen(typeof(FriendshipPanel)));
        Assert.Contains("功能尚未开启", PlayerHost.Ui());
        FinishTask5();
        // The immigrant needs this hut at (7,0) to have a home before being accepted.
        BuildModel.Instance.CreateBuild(BuildModel.Instance.GetBuildVoFromLo(Map.BuildConfigLO.Get(1101), new Vector2Int(7, 0)));
        RiskerModel risker = Model<RiskerModel, RiskerModelEvent>.Instance;
        risker.AcceptImmigrant(risker.GetImmigrantList()[0].Id);
        PlayerHost.Frames(2);
        Assert.True(PlayerHost.Click("DiplomacyBtn"));
        Assert.True(UIManager.Instance.IsOpen(typeof(FriendshipPanel)));
        // only the towns that need no other town
        Assert.Equal("晨曦镇:False", Towns);

        Assert.True(PlayerHost.Click("ExploreBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(FriendshipPanel)));
        Assert.True(UIManager.Instance.IsOpen(typeof(ExplorePanel)));
        Assert.Equal("疏通道路", PlayerHost.Find("ExplorePanel/Window/TitleText").GetComponent<Text>().text);
        Assert.True(PlayerHost.Click("ActorInfo(Clone)"));
        Assert.True(PlayerHost.Click("StartBtn"));
        // While the road team is out, town 1 holds a ConfigVo. It is cleared when the road is done
        // or the team is recalled.
        TownVo town = Visitors.GetTownVo(1);
        Assert.NotNull(town.ConfigVo);
        Assert.True(PlayerHost.Click("DiplomacyBtn"));
        // While the team is out, the explore button is replaced by the battle view button.
        Assert.Null(PlayerHost.Find("ExploreBtn"));
        Assert.NotNull(PlayerHost.Find("SeeBattleBtn"));
        return town;
    }

    [Fact]
    public void DiplomacyListsTheTownsAndSendsATeamToClearTheRoad()
    {
        TownVo town = SendAResidentToClearTheRoad();
        IActor fighter = Singleton<MapManager>.Instance.GetActor(town.Fighters[0]);
        fighter.ProVo.Atk = 100; // 身强力壮，胜负不靠运气
        // task 5 also brought a wave of wild enemies: one seen on the way does not hold her in the road battle
        for (int i = 0; i < 60 && !town.IsUnlock; i++)
        {
            PlayerHost.Frames(100);
        }

        Assert.True(town.IsUnlock);
        Assert.Null(town.ConfigVo);
        // A BattleIndex of 0 means she is no longer bound to a battle.
        Assert.Equal(0, fighter.BattleIndex);
        // the open panel lists the next town; the cleared town shows its friendship
        Assert.Equal("晨曦镇:True,河湾城:False", Towns);
        // Friendship starts at 0 out of the level-0 total, so the text reads "0/total".
        Assert.Equal("0/" + Visitors.GetFriendshipTotal(0), PlayerHost.Find("FriendshipValueText").GetComponent<Text>().text);
        Assert.Equal("陌生", PlayerHost.Find("FriendshipDescText").GetComponent<Text>().text);
        Assert.True(PlayerHost.Click("FriendshipPanel/Window/CloseBtn"));

        // a new hotel takes its visitors from the unlocked town (VisitorJobParser); its town picker lists it
        BuildVo inn = BuildModel.Instance.GetBuildVoFromLo(Map.BuildConfigLO.Get(1103), new Vector2Int(9, 0));
        BuildModel.Instance.CreateBuild(inn);
        // 1 is the town id the road test reads with GetTownVo(1).
        Assert.Equal(1, inn.JobTask);
        UIManager.Instance.Open(typeof(HotelBuildInfoPanel), LayerType.StatePanel, new object[] { inn.Id });
        PlayerHost.Frames(1);
        Assert.Equal("晨曦镇", PlayerHost.Find("HotelBuildInfoPanel/Window/TownImage/NameText").GetComponent<Text>().text);
        Assert.True(PlayerHost.Click("TownImage"));
        Assert.Equal("晨曦镇", PlayerHost.Find("TownSelectPanel/Window/ScrollView/Viewport/Content/TownItem(Clone)/NameText").GetComponent<Text>().text);
        Assert.NotNull(PlayerHost.Find("TownItem(Clone)/ContactingBtn"));
    }

    [Fact]
    public void ARecalledRoadTeamLeavesTheRoadToClearAgain()
    {
        TownVo town = SendAResidentToClearTheRoad();
        IActor fighter = Singleton<MapManager>.Instance.GetActor(town.Fighters[0]);
        Assert.True(PlayerHost.Click("SeeBattleBtn"));
        Assert.True(PlayerHost.Click("RepatriateBtn"));
        PlayerHost.Frames(2);

        // A recall clears the road battle but leaves the town locked, so the road can be explored
        // again.
        Assert.Null(town.ConfigVo);
        Assert.False(town.IsUnlock);
        Assert.Equal(0, fighter.BattleIndex);
        Assert.True(PlayerHost.Click("DiplomacyBtn"));
        Assert.NotNull(PlayerHost.Find("ExploreBtn"));
    }

    [Fact]
    public void AWaveSpawnsOnceTheTaskIsDoneAndNotBeyondItsLimit()
    {
        GameRun.ToTown();
        // 300 frames pass without task 5: no wave spawns, however long the game runs.
        PlayerHost.Frames(300);
        Assert.Equal(0, Wild.GetWildEnemyAmount());

        FinishTask5();
        // the first check comes at once; the rule for 0..n parts allows one wave
        Assert.Equal(1, Wild.GetWildEnemyAmount());
        Assert.Contains(Actors(), a => a is WildEnemyActor);
        // The wave has spawned but none has been killed yet.
        Assert.Equal(0, Wild.GetKillWave());
    }

    // A resident, accepted as ImmigrantPanel's accept button does (RiskerModel.AcceptImmigrant), and a rally point
    // placed as BuildPreviewManager.OnMouseLeftUp places it
    private static RiskerActor ResidentAndRally(out BuildProxy rally)
    {
        GameRun.ToTown();
        FinishTask5();
        RiskerModel risker = Model<RiskerModel, RiskerModelEvent>.Instance;
        long id = risker.GetImmigrantList()[0].Id;
        risker.AcceptImmigrant(id);
        BuildVo vo = BuildModel.Instance.GetBuildVoFromLo(Map.BuildConfigLO.Get(1004), new Vector2Int(7, 0));
        BuildModel.Instance.CreateBuild(vo);
        rally = BuildModel.Instance.GetBuild(vo.Id);
        // Ten frames let the new resident and the rally point settle before anything is tapped.
        PlayerHost.Frames(10);
        return Singleton<MapManager>.Instance.GetActor<RiskerActor>(id);
    }

    [Fact]
    public void ResidentsOnTheRallyHuntTheWaveDownAndTheKillCounts()
    {
        RiskerActor resident = ResidentAndRally(out BuildProxy rally);
        // the rally point's panel, its first place, the resident picked
        PlayerHost.TapMap(rally.IsoPosition.x, rally.IsoPosition.y + 1);
        PlayerHost.Frames(2);
        Assert.True(UIManager.Instance.IsOpen(typeof(RallyBuildInfoPanel)));
        Assert.True(PlayerHost.Click("Assigner0"));
        Assert.True(PlayerHost.Click("ActorInfo(Clone)"));
        Assert.True(PlayerHost.Click("SureBtn"));
        Assert.Equal(new List<long> { resident.Id }, rally.BindWorkers);

        bool hpBarShown = false;
        // This checks every 10 frames, up to 1200 frames, whether the HP bar ever shows while the
        // resident attacks.
        for (int i = 0; i < 120 && Wild.GetKillWave() == 0; i++)
        {
            PlayerHost.Frames(10);
            hpBarShown |= resident.IdeaHandler.Idea == "HuntAttack" && resident.HpParser.Visible;
        }
        Assert.True(hpBarShown);
        Assert.Equal(1, Wild.GetKillWave());
        Assert.Equal(0, Wild.GetWildEnemyAmount());
        Assert.DoesNotContain(Actors(), a => a is WildEnemyActor);
        // The kill raises the wave count, removes the enemy actor, and gives the resident
        // experience.
        Assert.True(resident.Exp > 0);
    }

    [Fact]
    public void AnEnemyOutOfRangeIsChasedNotAttacked()
    {
        RiskerActor resident = ResidentAndRally(out BuildProxy rally);
        // what the rally point's worker picker calls
        BuildModel.Instance.AssignBuildWorker(rally.Id, resident.Id, true);
        // This waits up to 600 frames for an enemy to come into sight.
        for (int i = 0; i < 600 && resident.ViewRangeHandler.GetEnemyCount(false) == 0; i++)
        {
            PlayerHost.Frames(1);
        }
        // in sight, out of reach: chased, not hit
        IActor enemy = resident.ViewRangeHandler.GetNearlyEnemy(false);
        Assert.Equal(0, resident.AttackRangeHandler.GetEnemyCount());
        Assert.Equal("HuntChase", resident.IdeaHandler.Idea);
        // Full HP proves the enemy has not been hit while being chased.
        Assert.Equal(enemy.ProVo.HpMax, enemy.ProVo.Hp);

        // hit once in reach
        for (int i = 0; i < 300 && enemy.ProVo.Hp == enemy.ProVo.HpMax; i++)
        {
            PlayerHost.Frames(1);
        }
        Assert.True(enemy.ProVo.Hp < enemy.ProVo.HpMax);
        Assert.Equal("HuntAttack", resident.IdeaHandler.Idea);
    }

    [Fact]
    public void TheNextWaveComesAfterItsRefreshTime()
    {
        GameRun.ToTown();
        FinishTask5();
        // the wave's enemies die as WildEnemyActor reports a death
        for (IActor enemy = Actors().FirstOrDefault(a => a is WildEnemyActor); enemy != null; enemy = Actors().FirstOrDefault(a => a is WildEnemyActor))
        {
            // Actors() is read afresh on each pass, because a death can remove the actor from the
            // store.
            Wild.SetEnemyDead(enemy.Id);
        }
        Assert.Equal(1, Wild.GetKillWave());
        Assert.Equal(0, Wild.GetWildEnemyAmount());

        // checked every 5 s; the rule's refresh time is 300 s (the clock's float steps are some seconds here)
        float now = TimerHeap.Instance.Timestamp;
        // 250 is under the 300 s refresh time and 350 is over it. The 50 s margins absorb the 5 s
        // check interval and the clock's float steps.
        TimerHeap.Instance.FixTime(now + 250);
        // One frame lets the timed check run at the fixed time.
        PlayerHost.Frames(1);
        Assert.Equal(0, Wild.GetWildEnemyAmount());
        TimerHeap.Instance.FixTime(now + 350);
        PlayerHost.Frames(1);
        Assert.Equal(1, Wild.GetWildEnemyAmount());
        Assert.Contains(Actors(), a => a is WildEnemyActor);
    }

    [Fact]
    public void DefenseUpgradeRaisesTheLevelForItsCost()
    {
        GameRun.ToTown();
        // 已探索4块区域: 2级可再升
        while (Singleton<MapManager>.Instance.MapPartEnableAmount < 4)
        {
            // Index 0 of the locked list changes each pass, since an enabled part leaves it. The
            // loop ends only if each change raises MapPartEnableAmount.
            Model<MapModel, MapModelEventType>.Instance.GetMapParts(MapPartType.Locked)[0].Type = MapPartType.Enabled;
        }
        UIManager.Instance.Open(typeof(DefenseUpgradePanel), LayerType.PopPanel);
        PlayerHost.Frames(2);
        Assert.Equal("建筑加固 Lv.1", PlayerHost.Find("TechItem(Clone)/BuildInfo/TechNameText").GetComponent<Text>().text);
        ActorProVo rally = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(2).ProVo;
        int hpMax = rally.HpMax;

        Assert.True(PlayerHost.Click("UpgradeBtn"));
        Assert.Equal("建筑加固 Lv.2", PlayerHost.Find("TechItem(Clone)/BuildInfo/TechNameText").GetComponent<Text>().text);
        // the town's buildings of the type gain the level's HP
        Assert.True(rally.HpMax > hpMax);
        Assert.Equal(rally.HpMax, rally.Hp);
        // These are the wallet amounts after level 2's cost is paid.
        Assert.Equal(800, Model<WalletModel, WalletModelEvent>.Instance.Gold);
        Assert.Equal(10, Model<WalletModel, WalletModelEvent>.Instance.Research);
        // the cost shown is the next level's
        Assert.Equal("400", PlayerHost.Find("UpgradeGoldText").GetComponent<Text>().text);
        Assert.Equal("20", PlayerHost.Find("UpgradeResearchText").GetComponent<Text>().text);

        // not enough gold: refused
        Model<WalletModel, WalletModelEvent>.Instance.Gold = 0;
        // The click result is not asserted; only the unchanged level is checked.
        PlayerHost.Click("UpgradeBtn");
        Assert.Equal("建筑加固 Lv.2", PlayerHost.Find("TechItem(Clone)/BuildInfo/TechNameText").GetComponent<Text>().text);
    }
}
