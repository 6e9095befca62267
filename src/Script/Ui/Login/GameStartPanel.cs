/*
 * Runs the new-game dialog: four mode buttons, a town name field and a confirm button. Init binds
 * one GameModeSubPanel to each of the "Mode0".."Mode3" objects. Refresh fills them in
 * GameModeTypeList order and selects the first, and each button click comes back into
 * SelectHandler, which records the chosen mode and enables confirm only for unlocked modes.
 * Confirming checks the name and asks a yes/no question; on yes it creates the user, switches to
 * the game stage and closes both this panel and the login panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Common;
using UnityEngine.EventSystems;

/// <summary>
/// 游戏模式
/// </summary>
public class GameStartPanel : Panel
{
    Text m_TitleText;
    List<GameModeSubPanel> m_ModeBtnList = new List<GameModeSubPanel>();
    InputField m_InputText;
    Text m_DefaultTextName;
    /// <summary>
    /// Order fixes which mode goes to which button: entry i is bound to the sub-panel made from
    /// "Mode" + i, so this array and the loop count in Init must stay the same length.
    /// </summary>
    private static readonly GameModeType[] GameModeTypeList = new GameModeType[] { GameModeType.Easy, GameModeType.Normal, GameModeType.Hard, GameModeType.Hell };
    GameButton m_SureBtn;
    BtnGrayFx m_SureBtnGrayFx;
    GameObject m_BlackBg;
    GameObject m_CloseBtn;
    GameModeType m_ModeType;
    Text m_DescText;
    GameModeSubPanel m_SelectSubPanel;
    /// <summary>
    /// Upper limit on the town name in characters (string.Length), used both for the check and for
    /// the %value% in the warning text.
    /// </summary>
    private const int NameLen = 14;
    public override void Init(Type uiType)
    {
        base.Init(uiType);
        m_TitleText = opLogicBase.GetComponent<Text>("TitleText");
        m_InputText = opLogicBase.GetComponent<InputField>("InputField");
        m_DefaultTextName = opLogicBase.GetComponent<Text>("DefaultText");
        m_SureBtn = opLogicBase.GetComponent<GameButton>("SureBtn");
        m_SureBtnGrayFx = opLogicBase.GetComponent<BtnGrayFx>("SureBtn");
        m_BlackBg = opLogicBase.GetGameObject("BackgroundArea");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_DescText = opLogicBase.GetComponent<Text>("GameDescText");


        // Builds exactly four sub-panels; Refresh indexes m_ModeBtnList by GameModeTypeList, so
        // fewer buttons here than modes there would throw.
        for (int i = 0; i < 4; i++)
        {
            GameObject btnGo = opLogicBase.GetGameObject("Mode" + i);
            GameModeSubPanel subPanel = new GameModeSubPanel();
            subPanel.SetDisplayObject(btnGo);
            m_ModeBtnList.Add(subPanel);
        }

    }

    public override void Open(object[] args)
    {
        // Clearing the previous selection is needed because SelectHandler returns early when
        // handed the item already selected; without this, reopening would skip refreshing the
        // description and confirm button for the first mode.
        m_SelectSubPanel = null;
        Refresh();
        base.Open(args);

    }

    private void Refresh()
    {
        // The placeholder and the field both start with the same localized default town name, so a
        // player who confirms without typing gets that name.
        m_DefaultTextName.text = LaMgr.GetLa("StatGame_DefaultTownName");
        m_InputText.text = LaMgr.GetLa("StatGame_DefaultTownName");
        for (int i = 0; i < GameModeTypeList.Length; i++)
        {
            GameModeSubPanel subPanel = m_ModeBtnList[i];
            GameModeConfigLO lo = UserModel.Instance.GetGameModeLo(GameModeTypeList[i]);
            // Config and callback are passed again on every open, so each button's unlock state is
            // recomputed from the current records each time the panel opens.
            subPanel.Open(lo, (Action<GameModeSubPanel>)SelectHandler);
        }

        // Always starts on the first mode in GameModeTypeList, whatever was chosen last time.
        SelectHandler(m_ModeBtnList[0]);
    }

    private void SelectHandler(GameModeSubPanel item)
    {
        if (m_SelectSubPanel == item)
        {
            return;
        }
        for (int i = 0; i < m_ModeBtnList.Count; i++)
        {
            GameModeSubPanel subPanel = m_ModeBtnList[i];
            if (subPanel == item)
            {
                subPanel.IsSelect = true;
            }
            else
            {
                subPanel.IsSelect = false;
            }
        }
        m_SelectSubPanel = item;
        m_ModeType = item.ModeType;

        // A locked mode can still be selected so that its unlock requirement shows in the
        // description, but the confirm button is greyed and its component disabled;
        // SureClickHandler checks that flag before doing anything.
        m_SureBtnGrayFx.enabled = !m_SelectSubPanel.IsUnlock;
        m_SureBtn.enabled = m_SelectSubPanel.IsUnlock;

        m_DescText.text = m_SelectSubPanel.GetDesc();
    }


    protected override void AddEvent()
    {
        base.AddEvent();
        UIEventListener.Get(m_SureBtn.gameObject, "Click_MapDown").onClick = SureClickHandler;
        UIEventListener.Get(m_BlackBg, "Close_Page").onClick = CloseClickHandler;
        UIEventListener.Get(m_CloseBtn, "Close_Page").onClick = CloseClickHandler;
    }
    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        UIEventListener.Get(m_SureBtn.gameObject, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_BlackBg, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_CloseBtn, "Click_MapDown").onClick = null;
    }

    private void SureClickHandler(PointerEventData eData)
    {
        // Guards against confirm clicks while a locked mode is selected; the click listener is
        // attached through UIEventListener, separately from the button component that
        // SelectHandler disables.
        if (!m_SureBtn.enabled)
        {
            return;
        }

        string name = m_InputText.text;
        // Rejects a name whose ASCII length per StringUtils.GetASCIILen is zero, such as an
        // emptied field.
        if (StringUtils.GetASCIILen(name) <= 0)
        {
            PopMgr.Instance.Show(LaMgr.GetLa("StatGame_Pop_NameCanNotEmpty"));
            return;
        }

        // Example: a 15-character name fails here, and the popup shows the limit text with %value%
        // replaced by "14".
        if (name.Length > NameLen)
        {
            string lStr = LaMgr.GetLa("StatGame_Pop_LengthLimit");
            lStr = StringUtils.ReplaceStr(lStr, "%value%", NameLen.ToString());
            PopMgr.Instance.Show(lStr);
            return;
        }

        string str = LaMgr.GetLa("StatGame_Alert_Confirmed");
        // The name is shown in yellow inside brackets and the mode name is coloured by GameUtils;
        // both are substituted into the localized confirm text at %name% and %mode%.
        string nameStr = ColorUtils.SetTextColor("[" + name + "]", QualityUtils.GetColor(QualityType.Yellow));
        string modeName = GameUtils.GetGameModeColorName(m_SelectSubPanel.Lo, "[", "]");
        str = StringUtils.ReplaceStr(str, "%name%", nameStr);
        str = StringUtils.ReplaceStr(str, "%mode%", modeName);
        // Name and mode are captured now as handler arguments, so the values applied on yes are
        // the ones shown in the dialog.
        AlertPanel.Alert(AlertPanelType.YesOrNo, str, TextAnchor.MiddleCenter)
            .AddSureHandler(AlertSureHandler, new object[] { name, m_SelectSubPanel.Lo.ModeType });
    }

    private void AlertSureHandler(object[] args)
    {
        // args comes from SureClickHandler: [0] is the town name and [1] is the GameModeType.
        string name = (string)args[0];
        GameModeType mode = (GameModeType)args[1];
        // The user is created before the stage change is requested. After that, this panel and the
        // login panel behind it are closed.
        UserModel.Instance.CreateUser(name, mode);
        StageManager.Instance.ChangeStage(StageType.Game);
        CloseClickHandler(null);
        UIManager.Instance.Close(typeof(LoginPanel));
    }

    private void CloseClickHandler(PointerEventData eData)
    {
        UIManager.Instance.Close(this.GetType());
    }

    public override bool IsPauseTime
    {
        get
        {
            return true;
        }
    }
}

/// <summary>
/// One mode button: it holds its mode config, works out from saved day records whether the mode is
/// unlocked, and reports clicks to its owner through the callback passed in Open.
/// </summary>
public class GameModeSubPanel : SubPanel
{
    /// <summary>
    /// The selected state is drawn fully opaque; unselected text and background drop to 0.3 alpha.
    /// </summary>
    private static readonly Color SelectTextColor = new Color(0, 0, 0, 1);
    private static readonly Color SelectImageColor = new Color(1, 1, 1, 1);
    private static readonly Color UnSelectTextColor = new Color(0, 0, 0, 0.3f);
    private static readonly Color UnSelectImageColor = new Color(1, 1, 1, 0.3f);

    Text m_NameText;
    Image m_ImageBg;
    bool m_IsUnlock;
    bool m_IsSelect;
    RawImage m_LockImage;
    GameModeType m_ModeType;
    Action<GameModeSubPanel> m_Callback;
    GameModeConfigLO m_Lo;
    RawImage m_TipImage;

    protected override void Init()
    {
        base.Init();
        m_NameText = opLogicBase.GetComponent<Text>("ModeBtnText");
        m_ImageBg = opLogicBase.GetComponent<Image>("ModeBtn");
        m_LockImage = opLogicBase.GetComponent<RawImage>("LockImage");
        m_TipImage= opLogicBase.GetComponent<RawImage>("TipImage");
    }



    public override void Open(params object[] arg)
    {
        // arg[0] must be the mode's GameModeConfigLO and arg[1] the selection callback; any other
        // types make these casts throw.
        m_Lo = (GameModeConfigLO)arg[0];
        m_Callback = (Action<GameModeSubPanel>)arg[1];
        m_ModeType = m_Lo.ModeType;

        // The unlock state is cached here and read through IsUnlock, so it only changes when Open
        // runs again.
        m_IsUnlock = GetUnlockState();
        m_LockImage.gameObject.SetActive(!m_IsUnlock);


        base.Open(arg);
        m_NameText.text = m_Lo.Name;
        // Starts unselected; the owning panel picks the selection afterwards.
        IsSelect = false;
    }

    /// <summary>
    /// UnlockCondition has the form "&lt;GameModeType name&gt;|&lt;day count&gt;". The mode unlocks
    /// when any saved record has a mode key comparing at or above the required mode and a day value
    /// at or above the count. For "X|7", a record of 7 days in X or a higher mode unlocks it, but 6
    /// days does not. An empty condition means unlocked. An unknown enum name, a non-integer day or
    /// a missing '|' throws.
    /// </summary>
    public bool GetUnlockState()
    {
        if (!string.IsNullOrEmpty( m_Lo.UnlockCondition))
        {
            string[] strArr = m_Lo.UnlockCondition.Split('|');
            GameModeType mode = (GameModeType)Enum.Parse(typeof(GameModeType), strArr[0]);
            int day = int.Parse(strArr[1]);
            bool state = false;
            
            foreach (var item in Singleton<UserCacheMananger>.Instance.GetSetting().GameDayRecords)
            {
                if (item.Key >= mode&&item.Value>=day)
                {
                    state = true;
                    break;
                }
            }
            return state;
            
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Fills %Mode% in the unlock text with the required mode's display name and %Day% with the day
    /// count; returns "" when there is no condition.
    /// </summary>
    public string GetUnlockDesc()
    {
        if (string.IsNullOrEmpty(m_Lo.UnlockCondition))
        {
            return "";
        }
        string[] strArr = m_Lo.UnlockCondition.Split('|');
        GameModeType mode = (GameModeType)Enum.Parse(typeof(GameModeType), strArr[0]);
        int day = int.Parse(strArr[1]);
        Common.GameModeConfigLO lo = UserModel.Instance.GetGameModeLo(mode);
        return m_Lo.UnlockDesc.Replace("%Mode%", lo.Name).Replace("%Day%", day.ToString());
    }

    /// <summary>
    /// When an unlock text exists, it is put in red on its own line above the mode description.
    /// </summary>
    public string GetDesc()
    {
        string desc = GetUnlockDesc();
        if (string.IsNullOrWhiteSpace(desc))
        {
            return Lo.Desc;
        }
        return ColorUtils.SetTextColor(desc, Color.red) + "\n" + Lo.Desc;
    }


    protected override void AddEvent()
    {
        UIEventListener.Get(m_ImageBg.gameObject, "Click_MapDown").onClick = ClickHandler;
    }

    protected override void RemoveEvent()
    {
        UIEventListener.Get(m_ImageBg.gameObject, "Click_MapDown").onClick = null;
    }

    private void ClickHandler(PointerEventData pData)
    {
        // Clicks on locked modes also reach the callback; the owner does the gating.
        if (m_Callback != null)
        {
            m_Callback(this);
        }
    }

    public bool IsSelect
    {
        set
        {
            m_IsSelect = value;
            m_NameText.color = m_IsSelect ? SelectTextColor : UnSelectTextColor;
            m_ImageBg.color = m_IsSelect ? SelectImageColor : UnSelectImageColor;
        }
        get
        {
            return m_IsSelect;
        }
    }

    public bool IsUnlock
    {
        get
        {
            return m_IsUnlock;
        }
    }

    /// <summary>
    /// Reads from the config rather than from m_ModeType; both hold the same value once Open has
    /// run.
    /// </summary>
    public GameModeType ModeType
    {
        get
        {
            return m_Lo.ModeType;
        }
    }

    /// <summary>
    /// 配置
    /// </summary>
    public GameModeConfigLO Lo
    {
        get
        {
            return m_Lo;
        }
    }
}
