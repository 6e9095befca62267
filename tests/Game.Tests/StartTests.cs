/*
 * Boots to the title screen and checks the login panel, with its new, load and setting buttons,
 * has replaced the loading panel.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameBootsToTheTitleScreen()
    {
        GameRun.ToTitle();

        Assert.True(UIManager.Instance.IsOpen(typeof(LoginPanel)));
        Assert.False(UIManager.Instance.IsOpen(typeof(SceneLoadingPanel)));
        Assert.NotNull(PlayerHost.Find("NewGameBtn"));
        Assert.NotNull(PlayerHost.Find("LoadGameBtn"));
        Assert.NotNull(PlayerHost.Find("SettingBtn"));
    }
}
