/*
 * Drives the game from the title screen through clicks and frame steps, then checks the stage, the
 * open panels, the HUD texts and the model singletons. The tests cover starting a new game, manual
 * and daily automatic saves, and loading a save after another game has run. They also cover the
 * disabled load button and the settings panel, whose choices are stored in PlayerPrefs.
 * BackToTitle is shared by several tests. It returns from the town through the system menu and
 * confirms the login stage before the next step.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The title's jobs: a new game, saving and loading, the settings
public class TitleTests
{
    /// <summary>
    /// These are expression-bodied properties, so each access reads whatever
    /// Model&lt;,&gt;.Instance holds at that moment; no instance is captured earlier, even across a
    /// reload.
    /// </summary>
    private static UserModel User => Model<UserModel, UserModelEventType>.Instance;
    private static WalletModel Wallet => Model<WalletModel, WalletModelEvent>.Instance;

    /// <summary>
    /// Must be called while the town is shown, because it clicks the town's system button. It fails
    /// the test if either click finds no target.
    /// </summary>
    private static void BackToTitle()
    {
        Assert.True(PlayerHost.Click("SystemBtn"));
        Assert.True(PlayerHost.Click("BackToMainBtn"));
        // Gives the stage switch 120 frames to complete before the login panel and stage type are
        // checked.
        PlayerHost.Frames(120);
        Assert.True(UIManager.Instance.IsOpen(typeof(LoginPanel)));
        Assert.Equal(StageType.Login, Singleton<StageManager>.Instance.CurStageType);
    }

    [Fact]
    public void NewGameStartsTheTownWithTheSettingValues()
    {
        GameRun.ToTown();

        Assert.Equal(StageType.Game, Singleton<StageManager>.Instance.CurStageType);
        Assert.False(UIManager.Instance.IsOpen(typeof(LoginPanel)));
        Transform map = GameObject.Find("MapRoot").transform;
        Assert.True(map.GetComponent<MapEntry>().enabled);
        Assert.True(map.Find("GroundTransform").childCount > 0);
        Assert.True(map.Find("BuildTransform").childCount > 0);
        // Passing panel.Name as the message makes a failure report which panel was missing.
        foreach (System.Type panel in new[] { typeof(BottomMenuPanel), typeof(DateMenuPanel), typeof(TaskMenuPanel), typeof(GuidePanel), typeof(PushRewardPanel), typeof(PopMsgPanel), typeof(TooltipPanel) })
        {
            Assert.True(UIManager.Instance.IsOpen(panel), panel.Name);
        }
        Assert.Equal("幸存者小镇", User.UserName);
        // The HUD must show the raw setting string, and the wallet must hold its parsed integer
        // value.
        string gold = Common.GameSettingLO.Get("User_InitGold").Content;
        Assert.Equal(int.Parse(gold), Wallet.Gold);
        Assert.Equal(gold, GameRun.TextOf("GoldValueText"));
        Assert.Equal(Common.GameSettingLO.Get("User_InitResearch").Content, GameRun.TextOf("ResearchValueText"));
        Assert.Equal(int.Parse(Common.GameSettingLO.Get("User_InitResearch").Content), Wallet.Research);
        // A new game starts on year 1, month 3, day 1; only the prefix is compared, so any hour
        // that follows is ignored.
        Assert.StartsWith("1年3月1日", GameRun.TextOf("DateText"));
    }

    [Fact]
    public void ASaveInTheTownIsListedAndLoadsBack()
    {
        GameRun.ToTown();
        Assert.True(PlayerHost.Click("SystemBtn"));
        Assert.True(PlayerHost.Click("SaveBtn"));
        // A successful save closes the settings panel and shows a pop-up message with the given
        // text.
        Assert.False(UIManager.Instance.IsOpen(typeof(SettingPanel)));
        Assert.Equal("进度保存成功", GameRun.TextOf("PopMsgPanel/LayoutRect/Root(Clone)/MsgInfo/Rect/Text"));
        // The in-game date is captured before leaving, so the save slot's GameTimeText can be
        // compared with it.
        string date = User.GetDate();
        BackToTitle();

        Assert.True(PlayerHost.Click("LoadGameBtn"));
        // The first listed slot is the automatic save. No day has passed yet, so an "Empty" marker
        // is still present.
        Assert.Equal("自动存档", GameRun.TextOf("FileIndexText"));
        Assert.NotNull(PlayerHost.Find("Empty"));
        // The manual save lands in the slot row that holds the LoadBtn. That row's label is
        // reached by going up two parents from the button.
        Assert.Equal("手动存档1", PlayerHost.Find("LoadBtn").transform.parent.parent.Find("FileIndexText").GetComponent<Text>().text);
        Assert.Equal("幸存者小镇", GameRun.TextOf("NameInfoText"));
        Assert.Equal(date, GameRun.TextOf("GameTimeText"));
        // Save time starts with the current year and a slash, so the slot records the real-world
        // time of saving.
        Assert.StartsWith(System.DateTime.Now.Year + "/", GameRun.TextOf("SaveTimeText"));
        Assert.Equal("1000", GameRun.TextOf("GoldText"));
        Assert.Equal("20", GameRun.TextOf("ResearchText"));
        Assert.Equal("0/6", GameRun.TextOf("PeopleText"));
        Assert.True(PlayerHost.Click("LoadBtn"));
        // 300 frames are allowed for the load to finish before the stage and HUD are checked.
        PlayerHost.Frames(300);

        Assert.Equal(StageType.Game, Singleton<StageManager>.Instance.CurStageType);
        Assert.False(UIManager.Instance.IsOpen(typeof(UserFilePanel)));
        Assert.True(UIManager.Instance.IsOpen(typeof(BottomMenuPanel)));
        Assert.Equal("幸存者小镇", User.UserName);
        Assert.Equal("1000", GameRun.TextOf("GoldValueText"));
    }

    [Fact]
    public void TheDailyAutoSaveFillsSlotZero()
    {
        GameRun.ToTown();
        float day = User.OneDaySecond;
        // Jumps one second before the next whole-day boundary. Example: with day 240 and Timestamp
        // 100, Floor(100/240)=0, giving (0+1)*240-1 = 239.
        TimerHeap.Instance.FixTime((Mathf.Floor(TimerHeap.Instance.Timestamp / day) + 1) * day - 1f);
        // 1234 is set before the day changes and 555 after it, so a slot showing 1234 proves the
        // automatic save was taken at the day change, not on leaving.
        Wallet.Gold = 1234;
        PlayerHost.Frames(60);
        Assert.StartsWith("1年3月2日", User.GetDate());
        Wallet.Gold = 555;
        BackToTitle();

        Assert.True(PlayerHost.Click("LoadGameBtn"));
        Assert.Equal("自动存档", GameRun.TextOf("FileIndexText"));
        Assert.StartsWith("1年3月2日", GameRun.TextOf("GameTimeText"));
        Assert.Equal("1234", GameRun.TextOf("GoldText"));
        Assert.True(PlayerHost.Click("LoadBtn"));
        PlayerHost.Frames(300);

        Assert.StartsWith("1年3月2日", User.GetDate());
        Assert.Equal(1234, Wallet.Gold);
    }

    [Fact]
    public void ASaveLoadedAfterAnotherGameGivesBackTheSameTown()
    {
        GameRun.ToTown();
        Wallet.Gold = 4321;
        Wallet.Research = 77;
        // After 900 frames the immigrant list is indexed at [0], so by then it must hold at least
        // one entry.
        PlayerHost.Frames(900);
        RiskerModel riskers = Model<RiskerModel, RiskerModelEvent>.Instance;
        long id = riskers.GetImmigrantList()[0].Id;
        riskers.AcceptImmigrant(id);
        // Only one stack of two items is added, which is why PackageItemAmount is expected to be 1
        // later.
        Singleton<MapManager>.Instance.GetActor<RiskerActor>(id).AddItemToPackage(new ItemVoData { Vo = new ItemVo { Id = 100101, Amount = 2 } });
        Assert.True(PlayerHost.Click("SystemBtn"));
        Assert.True(PlayerHost.Click("SaveBtn"));
        // The timestamp, build count and building tile count are recorded right after saving, so
        // the loaded town can be compared with them.
        float timestamp = User.Timestamp;
        int builds = Model<BuildModel, BuildModelEventType>.Instance.GetBuildAmount();
        int tiles = GameObject.Find("MapRoot").transform.Find("BuildTransform").childCount;
        BackToTitle();
        // Starting a new game resets gold to 1000, so the values seen after loading cannot be
        // leftovers from the saved session.
        Assert.True(PlayerHost.Click("NewGameBtn"));
        PlayerHost.Frames(300);
        Assert.Equal(1000, Wallet.Gold);
        BackToTitle();

        Assert.True(PlayerHost.Click("LoadGameBtn"));
        Assert.Equal("4321", GameRun.TextOf("GoldText"));
        Assert.Equal("77", GameRun.TextOf("ResearchText"));
        Assert.True(PlayerHost.Click("LoadBtn"));
        int frames = 0;
        // Polls one frame at a time, up to 300 frames, until the resident's actor exists again.
        // The loop exits with frames counting the frames used.
        for (; frames < 300 && Singleton<MapManager>.Instance.GetActor<RiskerActor>(id) == null; frames++)
        {
            PlayerHost.Frames(1);
        }
        // what the resident carried comes back with him
        Assert.Equal(1, Singleton<MapManager>.Instance.GetActor<RiskerActor>(id).PackageItemAmount);
        // Runs the rest of the 300-frame budget, so the loading time matches the other tests.
        PlayerHost.Frames(300 - frames);

        Assert.Equal(timestamp, User.Timestamp);
        // The timer clock resumes from the saved time. The 16-second margin covers the frames
        // stepped since loading.
        Assert.InRange(TimerHeap.Instance.Timestamp, timestamp, timestamp + 16f);
        Assert.Equal(4321, Wallet.Gold);
        Assert.Equal(77, Wallet.Research);
        Assert.Equal("4321", GameRun.TextOf("GoldValueText"));
        Assert.Equal(builds, Model<BuildModel, BuildModelEventType>.Instance.GetBuildAmount());
        Assert.Equal(tiles, GameObject.Find("MapRoot").transform.Find("BuildTransform").childCount);
    }

    [Fact]
    public void TheLoadButtonStaysDisabledWithoutASave()
    {
        GameRun.ToTitle();

        // Without any save, the button's click handler is disabled and the gray effect is on.
        Assert.False(PlayerHost.Find("LoadGameBtn").GetComponent<GameButton>().enabled);
        Assert.True(PlayerHost.Find("LoadGameBtn").GetComponent<BtnGrayFx>().enabled);
        // The click still lands on the button, but it must not open the save file panel.
        Assert.True(PlayerHost.Click("LoadGameBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(UserFilePanel)));
    }

    [Fact]
    public void SettingsToggleMusicAndSoundAndGoBackToTheTitle()
    {
        GameRun.ToTitle();
        Assert.True(PlayerHost.Click("SettingBtn"));
        Assert.True(UIManager.Instance.IsOpen(typeof(SettingPanel)));
        // On the title screen, Save and Back To Main are disabled in the settings panel.
        Assert.False(PlayerHost.Find("SaveBtn").GetComponent<GameButton>().enabled);
        Assert.True(PlayerHost.Find("SaveBtn").GetComponent<BtnGrayFx>().enabled);
        Assert.False(PlayerHost.Find("BackToMainBtn").GetComponent<GameButton>().enabled);
        Assert.True(PlayerHost.Click("MusicInfo"));
        Assert.True(PlayerHost.Click("SoundInfo"));
        // Both toggles are now off, and each hides its selected image.
        Assert.Null(PlayerHost.Find("MusicSelectImg"));
        Assert.Null(PlayerHost.Find("SoundSelectImg"));
        // The settings live in PlayerPrefs under SettingKey, as a string that StreamManager
        // decodes back into a SettingVo.
        SettingVo kept = (SettingVo)Singleton<StreamManager>.Instance.GetVoFromByteStr(PlayerPrefs.GetString(UserCacheMananger.SettingKey));
        Assert.False(kept.MusicEnabled);
        Assert.False(kept.SoundEnabled);
        Assert.True(PlayerHost.Click("MusicInfo"));
        Assert.NotNull(PlayerHost.Find("MusicSelectImg"));
        // 标题界面上保存与返回不起作用
        Assert.True(PlayerHost.Click("SaveBtn"));
        Assert.True(PlayerHost.Click("BackToMainBtn"));
        // Clicking Save on the title screen must create no save file, and clicking Back To Main
        // must leave the panel open.
        Assert.False(Singleton<UserCacheMananger>.Instance.HasAnyFile());
        Assert.True(UIManager.Instance.IsOpen(typeof(SettingPanel)));
        Assert.True(PlayerHost.Click("CloseBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(SettingPanel)));

        Assert.True(PlayerHost.Click("NewGameBtn"));
        PlayerHost.Frames(300);
        Assert.True(PlayerHost.Click("SystemBtn"));
        // Once in the town, Back To Main becomes active, and the sound toggle stays off as set on
        // the title screen.
        Assert.True(PlayerHost.Find("BackToMainBtn").GetComponent<GameButton>().enabled);
        Assert.False(PlayerHost.Find("BackToMainBtn").GetComponent<BtnGrayFx>().enabled);
        Assert.Null(PlayerHost.Find("SoundSelectImg"));
        Assert.True(PlayerHost.Click("CloseBtn"));
        BackToTitle();
        // After returning to the title, the town's bottom menu object no longer exists.
        Assert.Null(PlayerHost.Find("BottomMenuPanel"));
    }
}
