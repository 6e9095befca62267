/*
 * Exercises residents end to end through the town UI: taking immigrants at the recruit building,
 * refusals for gold or population, the resident card, renaming and reskinning, the roster's pages
 * and sorting, and the trait list. Recruit chains OpenImmigrants, the accept button and a close,
 * and returns the map actor of the newest resident; most tests build on it. Several tests write
 * straight into WalletModel or the resident list to set up edge cases. The ad-reward switch on
 * TGSDK is turned on only around the one video click that needs it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResidentTests
{
    /// <summary>
    /// Shared model singletons, read fresh on each access.
    /// </summary>
    private static RiskerModel Riskers => Model<RiskerModel, RiskerModelEvent>.Instance;

    private static WalletModel Wallet => Model<WalletModel, WalletModelEvent>.Instance;

    // 点击招募建筑打开移民面板；居民走在建筑前时点中的是居民(先于建筑)，关掉其卡片再点
    private static void OpenImmigrants()
    {
        // The recruit building is looked up by type and tapped one tile above its position, at y +
        // 1.
        BuildProxy recruit = Model<BuildModel, BuildModelEventType>.Instance.GetSingleBuild(BuildType.Recruit);
        PlayerHost.TapMap(recruit.IsoPosition.x, recruit.IsoPosition.y + 1);
        PlayerHost.Frames(2);
        // Retries up to 10 times. Each time it closes the card and waits 30 frames so the resident
        // can move off the tile; the assertion after the loop fails if the immigrant panel never
        // opened.
        for (int i = 0; i < 10 && UIManager.Instance.IsOpen(typeof(ActorPanel)); i++)
        {
            UIManager.Instance.Close(typeof(ActorPanel));
            PlayerHost.Frames(30);
            PlayerHost.TapMap(recruit.IsoPosition.x, recruit.IsoPosition.y + 1);
            PlayerHost.Frames(2);
        }
        Assert.True(UIManager.Instance.IsOpen(typeof(ImmigrantPanel)));
    }

    private static RiskerActor Recruit()
    {
        OpenImmigrants();
        Assert.True(PlayerHost.Click("AcceptBtn"));
        // The newest resident is taken to be the last id in the resident list.
        long id = Riskers.GetRsidentList().Last();
        UIManager.Instance.Close(typeof(ImmigrantPanel));
        PlayerHost.Frames(30);
        return Singleton<MapManager>.Instance.GetActor<RiskerActor>(id);
    }

    [Fact]
    public void AcceptingAnImmigrantAddsAResidentWithItsSkin()
    {
        GameRun.ToTown();
        OpenImmigrants();
        RiskerVo first = Riskers.GetImmigrantList()[0];
        Assert.Equal(first.Name, GameRun.TextOf("ImmigrantPanel/Window/ScrollView/Viewport/Content/ActorItem(Clone)/NameText"));
        // Gold is read just before accepting, so the charge for the first recruit (entry 1 of
        // RecruitCostConfigLO) can be checked.
        int gold = Wallet.Gold;

        Assert.True(PlayerHost.Click("AcceptBtn"));

        Assert.Equal(new List<long> { first.Id }, Riskers.GetRsidentList());
        Assert.Equal(gold - Actor.RecruitCostConfigLO.Get(1).Cost, Wallet.Gold);
        // The residents counter shows 1 out of ResidentMax.
        Assert.Equal("1/" + Riskers.ResidentMax, GameRun.TextOf("ResidentValueText"));
        RiskerActor actor = Singleton<MapManager>.Instance.GetActor<RiskerActor>(first.Id);
        // The new actor carries a RiskerSkin child on its display object.
        Assert.NotNull(actor.DisplyObject.transform.Find("RiskerSkin(Clone)"));
        // 新的一批候选人
        Assert.Equal(3, Riskers.GetImmigrantList().Count);
        Assert.DoesNotContain(first, Riskers.GetImmigrantList());
    }

    [Fact]
    public void RefreshingImmigrantsNeedsAWatchedVideo()
    {
        GameRun.ToTown();
        OpenImmigrants();
        List<RiskerVo> before = Riskers.GetImmigrantList().ToList();

        // The reward switch makes the video count as watched for this click only, and it is
        // switched back straight after.
        Together.TGSDK.SetRewardForTest(true);
        Assert.True(PlayerHost.Click("RefreshBtn"));
        Assert.True(PlayerHost.Click("VideoBtn"));
        Together.TGSDK.SetRewardForTest(false);
        Assert.Equal(3, Riskers.GetImmigrantList().Count);
        // None of the three new candidates is equal to any candidate from before the refresh.
        Assert.Empty(Riskers.GetImmigrantList().Intersect(before));
    }

    [Fact]
    public void APopulationAtItsLimitOrTooLittleGoldRefusesAnImmigrantButAFullHomeDoesNot()
    {
        GameRun.ToTown();
        // 没有住所也能接纳，居民无家可归
        RiskerActor homeless = Recruit();
        Assert.True(homeless.Home <= 0);

        OpenImmigrants();
        // One gold short of entry 2 of RecruitCostConfigLO, the price for a second resident; the
        // refusal keeps the roster at one.
        Wallet.Gold = Actor.RecruitCostConfigLO.Get(2).Cost - 1;
        Assert.True(PlayerHost.Click("AcceptBtn"));
        Assert.Contains("金币不足", PlayerHost.Ui());
        Assert.Single(Riskers.GetRsidentList());

        // Gold is set high, so only the population limit can refuse the next accept.
        Wallet.Gold = 10000;
        // Pads the list returned by GetRsidentList with placeholder ids from -ResidentAmount
        // downward until ResidentAmount reaches ResidentMax; the loop ends only because each Add
        // raises ResidentAmount.
        while (Riskers.ResidentAmount < Riskers.ResidentMax)
        {
            Riskers.GetRsidentList().Add(-Riskers.ResidentAmount);
        }
        Assert.True(PlayerHost.Click("AcceptBtn"));
        Assert.Contains("接纳的居民已达上限", PlayerHost.Ui());
        // The refusal charges nothing and adds nobody.
        Assert.Equal(10000, Wallet.Gold);
        Assert.Equal(Riskers.ResidentMax, Riskers.ResidentAmount);
    }

    [Fact]
    public void TheResidentCardShowsItsStateAndExpelRemovesIt()
    {
        GameRun.ToTown();
        RiskerActor actor = Recruit();

        // ResidentBtn opens the roster, and SeeSign opens the card of its row.
        Assert.True(PlayerHost.Click("ResidentBtn"));
        Assert.True(PlayerHost.Click("SeeSign"));
        Assert.True(UIManager.Instance.IsOpen(typeof(ActorPanel)));
        Assert.Equal(actor.Name, GameRun.TextOf("ActorNameText"));
        Assert.Equal(Actor.NatureConfigLO.Get(actor.Natures[0]).Name, GameRun.TextOf("TraitsText_1"));
        // Battle ability is shown as the current value followed by the base value in brackets, for
        // example 12(10).
        Assert.Equal(actor.ProVo.BattleAbility + "(" + actor.BaseProVo.BaseBattleAbility + ")", GameRun.TextOf("BattleAbilityValue"));
        // A new resident shows energy 100, its equipped weapon, and no hat.
        Assert.Equal("100", GameRun.TextOf("EnergyValue"));
        Assert.Equal(actor.GetUsingEquip(ItemType.Weapon).Lo.Name, GameRun.TextOf("WeaponValue"));
        Assert.Equal("无", GameRun.TextOf("HatValue"));
        Assert.NotEmpty(GameRun.TextOf("BehaviorDesc"));

        long id = actor.Id;
        // Expelling asks for confirmation. After SureBtn and 30 frames, the card is closed and the
        // resident is gone from both the list and the map.
        Assert.True(PlayerHost.Click("ExpelBtn"));
        Assert.True(PlayerHost.Click("SureBtn"));
        PlayerHost.Frames(30);
        Assert.False(UIManager.Instance.IsOpen(typeof(ActorPanel)));
        Assert.Empty(Riskers.GetRsidentList());
        Assert.Null(Singleton<MapManager>.Instance.GetActor<RiskerActor>(id));
    }

    [Fact]
    public void ATapOnAResidentOpensItsCard()
    {
        GameRun.ToTown();
        RiskerActor actor = Recruit();
        PlayerHost.Frames(60);
        // 指针按在走动的居民身上，松开时打开其卡片
        Vector3 at = Singleton<MapManager>.Instance.Camera.WorldToScreenPoint(actor.Position + new Vector3(0, 0.2f, 0));
        Input.mousePosition = new Vector3(at.x, at.y, 0);
        // The button is held for exactly one frame before release.
        Input.SetMouseButton(0, true);
        PlayerHost.Frames(1);
        Input.SetMouseButton(0, false);
        PlayerHost.Frames(2);
        Assert.True(UIManager.Instance.IsOpen(typeof(ActorPanel)));
        Assert.Equal(actor.Name, GameRun.TextOf("ActorNameText"));
    }

    [Fact]
    public void RenamePanelRenamesAndReskinsAResident()
    {
        GameRun.ToTown();
        RiskerActor actor = Recruit();
        UIManager.Instance.Open(typeof(RenamePanel), LayerType.PopPanel, actor.Id);
        PlayerHost.Frames(1);
        // The name field starts out filled with the current name.
        Assert.Equal(actor.Name, PlayerHost.Find("InputField").GetComponent<InputField>().text);

        // PlayerHost.Type writes the field; RenameBtn then applies the name and closes the panel.
        Assert.True(PlayerHost.Type("InputField", "新名字"));
        Assert.True(PlayerHost.Click("RenameBtn"));
        Assert.Equal("新名字", actor.Name);
        Assert.False(UIManager.Instance.IsOpen(typeof(RenamePanel)));

        // The skin object is kept to compare by reference: after ReskinBtn and VideoBtn the actor
        // holds a different ResidentSkinVo, and a RiskerSkin display child is still present.
        ResidentSkinVo skin = actor.GetSkinVo<ResidentSkinVo>();
        UIManager.Instance.Open(typeof(RenamePanel), LayerType.PopPanel, actor.Id);
        PlayerHost.Frames(1);
        Assert.True(PlayerHost.Click("ReskinBtn"));
        Assert.True(PlayerHost.Click("VideoBtn"));
        Assert.NotSame(skin, actor.GetSkinVo<ResidentSkinVo>());
        Assert.NotNull(actor.DisplyObject.transform.Find("RiskerSkin(Clone)"));
    }

    [Fact]
    public void TheRosterShowsItsPagesSortsAndOpensACard()
    {
        GameRun.ToTown();
        RiskerActor first = Recruit();
        RiskerActor second = Recruit();

        Assert.True(PlayerHost.Click("ResidentBtn"));
        Assert.True(UIManager.Instance.IsOpen(typeof(ResidentPanel)));
        // Before any sort, the rows come in recruitment order.
        Assert.Equal(new[] { first.Name, second.Name }, Rows("AbilityContent", "NameText"));

        // 按名字(编号)排序：升序，再点降序
        Assert.True(PlayerHost.Click("名字"));
        Assert.True(PlayerHost.Click("名字"));
        Assert.Equal(new[] { second.Name, first.Name }, Rows("AbilityContent", "NameText"));

        // Each tab header switches to its page, which is read through its own content container
        // and column name.
        Assert.True(PlayerHost.Click("生存"));
        Assert.Equal(new[] { "100", "100" }, Rows("SurvivalContent", "EnergyText"));
        Assert.True(PlayerHost.Click("特性"));
        Assert.Contains(Actor.NatureConfigLO.Get(first.Natures[0]).Name, Rows("NatureContent", "NatureText_1"));
        Assert.True(PlayerHost.Click("属性"));
        // Two rows, one for each resident.
        Assert.Equal(2, Rows("PropertyContent", "HpText").Length);
        Assert.True(PlayerHost.Click("装备"));
        // The equipment page shows the first row's weapon level as Lv. followed by the config
        // level.
        Assert.Equal("Lv." + first.GetUsingEquip(ItemType.Weapon).Lo.Level, Rows("EquipContent", "EquipLevelText")[0]);

        // SeeSign on the roster closes it and opens the card.
        Assert.True(PlayerHost.Click("SeeSign"));
        Assert.False(UIManager.Instance.IsOpen(typeof(ResidentPanel)));
        Assert.True(UIManager.Instance.IsOpen(typeof(ActorPanel)));
    }

    private static string[] Rows(string page, string column)
    {
        // Reads one column from each active row of a roster page. Inactive rows are skipped, and
        // within a row the first active Text with the column's name is taken, so a row without one
        // makes First throw.
        Transform content = PlayerHost.Find(page).transform.Find("ScrollView/Viewport/Content");
        return content.Cast<Transform>().Where(row => row.gameObject.activeSelf)
            .Select(row => row.GetComponentsInChildren<Text>().First(text => text.name == column && text.gameObject.activeInHierarchy).text).ToArray();
    }

    [Fact]
    public void TheTraitListShowsEveryPooledNature()
    {
        GameRun.ToTown();
        UIManager.Instance.Open(typeof(NatureInfoPanel), LayerType.PopPanel);
        PlayerHost.Frames(1);
        Transform content = PlayerHost.Find("NatureInfoPanel").transform.Find("Window/ScrollView/Viewport/Content");
        string[] names = content.Cast<Transform>().Where(row => row.gameObject.activeSelf).Select(row => row.Find("NameText").GetComponent<Text>().text).ToArray();
        // Every nature flagged IsPools must appear, in the order Dictionary.Values yields them,
        // and no others.
        Assert.Equal(Actor.NatureConfigLO.Dictionary.Values.Where(lo => lo.IsPools).Select(lo => lo.Name), names);
    }
}
