/*
 * Lets the player rename one RiskerActor, or reset its look, with the actor found by the id passed
 * to Open. Init caches the child widgets. Open stores the id and fills both the input field and
 * the default text with the actor's current name, and AddEvent wires the buttons. Rename checks
 * the input first. On PC it then applies the name at once through RenameAdvertisingCallback; on
 * other platforms it shows a video alert, and confirming that alert plays an ad whose result
 * reaches the same callback. Reskin goes through the same alert-then-ad path and applies the
 * default skin for the actor's sex.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

/// <summary>
/// 改名称界面
/// </summary>
public class RenamePanel : Panel
{
    /// <summary>
    /// Looks up the child widgets by name under opLogicBase; Open, Refresh and AddEvent use these
    /// fields, so Init must have run before them.
    /// </summary>
    public override void Init(Type uiType)
    {
        base.Init(uiType);

        m_TitleText = opLogicBase.GetComponent<Text>("TitleText");
        m_InputText = opLogicBase.GetComponent<InputField>("InputField");
        m_DefaultName = opLogicBase.GetComponent<Text>("DefaultText");
        m_CancelBtn = opLogicBase.GetComponent<GameButton>("CancelBtn");
        m_RenameBtn = opLogicBase.GetComponent<GameButton>("RenameBtn");
        m_ReskinBtn = opLogicBase.GetComponent<GameButton>("ReskinBtn");
        m_BlackBg = opLogicBase.GetGameObject("BackgroundArea");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
    }

    public override void Open(params object[] args)
    {
        // args[0] must be a boxed long: unboxing a boxed int to long throws InvalidCastException.
        // The id is stored before Refresh, which looks the actor up by it.
        m_ActorId = (long)args[0];

        Refresh();

        base.Open(args);
    }

    private void Refresh()
    {
        // If no actor has this id, the input and default text keep whatever they showed last time.
        RiskerActor risker = Singleton<MapManager>.Instance.GetActor<RiskerActor>(m_ActorId);
        if (risker != null)
        {
            m_InputText.text = risker.Name;
            m_DefaultName.text = risker.Name;
            // Focuses the field so the player can type straight away.
            m_InputText.ActivateInputField();
        }
    }

    protected override void AddEvent()
    {
        base.AddEvent();

        UIEventListener.Get(m_CancelBtn.gameObject, "Close_Page").onClick = CloseClickHandler;
        UIEventListener.Get(m_RenameBtn.gameObject, "Click_MapDown").onClick = RenameClickHandler;
        UIEventListener.Get(m_ReskinBtn.gameObject, "Click_MapDown").onClick = ReskinClickHandler;
        UIEventListener.Get(m_BlackBg, "Close_Page").onClick = CloseClickHandler;
        UIEventListener.Get(m_CloseBtn, "Close_Page").onClick = CloseClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();

        UIEventListener.Get(m_CancelBtn.gameObject, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_RenameBtn.gameObject, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_ReskinBtn.gameObject, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_BlackBg, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_CloseBtn, "Click_MapDown").onClick = null;
    }

    private void RenameClickHandler(PointerEventData eData)
    {
        string name = m_InputText.text;
        
        // Rejects input whose GetASCIILen is zero or less, before the length check.
        if (StringUtils.GetASCIILen(name) <= 0)
        {
            Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("StatGame_Pop_NameCanNotEmpty"));
            return;
        }

        // Length counts UTF-16 characters, so a 14-character name passes and a 15-character one
        // shows the limit message with %value% replaced by 14.
        if (name.Length > NameLen)
        {
            string text = LaMgr.GetLa("StatGame_Pop_LengthLimit");
            text = StringUtils.ReplaceStr(text, "%value%", NameLen.ToString());
            Singleton<PopMgr>.Instance.Show(text);
            return;
        }

        // The actor may have left the map since Open; in that case nothing happens and the panel
        // stays open.
        RiskerActor risker = Singleton<MapManager>.Instance.GetActor<RiskerActor>(m_ActorId);
        if (risker == null)
        {
            return;
        }

        // On PC no ad is involved: the callback is called with result true, so the name is applied
        // here.
        if (Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.PC)
        {
            this.RenameAdvertisingCallback(true, null);
        }
        else
        {
            string text = LaMgr.GetLa("Rename_Alert_AdDesc");
            text = StringUtils.ReplaceStr(text, "%name%", risker.Name);
            // The alert shows the current name and, in green, the name typed into the field.
            text = StringUtils.ReplaceStr(text, "%newname%", ColorUtils.SetTextColor(name, Color.green));
            // Video by default, or FreeVideo when IsFreeAd reports the Rename stage as free.
            AlertPanelType uiType = AlertPanelType.Video;
            if (Model<UserModel, UserModelEventType>.Instance.IsFreeAd(AdStageType.Rename))
            {
                uiType = AlertPanelType.FreeVideo;
            }
            // Confirming the alert calls RenameAlertSureHandler, which starts the ad.
            AlertPanel.Alert(uiType, text, TextAnchor.MiddleCenter).AddSureHandler(RenameAlertSureHandler);
        }

        // Runs on both branches: after the rename on PC, and on other platforms as soon as the
        // alert is raised.
        CloseClickHandler(null);
    }

    private void ReskinClickHandler(PointerEventData eData)
    {
        // Reskin reads no input; it only needs the actor to exist.
        RiskerActor risker = Singleton<MapManager>.Instance.GetActor<RiskerActor>(m_ActorId);
        if (risker == null)
        {
            return;
        }

        string text = LaMgr.GetLa("Rename_Alert_ReskinAdDesc");
        text = StringUtils.ReplaceStr(text, "%name%", ColorUtils.SetTextColor(risker.Name, Color.green));
        AlertPanelType uiType = AlertPanelType.Video;
        if (Model<UserModel, UserModelEventType>.Instance.IsFreeAd(AdStageType.Reskin))
        {
            uiType = AlertPanelType.FreeVideo;
        }
        AlertPanel.Alert(uiType, text, TextAnchor.MiddleCenter).AddSureHandler(ReskinAlertSureHandler);
    }

    private void RenameAlertSureHandler(params object[] args)
    {
        // PlayVideo gets the callback and the stage; the callback's bool tells whether to apply
        // the change.
        Model<AdModel, AdModelEventType>.Instance.PlayVideo(RenameAdvertisingCallback, AdStageType.Rename);
    }

    private void ReskinAlertSureHandler(params object[] args)
    {
        Model<AdModel, AdModelEventType>.Instance.PlayVideo(ReskinAdvertisingCallback, AdStageType.Reskin);
    }

    private void ReskinAdvertisingCallback(bool result, object args)
    {
        // A false result leaves the actor and the panel as they are.
        if (result)
        {
            RiskerActor risker = Singleton<MapManager>.Instance.GetActor<RiskerActor>(m_ActorId);
            if (risker == null)
            {
                return;
            }
            // The skin is picked only by the actor's sex, through RiskerModel's default.
            ResidentSkinVo residentSkinVo = Model<RiskerModel, RiskerModelEvent>.Instance.GetDefaultSkinVo(risker.RiskerVo.Sex);
            risker.UpdateSkin(residentSkinVo);

            CloseClickHandler(null);
        }
    }

    private void RenameAdvertisingCallback(bool result, object args)
    {
        // The checks are repeated because this callback is the entry point for both the PC path
        // and the later ad result, and it reads the field's text again at that point.
        if (result)
        {
            string name = m_InputText.text;

            if (StringUtils.GetASCIILen(name) <= 0)
            {
                Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("StatGame_Pop_NameCanNotEmpty"));
                return;
            }

            if (name.Length > NameLen)
            {
                string text = LaMgr.GetLa("StatGame_Pop_LengthLimit");
                text = StringUtils.ReplaceStr(text, "%value%", NameLen.ToString());
                Singleton<PopMgr>.Instance.Show(text);
                return;
            }

            RiskerActor risker = Singleton<MapManager>.Instance.GetActor<RiskerActor>(m_ActorId);
            if (risker == null)
            {
                return;
            }

            risker.Name = name;

            CloseClickHandler(null);
        }
    }

    private void CloseClickHandler(PointerEventData eData)
    {
        Singleton<UIManager>.Instance.Close(GetType());
    }

    public override bool IsPauseTime
    {
        get
        {
            return true;
        }
    }

    private Text m_TitleText;
    private InputField m_InputText;
    private Text m_DefaultName;
    private GameButton m_CancelBtn;
    private GameButton m_RenameBtn;
    private GameButton m_ReskinBtn;
    private GameObject m_BlackBg;
    private GameObject m_CloseBtn;
    private long m_ActorId;

    /// <summary>
    /// Character limit used by both name checks.
    /// </summary>
    private const int NameLen = 14;
}
