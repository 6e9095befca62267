/*
 * Wraps text in rich-text color tags. The int overload formats the color as six hex digits, so
 * 0xFF0000 becomes "#FF0000".
 */
using UnityEngine;

public class ColorUtils
{
    public static string SetTextColor(string str, Color color)
    {
        return "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + str + "</color>";
    }

    public static string SetTextColor(string str, string color)
    {
        return "<color=" + color + ">" + str + "</color>";
    }

    public static string SetTextColor(string str, int color)
    {
        return SetTextColor(str, "#" + color.ToString("X6"));
    }
}
