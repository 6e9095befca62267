/*
 * Drives the debug login, the cheat panel, the log console and the test panels through
 * PlayerHost's typing and clicks. Wallet, map parts, wild enemies, the save copy and the time
 * scale are each checked as the change one cheat button makes.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The debug and test screens: nothing in the game opens them, so they open through UIManager.Open as their code expects
public class DebugScreensTests
{
    [Fact]
    public void TheDebugPasswordOpensTheCheats()
    {
        GameRun.ToTown();
        UIManager.Instance.Open(typeof(DebugLoginPanel), LayerType.PopPanel);
        PlayerHost.Frames(1);
        Assert.True(PlayerHost.Type("InputField", "DEBUG_PASSWORD_PLACEHOLDER"));
        // A successful login closes the login panel and opens DebugPanel in its place.
        Assert.True(PlayerHost.Click("LoginBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(DebugLoginPanel)));
        Assert.True(UIManager.Instance.IsOpen(typeof(DebugPanel)));

        // These values are read before the cheats, so each effect is checked as a difference from
        // them.
        int gold = WalletModel.Instance.Gold, research = WalletModel.Instance.Research, parts = MapManager.Instance.MapPartEnableAmount;
        Assert.True(PlayerHost.Click("加金币加科技"));
        // One click adds 10000 gold and 100 research.
        Assert.Equal(gold + 10000, WalletModel.Instance.Gold);
        Assert.Equal(research + 100, WalletModel.Instance.Research);

        Assert.True(PlayerHost.Click("解锁地块"));
        Assert.Equal(parts + 1, MapManager.Instance.MapPartEnableAmount);

        Assert.True(PlayerHost.Click("创建野怪"));
        // Exactly one group is expected, so the town must start with no wild enemy groups.
        Assert.Equal(1, WildEnemyModel.Instance.GroupAmount);

        Assert.True(PlayerHost.Click("复制存档"));
        // The copy puts the save's contents on the clipboard, and they include a "UserModel" key.
        Assert.Equal(UserCacheMananger.Instance.GetFileBytes(), TextEditor.Clipboard);
        Assert.Contains("\"UserModel\"", TextEditor.Clipboard);
        // The two frames let the notice appear; it is found by its text, used as its object name.
        PlayerHost.Frames(2);
        Assert.NotNull(PlayerHost.Find("存档已复制到剪贴板."));

        // The button toggles the time scale between 3 and 1.
        Assert.True(PlayerHost.Click("游戏加速"));
        Assert.Equal(3f, Time.timeScale);
        Assert.True(PlayerHost.Click("游戏加速"));
        Assert.Equal(1f, Time.timeScale);

        Assert.True(PlayerHost.Click("角色升级"));
        PlayerHost.Frames(2);
        Assert.NotNull(PlayerHost.Find("所有角色等级+1"));

        Assert.True(PlayerHost.Click("DebugPanel/Window/CloseBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(DebugPanel)));
    }

    [Fact]
    public void AWrongPasswordOnlyClosesTheLogin()
    {
        GameRun.ToTitle();
        UIManager.Instance.Open(typeof(DebugLoginPanel), LayerType.PopPanel);
        PlayerHost.Frames(1);
        // The result of Type is not asserted here; the test only needs the login to close without
        // opening DebugPanel.
        PlayerHost.Type("InputField", "debug");
        Assert.True(PlayerHost.Click("LoginBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(DebugLoginPanel)));
        Assert.False(UIManager.Instance.IsOpen(typeof(DebugPanel)));
    }

    [Fact]
    public void TheLogConsoleShowsTheLogsNewestFirst()
    {
        GameRun.ToTitle();
        Singleton<LogMgr>.Instance.Log("older");
        Singleton<LogMgr>.Instance.LogWarning("newer");
        UIManager.Instance.Open(typeof(LogConsolePanel), LayerType.PopPanel);
        PlayerHost.Frames(1);
        // The warning logged last comes first, and each entry ends with a newline.
        Assert.StartsWith("newer\nolder\n", PlayerHost.Find("LogText").GetComponent<Text>().text);
        Assert.True(PlayerHost.Click("LogConsolePanel/Window/CloseBtn"));
        Assert.False(UIManager.Instance.IsOpen(typeof(LogConsolePanel)));
    }

    [Fact]
    public void TheTestPanelsOpenAndTheMaskersCloseOnAClick()
    {
        GameRun.ToTown();
        UIManager.Instance.Open(typeof(TestMenuPanel), LayerType.PopPanel);
        UIManager.Instance.Open(typeof(TestPopPanel2), LayerType.PopPanel);
        UIManager.Instance.Open(typeof(TestPopPanel3), LayerType.PopPanel);
        PlayerHost.Frames(1);
        Assert.True(UIManager.Instance.IsOpen(typeof(TestMenuPanel)));
        Assert.True(UIManager.Instance.IsOpen(typeof(TestPopPanel2)));
        // Clicking the top panel's masker closes only that panel.
        Assert.True(PlayerHost.Click("TestPopPanel3/Masker"));
        Assert.False(UIManager.Instance.IsOpen(typeof(TestPopPanel3)));

        UIManager.Instance.Open(typeof(ScreenMaskerPanel), LayerType.PopPanel, true);
        // The 15 frames give Pic time to turn away from 0 degrees.
        PlayerHost.Frames(15);
        Assert.NotEqual(0f, PlayerHost.Find("ScreenMaskerPanel/Pic").transform.localEulerAngles.z);
        Assert.True(PlayerHost.Click("ScreenMaskerPanel/Masker"));
        Assert.False(UIManager.Instance.IsOpen(typeof(ScreenMaskerPanel)));
    }
}
