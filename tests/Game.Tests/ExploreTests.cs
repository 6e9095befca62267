/*
 * Drives exploring through the UI and checks the results over many frames. Each test first brings
 * the town to a point where a locked map part can be tapped, then picks a resident and sends the
 * team out. It follows the part's type, the wallet, the ExploreModel and CaveModel records and the
 * fighter's state. Outcomes that depend on chance are steered by raising the fighter's attack or
 * lowering its health. Waits are capped loops of frames that stop as soon as the awaited state
 * appears, and the assertions after each loop report a timeout as a failure.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ExploreTests
{
    private static RiskerModel Riskers { get { return Model<RiskerModel, RiskerModelEvent>.Instance; } }

    // The town with two huts and two residents (task 2 done, so exploring is open), and a locked part tapped
    private static MapPartVo TapALockedPartWithTwoResidents()
    {
        GameRun.ToTownPastStory();
        // Each pass builds one hut (build id 1101) from the build menu and waits 90 frames before
        // SureBtn places it.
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
            // The immigrant list is read again on each pass, and its current first entry is
            // accepted each time.
            Riskers.AcceptImmigrant(Riskers.GetImmigrantList()[0].Id);
            PlayerHost.Frames(2);
        }
        // The first locked part is chosen. Tapping the midpoint of its PartRect along each axis
        // opens ExplorePanel.
        MapPartVo part = Model<MapModel, MapModelEventType>.Instance.GetMapParts(MapPartType.Locked)[0];
        PlayerHost.TapMap(part.PartRect.x + part.PartRect.width / 2, part.PartRect.y + part.PartRect.height / 2);
        PlayerHost.Frames(2);
        Assert.True(UIManager.Instance.IsOpen(typeof(ExplorePanel)));
        return part;
    }

    /// <summary>
    /// Taps the same centre point that the setup uses, then waits two frames for whatever panel the
    /// tap opens.
    /// </summary>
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
        // Selects the first listed resident, so the member counter reads 1/4. The shown cost is
        // kept so it can be compared with the gold taken when the team starts.
        Assert.True(PlayerHost.Click("ActorInfo(Clone)"));
        Assert.Equal("1/4", PlayerHost.Find("MemberInfoValueText").GetComponent<Text>().text);
        int cost = int.Parse(PlayerHost.Find("CostInfoValueText").GetComponent<Text>().text);
        Assert.True(PlayerHost.Click("StartBtn"));

        // Starting closes the panel, marks the part Exploring and takes exactly the shown cost
        // from the wallet.
        Assert.False(UIManager.Instance.IsOpen(typeof(ExplorePanel)));
        Assert.Equal(MapPartType.Exploring, part.Type);
        Assert.Equal(gold - cost, WalletModel.Instance.Gold);
        // 600 frames give the team time to set out. After that the first fighter is expected in
        // the BattleActor state.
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
        // Recalling ends the expedition: the fighter's BattleIndex returns to 0, the part goes
        // back to Locked and its ExploreVo is removed.
        Assert.True(PlayerHost.Click("RepatriateBtn"));
        PlayerHost.Frames(2);

        Assert.False(UIManager.Instance.IsOpen(typeof(BattleViewePanel)));
        Assert.Equal(0, fighter.BattleIndex);
        Assert.Equal(MapPartType.Locked, part.Type);
        Assert.Null(Model<ExploreModel, ExploreModelEventType>.Instance.GetExploreVo(part));
    }

    /// <summary>
    /// Picks the first listed resident in the open ExplorePanel, starts the expedition and returns
    /// the record now held for the part.
    /// </summary>
    private static ExploreVo SendTheFirstResident(MapPartVo part)
    {
        Assert.True(PlayerHost.Click("ActorInfo(Clone)"));
        Assert.True(PlayerHost.Click("StartBtn"));
        return Model<ExploreModel, ExploreModelEventType>.Instance.GetExploreVo(part);
    }

    [Fact]
    public void AWonExpeditionOpensThePartAndItsResultIsCollected()
    {
        MapPartVo part = TapALockedPartWithTwoResidents();
        // 玩家已完成任务5：结算时弹出结果界面（可看影片加倍）
        TaskhModelVo tasks = (TaskhModelVo)typeof(TaskModel).GetField("m_ModelVo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Model<TaskModel, TaskModelEvent>.Instance);
        tasks.Finished.Add(5);
        ExploreVo explore = SendTheFirstResident(part);
        IActor fighter = Singleton<MapManager>.Instance.GetActor(explore.Fighters[0]);
        fighter.ProVo.Atk = 100; // 身强力壮，胜负不靠运气
        // Waits at most 40 × 100 = 4000 frames, stopping as soon as BattleResultPanel opens.
        for (int i = 0; i < 40 && !UIManager.Instance.IsOpen(typeof(BattleResultPanel)); i++)
        {
            PlayerHost.Frames(100);
        }

        Assert.True(UIManager.Instance.IsOpen(typeof(BattleResultPanel)));
        // A win opens the part (Enabled) and drops its expedition record while the result panel is
        // still showing.
        Assert.Equal(MapPartType.Enabled, part.Type);
        Assert.Null(Model<ExploreModel, ExploreModelEventType>.Instance.GetExploreVo(part));
        Assert.Contains("2倍奖励", PlayerHost.Find("BattleResultPanel/Window/DescText").GetComponent<Text>().text);
        Assert.StartsWith("居民金币+100", PlayerHost.Find("BattleResultPanel/Window/Gold/GoldValueText").GetComponent<AdvancedText>().text);
        // Research and the fighter's gold are read before closing, because collecting happens on
        // close: research rises by 5 and the fighter's gold grows.
        int research = WalletModel.Instance.Research, gold = fighter.Gold;
        Assert.True(PlayerHost.Click("BattleResultPanel/Window/CloseBtn"));

        Assert.False(UIManager.Instance.IsOpen(typeof(BattleResultPanel)));
        Assert.Equal(research + 5, WalletModel.Instance.Research);
        Assert.True(fighter.Gold > gold);
    }

    [Fact]
    public void AFighterBeatenInBattleFallsAndTheExpeditionGoesOn()
    {
        MapPartVo part = TapALockedPartWithTwoResidents();
        ExploreVo explore = SendTheFirstResident(part);
        IActor fighter = Singleton<MapManager>.Instance.GetActor(explore.Fighters[0]);
        fighter.ProVo.Hp = 5; // 带伤出征
        // Waits at most 20 × 100 frames for the weakened fighter to fall.
        for (int i = 0; i < 20 && !fighter.IsDead; i++)
        {
            PlayerHost.Frames(100);
        }

        Assert.Equal(IdeaStateType.FallDown, fighter.IdeaStateType);
        // A fallen fighter keeps the expedition's BattleIndex, the part stays Exploring and no
        // result panel opens. The battle log under that index ends with the retreat line.
        Assert.Equal(explore.ConfigVo.Index, fighter.BattleIndex);
        Assert.Equal(MapPartType.Exploring, part.Type);
        Assert.False(UIManager.Instance.IsOpen(typeof(BattleResultPanel)));
        Assert.Contains(Singleton<BattleManager>.Instance.GetParser(fighter.BattleIndex).Config.Logs, log => log.EndsWith("重伤倒地，撤离战场。"));
    }

    [Fact]
    public void ATeamClearsACave()
    {
        TapALockedPartWithTwoResidents();
        // Closes the ExplorePanel opened by the setup so the next tap reaches the cave.
        Assert.True(PlayerHost.Click("CloseBtn"));
        // 洞穴所在的区域, 和从城镇过去一路的区域, 已一块块探索 (洞穴随机放在未开放的区域里; 未知区域不可走)
        BuildProxy cave = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(BuildType.Cave)[0];
        MapModel map = Model<MapModel, MapModelEventType>.Instance;
        Vector2Int parentPart = map.GetTile(cave.IsoPosition).TileVo.ParentPart;
        MapPartVo part = map.GetMapParts(MapPartType.Enabled)[0];
        // Walks from the first enabled part toward the cave's part, first along x and then along
        // y, one part per step, opening and redrawing each part it passes. For example, from (2,3)
        // to (4,1) it visits (3,3), (4,3), (4,2) and then (4,1).
        while (part.x != parentPart.x || part.y != parentPart.y)
        {
            part = part.x != parentPart.x ? map.GetMapPart(part.x + Math.Sign(parentPart.x - part.x), part.y) : map.GetMapPart(part.x, part.y + Math.Sign(parentPart.y - part.y));
            part.Type = MapPartType.Enabled;
            Singleton<MapManager>.Instance.RefreshPart(part);
        }
        PlayerHost.TapMap(cave.IsoPosition.x, cave.IsoPosition.y);
        PlayerHost.Frames(2);
        Assert.Equal("探索洞穴", PlayerHost.Find("ExplorePanel/Window/TitleText").GetComponent<Text>().text);
        Assert.True(PlayerHost.Click("ActorInfo(Clone)"));
        Assert.True(PlayerHost.Click("StartBtn"));
        // The id is kept because the cave's records go away once it is cleared. The loop waits up
        // to 4000 frames for its CaveVo to disappear.
        long caveId = cave.Id;
        CaveVo vo = Model<CaveModel, CaveModelEventType>.Instance.GetVo(caveId);
        Singleton<MapManager>.Instance.GetActor(vo.Fighters[0]).ProVo.Atk = 100; // 身强力壮，胜负不靠运气
        for (int i = 0; i < 40 && Model<CaveModel, CaveModelEventType>.Instance.GetVo(caveId) != null; i++)
        {
            PlayerHost.Frames(100);
        }

        // A cleared cave leaves neither a CaveVo nor a building, and ExploreCount becomes 1.
        Assert.Null(Model<CaveModel, CaveModelEventType>.Instance.GetVo(caveId));
        Assert.Null(Model<BuildModel, BuildModelEventType>.Instance.GetBuild(caveId));
        Assert.Equal(1, Model<CaveModel, CaveModelEventType>.Instance.ExploreCount);
    }

    [Fact]
    public void NoTeamNoExpedition()
    {
        MapPartVo part = TapALockedPartWithTwoResidents();
        int gold = WalletModel.Instance.Gold;
        // Starting with no member chosen only shows a message: the panel stays open, the part
        // stays Locked and the gold is unchanged.
        Assert.True(PlayerHost.Click("StartBtn"));

        Assert.Contains("没有选择出战成员，不可探索。", PlayerHost.Ui());
        Assert.True(UIManager.Instance.IsOpen(typeof(ExplorePanel)));
        Assert.Equal(MapPartType.Locked, part.Type);
        Assert.Equal(gold, WalletModel.Instance.Gold);
    }
}
