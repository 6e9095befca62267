/*
 * Draws one pay store page tab and its selected state for the toggle group in PayStorePanel. Open
 * stores the page type from arg[0], sets the localized label and starts deselected. The IsSelect
 * setter recolors the text and background and shows the arrow only when selected. PageType lets
 * the panel match a tab to a requested page.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 充值商店页签项
/// </summary>
public class PayStoreToggleItemSubPanel : SubPanel , IToggleElm
{
    private static readonly Color SelectTextColor = new Color(0.796f, 20.945f, 1f);
    private static readonly Color UnSelectTextColor = new Color(0.6f, 0.6f, 0.6f, 0.6f);
    private static readonly Color SelectBgColor = new Color(1f, 1f, 1f, 1f);
    /// <summary>
    /// Selected tabs use a fully opaque background; unselected ones drop to 0.2 alpha, with gray
    /// half-transparent text.
    /// </summary>
    private static readonly Color UnSelectBgColor = new Color(1f, 1f, 1f, 0.2f);

    public PayStoreToggleItemSubPanel() { }

    private Text m_NameText;
    private Image m_ImageBg;
    private RawImage m_Arrow;
    private bool m_IsSelect;
    private PayStorePageType m_PageType;

    protected override void Init()
    {
        base.Init();

        m_NameText = opLogicBase.GetComponent<Text>("ToggleItemText");
        m_ImageBg = DisplayObject.GetComponent<Image>();
        m_Arrow = opLogicBase.GetComponent<RawImage>("ToggleArrow");
    }

    public override void Open(params object[] arg)
    {
        base.Open(arg);
        // arg[0] must be a PayStorePageType, or the cast throws.
        m_PageType = (PayStorePageType)arg[0];
        Refresh();
        // Every tab opens unselected; the group chooses the selected one afterwards.
        IsSelect = false;
    }

    public override void Refresh()
    {
        string name = "";
        // Page types other than Common and Gem get an empty label.
        switch (m_PageType)
        {
            case PayStorePageType.Common:
                name = LaMgr.GetLa("PayStorePanel_Tag_Base");
                break;
            case PayStorePageType.Gem:
                name = LaMgr.GetLa("PayStorePanel_Tag_Gem");
                break;
        }
        m_NameText.text = name;
    }

    public bool IsSelect
    {
        get
        {
            return m_IsSelect;
        }
        set
        {
            m_IsSelect = value;
            m_NameText.color = m_IsSelect ? SelectTextColor : UnSelectTextColor;
            m_ImageBg.color = m_IsSelect ? SelectBgColor : UnSelectBgColor;
            // The arrow is visible only on the selected tab.
            m_Arrow.gameObject.SetActive(m_IsSelect);
        }
    }

    public PayStorePageType PageType
    {
        get => m_PageType;
    }
}
