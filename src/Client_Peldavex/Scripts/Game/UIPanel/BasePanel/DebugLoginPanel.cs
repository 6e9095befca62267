/*
 * Guards the debug panel behind a typed code. The login button compares the input text with a
 * fixed string, opens DebugPanel on the pop-up layer on a match, and closes this panel in every
 * case. The background area and the close button both close it through UIManager.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// debug登入界面
/// </summary>
public class DebugLoginPanel : Panel
{
    private GameObject m_CloseBg;
    private GameObject m_CloseBtn;
    private GameButton m_SureBtn;
    private InputField m_InputText;



    public override void Init(Type uiType)
    {
        base.Init(uiType);

        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_SureBtn = opLogicBase.GetComponent<GameButton>("LoginBtn");
        m_InputText = opLogicBase.GetComponent<InputField>("InputField");
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        // The field is cleared on every Open, so a code typed in an earlier session is never
        // prefilled.
        m_InputText.text = "";
    }

    public override void Close(bool isDestroy)
    {
        base.Close(isDestroy);
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        UIEventListener.Get(m_CloseBg).onClick = CloseClickHandler;
        UIEventListener.Get(m_CloseBtn).onClick = CloseClickHandler;
        UIEventListener.Get(m_SureBtn.gameObject).onClick = TryToLoginHandler;
    }

    protected override void RemoveEvent()
    {
        UIEventListener.Get(m_CloseBg).onClick = null;
        UIEventListener.Get(m_CloseBtn).onClick = null;
        UIEventListener.Get(m_SureBtn.gameObject).onClick = null;
        base.RemoveEvent();
    }

    private void CloseClickHandler(PointerEventData pData)
    {
        UIManager.Instance.Close(this.GetType());
    }

    private void TryToLoginHandler(PointerEventData pData)
    {
        // The comparison is exact and case-sensitive. Any other text, including an empty field,
        // only closes the panel.
        if (m_InputText.text.Equals("DEBUG_PASSWORD_PLACEHOLDER"))
        {
            UIManager.Instance.Open(typeof(DebugPanel), LayerType.PopPanel);
        }

        // This runs after the open call, so a correct code leaves DebugPanel open and this panel
        // closed.
        CloseClickHandler(null);
    }
}
