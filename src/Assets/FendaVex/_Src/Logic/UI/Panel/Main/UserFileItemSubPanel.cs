/*
 * Shows one save slot in the file list. For the slot index given at open, it reads the slot's
 * FileVo from the cache manager and fills in the name, dates, gold, research and resident counts,
 * or shows the empty placeholder instead. Only slots that have a file get a working load button,
 * which closes the file panel and loads that slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary> 用户存档条目面板 </summary>
public class UserFileItemSubPanel : SubPanel {
    private int m_Index;
    private FileVo m_Vo;
    public override void Open(params object[] arg) {
        // arg[0] must be a boxed int slot index; it is stored before Refresh, which reads it.
        m_Index = ((int)arg[0]);
        base.Open(arg);

        Refresh();
    }



    private GameObject m_FileInfosGo;
    private Text m_IndexText;
    private Text m_NameText;
    private Text m_GameTimeText;
    private Text m_SaveTimeText;
    private Text m_GoldText;
    private Text m_ResearchText;
    private Text m_PeopleText;
    private GameButton m_LoadBtn;
    private GameObject m_EmptyGo;

    protected override void Init() {
        base.Init();
        m_FileInfosGo = opLogicBase.GetGameObject("FileInfos");
        m_IndexText = opLogicBase.GetComponent<Text>("FileIndexText");
        m_NameText = opLogicBase.GetComponent<Text>("NameInfoText");
        m_GameTimeText = opLogicBase.GetComponent<Text>("GameTimeText");
        m_SaveTimeText = opLogicBase.GetComponent<Text>("SaveTimeText");
        m_GoldText = opLogicBase.GetComponent<Text>("GoldText");
        m_ResearchText = opLogicBase.GetComponent<Text>("ResearchText");
        m_PeopleText = opLogicBase.GetComponent<Text>("PeopleText");
        m_EmptyGo = opLogicBase.GetGameObject("Empty");
        m_LoadBtn = opLogicBase.GetComponent<GameButton>("LoadBtn");
    }

    public override void Refresh() {
        base.Refresh();
        // Slot 0 is the auto save; other slots read 手动存档 plus the index, e.g. 2 gives 手动存档2.
        m_IndexText.text = m_Index == 0 ? "自动存档" : "手动存档" + m_Index;

        var vo = Singleton<UserCacheMananger>.Instance.GetFileVo(m_Index);
        if (vo != null) {
            m_FileInfosGo.SetActive(true);
            m_EmptyGo.SetActive(false);
            m_NameText.text = vo.Name;
            m_GameTimeText.text = vo.GameDate;
            m_SaveTimeText.text = vo.SaveDate;
            m_GoldText.text = StringUtils.GetSimpleValue(vo.Gold);
            m_ResearchText.text = StringUtils.GetSimpleValue(vo.Research);
            // Shown as current over maximum, e.g. 5/10.
            m_PeopleText.text = vo.Resident + "/" + vo.ResidentMax;
        }
        else {
            m_FileInfosGo.SetActive(false);
            m_EmptyGo.SetActive(true);
        }
    }

    /// <summary> 点击处理器 </summary>
    private void ClickHandler(PointerEventData eData) {
        // The file panel is closed before loading starts.
        Singleton<UIManager>.Instance.Close(typeof(UserFilePanel), false);
        Singleton<GameManager>.Instance.LoadGame(m_Index);
    }

    protected override void AddEvent() {
        base.AddEvent();
        // Empty slots leave the load button unbound.
        if (Singleton<UserCacheMananger>.Instance.GetFileVo(m_Index) != null) {
            UIEventListener.Get(m_LoadBtn.gameObject).onClick = ClickHandler;
        }
    }

    protected override void RemoveEvent() {
        base.RemoveEvent();
        // Unbinds with no condition, which covers slots that had a file.
        UIEventListener.Get(m_LoadBtn.gameObject).onClick = null;
    }
}
