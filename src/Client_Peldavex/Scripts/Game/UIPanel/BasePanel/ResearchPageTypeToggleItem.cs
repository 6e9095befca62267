/*
 * One tab in the research panel's toggle group. Open takes a ResearchPageType, Refresh sets its
 * label, and IsSelect tints the background image white when selected and grey otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 研究分支类型功能按钮
/// </summary>
public class ResearchPageTypeToggleItem : SubPanel,IToggleElm
{
    private Text m_NameText;
    private RawImage m_Image;

    private bool m_IsSelect;
    private ResearchPageType m_PageType;
    protected override void Init()
    {
        base.Init();
        m_NameText=opLogicBase.GetComponent<Text>("ToggleItemText");
        m_Image = this.DisplayObject.GetComponent<RawImage>();
    }

    public override void Open(params object[] arg)
    {
        base.Open(arg);
        m_PageType =(ResearchPageType)arg[0];
        Refresh();
        // Every Open starts the tab unselected and grey.
        this.IsSelect = false;
    }

    public override void Refresh()
    {
        // Any page type other than Build, Produce or Ability gets an empty label.
        string name = "";
        switch (m_PageType)
        {
            case ResearchPageType.Build:
                name = "建筑";
                break;
            case ResearchPageType.Produce:
                name = "生产";
                break;
            case ResearchPageType.Ability:
                name = "能力";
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
            // m_Image is null when the display object has no RawImage. The selection flag is still
            // stored.
            if (m_Image != null)
            {
                var color = m_IsSelect ? Color.white : new Color(0.7f, 0.7f, 0.7f);
                m_Image.color = color;
            }
        }
    }

    /// <summary>
    /// 研究类型
    /// </summary>
    public ResearchPageType PageType
    {
        get { return m_PageType; }
    }
}
