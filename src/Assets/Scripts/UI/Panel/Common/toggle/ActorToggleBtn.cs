/*
 * Acts as one button in a toggle group. A click on an unselected button passes it to the handler
 * given through RegisterHandler, while IsSelect, Tag and Label are set by whoever owns the group.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;


public class ActorToggleBtn : SubPanel, IToggleElm
{
    private Text m_Label;

    private string m_Tag;

    private Image m_Image;

    private bool m_IsSelect;

    private Action<IToggleElm> m_SelectHandler;

    protected override void Init()
    {
        base.Init();

        m_Label = opLogicBase.GetGameObject("Text").GetComponent<Text>();

        // The tint goes on the Image of the target object itself, not on the label child.
        m_Image = opLogicBase.TargetGameObj.GetComponent<Image>();
    }

    protected override void AddEvent()
    {
        UIEventListener.Get(DisplayObject).onClick = ClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        UIEventListener.Get(DisplayObject).onClick = null;
    }

    private void ClickHandler(PointerEventData data)
    {
        // Clicks on the button that is already selected are ignored, so the handler only hears
        // about changes of selection.
        if (m_IsSelect) return;

        if (m_SelectHandler != null)
        {
            m_SelectHandler(this);
        }
    }

    public void RegisterHandler(Action<IToggleElm> clickHandler)
    {
        m_SelectHandler = clickHandler;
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
            // A selected button shows its image untinted; unselected ones are dimmed to 70% grey.
            if (m_IsSelect)
            {
                m_Image.color = Color.white;
            }
            else
            {
                m_Image.color = new Color(0.7f, 0.7f, 0.7f);
            }
        }
    }

    public string Tag
    {
        get
        {
            return m_Tag;
        }
        set
        {
            m_Tag = value;
        }
    }

    public string Label
    {
        get
        {
            return m_Label.text;
        }
        set
        {
            m_Label.text = value;
        }
    }


    
}
