/*
 * Shows a single modal alert on the pop-up layer, with a message and a set of buttons chosen by
 * AlertPanelType. The static Alert helpers close any alert already open and open a new one with
 * type, text and alignment. Callers then attach sure and cancel callbacks, with their arguments,
 * to the returned panel. A click takes the matching callback out of its field, closes the panel
 * and only then invokes it, so each registration fires at most once. The background, close and
 * cancel buttons take the cancel path; the sure and video buttons take the sure path.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class AlertPanel : Panel
{
    /// <summary>
    /// Cell size for the grid that holds the buttons; the video layout uses taller cells (75
    /// instead of 48) at the same 160 width.
    /// </summary>
    static readonly Vector2 NormalBtnLayoutSize = new Vector2(160, 48);

    static readonly Vector2 VideoBtnLayoutSize = new Vector2(160, 75);
    private Text m_TitleText;

    private Text m_InfoText;

    private GameButton m_CancelBtn;

    private GameButton m_SureBtn;

    private GameButton m_VideoBtn;

    private GameObject m_BlackBg;

    private GameObject m_CloseBtn;

    private GridLayoutGroup m_BtnLayout;



    private AlertPanelType m_Type;
    private string m_InfoStr;

    private Action<object[]> m_CancelCallback;
    private object[] m_CancelArgs;

    private Action<object[]> m_SureCallback;
    private object[] m_SureArgs;

    public override void Init(Type uiType)
    {
        base.Init(uiType);

        m_TitleText = opLogicBase.GetComponent<Text>("TitleText");
        m_InfoText = opLogicBase.GetComponent<Text>("InfoText");
        m_CancelBtn = opLogicBase.GetComponent<GameButton>("CancelBtn");
        m_SureBtn = opLogicBase.GetComponent<GameButton>("SureBtn");
        m_VideoBtn = opLogicBase.GetComponent<GameButton>("VideoBtn");
        m_BlackBg = opLogicBase.GetGameObject("BackgroundArea");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_BtnLayout = opLogicBase.GetComponent<GridLayoutGroup>("Btns");
    }

    public override void Open(object[] args = null)
    {
        // args must hold at least three entries in this order: type, text and alignment. With the
        // default null, the first index throws.
        m_Type = (AlertPanelType)args[0];
        m_InfoStr = (string)args[1];
        m_InfoText.alignment = (TextAnchor)args[2];

        // Refresh runs before base.Open, so the buttons and text are already set when the base
        // open logic runs.
        Refresh();

        base.Open(args);
    }

    private void Refresh()
    {
        // Alert shows only the sure button, YesOrNo shows cancel and sure, and Video shows only
        // the video button. Any other value leaves the buttons as the previous alert left them.
        switch (m_Type)
        {
            case AlertPanelType.Alert:

                m_CancelBtn.gameObject.SetActive(false);
                m_SureBtn.gameObject.SetActive(true);
                m_VideoBtn.gameObject.SetActive(false);
                m_BtnLayout.cellSize = NormalBtnLayoutSize;
                break;
            case AlertPanelType.YesOrNo:
                m_CancelBtn.gameObject.SetActive(true);
                m_SureBtn.gameObject.SetActive(true);
                m_VideoBtn.gameObject.SetActive(false);
                m_BtnLayout.cellSize = NormalBtnLayoutSize;
                break;
            case AlertPanelType.Video:
                m_CancelBtn.gameObject.SetActive(false);
                m_SureBtn.gameObject.SetActive(false);
                m_VideoBtn.gameObject.SetActive(true);
                m_BtnLayout.cellSize = VideoBtnLayoutSize;
                break;
        }
        m_InfoText.text = m_InfoStr;
    }

    public void AddCancelHandler(Action<object[]> handler, params object[] args)
    {
        m_CancelCallback = handler;
        m_CancelArgs = args;
    }
    public void AddSureHandler(Action<object[]> handler, params object[] args)
    {
        m_SureCallback = handler;
        m_SureArgs = args;
    }

    protected override void AddEvent()
    {
        base.AddEvent();

        UIEventListener.Get(m_CancelBtn.gameObject).onClick = CancelClickHandler;
        UIEventListener.Get(m_SureBtn.gameObject).onClick = SureClickHandler;
        // The video button shares the sure callback, so a Video alert reports its outcome through
        // AddSureHandler.
        UIEventListener.Get(m_VideoBtn.gameObject).onClick = SureClickHandler;
        UIEventListener.Get(m_BlackBg).onClick = CancelClickHandler;
        UIEventListener.Get(m_CloseBtn).onClick = CancelClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        UIEventListener.Get(m_CancelBtn.gameObject).onClick = null;
        UIEventListener.Get(m_SureBtn.gameObject).onClick = null;
        UIEventListener.Get(m_VideoBtn.gameObject).onClick = null;
        UIEventListener.Get(m_BlackBg).onClick = null;
        UIEventListener.Get(m_CloseBtn).onClick = null;
    }

    public override void Close(bool isDestroy)
    {
        // Only the callbacks are dropped here; the stored argument arrays stay until they are
        // replaced or cleared by a click.
        m_SureCallback = null;
        m_CancelCallback = null;

        base.Close(isDestroy);
    }

    private void CancelClickHandler(PointerEventData eData)
    {
        if (m_CancelCallback != null)
        {
            // Copying to locals and nulling the fields before closing means a repeated click finds
            // no callback. The callback also runs after this alert has closed, so it can open
            // another alert.
            Action<object[]> temp = m_CancelCallback;
            object[] tempArgs = m_CancelArgs;

            m_CancelCallback = null;
            m_CancelArgs = null;
            CloseClickHandler(null);

            temp.Invoke(tempArgs);
        }
        else
        {
            CloseClickHandler(null);
        }
    }

    private void SureClickHandler(PointerEventData eData)
    {
        if (m_SureCallback != null)
        {
            Action<object[]> temp = m_SureCallback;
            object[] tempArgs = m_SureArgs;

            m_SureCallback = null;
            m_SureArgs = null;
            CloseClickHandler(null);

            temp.Invoke(tempArgs);
        }
        else
        {
            CloseClickHandler(null);
        }
    }

    private void CloseClickHandler(PointerEventData eData)
    {
        UIManager.Instance.Close(typeof(AlertPanel), false);
    }

    public static AlertPanel Alert(AlertPanelType type, string info)
    {
        return Alert(type, info, TextAnchor.MiddleCenter);
    }

    public static AlertPanel Alert(AlertPanelType type, string info, TextAnchor anchor)
    {
        // Only one alert exists at a time: an open one is closed, without running any of its
        // callbacks, before the new one opens.
        if (UIManager.Instance.IsOpen(typeof(AlertPanel)))
        {
            UIManager.Instance.Close(typeof(AlertPanel), false);
        }

        return UIManager.Instance.Open(typeof(AlertPanel), LayerType.PopPanel, type, info, anchor) as AlertPanel;
    }

    public static AlertPanel Alert(AlertArgs args)
    {
        return Alert(args.Type, args.ContentText, args.TextAnchor);
    }

    /// <summary>
    /// 支付确认弹窗
    /// </summary>
    public static AlertPanel AlertPay(string info, string price, TextAnchor anchor)
    {
        // Puts the price on a second line; for example, info "Buy pack?" and price "6" give "Buy
        // pack?\n6". The dialog is always YesOrNo.
        return Alert(AlertPanelType.YesOrNo, info + "\n" + price, anchor);
    }
}
