/*
 * Tints a set of UI graphics or sprite renderers gray while the component is enabled and restores
 * their earlier colors when it is disabled. The base class records each target's color in a
 * dictionary on enable and replays it on disable. Each subclass only picks which components are
 * targets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 置灰效果基类，组件启用时置灰，禁用时恢复原色
/// </summary>
public abstract class GrayFx : MonoBehaviour
{
    /// <summary>
    /// Alpha is forced to 1 as well, so a semi-transparent target turns opaque while gray and gets
    /// its own alpha back on disable.
    /// </summary>
    private static readonly Color GrayColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    private Dictionary<Component, Color> m_Colors = new Dictionary<Component, Color>();

    private void OnEnable()
    {
        foreach (Component target in GetTargets())
        {
            // The color is captured before it is overwritten; swapping these two lines would store
            // gray as the color to restore.
            m_Colors[target] = GetColor(target);
            SetColor(target, GrayColor);
        }
    }

    private void OnDisable()
    {
        foreach (KeyValuePair<Component, Color> pair in m_Colors)
        {
            // A target destroyed while gray compares equal to null through Unity's overloaded
            // operator and is skipped.
            if (pair.Key != null)
            {
                SetColor(pair.Key, pair.Value);
            }
        }
        // Emptied so that the next enable captures fresh colors, including any set while disabled.
        m_Colors.Clear();
    }

    protected abstract IEnumerable<Component> GetTargets();

    private static Color GetColor(Component target)
    {
        // Anything that is not a Graphic is cast to SpriteRenderer, so GetTargets must return only
        // those two kinds.
        return target is Graphic ? ((Graphic)target).color : ((SpriteRenderer)target).color;
    }

    private static void SetColor(Component target, Color color)
    {
        if (target is Graphic)
        {
            ((Graphic)target).color = color;
        }
        else
        {
            ((SpriteRenderer)target).color = color;
        }
    }
}

/// <summary>
/// 按钮置灰：按钮及其子物体上的所有图形
/// </summary>
public class BtnGrayFx : GrayFx
{
    protected override IEnumerable<Component> GetTargets()
    {
        // Passing true includes inactive children, so they are grayed too.
        return GetComponentsInChildren<Graphic>(true);
    }
}

/// <summary>
/// 图片置灰
/// </summary>
public class ImageGrayFx : GrayFx
{
    protected override IEnumerable<Component> GetTargets()
    {
        return GetComponents<Image>();
    }
}

/// <summary>
/// RawImage置灰
/// </summary>
public class RawImageGrayFx : GrayFx
{
    protected override IEnumerable<Component> GetTargets()
    {
        return GetComponents<RawImage>();
    }
}

/// <summary>
/// 精灵置灰
/// </summary>
public class SpriteGrayFx : GrayFx
{
    protected override IEnumerable<Component> GetTargets()
    {
        return GetComponents<SpriteRenderer>();
    }
}
