using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;
using Xunit;

public class EnemyTests
{
    private static WildEnemyModel Wild => Model<WildEnemyModel, WildEnemyModelEvent>.Instance;

    // 任务5 unlocks the wild enemies and diplomacy; a new game has to explore 5 map parts for it, so the test marks it finished
    private static void FinishTask5()
    {
        object vo = typeof(TaskModel).GetField("m_ModelVo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Model<TaskModel, TaskModelEvent>.Instance);
        ((List<int>)vo.GetType().GetField("Finished").GetValue(vo)).Add(5);
        Model<TaskModel, TaskModelEvent>.Instance.DispatchEvent(TaskModelEvent.TaskComplete);
    }

    private static List<IActor> Actors()
    {
        object store = typeof(MapManager).GetField("m_ActorStore", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Singleton<MapManager>.Instance);
        return ((Dictionary<long, IActor>)store).Values.ToList();
    }

    [Fact]
    public void DiplomacyListsTheTownsAndSendsATeamToClearTheRoad()
    {
        GameRun.ToTown();
        FinishTask5();
        Assert.True(PlayerHost.Click("DiplomacyBtn"));
        Assert.True(UIManager.Instance.IsOpen(typeof(FriendshipPanel)));
        // only the towns that need no other town
        Assert.Equal("晨曦镇", PlayerHost.Find("FriendshipPanel/Window/ScrollView/Viewport/Content/TownItem(Clone)/NameText").GetComponent<Text>().text);
        Assert.Single(PlayerHost.Find("FriendshipPanel/Window/ScrollView/Viewport/Content").transform.Cast<UnityEngine.Transform>().Where(t => t.gameObject.activeSelf));

        Assert.True(PlayerHost.Click("ExploreBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(FriendshipPanel)));
        Assert.True(UIManager.Instance.IsOpen(typeof(ExplorePanel)));
        Assert.Equal("疏通道路", PlayerHost.Find("ExplorePanel/Window/TitleText").GetComponent<Text>().text);
    }

    [Fact]
    public void AWaveSpawnsOnceTheTaskIsDoneAndNotBeyondItsLimit()
    {
        GameRun.ToTown();
        PlayerHost.Frames(300);
        Assert.Equal(0, Wild.GetWildEnemyAmount());

        FinishTask5();
        // the first check comes at once; the rule for 0..n parts allows one wave
        Assert.Equal(1, Wild.GetWildEnemyAmount());
        Assert.Contains(Actors(), a => a is WildEnemyActor);
        Assert.Equal(0, Wild.GetKillWave());
    }

    [Fact]
    public void AnEnemyOutOfRangeIsNotAttacked()
    {
        GameRun.ToTown();
        FinishTask5();
        // residents come through RiskerModel.AcceptImmigrant, what ImmigrantPanel's accept calls
        RiskerModel risker = Model<RiskerModel, RiskerModelEvent>.Instance;
        risker.AcceptImmigrant(risker.GetImmigrantList()[0].Id);
        PlayerHost.Frames(10);

        IActor enemy = Actors().First(a => a is WildEnemyActor);
        foreach (IActor resident in Actors().Where(a => a is ResidentActor))
        {
            Assert.Equal(0, resident.AttackRangeHandler.GetEnemyCount());
        }
        Assert.Equal(enemy.ProVo.HpMax, enemy.ProVo.Hp);
    }

    [Fact]
    public void DefenseUpgradeRaisesTheLevelForItsCost()
    {
        GameRun.ToTown();
        UIManager.Instance.Open(typeof(DefenseUpgradePanel), LayerType.PopPanel);
        PlayerHost.Frames(2);
        Assert.Equal("建筑加固 Lv.1", PlayerHost.Find("TechItem(Clone)/BuildInfo/TechNameText").GetComponent<Text>().text);

        Assert.True(PlayerHost.Click("UpgradeBtn"));
        Assert.Equal("建筑加固 Lv.2", PlayerHost.Find("TechItem(Clone)/BuildInfo/TechNameText").GetComponent<Text>().text);
        Assert.Equal(800, Model<WalletModel, WalletModelEvent>.Instance.Gold);
        Assert.Equal(10, Model<WalletModel, WalletModelEvent>.Instance.Research);

        // not enough gold: refused
        Model<WalletModel, WalletModelEvent>.Instance.Gold = 0;
        PlayerHost.Click("UpgradeBtn");
        Assert.Equal("建筑加固 Lv.2", PlayerHost.Find("TechItem(Clone)/BuildInfo/TechNameText").GetComponent<Text>().text);
    }
}
