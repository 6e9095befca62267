/*
 * Follows residents and visitors through daily life over simulated time. The tests cover day
 * changes with upkeep and aid, the town reports, resting, shopping, illness and fainting, visitor
 * buses and the immigrant refresh. Time moves by TimerHeap.FixTime close to the next day boundary
 * and then by frames. Waits are capped loops that end on the awaited state, and the assertions
 * after each loop turn a timeout into a failure. TownWithResidents sets up most tests with a hut
 * and two accepted immigrants, the first of whom lives in the hut.
 */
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
        // The next day starts at the current timestamp's whole days plus one, times the day
        // length. For example, with OneDaySecond 300 and a timestamp of 700: floor(2.33) + 1 = 3,
        // so next is 900 and the clock is set to 884.
        float next = (Mathf.FloorToInt(TimerHeap.Instance.Timestamp / User.OneDaySecond) + 1f) * User.OneDaySecond;
        TimerHeap.Instance.FixTime(next - 16);
        // Waits up to 40 × 30 frames for the day count to change. The final assertion then
        // requires exactly one step.
        for (int i = 0; i < 40 && User.GetTotalDay() == day; i++)
        {
            PlayerHost.Frames(30);
        }
        // 新一天打开的界面在下一帧显示
        PlayerHost.Frames(2);
        Assert.Equal(day + 1, User.GetTotalDay());
    }

    [Fact]
    public void ANewDayTakesTheUpkeepAndABankruptTownGetsAid()
    {
        GameRun.ToTown();
        int gold = Wallet.Gold;
        // The upkeep is the buildings' total maintenance, read before the day passes so it can be
        // compared afterwards.
        int upkeep = Builds.GetTotalMaintain();
        Assert.True(upkeep > 0);

        PassToNextDay();
        Assert.Equal(gold - upkeep, Wallet.Gold);
        // The message carries the upkeep as a negative number; for example, an upkeep of 50 shows
        // as -50 in the text.
        Assert.Contains("新的一天开始了,支出维护费用共计:" + -upkeep + "金币", PlayerHost.Ui());

        // 破产时获得援助
        Wallet.Gold = 1;
        // Starting the day with 1 gold ends it at exactly 300, the amount of the aid.
        PassToNextDay();
        Assert.Equal(300, Wallet.Gold);
        Assert.Contains("小镇破产了！邻近城镇送来了300金币的援助。", PlayerHost.Ui());
    }

    [Fact]
    public void TheTownButtonShowsTheTownAndItsReports()
    {
        GameRun.ToTown();
        // One day passes first so that the reports hold an upkeep entry.
        PassToNextDay();
        Assert.True(PlayerHost.Click("TownBtn"));
        Assert.True(UIManager.Instance.IsOpen(typeof(TownInfoPanel)));
        Assert.Equal(User.UserName, PlayerHost.Find("TownNameText").GetComponent<Text>().text);
        // a new town's own buildings, not the trees and caves of the map
        int builds = Resources.Load<DefaultMapSetting>("_12SerializData/DefaultMapSetting").DefaultBuilds.Count;
        Assert.Equal(builds.ToString(), PlayerHost.Find("TownInfo/BuildValueText").GetComponent<Text>().text);

        // 新一天的维护费记入日报与周报
        string upkeep = "-" + Builds.GetTotalMaintain();
        Assert.True(PlayerHost.Click("日报"));
        Assert.Equal(upkeep, PlayerHost.Find("DayReportInfo/MaintainValueText").GetComponent<Text>().text);
        Assert.Equal(upkeep, PlayerHost.Find("DayReportInfo/TotalGoldIncomeValueText").GetComponent<Text>().text);
        // Switching to the day report hides the TownInfo part of the panel.
        Assert.Null(PlayerHost.Find("TownInfo"));
        Assert.True(PlayerHost.Click("周报"));
        Assert.Equal(upkeep, PlayerHost.Find("WeekReportInfo/MaintainValueText").GetComponent<Text>().text);
        Assert.True(PlayerHost.Click("CloseBtn"));
        PlayerHost.Frames(30);
        Assert.False(UIManager.Instance.IsOpen(typeof(TownInfoPanel)));
    }

    // The town with a hut built from the build menu and two residents, accepted as ImmigrantPanel's accept button
    // does (RiskerModel.AcceptImmigrant); the first lives in the hut. The guide then leaves the camera free.
    private static RiskerActor TownWithResidents()
    {
        GameRun.ToTownPastStory();
        // near always returns true, so only a red preview makes DragMap move the hut.
        GameRun.Build("生活", 1101, b => true);
        // The first immigrant's id is kept to look up his actor later. The second accept takes
        // whatever is first in the list by then.
        long id = Riskers.GetImmigrantList()[0].Id;
        Riskers.AcceptImmigrant(id);
        Riskers.AcceptImmigrant(Riskers.GetImmigrantList()[0].Id);
        PlayerHost.Frames(60);
        RiskerActor actor = Singleton<MapManager>.Instance.GetActor<RiskerActor>(id);
        // A Home above 0 shows that the new hut became his home.
        Assert.True(actor.Home > 0);
        return actor;
    }

    [Fact]
    public void ATiredResidentGoesHomeToRest()
    {
        RiskerActor actor = TownWithResidents();

        // 精力低于30时回家休息
        actor.Energy = 20;
        // Waits up to 60 × 30 frames for him to enter his home, then checks that GoHomeRest was
        // the idea taking him there.
        for (int i = 0; i < 60 && actor.EntryBuildId != actor.Home; i++)
        {
            PlayerHost.Frames(30);
        }
        Assert.Equal("GoHomeRest", actor.IdeaHandler.Idea);
        Assert.Equal(actor.Home, actor.EntryBuildId);
        // Six more 30-frame spans at home raise energy above 90, and he moves on to another idea.
        PlayerHost.Frames(6 * 30);
        Assert.True(actor.Energy > 90);
        Assert.NotEqual("GoHomeRest", actor.IdeaHandler.Idea);
    }

    // Goods reach a shop's store as its production does (BuildProxy.AddItemToStore)
    [Fact]
    public void AHungryResidentBuysFoodAndABetterHatNearHome()
    {
        RiskerActor actor = TownWithResidents();
        // DragMap moves the bakery (1301) preview until actor.IsValidWorkRect accepts its place.
        BuildProxy bakery = GameRun.Build("商店", 1301, b => actor.IsValidWorkRect(b));
        Assert.Equal(1301, bakery.Vo.BaseId);
        // One food item (200101) and one hat (310101) go straight into the store.
        bakery.AddItemToStore(Model<ItemModel, BaseModelEvent>.Instance.GetNewItemVoDate(200101, 1));
        bakery.AddItemToStore(Model<ItemModel, BaseModelEvent>.Instance.GetNewItemVoDate(310101, 1));
        int gold = Wallet.Gold;

        // 饱食低于30时去买吃的
        actor.Satiation = 20;
        // Waits until a hat is worn; by then satiation must also be above 50.
        for (int i = 0; i < 60 && actor.GetUsingEquip(ItemType.Hat) == null; i++)
        {
            PlayerHost.Frames(30);
        }
        Assert.True(actor.Satiation > 50);
        Assert.Equal(310101, actor.GetUsingEquip(ItemType.Hat).Id);
        // The two purchases, at 10 and 15 gold, come off his 100 gold and go to the town wallet
        // and the resident consume record. Both store counts end at 0.
        Assert.Equal(100 - 10 - 15, actor.Gold);
        Assert.Equal(gold + 10 + 15, Wallet.Gold);
        Assert.Equal(10 + 15, User.GetRecordVo().RiskerConsumeGold);
        Assert.Equal(0, bakery.GetItemAmount(200101) + bakery.GetItemAmount(310101));
    }

    private static VisitorModel Visitors { get { return Model<VisitorModel, VisitorModelEventType>.Instance; } }

    // A hotel linked to a town (its screen, then the town picker) gets a bus of visitors; they shop at a bakery
    // near the hotel, rest at the hotel, board the bus and leave
    [Fact]
    public void AVisitorBusBringsVisitorsWhoShopRestAndLeave()
    {
        TownWithResidents();
        BuildProxy hotel = GameRun.Build("生活", 1103, b => true);
        int size = Builds.GetHomeAffectSize();
        // The bakery must lie within GetHomeAffectSize of the hotel on both axes. For example,
        // with size 5 and the hotel at (10,10), x and y must each be between 6 and 14.
        BuildProxy bakery = GameRun.Build("商店", 1301, b => Mathf.Abs(b.IsoPosition.x - hotel.IsoPosition.x) < size && Mathf.Abs(b.IsoPosition.y - hotel.IsoPosition.y) < size);
        // Six food items are stocked, and by the end all six are sold at 10 gold each.
        for (int i = 0; i < 6; i++)
        {
            bakery.AddItemToStore(Model<ItemModel, BaseModelEvent>.Instance.GetNewItemVoDate(200101, 1));
        }
        // 城镇1已解锁 (探索胜利时 VisitorModel.ExploreComplete 所设)
        Visitors.GetTownVo(1).IsUnlock = true;
        // Tapping the hotel opens its screen. TownImage and then SelectBtn link town 1, which sets
        // JobTask to 1 and creates a group of three visitors.
        PlayerHost.TapMap(hotel.IsoPosition.x, hotel.IsoPosition.y);
        PlayerHost.Frames(2);
        Assert.True(PlayerHost.Click("TownImage"));
        Assert.True(PlayerHost.Click("SelectBtn"));
        Assert.Equal(1, hotel.Vo.JobTask);
        VisitorGroupVo group = Visitors.GetVisitorGroupVo(hotel.Id);
        Assert.Equal(3, group.Visitors.Count);
        int gold = Wallet.Gold;

        // Waits up to 120 × 30 frames for the hotel's visitor group to end.
        for (int i = 0; i < 120 && Visitors.HasVisitorGroup(hotel.Id); i++)
        {
            PlayerHost.Frames(30);
        }
        Assert.False(Visitors.HasVisitorGroup(hotel.Id));
        // All three visitors complete and board, and the bus actor is then removed from the map.
        // Town 1's friendship reaches 10 and one visit is recorded.
        Assert.Equal(3, group.CompleteVisitors.Count);
        Assert.Equal(3, group.Bus.LeaveActors.Count);
        Assert.Null(Singleton<MapManager>.Instance.GetActor(group.Bus.Id));
        Assert.Equal(10, Visitors.GetTownVo(1).Friendship);
        Assert.Equal(gold + 6 * 10, Wallet.Gold);
        Assert.Equal(6 * 10, User.GetRecordVo().VisitorConsumeGold);
        Assert.Equal(1, User.GetRecordVo().VisitAmount);
        Assert.Equal(0, bakery.GetItemAmount(200101));
    }

    // 每2天刷新一批移民
    [Fact]
    public void ImmigrantsRefreshEveryTwoDays()
    {
        GameRun.ToTown();
        // The first immigrant object is kept. After one day it is still the same instance; after
        // two days the list holds three entries and this one is gone.
        RiskerVo first = Riskers.GetImmigrantList()[0];
        PassToNextDay();
        Assert.Same(first, Riskers.GetImmigrantList()[0]);
        PassToNextDay();
        Assert.Equal(3, Riskers.GetImmigrantList().Count);
        Assert.DoesNotContain(first, Riskers.GetImmigrantList());
    }

    // 健康低于30时得到减速的buff，到时消失；生命耗尽时倒地，同伴把他抱回家，在家养好后起身
    [Fact]
    public void AnIllResidentSlowsForAWhileAndAFaintedOneIsCarriedHomeByAFriend()
    {
        RiskerActor actor = TownWithResidents();
        RiskerActor friend = Singleton<MapManager>.Instance.GetActor<RiskerActor>(Riskers.GetRsidentList().Find(id => id != actor.Id));
        var buffEvents = new System.Collections.Generic.List<object>();
        // Records each BuffUpdate argument so the order of buff events can be checked.
        actor.AddEventListener(ActorProType.BuffUpdate, (target, args) => buffEvents.Add(args));
        float speed = actor.MoveSpeed;

        // Setting health to 20 adds buff 3002 at once, raises exactly one event and cuts move
        // speed to 70%, compared to three decimals.
        actor.Health = 20;
        Assert.True(actor.HasBuffBaseId(3002));
        Assert.Equal(new object[] { 3002 }, buffEvents);
        Assert.Equal(speed * 0.7f, actor.MoveSpeed, 3);

        // 在外面, 倒在可走的地块上 (走路的随机偏移会让人落在路边建筑的格子上, 同伴寻路到不了那里)
        for (int i = 0; i < 600 && (actor.EntryBuildId > 0 || !Singleton<MapManager>.Instance.GetNode(actor.IsoPosition.x, actor.IsoPosition.y).Walkable); i++)
        {
            PlayerHost.Frames(1);
        }
        actor.FixHp(-actor.ProVo.HpMax);
        Assert.Equal(IdeaStateType.FallDown, actor.IdeaStateType);
        // His fall gives the friend buff 3006.
        Assert.True(friend.HasBuffBaseId(3006));
        bool aided = false;
        // Waits up to 200 × 15 frames for him to be inside his home. aided records whether the
        // friend's idea was AidFriend at any of the checks.
        for (int i = 0; i < 200 && actor.EntryBuildId != actor.Home; i++)
        {
            PlayerHost.Frames(15);
            aided |= friend.IdeaHandler.Idea == "AidFriend";
        }
        Assert.True(aided);
        Assert.Equal(actor.Home, actor.EntryBuildId);

        // At home he recovers to full health and gets up.
        for (int i = 0; i < 200 && actor.IsDead; i++)
        {
            PlayerHost.Frames(15);
        }
        Assert.False(actor.IsDead);
        Assert.Equal(actor.ProVo.HpMax, actor.ProVo.Hp);
        // 60秒后buff到期
        for (int i = 0; i < 100 && actor.HasBuffBaseId(3002); i++)
        {
            PlayerHost.Frames(30);
        }
        Assert.False(actor.HasBuffBaseId(3002));
        // 加上、(同伴倒地时自己也收到的)伤心、到期
        Assert.Equal(new object[] { 3002, 3006, 3002 }, buffEvents);
        // Once 3002 has expired, his speed is back to its starting value.
        Assert.Equal(speed, actor.MoveSpeed, 3);
    }
    // 没有家的居民倒地后无人抱走，原地恢复后起身
    [Fact]
    public void AFaintedResidentWithoutAHomeComesToWhereHeLies()
    {
        RiskerActor friend = TownWithResidents();
        // The first resident has the hut, so this other resident has no home (Home ≤ 0).
        RiskerActor actor = Singleton<MapManager>.Instance.GetActor<RiskerActor>(Riskers.GetRsidentList().Find(id => id != friend.Id));
        Assert.True(actor.Home <= 0);
        actor.FixHp(-actor.ProVo.HpMax);
        Vector3 at = actor.Position;
        // At each check he stays where he fell and the friend never takes AidFriend. He finally
        // gets up outside any building.
        for (int i = 0; i < 60 && actor.IsDead; i++)
        {
            Assert.Equal(at, actor.Position);
            PlayerHost.Frames(30);
            Assert.NotEqual("AidFriend", friend.IdeaHandler.Idea);
        }
        Assert.False(actor.IsDead);
        Assert.Equal(0, actor.EntryBuildId);
    }
}
