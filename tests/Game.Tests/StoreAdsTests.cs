/*
 * Covers the paid and ad-driven flows and the feedback screens through the live UI: the recruit
 * building's video refresh, store purchases, the re-login reward built from an edited save, and
 * the tooltip and mask panels. Helpers open the recruit panel's refresh alert or the store, and
 * Shown reads a Text by path, so a wrong path throws rather than failing an assertion. TGSDK's
 * test reward switch is on only inside try/finally around a single video click, so a video
 * elsewhere pays nothing. Purchases are only tried declined or unpaid.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Together;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Videos, the store, the re-login reward and the feedback screens (alerts, messages, tooltips, masks)
public class StoreAdsTests
{
    private static UserModel User => Model<UserModel, UserModelEventType>.Instance;
    private static WalletModel Wallet => Model<WalletModel, WalletModelEvent>.Instance;
    /// <summary>
    /// Returns the live list, so tests copy it before acting on it.
    /// </summary>
    private static List<RiskerVo> Immigrants => Model<RiskerModel, RiskerModelEvent>.Instance.GetImmigrantList();

    private static string Shown(string path)
    {
        return PlayerHost.Find(path).GetComponent<Text>().text;
    }

    // The recruit building's panel, its refresh button and the video alert it raises
    private static void AskForAVideoRefresh()
    {
        GameRun.ToTown();
        BuildProxy recruit = Model<BuildModel, BuildModelEventType>.Instance.GetSingleBuild(BuildType.Recruit);
        // Taps the tile above the recruit building, then asks for a refresh; the alert offers only
        // a video, with no SureBtn.
        PlayerHost.TapMap(recruit.IsoPosition.x, recruit.IsoPosition.y + 1);
        PlayerHost.Frames(2);
        Assert.True(PlayerHost.Click("RefreshBtn"));
        Assert.Equal("观看影片可立即获得3个新的幸存者。", Shown("AlertPanel/Window/InfoText"));
        Assert.Null(PlayerHost.Find("AlertPanel/Window/Btns/SureBtn"));
    }

    private static void OpenStore()
    {
        GameRun.ToTown();
        Assert.False(UIManager.Instance.IsOpen(typeof(LoadingMaskPanel)));
        UIManager.Instance.Open(typeof(PayStorePanel), LayerType.PopPanel);
        PlayerHost.Frames(2);
    }

    [Fact]
    public void AWatchedVideoBringsNewImmigrants()
    {
        AskForAVideoRefresh();
        // Copied so the old candidates can still be compared after the refresh.
        List<RiskerVo> before = new List<RiskerVo>(Immigrants);
        TGSDK.SetRewardForTest(true);
        // try/finally turns the reward switch off even if the click assertion fails.
        try
        {
            Assert.True(PlayerHost.Click("AlertPanel/Window/Btns/VideoBtn"));
        }
        finally
        {
            TGSDK.SetRewardForTest(false);
        }
        Assert.False(UIManager.Instance.IsOpen(typeof(AlertPanel)));
        Assert.Equal(3, Immigrants.Count);
        // No new candidate is contained in the old copy.
        Assert.DoesNotContain(Immigrants, before.Contains);
        Assert.Contains("新一批的幸存者在移民局等待接纳", PlayerHost.Ui());
    }

    [Fact]
    public void AVideoClosedWithoutRewardOrDeclinedGivesNothing()
    {
        AskForAVideoRefresh();
        List<RiskerVo> before = new List<RiskerVo>(Immigrants);
        // Closing the alert declines the offer and leaves the list as it was.
        Assert.True(PlayerHost.Click("AlertPanel/Window/CloseBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(AlertPanel)));
        Assert.Equal(before, Immigrants);

        // A video played without the reward switch neither refreshes the list nor posts the
        // arrival message.
        Assert.True(PlayerHost.Click("RefreshBtn"));
        Assert.True(PlayerHost.Click("AlertPanel/Window/Btns/VideoBtn"));
        Assert.Equal(before, Immigrants);
        Assert.DoesNotContain("新一批的幸存者", PlayerHost.Ui());
    }

    [Fact]
    public void TheStoreListsItsItemsAndAsksBeforeBuying()
    {
        OpenStore();
        // Only the 商城 tab is listed, with two of the items and without 一袋宝石.
        Assert.Equal("商城", Shown("ToggleItem(Clone)/ToggleItemText"));
        Assert.Contains("免广告", PlayerHost.Ui());
        Assert.Contains("离线收益加倍", PlayerHost.Ui());
        Assert.DoesNotContain("一袋宝石", PlayerHost.Ui());

        // Clicking an item first opens an alert with its description and a cancel button instead
        // of buying.
        Assert.True(PlayerHost.Click("免广告"));
        Assert.StartsWith("永久免除看视频，直接获得奖励。", Shown("AlertPanel/Window/InfoText"));
        Assert.NotNull(PlayerHost.Find("AlertPanel/Window/Btns/CancelBtn"));
    }

    [Fact]
    public void AnUnpaidOrDeclinedPurchaseGrantsNothing()
    {
        OpenStore();
        Assert.True(PlayerHost.Click("离线收益加倍"));
        // Cancelling, then confirming without a payment result, never records the purchase; no
        // loading mask stays open, and the item is still offered.
        Assert.True(PlayerHost.Click("AlertPanel/Window/Btns/CancelBtn"));
        Assert.False(User.HasPayInfo(PayItemType.MoreOfflineReward));

        Assert.True(PlayerHost.Click("离线收益加倍"));
        Assert.True(PlayerHost.Click("AlertPanel/Window/Btns/SureBtn"));
        Assert.False(User.HasPayInfo(PayItemType.MoreOfflineReward));
        Assert.False(UIManager.Instance.IsOpen(typeof(LoadingMaskPanel)));
        Assert.DoesNotContain("购买成功", PlayerHost.Ui());
        Assert.Contains("离线收益加倍", PlayerHost.Ui());
    }

    [Fact]
    public void TheReLoginRewardPaysTheTimeAway()
    {
        GameRun.ToTown();
        Assert.True(PlayerHost.Click("SystemBtn"));
        // Saves, returns to the title and waits 120 frames before the save is edited.
        Assert.True(PlayerHost.Click("SaveBtn"));
        Assert.True(PlayerHost.Click("SystemBtn"));
        Assert.True(PlayerHost.Click("BackToMainBtn"));
        PlayerHost.Frames(120);
        // 三小时前离开
        var store = JsonConvert.DeserializeObject<Dictionary<string, string>>(PlayerPrefs.GetString("DDHGame_1"));
        var saved = (UserModelVo)StreamManager.Instance.GetVoFromByteStr(store["UserModel"]);
        saved.ExitTime -= 3 * 3600;
        store["UserModel"] = StreamManager.Instance.GetByteStr(saved);
        PlayerPrefs.SetString("DDHGame_1", JsonConvert.SerializeObject(store));
        Assert.True(PlayerHost.Click("LoadGameBtn"));
        Assert.True(PlayerHost.Click("LoadBtn"));
        // 300 frames for the load; gold and research are read after it as the baseline.
        PlayerHost.Frames(300);
        int gold = Wallet.Gold;
        int research = Wallet.Research;

        // Opened by hand with the same 10800, the panel reads as more than two hours away and
        // offers 200 gold and 10 research.
        UIManager.Instance.Open(typeof(ReLoginRewardPanel), LayerType.PopPanel, 3 * 3600f);
        PlayerHost.Frames(2);
        Assert.Equal("你离开了>2小时，小镇为你赚到了：", Shown("ReLoginRewardPanel/Window/DescText"));
        Assert.Equal("200", Shown("ReLoginRewardPanel/Window/Gold/GoldValueText"));
        Assert.Equal("10", Shown("ReLoginRewardPanel/Window/Research/ResearchValueText"));
        Assert.Null(PlayerHost.Find("PayBtn"));
        // Closing the panel pays both amounts and clears the pending reward, so GetReLoginRewards
        // then returns null.
        Assert.True(PlayerHost.Click("ReLoginRewardPanel/Window/CloseBtn"));

        Assert.False(UIManager.Instance.IsOpen(typeof(ReLoginRewardPanel)));
        Assert.Equal(gold + 200, Wallet.Gold);
        Assert.Equal(research + 10, Wallet.Research);
        Assert.Null(User.GetReLoginRewards());
        // opened again after the reward was taken: nothing to take
        UIManager.Instance.Open(typeof(ReLoginRewardPanel), LayerType.PopPanel, 3 * 3600f);
        PlayerHost.Frames(2);
        Assert.Equal("0", Shown("ReLoginRewardPanel/Window/Gold/VideoGoldValueText"));
    }

    [Fact]
    public void ATooltipShowsWhilePressedAndTheMasksShowAndClose()
    {
        GameRun.ToTown();
        GameObject gold = PlayerHost.Find("GoldValueText");
        // A press on the gold text shows a tooltip with the exact balance, and releasing removes
        // it.
        EventSystem.current.PointerDown(gold);
        PlayerHost.Frames(2);
        Assert.Equal(Wallet.Gold.ToString(), Shown("TooltipPanel/ToolTip/Rect/Text"));
        EventSystem.current.PointerUp();
        PlayerHost.Frames(1);
        Assert.Null(PlayerHost.Find("TooltipPanel/ToolTip"));

        // Both masks open on the Loading layer.
        UIManager.Instance.Open(typeof(LoadingMaskPanel), LayerType.Loading);
        PlayerHost.Frames(1);
        Assert.Equal("加载中……", Shown("LoadingMaskPanel/TextInfo"));

        // Opened with true, the screen masker rotates its Pic within 30 frames and closes when its
        // Masker is clicked.
        UIManager.Instance.Open(typeof(ScreenMaskerPanel), LayerType.Loading, true);
        PlayerHost.Frames(30);
        Assert.NotEqual(0f, PlayerHost.Find("ScreenMaskerPanel/Pic").transform.localEulerAngles.z);
        Assert.True(PlayerHost.Click("ScreenMaskerPanel/Masker"));
        Assert.False(UIManager.Instance.IsOpen(typeof(ScreenMaskerPanel)));
    }
}
