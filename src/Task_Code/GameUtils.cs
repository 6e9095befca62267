/*
 * Turns dotted version strings into comparable integers and checks them against the running
 * build's Application.version; also colours the user's name or a game mode name yellow as rich
 * text.
 */
using UnityEngine;

public class GameUtils
{
    /// <summary>
    /// 版本号转为数值，如 2.0.17 为 20017
    /// </summary>
    public static int GetVersionValue(string version)
    {
        if (string.IsNullOrEmpty(version))
        {
            return 0;
        }
        int value = 0;
        string[] parts = version.Split('.');
        for (int i = 0; i < parts.Length && i < 3; i++)
        {
            int part;
            int.TryParse(parts[i], out part);
            // Each part takes two decimal digits: 2.0.17 gives (2*100+0)*100+17 = 20017; a part
            // that does not parse counts as 0, and parts after the third are ignored.
            value = value * 100 + part;
        }
        // Pads short versions so that "2.1" gives 20100, not 201.
        for (int i = parts.Length; i < 3; i++)
        {
            value *= 100;
        }
        return value;
    }

    /// <summary>
    /// 是否低于当前游戏版本
    /// </summary>
    public static bool IsVersionLower(string version)
    {
        return GetVersionValue(version) < GetVersionValue(Application.version);
    }

    public static string GetTownColorName()
    {
        return ColorUtils.SetTextColor(Model<UserModel, UserModelEventType>.Instance.UserName, QualityUtils.GetColor(QualityType.Yellow));
    }

    public static string GetGameModeColorName(Common.GameModeConfigLO lo, string prefix, string suffix)
    {
        return ColorUtils.SetTextColor(prefix + lo.Name + suffix, QualityUtils.GetColor(QualityType.Yellow));
    }
}
