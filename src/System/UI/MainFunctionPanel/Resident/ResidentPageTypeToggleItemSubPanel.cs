/*
 * One tab of the resident panel's page switcher. Open takes a ResidentPageType, shows that type's
 * localized label and starts the tab unselected. The IsSelect setter restyles the text colour, the
 * background tint and the arrow's visibility together.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResidentPageTypeToggleItemSubPanel : SubPanel, IToggleElm
{
    private static readonly Color SelectTextColor = new Color(0.796f, 20.945f, 1f);
    private static readonly Color UnSelectTextColor = new Color(0.6f, 0.6f, 0.6f,0.6f);
    private static readonly Color SelectBgColor = Color.white;
    private static readonly Color UnSelectBgColor = new Color(1f, 1f, 1f, 0.2f);

    private Text m_NameText;
    private Image m_ImageBg;
    private RawImage m_Arrow;

    private bool m_IsSelect = false;
    private ResidentPageType m_PageType;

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

        // arg[0] must be a ResidentPageType, and it is stored first because Refresh reads it.
        m_PageType = (ResidentPageType)arg[0];

        Refresh();

        // Each freshly opened tab is set through the property rather than the field, so it is
        // drawn in the unselected style and its visuals match the flag.
        IsSelect = false;
    }
    
    public override void Refresh()
    {
        string strName = "";
        // A page type with no case here leaves the label empty.
        switch (m_PageType)
        {
            case ResidentPageType.Ability:
                strName = LaMgr.GetLa("ResidentPanel_Tag_Ability");
                break;
            case ResidentPageType.Property:
                strName = LaMgr.GetLa("ResidentPanel_Tag_Property");
                break;
            case ResidentPageType.Survival:
                strName = LaMgr.GetLa("ResidentPanel_Tag_Survival");
                break;
            case ResidentPageType.Nature:
                strName = LaMgr.GetLa("ResidentPanel_Tag_Nature");
                break;
            case ResidentPageType.Equip:
                strName = LaMgr.GetLa("ResidentPanel_Tag_Equip");
                break;
        }

        m_NameText.text = strName;
    }

    public bool IsSelect
    {
        get { return m_IsSelect; }
        set
        {
            // Text, background and arrow all follow this one flag: false, for example, gives grey
            // text, a background at 0.2 alpha and a hidden arrow.
            m_IsSelect = value;

            m_NameText.color = m_IsSelect ? SelectTextColor : UnSelectTextColor;
            m_ImageBg.color = m_IsSelect ? SelectBgColor : UnSelectBgColor;
            m_Arrow.gameObject.SetActive(m_IsSelect);
        }
    }

    public ResidentPageType PageType
    {
        get { return m_PageType; }
    }
}
