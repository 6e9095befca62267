/*
 * Shows the settings popup. It has music and sound toggles backed by the user model, plus save and
 * back-to-main buttons that act only while the game stage runs. Init finds the controls by name,
 * Open refreshes button states and check images, and AddEvent and RemoveEvent bind and unbind
 * clicks and model listeners. Toggling a setting only writes the model; the check images are
 * redrawn by SoundUpdateHandler, which is registered for the model's music and sound update
 * events.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary> 设置面板 </summary>
public class SettingPanel : Panel {
    private GameObject m_CloseBg;
    private GameObject m_CloseBtn;
    private Button m_MusicBtn;
    private Button m_SoundBtn;
    private GameObject m_MusicSelectImg;
    private GameObject m_SoundSelectImg;
    private GameObject m_CopyFileBtn;
    private GameButton m_SaveBtn;
    private GameButton m_BackToMainBtn;
    /// <summary>
    /// Gray effects paired with the save and back buttons; Refresh turns each one on exactly when
    /// its button is disabled.
    /// </summary>
    private BtnGrayFx m_SaveBtnGrayFx;
    private BtnGrayFx m_BackToMainBtnGrayFx;

    public override void Init(System.Type uiType) {
        base.Init(uiType);

        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_CopyFileBtn = opLogicBase.GetGameObject("CopyFileBtn");

        m_MusicBtn = opLogicBase.GetComponent<Button>("MusicInfo");
        m_SoundBtn = opLogicBase.GetComponent<Button>("SoundInfo");
        m_SaveBtn = opLogicBase.GetComponent<GameButton>("SaveBtn");
        m_BackToMainBtn = opLogicBase.GetComponent<GameButton>("BackToMainBtn");
        // The save button's GameButton and BtnGrayFx come from the same object, and so do the back
        // button's.
        m_SaveBtnGrayFx = opLogicBase.GetComponent<BtnGrayFx>("SaveBtn");
        m_BackToMainBtnGrayFx = opLogicBase.GetComponent<BtnGrayFx>("BackToMainBtn");

        m_MusicSelectImg = opLogicBase.GetGameObject("MusicSelectImg");
        m_SoundSelectImg = opLogicBase.GetGameObject("SoundSelectImg");
    }

    public override void Open(object[] args = null) {
        base.Open(args);
        Refresh();
    }

    private void Refresh() {
        // Outside the game stage both buttons are disabled and grayed.
        if (Singleton<StageManager>.Instance.CurStageType == StageType.Game) {
            m_SaveBtn.enabled = true;
            m_BackToMainBtn.enabled = true;
            m_SaveBtnGrayFx.enabled = false;
            m_BackToMainBtnGrayFx.enabled = false;
        } else {
            m_SaveBtn.enabled = false;
            m_BackToMainBtn.enabled = false;
            m_SaveBtnGrayFx.enabled = true;
            m_BackToMainBtnGrayFx.enabled = true;
        }

        // Called with its default null arguments to match the check images to the model.
        SoundUpdateHandler();
    }

    /// <summary>
    /// The signature matches the model's listener type; target and args are unused.
    /// </summary>
    private void SoundUpdateHandler(IEventListener<UserModelEventType> target = null, object args = null) {
        // Each check image is visible while its setting is enabled.
        m_MusicSelectImg.gameObject.SetActive(Model<UserModel, UserModelEventType>.Instance.MusicEnabled);
        m_SoundSelectImg.gameObject.SetActive(Model<UserModel, UserModelEventType>.Instance.SoundEnabled);
    }

    private void ClickMusicBtnHandler(PointerEventData eData) {
        // Only flips the stored flag; the image changes when SoundUpdateHandler runs.
        Model<UserModel, UserModelEventType>.Instance.MusicEnabled = !Model<UserModel, UserModelEventType>.Instance.MusicEnabled;
    }

    private void ClickSoundBtnHandler(PointerEventData eData) {
        Model<UserModel, UserModelEventType>.Instance.SoundEnabled = !Model<UserModel, UserModelEventType>.Instance.SoundEnabled;
    }

    private void ClickSaveBtnHandler(PointerEventData eData) {
        // The click stays bound even while the GameButton is disabled, so the stage is checked
        // again here.
        if (Singleton<StageManager>.Instance.CurStageType != StageType.Game) {
            return;
        }

        // Model cache data is saved first, then save slot 1, which the file list labels 手动存档1;
        // slot 0 is the auto save.
        Singleton<ModelManager>.Instance.SaveModelCacheData();
        Singleton<UserCacheMananger>.Instance.SaveFile(1, false);        
        Singleton<PopMgr>.Instance.Show("进度保存成功");
        // Closes the panel after the success popup.
        CloseClickHandler(null);
    }

    private void ClickDebugBtnHandler(PointerEventData eData) {
    }

    private void ClickBackToMainBtnHandler(PointerEventData eData) {
        // Same stage check as saving, because the click stays bound outside the game stage.
        if (Singleton<StageManager>.Instance.CurStageType != StageType.Game) {
            return;
        }

        Singleton<GameManager>.Instance.BackToLoginPanel();
    }

    protected override void AddEvent() {
        // Both events run the same handler, which redraws both images.
        Model<UserModel, UserModelEventType>.Instance.AddEventListener(UserModelEventType.MusicEnabledUpdate, SoundUpdateHandler);
        Model<UserModel, UserModelEventType>.Instance.AddEventListener(UserModelEventType.SoundEnabledUpdate, SoundUpdateHandler);

        // The background area and the close button share the close handler.
        UIEventListener.Get(m_CloseBg).onClick = CloseClickHandler;
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = CloseClickHandler;

        UIEventListener.Get(m_MusicBtn.gameObject).onClick = ClickMusicBtnHandler;
        UIEventListener.Get(m_SoundBtn.gameObject).onClick = ClickSoundBtnHandler;
        UIEventListener.Get(m_SaveBtn.gameObject).onClick = ClickSaveBtnHandler;
        UIEventListener.Get(m_BackToMainBtn.gameObject).onClick = ClickBackToMainBtnHandler;

        UIEventListener.Get(m_CopyFileBtn).onClick = ClickDebugBtnHandler;
    }

    protected override void RemoveEvent() {
        Model<UserModel, UserModelEventType>.Instance.RemoveEventListener(UserModelEventType.MusicEnabledUpdate, SoundUpdateHandler);
        Model<UserModel, UserModelEventType>.Instance.RemoveEventListener(UserModelEventType.SoundEnabledUpdate, SoundUpdateHandler);

        UIEventListener.Get(m_CloseBg).onClick = null;
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = null;
        UIEventListener.Get(m_MusicBtn.gameObject).onClick = null;
        UIEventListener.Get(m_SoundBtn.gameObject).onClick = null;
        UIEventListener.Get(m_SaveBtn.gameObject).onClick = null;
        UIEventListener.Get(m_BackToMainBtn.gameObject).onClick = null;
        UIEventListener.Get(m_CopyFileBtn).onClick = null;

        // Base cleanup runs after this panel's own listeners are removed.
        base.RemoveEvent();
    }

    private void CloseClickHandler(PointerEventData pData) {
        // GetType() closes whichever panel type this instance is.
        Singleton<UIManager>.Instance.Close(GetType(), false);
    }
}
