using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Common;
#if UNITY_EDITOR
using UnityEditor;
#endif
public class DisplaySettingPanel : Panel
{
    List<ResolutionSubPanel> m_ItemList = new List<ResolutionSubPanel>();
    Text m_TitleText;
    GameObject m_CloseBg;
    GameObject m_CloseBtn;
    GameObject m_CancelBtnGo;
    GameObject m_SureBtnGo;

    Transform m_ItemContainer;
    GameObject m_FullScreenGo;
    RawImage m_FullScreenSelectImg;

    GameObject m_ItemOriginalGo;
    /// <summary>
    /// 当前选中的
    /// </summary>
    ResolutionConfigLO m_SelectLo;

    public override void Init(Type uiType)
    {
        base.Init(uiType);
        m_TitleText = opLogicBase.GetComponent<Text>("TitleText");
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_CancelBtnGo = opLogicBase.GetGameObject("CancelBtn");
        m_SureBtnGo = opLogicBase.GetGameObject("SureBtn");
        m_FullScreenGo = opLogicBase.GetGameObject("FullScreenItem");
        m_FullScreenSelectImg = opLogicBase.GetComponent<RawImage>("FullScreenSelectImg");

        m_ItemContainer = opLogicBase.GetGameObject("Infos").transform;
        m_ItemOriginalGo = opLogicBase.GetGameObject("ResolutionItem");
        m_ItemOriginalGo.SetActive(false);
    }
    public override void Open(object[] args = null)
    {
        base.Open(args);
        int width = (int)UIManager.Instance.ResolutionSize.x;
        int height = (int)UIManager.Instance.ResolutionSize.y;
        m_SelectLo = null;
        foreach (var item in Common.ResolutionConfigLO.Dictionary)
        {
            if (width == item.Value.Width && height == item.Value.Height)
            {
                m_SelectLo = item.Value;
            }
        }
        Refresh();
    }
    private void Refresh()
    {
        if (m_ItemList.Count <= 0)
        {
            var infoDic = Common.ResolutionConfigLO.Dictionary;
            foreach (var item in infoDic)
            {
                GameObject go = GameObject.Instantiate(m_ItemOriginalGo);
                go.transform.SetParent(m_ItemContainer);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.SetActive(true);
                ResolutionSubPanel panel = new ResolutionSubPanel();
                panel.SetDisplayObject(go);
                panel.Open(item.Value, (Action<ResolutionSubPanel>)SelectHandler);
                m_ItemList.Add(panel);
            }
        }

        for (int i = 0; i < m_ItemList.Count; i++)
        {
            ResolutionSubPanel item = m_ItemList[i];
            item.Show();
            if (m_SelectLo != null && m_SelectLo.Width == item.Lo.Width && m_SelectLo.Height == item.Lo.Height)
            {
                item.IsSelect = true;
                m_SelectLo = item.Lo;
            }
            else
            {
                item.IsSelect = false;
            }
        }

        m_FullScreenSelectImg.gameObject.SetActive(UIManager.Instance.IsFullScreen);
    }

    private void SelectHandler(ResolutionSubPanel item)
    {
        if (m_SelectLo != item.Lo)
        {
            m_SelectLo = item.Lo;
            Refresh();
        }
    }


    protected override void AddEvent()
    {
        UIEventListener.Get(m_CloseBg, "Close_Page").onClick = CloseClickHandler;
        UIEventListener.Get(m_CloseBtn, "Close_Page").onClick = CloseClickHandler;
        UIEventListener.Get(m_CancelBtnGo, "Close_Page").onClick = CloseClickHandler;
        UIEventListener.Get(m_SureBtnGo, "Close_Page").onClick = ClickSureBtnHandler;
        UIEventListener.Get(m_FullScreenGo, "Click_MapDown").onClick = ClickFullScreenBtnHandler;
    }


    protected override void RemoveEvent()
    {
        UIEventListener.Get(m_CloseBg, "Close_Page").onClick = null;
        UIEventListener.Get(m_CloseBtn, "Close_Page").onClick = null;
        UIEventListener.Get(m_CancelBtnGo, "Close_Page").onClick = null;
        UIEventListener.Get(m_SureBtnGo, "Close_Page").onClick = null;
        UIEventListener.Get(m_FullScreenGo, "Click_MapDown").onClick = null;

        base.RemoveEvent();
    }
    private void ClickFullScreenBtnHandler(PointerEventData eData) {
        m_FullScreenSelectImg.gameObject.SetActive(!m_FullScreenSelectImg.gameObject.activeSelf);
    }
    private void ClickSureBtnHandler(PointerEventData eData) {

        CloseClickHandler(null);
        if (StageManager.Instance.CurStageType == StageType.Game)
        {
            return;
        }

        int width = (int)UIManager.Instance.ResolutionSize.x;
        int height = (int)UIManager.Instance.ResolutionSize.y;
        bool isChg = false;
        if (m_SelectLo != null)
        {
            if (m_SelectLo.Width != width || m_SelectLo.Height != height)
            {
                isChg = true;
                UIManager.Instance.ResolutionSize = new Vector2((float)m_SelectLo.Width, (float)m_SelectLo.Height);

            }
        }

        if (UIManager.Instance.IsFullScreen != m_FullScreenSelectImg.gameObject.activeSelf)
        {
            isChg = true;
            UIManager.Instance.IsFullScreen = m_FullScreenSelectImg.gameObject.activeSelf;
        }

        if (isChg)
        {
            TimerHeap.Instance.CallLaterForce(DelaySureChangeHandler);
        }
    }

    private void DelaySureChangeHandler()
    {
        UIManager.Instance.CloseAll(true);
        UIManager.Instance.FixCanvasScale();
        StageManager.Instance.ChangeStage(StageType.Login);
    }

    private void CloseClickHandler(PointerEventData pData)
    {
        UIManager.Instance.Close(this.GetType());
    }

    protected override void CloseAnimationDoneHandler()
    {
        for (int i = 0; i < m_ItemList.Count; i++)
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

public class ResolutionSubPanel : SubPanel
{
    Text m_NameText;
    RawImage m_SelectImg;

    ResolutionConfigLO m_Lo;
    Action<ResolutionSubPanel> m_SelectHandler;
    bool m_IsSelect;

    protected override void Init()
    {
        m_NameText = opLogicBase.GetComponent<Text>("NameText");
        m_SelectImg = opLogicBase.GetComponent<RawImage>("SelectImg");
    }


    public override void Open(params object[] arg)
    {
        m_Lo = (ResolutionConfigLO)arg[0];
        m_SelectHandler = (Action<ResolutionSubPanel>)arg[1];
        base.Open(arg);
    }

    public override void Show()
    {
        m_NameText.text = m_Lo.Width + "x" + m_Lo.Height;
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

    private void OnClickHandler(PointerEventData pData)
    {
        if (!IsSelect && m_SelectHandler != null)
        {
            m_SelectHandler(this);
        }
    }

    public bool IsSelect
    {
        set
        {
            m_IsSelect = value;
            if (m_SelectImg != null)
            {
                m_SelectImg.gameObject.SetActive(m_IsSelect);
            }
        }
        get
        {
            return m_IsSelect;
        }
    }

    public ResolutionConfigLO Lo
    {
        get
        {
            return m_Lo;
        }
    }
}
