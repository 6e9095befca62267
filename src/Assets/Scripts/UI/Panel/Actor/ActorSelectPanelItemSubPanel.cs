/*
 * Shows one actor as a selectable list entry. Open receives the actor's value object and a
 * selection callback, then fills the name, level and stat texts from the live actor that
 * MapManager returns for that id. A click passes this entry to the callback. IsSelect is the only
 * way selection shows, through the select sign and the background colour; clicking never changes
 * it, so the callback's owner decides which entry is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class ActorSelectPanelItemSubPanel : SubPanel
{
    RiskerVo m_Vo;
    Image m_Background;
    RawImage m_SelectSign;
    Text m_NameText;
    Text m_LevelText;
    Text m_AblityText;
    Text m_HpText;
    Text m_AtkText;
    Text m_DefText;
    Text m_StateText;

    bool m_IsSelect;
    Action<ActorSelectPanelItemSubPanel> m_SelectHandler;

    protected override void Init()
    {
        base.Init();

        m_Background = DisplayObject.GetComponent<Image>();
        m_SelectSign = opLogicBase.GetGameObject("SelectSign").GetComponent<RawImage>();
        m_NameText = opLogicBase.GetGameObject("NameText").GetComponent<Text>();
        m_LevelText = opLogicBase.GetGameObject("LevelText").GetComponent<Text>();
        m_AblityText = opLogicBase.GetGameObject("AblityText").GetComponent<Text>();
        m_HpText = opLogicBase.GetGameObject("HpText").GetComponent<Text>();
        m_AtkText = opLogicBase.GetGameObject("AtkText").GetComponent<Text>();
        m_DefText = opLogicBase.GetGameObject("DefText").GetComponent<Text>();
        m_StateText = opLogicBase.GetGameObject("StateText").GetComponent<Text>();

        // Must come after the lookups above, since the IsSelect setter writes to m_SelectSign and
        // m_Background; every entry starts unselected.
        IsSelect = false;
    }

    public override void Open(params object[] arg)
    {
        base.Open(arg);

        // Open expects arg[0] to be the actor's RiskerVo and arg[1] the selection callback; with
        // fewer entries it throws before any text is filled.
        m_Vo = (RiskerVo)arg[0];
        m_SelectHandler = (Action<ActorSelectPanelItemSubPanel>)arg[1];

        UpdateActorInfo();
    }

    private void ClickHandler(PointerEventData eData)
    {
        if (m_SelectHandler != null)
        {
            m_SelectHandler(this);
        }
    }

    protected override void AddEvent()
    {
        base.AddEvent();

        UIEventListener.Get(DisplayObject).onClick = ClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();

        UIEventListener.Get(DisplayObject).onClick = null;
    }

    private void UpdateActorInfo()
    {
        IActor iActor = MapManager.Instance.GetActor(m_Vo.Id);
        // When no actor matches the id, every text keeps whatever it showed before.
        if (iActor != null)
        {
            m_NameText.text = iActor.Name;
            m_LevelText.text = "Lv." + iActor.Level;
            m_AblityText.text = iActor.ProVo.BattleAbility.ToString();
            m_HpText.text = iActor.ProVo.HpMax.ToString();
            m_AtkText.text = iActor.ProVo.Atk.ToString();
            m_DefText.text = iActor.ProVo.Def.ToString();
            m_StateText.text = ActorProUtils.GetStateDesc(iActor.IdeaStateType);
        }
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
            m_SelectSign.enabled = m_IsSelect;
            // Selected entries get an opaque green background; unselected ones get black at 40%
            // alpha.
            if (m_IsSelect)
            {
                m_Background.color = new Color(0f, 0.7f, 0f, 1f);
            }
            else
            {
                m_Background.color = new Color(0f, 0f, 0f, 0.4f);
            }
        }
    }

    public RiskerVo Vo
    {
        get
        {
            return m_Vo;
        }
    }
}
