/*
 * Boots to the title, opens title-screen panels directly through UIManager, then works them by
 * clicks and typing and checks what they change. The panels covered are new game with mode unlocks
 * and the town name, the record hall, language, display settings and the privacy prompt. Setting
 * values are changed in place on UserCacheMananger's setting object before a panel opens, so the
 * panel reads them when it first draws. LaMgr's language is static and survives a new boot, which
 * is why that test restores it in finally.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The later version's title screens that nothing opens: opened from the title screen through UIManager, as the game would
public class LaterTitleScreensTests
{
    /// <summary>
    /// Boots to the title, opens the panel and waits two frames so its content exists before the
    /// caller searches it.
    /// </summary>
    private static void OpenOnTitle(System.Type panel)
    {
        GameRun.ToTitle();
        UIManager.Instance.Open(panel);
        PlayerHost.Frames(2);
        Assert.True(UIManager.Instance.IsOpen(panel));
    }

    /// <summary>
    /// Returns the text of the Text component on the object found at path.
    /// </summary>
    private static string Shown(string path)
    {
        return PlayerHost.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void GameStartCreatesTheNamedTownInAnUnlockedMode()
    {
        GameRun.ToTitle();
        // 简单模式存活10天解锁普通; 困难要普通20天
        Singleton<UserCacheMananger>.Instance.GetSetting().GameDayRecords[GameModeType.Easy] = 10;
        UIManager.Instance.Open(typeof(GameStartPanel));
        PlayerHost.Frames(2);

        Assert.True(PlayerHost.Click("困难"));
        Assert.Contains("普通模式存活20天后解锁", Shown("GameDescText"));
        Assert.True(PlayerHost.Click("GameStartPanel/Infos/SureBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(AlertPanel)));

        // The typed name appears in brackets in the confirm alert and later becomes
        // UserModel.UserName.
        Assert.True(PlayerHost.Type("InputField", "新城"));
        Assert.True(PlayerHost.Click("普通"));
        Assert.True(PlayerHost.Click("GameStartPanel/Infos/SureBtn"));
        Assert.Contains("[新城]", Shown("AlertPanel/Window/InfoText"));
        Assert.True(PlayerHost.Click("AlertPanel/Window/Btns/SureBtn"));
        // 300 frames let the stage switch to the game. After that the title panels are closed and
        // the bottom menu is open.
        PlayerHost.Frames(300);

        Assert.Equal(StageType.Game, Singleton<StageManager>.Instance.CurStageType);
        Assert.False(UIManager.Instance.IsOpen(typeof(LoginPanel)));
        Assert.False(UIManager.Instance.IsOpen(typeof(GameStartPanel)));
        Assert.True(UIManager.Instance.IsOpen(typeof(BottomMenuPanel)));
        Assert.Equal("新城", UserModel.Instance.UserName);
        Assert.Equal(GameModeType.Normal, UserModel.Instance.GameModeLo.ModeType);
    }

    [Fact]
    public void GameStartRefusesAnEmptyTownName()
    {
        OpenOnTitle(typeof(GameStartPanel));

        // An empty name is refused with a pop message, no alert opens and the stage stays at
        // Login.
        Assert.True(PlayerHost.Type("InputField", ""));
        Assert.True(PlayerHost.Click("GameStartPanel/Infos/SureBtn"));

        Assert.Equal("名字不能为空", Shown("PopMsgPanel/LayoutRect/Root(Clone)/MsgInfo/Rect/Text"));
        Assert.False(UIManager.Instance.IsOpen(typeof(AlertPanel)));
        Assert.Equal(StageType.Login, Singleton<StageManager>.Instance.CurStageType);
    }

    [Fact]
    public void HonorHallShowsThePassedRecordOfEachMode()
    {
        GameRun.ToTitle();
        SettingVo setting = Singleton<UserCacheMananger>.Instance.GetSetting();
        // 简单要存活30天才算通过, 普通40天
        setting.UserRecords[GameModeType.Easy] = new UserRecordVo { Name = "旧镇", PassDay = 20 };
        setting.UserRecords[GameModeType.Normal] = new UserRecordVo { Name = "新城", PassDay = 45, Level = 3, Resident = 8, ResidentMax = 10 };
        UIManager.Instance.Open(typeof(HonorHallPanel));
        PlayerHost.Frames(2);

        // Before any tab is clicked, the panel shows the empty note and no RootInfo. After the
        // Normal tab, it shows that record's name, days and residents over their maximum (8/10).
        Assert.NotNull(PlayerHost.Find("EmptyDesc"));
        Assert.Null(PlayerHost.Find("RootInfo"));

        Assert.True(PlayerHost.Click("普通"));
        Assert.Null(PlayerHost.Find("EmptyDesc"));
        Assert.Equal("新城", Shown("TownNameText"));
        Assert.Equal("45", Shown("PassDayValueText"));
        Assert.Equal("8/10", Shown("ResidentValueText"));

        Assert.True(PlayerHost.Click("HonorHallPanel/Infos/CloseBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(HonorHallPanel)));
    }

    [Fact]
    public void LanguageChangesAndTheTitleReloads()
    {
        OpenOnTitle(typeof(LanguagePanel));
        // try/finally puts the static language back to Chinese even when an assertion fails, so
        // later tests still find their Chinese texts.
        try
        {
            // Choosing English and confirming stores it in the setting and reloads the title
            // within 120 frames, with LoginPanel open again.
            Assert.True(PlayerHost.Click("English"));
            Assert.True(PlayerHost.Click("LanguagePanel/SureBtn"));
            PlayerHost.Frames(120);

            Assert.Equal(LanguageType.English, LaMgr.LanguageType);
            Assert.Equal(LanguageType.English, Singleton<UserCacheMananger>.Instance.GetSetting().LanguageType);
            Assert.Equal("Survivor Town", LaMgr.GetLa("StatGame_DefaultTownName"));
            Assert.False(UIManager.Instance.IsOpen(typeof(LanguagePanel)));
            Assert.True(UIManager.Instance.IsOpen(typeof(LoginPanel)));
        }
        finally
        {
            // 语言是静态的, 不随新的一局重置
            LaMgr.LanguageType = LanguageType.Chinese;
        }
    }

    [Fact]
    public void DisplaySettingAppliesTheChosenResolutionAndFullScreen()
    {
        OpenOnTitle(typeof(DisplaySettingPanel));

        // On confirm, the chosen resolution and full screen are applied to UIManager and to the
        // root canvas scaler's reference resolution.
        Assert.True(PlayerHost.Click("1920x1080"));
        Assert.True(PlayerHost.Click("FullScreenItem"));
        Assert.True(PlayerHost.Click("DisplaySettingPanel/SureBtn"));
        PlayerHost.Frames(120);

        Assert.Equal(new Vector2(1920, 1080), UIManager.Instance.ResolutionSize);
        Assert.True(UIManager.Instance.IsFullScreen);
        Assert.Equal(new Vector2(1920, 1080), UIManager.Instance.UIRoot.GetComponent<CanvasScaler>().referenceResolution);
        Assert.False(UIManager.Instance.IsOpen(typeof(DisplaySettingPanel)));
        Assert.True(UIManager.Instance.IsOpen(typeof(LoginPanel)));
    }

    [Fact]
    public void ACancelledResolutionIsNotAppliedByALaterConfirm()
    {
        OpenOnTitle(typeof(DisplaySettingPanel));
        // This is the size before any choice. A choice that was cancelled must not stay in the
        // panel and get applied by a later plain confirm.
        Vector2 size = UIManager.Instance.ResolutionSize;

        Assert.True(PlayerHost.Click("1920x1080"));
        Assert.True(PlayerHost.Click("DisplaySettingPanel/CancelBtn"));
        PlayerHost.Frames(30);
        UIManager.Instance.Open(typeof(DisplaySettingPanel));
        PlayerHost.Frames(2);
        Assert.True(PlayerHost.Click("DisplaySettingPanel/SureBtn"));
        PlayerHost.Frames(120);

        Assert.Equal(size, UIManager.Instance.ResolutionSize);
    }

    [Fact]
    public void PrivacyIsAgreedOnlyWithTheBoxTicked()
    {
        OpenOnTitle(typeof(PrivacyAlertPanel));
        SettingVo setting = Singleton<UserCacheMananger>.Instance.GetSetting();

        // Confirming with the box unticked only shows a message and leaves the agreement false.
        Assert.True(PlayerHost.Click("PrivacyAlertPanel/Infos/SureBtn"));
        Assert.Equal("请先阅读并同意隐私政策", Shown("PopMsgPanel/LayoutRect/Root(Clone)/MsgInfo/Rect/Text"));
        Assert.False(setting.IsAgreePrivacyAgreement);

        // Tapping the policy text opens the policy panel, and that panel's own SureBtn closes it.
        Assert.True(PlayerHost.Click("EnableText"));
        PlayerHost.Frames(2);
        Assert.True(UIManager.Instance.IsOpen(typeof(PrivacyPolicyPanel)));
        Assert.True(PlayerHost.Click("PrivacyPolicyPanel/Infos/SureBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(PrivacyPolicyPanel)));

        // Ticking SelecArea and then confirming sets the agreement, stores the setting under
        // UserCacheMananger.SettingKey in PlayerPrefs and closes the prompt.
        Assert.True(PlayerHost.Click("SelecArea"));
        Assert.True(PlayerHost.Click("PrivacyAlertPanel/Infos/SureBtn"));
        Assert.True(setting.IsAgreePrivacyAgreement);
        Assert.True(PlayerPrefs.HasKey(UserCacheMananger.SettingKey));
        Assert.False(UIManager.Instance.IsOpen(typeof(PrivacyAlertPanel)));
    }
}
