/*
 * Renders one nature row: the name and description from the NatureConfigLO passed to Open, tinted
 * by its EffectType, over a background that alternates with the row's scroll index.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SimpleJSON;

/// <summary>
/// 显示整个性格子界面
/// </summary>
public class NatureInfoSubPanel : SubPanel
{
    public NatureInfoSubPanel() { }

    /// <summary>
    /// Near-transparent white, used as the background of even-indexed rows.
    /// </summary>
    private static readonly Color LineColor = new Color(1f, 1f, 1f, 0.001f);
    private static readonly Color UsefulNatureColor = new Color(0.078f, 0.729f, 0.827f);
    private static readonly Color HarmfulNatureColor = new Color(0.827f, 0.219f, 0.078f);

    private Func<ResidentActor, string> m_GetDescFunc;
    private Image m_Background;
    private Text m_NameText;
    private Text m_DescText;

    protected override void Init()
    {
        base.Init();

        m_Background = DisplayObject.GetComponent<Image>();
        m_NameText = opLogicBase.GetComponent<Text>("NameText");
        m_DescText = opLogicBase.GetComponent<Text>("DescText");
    }

    /// <summary>
    /// 打开
    /// </summary>
    /// <param name="arg"></param>
    public override void Open(params object[] arg)
    {
        base.Open(arg);
        // The as-cast yields null for any other argument type, and the next line then throws
        // NullReferenceException.
        Actor.NatureConfigLO lo = arg[0] as Actor.NatureConfigLO;

        m_NameText.text = lo.Name;
        m_DescText.text = lo.Desc;

        // Normal is white, Good uses UsefulNatureColor and Bad uses HarmfulNatureColor; any other
        // value leaves both text colors as they were.
        switch (lo.EffectType)
        {
            case GainType.Normal:
                m_NameText.color = Color.white;
                m_DescText.color = Color.white;
                break;
            case GainType.Good:
                m_NameText.color = UsefulNatureColor;
                m_DescText.color = UsefulNatureColor;
                break;
            case GainType.Bad:
                m_NameText.color = HarmfulNatureColor;
                m_DescText.color = HarmfulNatureColor;
                break;
            default:
                break;
        }
    }

    public override int ScrollIndex
    {
        get => m_ScrollIndex;
        set
        {
            m_ScrollIndex = value;
            // Odd indexes get a white background and the rest get LineColor. Example: index 3
            // gives 3 % 2 = 1, so white; index 0 gives LineColor; a negative index such as -1
            // gives -1, which is not > 0, so also LineColor.
            if (m_ScrollIndex % 2 > 0)
            {
                m_Background.color = Color.white;
            }
            else
            {
                m_Background.color = LineColor;
            }
        }
    }
}
