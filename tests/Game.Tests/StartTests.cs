using System.Linq;
using UnityEngine;
using UnityEngine.UI;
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

    [Fact]
    public void NewGameReachesTheTown()
    {
        GameRun.ToTown();

        Assert.Equal(StageType.Game, Singleton<StageManager>.Instance.CurStageType);
        Assert.False(UIManager.Instance.IsOpen(typeof(LoginPanel)));
        Transform map = GameObject.Find("MapRoot").transform;
        Assert.True(map.GetComponent<MapEntry>().enabled);
        Assert.True(map.Find("GroundTransform").childCount > 0);
        Assert.True(map.Find("BuildTransform").childCount > 0);
        foreach (System.Type panel in new[] { typeof(BottomMenuPanel), typeof(DateMenuPanel), typeof(TaskMenuPanel), typeof(GuidePanel), typeof(PushRewardPanel), typeof(PopMsgPanel), typeof(TooltipPanel) })
        {
            Assert.True(UIManager.Instance.IsOpen(panel), panel.Name);
        }
        string gold = Common.GameSettingLO.Get("User_InitGold").Content;
        Assert.Equal(int.Parse(gold), Model<WalletModel, WalletModelEvent>.Instance.Gold);
        Assert.Equal(gold, PlayerHost.Find("GoldValueText").GetComponent<Text>().text);
        Assert.StartsWith("1年3月1日", PlayerHost.Find("DateText").GetComponent<Text>().text);
    }
}
