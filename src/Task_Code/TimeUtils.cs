/*
 * Formats second counts as zero-padded clock strings and converts seconds to hours.
 */
using UnityEngine;

public class TimeUtils
{
    /// <summary>
    /// 秒转为 时:分:秒
    /// </summary>
    public static string ConvertSecondToHms(float second)
    {
        // Rounds up and clamps at zero, so 59.2 seconds shows 00:01:00 and negative times show
        // 00:00:00; hours are not capped.
        int total = Mathf.Max(Mathf.CeilToInt(second), 0);
        return string.Format("{0:00}:{1:00}:{2:00}", total / 3600, total % 3600 / 60, total % 60);
    }

    /// <summary>
    /// 秒转为 分:秒
    /// </summary>
    public static string ConvertSecondToMs(float second)
    {
        int total = Mathf.Max(Mathf.CeilToInt(second), 0);
        // Minutes do not wrap into hours: 3700 seconds gives 61:40.
        return string.Format("{0:00}:{1:00}", total / 60, total % 60);
    }

    /// <summary>
    /// 秒转为小时
    /// </summary>
    public static float GetHour(float second)
    {
        return second / 3600f;
    }
}
