/*
 * Tab button for one production type: Open takes a ProduceType at index 0, labels the tab with
 * that type's display name and starts it unselected.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildToggleItemSubPanel : SubPanel,IToggleElm
{
    private Text m_NameText;
    private RawImage m_Image;

    private bool m_IsSelect = false;
    private ProduceType m_Type;
    protected override void Init()
    {
        base.Init();
        m_NameText = opLogicBase.GetComponent<Text>("ToggleItemText");
        m_Image = DisplayObject.GetComponent<RawImage>();
    }

    public override void Open(params object[] arg)
    {
        base.Open(arg);
        m_Type = (ProduceType)arg[0];
        m_NameText.text = ProduceUtils.GetTypeName(m_Type);
        IsSelect = false;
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
            if (m_Image != null)
            {
                // Selected tabs draw at full colour and unselected ones at 70% grey; if the root
                // has no RawImage, only the flag changes.
                Color c = m_IsSelect ? Color.white : new Color(0.7f, 0.7f, 0.7f); 
                m_Image.color = c;
            }
        }
    }

    public ProduceType Type
    {
        get
        {
            return m_Type;
        }
    }
}
