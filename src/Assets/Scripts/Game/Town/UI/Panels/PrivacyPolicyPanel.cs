/*
 * Read-only privacy policy pop-up with no state beyond three click targets. The confirm button,
 * the background area and the close button all route to CancelClickHandler, which closes this
 * panel by its own type through UIManager. The policy text is not filled here. It is opened from
 * PrivacyAlertPanel's link, and closing it leaves that dialog in place underneath.
 */
using UnityEngine;

public class PrivacyPolicyPanel : Panel
{
    private GameObject m_SureBtnGo;
    private GameObject m_CloseBtn;
    private GameObject m_BlackBg;

    public override bool IsPauseTime => true;

    public override void Init(System.Type uiType)
    {
        base.Init(uiType);
        m_BlackBg = opLogicBase.GetGameObject("BackgroundArea");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_SureBtnGo = opLogicBase.GetGameObject("SureBtn");
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        UIEventListener.Get(m_SureBtnGo, "Click_MapDown").onClick = CancelClickHandler;
        UIEventListener.Get(m_BlackBg, "Click_MapDown").onClick = CancelClickHandler;
        UIEventListener.Get(m_CloseBtn, "Click_MapDown").onClick = CancelClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        UIEventListener.Get(m_SureBtnGo, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_BlackBg, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_CloseBtn, "Click_MapDown").onClick = null;
    }

    public override void Close(bool isDestroy)
    {
        base.Close(isDestroy);
    }

    private void CancelClickHandler(UnityEngine.EventSystems.PointerEventData eData)
    {
        CloseClickHandler(null);
    }
    
    private void CloseClickHandler(UnityEngine.EventSystems.PointerEventData eData)
    {
        // The pointer data is unused, so CancelClickHandler passes null.
        Singleton<UIManager>.Instance.Close(GetType());
    }
}
