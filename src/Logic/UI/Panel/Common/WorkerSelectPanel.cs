/*
 * Lets the player pick resident workers for a building, up to a limit, and returns the chosen IDs
 * through a callback. The caller passes a WorkerSelectArgs as args[0]. Open lists the resident
 * workers that pass the valid filter, marks the preselected ones and tracks the selection in
 * m_SelectedList, kept in selection order. Clicks arrive through the scroll view's handler and
 * toggle items, replacing the oldest pick when the limit is full. Confirming builds the ID list,
 * calls back and closes; Close drops the arguments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary> 工人选择参数 </summary>
public class WorkerSelectArgs {
    /// <summary>
    /// Maximum number of workers selected at once.
    /// </summary>
    public int Limit = 1;
    public long BuildId; //建筑Id
    /// <summary>
    /// Null or empty means every resident worker is listed.
    /// </summary>
    public List<long> ValidList = new List<long>(); //有效的工人ID
    /// <summary>
    /// IDs marked selected when the panel opens.
    /// </summary>
    public List<long> SelectedList = new List<long>(); //已经选中的ID
    /// <summary>
    /// Receives the selected IDs in selection order, or null when none are selected.
    /// </summary>
    public Action<List<long>> Callback; //回调
}

/// <summary> 工人选择列表面板 </summary>
public class WorkerSelectPanel : Panel {
    private WorkerSelectArgs m_Args;
    private BuildProxy m_Proxy;
    private GameButton m_SureBtn;
    private GameObject m_CloseBtn;
    private GameObject m_CloseBg;
    private Text m_EmptyDescText;
    private ScrollView<WorkerSelectSubPanel> m_ScrollView;
    /// <summary>
    /// Selected items in the order they were picked; index 0 is replaced first when the limit is
    /// full.
    /// </summary>
    private List<WorkerSelectSubPanel> m_SelectedList = new List<WorkerSelectSubPanel>();

    public override void Init(Type uiType) {
        base.Init(uiType);
        m_EmptyDescText = opLogicBase.GetComponent<Text>("DescText");
        m_SureBtn = opLogicBase.GetComponent<GameButton>("SureBtn");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");

        ScrollRect scrollRect = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        GameObject originalObj = opLogicBase.GetGameObject("ActorInfo");
        originalObj.SetActive(false);
        m_ScrollView = new ScrollView<WorkerSelectSubPanel>();
        m_ScrollView.Init(scrollRect, originalObj);
        // Set before any AddElm, because the scroll view binds item clicks only while a handler
        // exists.
        m_ScrollView.AddClickHandler(ActorItemClickHandler);
    }

    public override void Open(object[] args = null) {
        // args must hold a WorkerSelectArgs at index 0.
        m_Args = (WorkerSelectArgs)args[0];
        m_Proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Args.BuildId);
        m_SelectedList.Clear();
        m_ScrollView.Clear();
        var validList = GetValidRiskerList();
        if (validList != null && validList.Count > 0) {
            for (int i = 0, num = validList.Count; i < num; i++) {
                var sub = m_ScrollView.AddElm(validList[i]);
                // Preselected IDs are added in resident list order, so with a full limit the
                // earliest listed one is replaced first.
                if (m_Args.SelectedList.Contains(sub.Vo.Id)) {
                    sub.IsSelect = true;
                    m_SelectedList.Add(sub);
                }
            }

            // The empty text shows only when no worker passes the filter.
            m_EmptyDescText.gameObject.SetActive(false);
        }
        else {
            m_EmptyDescText.gameObject.SetActive(true);
        }

        // Base open runs after the list and the selection are built.
        base.Open(args);
        UpdateSureBtnState();
        Model<GuideModel, GuideModelEventType>.Instance.UpdateAtNextFrame();
    }

    private void UpdateSureBtnState() {
    }

    private void ActorItemClickHandler(WorkerSelectSubPanel item) {
        // Clicking a selected item deselects it.
        if (m_SelectedList.Contains(item)) {
            m_SelectedList.Remove(item);
            item.IsSelect = false;
        } else if (m_SelectedList.Count < m_Args.Limit) {
            m_SelectedList.Add(item);
            item.IsSelect = true;
        } else {
            // Full selection drops the oldest pick for the new one; e.g. Limit 2 with [A, B] and a
            // click on C gives [B, C]. With Limit 0 nothing is ever selected.
            if (m_SelectedList.Count > 0) {
                m_SelectedList[0].IsSelect = false;
                item.IsSelect = true;
                m_SelectedList.RemoveAt(0);
                m_SelectedList.Add(item);
            }
        }

        UpdateSureBtnState();

        Model<GuideModel, GuideModelEventType>.Instance.UpdateHandler(false);
    }

    /// <summary> 获得所有有效警卫列表 </summary>
    private List<RiskerVo> GetValidRiskerList() {
        var list = new List<RiskerVo>();
        var residentList = Model<RiskerModel, RiskerModelEvent>.Instance.GetRsidentList();
        if (residentList != null && residentList.Count > 0) {
            for (int i = 0, num = residentList.Count; i < num; i++) {
                // Resident IDs that have no worker record are skipped.
                var riskerVo = Model<RiskerModel, RiskerModelEvent>.Instance.GetRiskerVo(residentList[i]);
                if (riskerVo != null && (m_Args.ValidList == null || m_Args.ValidList.Count == 0 || m_Args.ValidList.Contains(riskerVo.Id))) {
                    list.Add(riskerVo);
                }
            }
        }

        return list;
    }

    protected override void AddEvent() {
        base.AddEvent();
        Model<BuildModel, BuildModelEventType>.Instance.AddEventListener(BuildModelEventType.RemoveBuild, BuildRemoveHandler);
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = CloseClickHandler;
        UIEventListener.Get(m_CloseBg.gameObject).onClick = CloseClickHandler;
        UIEventListener.Get(m_SureBtn.gameObject).onClick = SureClickHandler;
    }

    protected override void RemoveEvent() {
        base.RemoveEvent();
        Model<BuildModel, BuildModelEventType>.Instance.RemoveEventListener(BuildModelEventType.RemoveBuild, BuildRemoveHandler);
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = null;
        UIEventListener.Get(m_CloseBg.gameObject).onClick = null;
        UIEventListener.Get(m_SureBtn.gameObject).onClick = null;
    }

    private void BuildRemoveHandler(IEventListener<BuildModelEventType> target, object args = null) {
        // Runs on any building removal but acts only when this panel's building is gone, and then
        // closes BuildInfoPanel.
        if (!Model<BuildModel, BuildModelEventType>.Instance.HasBuild(m_Args.BuildId)) {
            Singleton<UIManager>.Instance.Close(typeof(BuildInfoPanel), false);
        }
    }

    private void CloseClickHandler(PointerEventData eData) {
        Singleton<UIManager>.Instance.Close(typeof(WorkerSelectPanel), false);
    }

    private void SureClickHandler(PointerEventData eData) {
        // Confirm is ignored while the GameButton component is disabled.
        if (!m_SureBtn.enabled) {
            return;
        }
        if (m_Args.Callback != null) {
            List<long> list = null;
            if (m_SelectedList.Count > 0) {
                list = new List<long>();
                // IDs follow the m_SelectedList order.
                for (int i = 0, num = m_SelectedList.Count; i < num; i++) {
                    var sub = m_SelectedList[i];
                    list.Add(sub.Vo.Id);
                }
            }

            m_Args.Callback(list);
        }
        Singleton<UIManager>.Instance.Close(typeof(WorkerSelectPanel), false);
    }

    public override void Close(bool isDestroy) {
        base.Close(isDestroy);
        // Arguments are dropped so that a closed panel holds no caller state.
        m_Proxy = null;
        m_Args = null;
    }


    #region
    /// <summary> 是否选中了警卫 </summary>
    public bool IsSelectAnyWorker() {
        return m_SelectedList.Count > 0;
    }

    /// <summary>
    /// Returns the display object of the first listed worker not marked selected, or null when the
    /// list is empty or all are selected.
    /// </summary>
    public GameObject GetAnyUnSelectWorker() {
        if (m_ScrollView != null && m_ScrollView.Count > 0) {
            for (int i = 0, num = m_ScrollView.Count; i < num; i++) {
                var item = m_ScrollView.GetElm(i);
                if (!item.IsSelect) {
                    return item.DisplayObject;
                }
            }
        }

        return null;
    }
    #endregion
}
