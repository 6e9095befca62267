/*
 * One tab of the town info toggle group. It shows the localised title of its page type and changes
 * text colour, background opacity and an arrow marker when selected. Open reads the page type from
 * its first argument, fills in the title and then deselects the item; later selection goes through
 * IsSelect.
 */
using UnityEngine;
using UnityEngine.UI;

public class TownInfoToggleItemSubPanel : SubPanel, IToggleElm
{
    private static readonly Color SelectTextColor = new Color(0.796f, 20.945f, 1.0f);
    private static readonly Color UnSelectTextColor = new Color(0.6f, 0.6f, 0.6f, 0.6f);

    private static readonly Color SelectBgColor = new Color(1f,1f,1f,1f);
    private static readonly Color UnSelectBgColor = new Color(1f, 1f, 1f, 0.2f);

    private Text m_NameText;
    private Image m_ImageBg;
    private RawImage m_Arrow;

    private bool m_IsSelect;
    private TownInfoPageType m_PageType;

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
        // arg[0] must be a TownInfoPageType; an empty array or a value of another type throws
        // here.
        m_PageType = (TownInfoPageType)arg[0];
        Refresh();
        // Set after Refresh so that every item opens deselected.
        IsSelect = false;
    }

    public override void Refresh()
    {
        string title = "";
        // Any page type not listed leaves the title empty.
        switch (m_PageType)
        {
            case TownInfoPageType.Info:
                title = LaMgr.GetLa("TownInfoPanel_Tag_Info");
                break;
            case TownInfoPageType.DayReport:
                title = LaMgr.GetLa("TownInfoPanel_Tag_DayReport");
                break;
            case TownInfoPageType.WeekReport:
                title = LaMgr.GetLa("TownInfoPanel_Tag_WeekReport");
                break;
        }
        m_NameText.text = title;
    }

    public bool IsSelect
    {
        get { return m_IsSelect; }
        set
        {
            m_IsSelect = value;
            m_NameText.color = m_IsSelect ? SelectTextColor : UnSelectTextColor;
            // The background stays white but drops to 0.2 alpha when not selected, and the arrow
            // is shown only while selected.
            m_ImageBg.color = m_IsSelect ? SelectBgColor : UnSelectBgColor;
            m_Arrow.gameObject.SetActive(m_IsSelect);
        }
    }

    public TownInfoPageType PageType
    {
        get { return m_PageType; }
    }
}
