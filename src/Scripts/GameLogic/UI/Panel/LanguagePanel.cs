/*
 * Shows a list of languages built from LanguageSettingLO.Dictionary, lets the player pick one, and
 * on confirm saves the choice and restarts at the Login stage. LanguagePanel clones one row per
 * table entry from a hidden template and wraps each clone in a LanguageSubPanel. A row click calls
 * back into the panel, which records the pending choice in m_SelectLaType and redraws every row's
 * highlight. Nothing is applied until the sure button is pressed. Cancel, close and background
 * clicks just close the panel, and reopening resets the pending choice to the current
 * LaMgr.LanguageType.
 */
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Language;
public class LanguagePanel : Panel
{

    private Text m_TitleText;
    private GameObject m_CloseBg;
    private GameObject m_CloseBtn;
    private GameObject m_CancelBtnGo;
    private GameObject m_SureBtnGo;
    private Transform m_ItemContainer;
    private GameObject m_ItemOriginalGo;
    List<LanguageSubPanel> m_ItemList = new List<LanguageSubPanel>();
    /// <summary>
    /// Pending choice: it starts as the active language on each Open and reaches LaMgr and the
    /// saved settings only through ClickSureBtnHandler.
    /// </summary>
    private LanguageType m_SelectLaType;

    public override void Init(Type uiType)
    {
        base.Init(uiType);
        m_TitleText = opLogicBase.GetComponent<Text>("TitleText");
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");

        m_CancelBtnGo = opLogicBase.GetGameObject("CancelBtn");
        m_SureBtnGo = opLogicBase.GetGameObject("SureBtn");
        m_ItemContainer = opLogicBase.GetGameObject("Infos").transform;
        m_ItemOriginalGo = opLogicBase.GetGameObject("LaItem");
        // The template stays hidden so only the clones made in Refresh appear, and each clone is
        // activated explicitly after it is placed.
        m_ItemOriginalGo.SetActive(false);
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        m_SelectLaType = LaMgr.LanguageType;
        Refresh();
    }

    void Refresh()
    {
        // Rows are built only on the first Refresh that finds the list empty, then reused on later
        // opens and selections. If the table had no entries, the list would stay empty and
        // enumeration would run again on every Refresh.
        if(m_ItemList.Count <= 0)
        {
            Dictionary<int, LanguageSettingLO>.Enumerator ite = LanguageSettingLO.Dictionary.GetEnumerator();
            while (ite.MoveNext())
            {
                GameObject go = GameObject.Instantiate(m_ItemOriginalGo);
                go.transform.SetParent(m_ItemContainer);
                // SetParent keeps the template's world transform by default, so scale and local
                // position are reset to place the clone at the container's origin at unit scale.
                go.transform.localScale = UnityEngine.Vector3.one;
                go.transform.localPosition = UnityEngine.Vector3.zero;
                go.SetActive(true);
                LanguageSubPanel item = new LanguageSubPanel();
                item.SetDisplayObject(go);
                item.Open(ite.Current.Value, new Action<LanguageSubPanel>(this.SelectHandler));
                m_ItemList.Add(item);
                
            }
            ite.Dispose();
        }

        for (int i = 0; i < m_ItemList.Count; ++i)
        {
            LanguageSubPanel item = m_ItemList[i];
            // Show resets IsSelect to false, so the highlight must be assigned after it. With
            // three rows where the pending type matches the second, only the second row ends up
            // highlighted.
            item.Show();
            item.IsSelect = item.LanguageType == m_SelectLaType;
        }
    }

    void SelectHandler(LanguageSubPanel item)
    {
        // Choosing the language that is already pending does nothing; rows also ignore clicks
        // while they are highlighted.
        if(m_SelectLaType != item.LanguageType)
        {
            m_SelectLaType = item.LanguageType;
            Refresh();
        }
    }

    protected override void AddEvent()
    {
        UIEventListener.Get(m_CloseBg, "Close_Page").onClick = CloseClickHandler;
        UIEventListener.Get(m_CloseBtn, "Close_Page").onClick = CloseClickHandler;
        UIEventListener.Get(m_CancelBtnGo, "Close_Page").onClick = CloseClickHandler;
        UIEventListener.Get(m_SureBtnGo, "Close_Page").onClick = ClickSureBtnHandler;
    }

    protected override void RemoveEvent()
    {
        UIEventListener.Get(m_CloseBg, "Close_Page").onClick = null;
        UIEventListener.Get(m_CloseBtn, "Close_Page").onClick = null;
        UIEventListener.Get(m_CancelBtnGo, "Close_Page").onClick = null;
        UIEventListener.Get(m_SureBtnGo, "Close_Page").onClick = null;
        base.RemoveEvent();
    }
    private void ClickSureBtnHandler(PointerEventData eData)
    {
        // The panel closes in every case. The choice is then stored in the cached user setting,
        // saved, made live on LaMgr and followed by a switch to the Login stage, but only if it
        // differs from the active language and the current stage is not Game. Otherwise the choice
        // is dropped.
        CloseClickHandler(null);
        if (m_SelectLaType != LaMgr.LanguageType && Singleton<StageManager>.Instance.CurStageType != StageType.Game)
        {
            Singleton<UserCacheMananger>.Instance.GetSetting().LanguageType = m_SelectLaType;
            Singleton<UserCacheMananger>.Instance.SaveSetting();
            LaMgr.LanguageType = m_SelectLaType;
            Singleton<StageManager>.Instance.ChangeStage(StageType.Login, null);
        }

    }
    void CloseClickHandler(PointerEventData pData)
    {
       Singleton<UIManager>.Instance.Close(this.GetType(), false);
    }

    protected override void CloseAnimationDoneHandler()
    {
       
        // Rows are hidden only after the close animation finishes, so they stay visible while the
        // panel animates out.
        for(int i = 0; i < m_ItemList.Count; ++i)
        {
            m_ItemList[i].Hide();
        }
        base.CloseAnimationDoneHandler();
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
/// One selectable row: it shows a LanguageSettingLO name, toggles a highlight image and reports
/// clicks through the callback given in Open.
/// </summary>
public class LanguageSubPanel:SubPanel
{
    private Text m_NameText;
    private RawImage m_SelectImg;
    private Language.LanguageSettingLO m_Lo;
    private Action<LanguageSubPanel> m_SelectHandler;
    private bool m_IsSelect;


    protected override void Init()
    {
        m_NameText = opLogicBase.GetComponent<Text>("NameText");
        m_SelectImg = opLogicBase.GetComponent<RawImage>("SelectImg");
        
    }


    public override  void Open(params object[] arg)
    {
        // Open expects arg[0] to be the LanguageSettingLO and arg[1] the selection callback; fewer
        // arguments or other types throw before base.Open runs.
        m_Lo = (Language.LanguageSettingLO)arg[0];
        m_SelectHandler = (Action<LanguageSubPanel>)arg[1];
        base.Open(arg);
    }


    public override void Show()
    {

        m_NameText.text = m_Lo.Name;
        // Every Show clears the highlight; LanguagePanel.Refresh sets the real value right after
        // calling Show.
        IsSelect = false;
        base.Show();
    }

    

    protected override void AddEvent()
    {
        UIEventListener.Get(m_DisplayObject, "Click_MapDown").onClick = OnClickHandler;
    }

    protected override void RemoveEvent()
    {
        UIEventListener.Get(m_DisplayObject, "Click_MapDown").onClick = null;
    }

    void OnClickHandler(PointerEventData pData)
    {
        // Clicks on the highlighted row are ignored, and a row opened with a null callback never
        // reports clicks.
        if(!IsSelect && m_SelectHandler != null)
        {
            m_SelectHandler(this);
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
            // The flag is stored even when no SelectImg was found; only the visual toggle is
            // skipped.
            if (m_SelectImg != null)
            {
                m_SelectImg.gameObject.SetActive(m_IsSelect);
            }
        }
    }

    /// <summary>
    /// Reads m_Lo, so it works only after Open has supplied the setting object.
    /// </summary>
    public LanguageType LanguageType
    {
        get
        {
            return m_Lo.LanguageType;
        }
    }
    
}
