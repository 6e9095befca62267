/*
 * Privacy consent dialog with an agreement checkbox, a link that opens PrivacyPolicyPanel on the
 * pop layer, and a confirm button. The checkbox state is held only in whether m_SelectImg is
 * active: clicking its area toggles that state. Confirming while it is unchecked shows a localized
 * pop message and keeps the dialog open. When it is checked, the agreement flag is set in the
 * cached user setting, saved, and the dialog closes.
 */
using UnityEngine;

public class PrivacyAlertPanel : Panel
{
    private GameObject m_SureBtnGo;
    /// <summary>
    /// Its active state is the checkbox value that SureClickHandler checks.
    /// </summary>
    private GameObject m_SelectImg;
    private GameObject m_SelectClickArea;
    private GameObject m_ClickTextGo;

    public override bool IsPauseTime => true;

    public override void Init(System.Type uiType)
    {
        base.Init(uiType);
        m_SureBtnGo = opLogicBase.GetGameObject("SureBtn");
        m_SelectImg = opLogicBase.GetGameObject("EnableSelectImg");
        m_SelectClickArea = opLogicBase.GetGameObject("SelecArea");
        m_ClickTextGo = opLogicBase.GetGameObject("EnableText");
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        Refresh();
    }

    private void Refresh()
    {
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        UIEventListener.Get(m_SureBtnGo, "Click_MapDown").onClick = SureClickHandler;
        UIEventListener.Get(m_SelectClickArea, "Click_MapDown").onClick = SelectChangeClickHandler;
        UIEventListener.Get(m_ClickTextGo, "Click_MapDown").onClick = ClickPrivacyPolicyTextHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        UIEventListener.Get(m_SureBtnGo, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_SelectClickArea, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_ClickTextGo, "Click_MapDown").onClick = null;
    }

    public override void Close(bool isDestroy)
    {
        base.Close(isDestroy);
    }

    private void ClickPrivacyPolicyTextHandler(UnityEngine.EventSystems.PointerEventData eData)
    {
        // Opens the policy on top of this dialog without closing it, so the player returns here
        // after reading.
        Singleton<UIManager>.Instance.Open(typeof(PrivacyPolicyPanel), LayerType.PopPanel);
    }

    private void SelectChangeClickHandler(UnityEngine.EventSystems.PointerEventData eData)
    {
        m_SelectImg.SetActive(!m_SelectImg.activeSelf);
    }

    private void SureClickHandler(UnityEngine.EventSystems.PointerEventData eData)
    {
        if (!m_SelectImg.activeSelf)
        {
            Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("PrivacyAlertPanel_PopText"));
            return;
        }
        var setting = Singleton<UserCacheMananger>.Instance.GetSetting();
        // When there is no cached setting, nothing is stored, but the dialog still closes.
        if (setting != null)
        {
            setting.IsAgreePrivacyAgreement = true;
            Singleton<UserCacheMananger>.Instance.SaveSetting();
        }
        
        CloseClickHandler(null);
    }
    
    private void CloseClickHandler(UnityEngine.EventSystems.PointerEventData eData)
    {
        Singleton<UIManager>.Instance.Close(GetType());
    }
}
