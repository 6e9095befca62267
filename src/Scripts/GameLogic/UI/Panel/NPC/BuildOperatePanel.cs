/*
 * Shows the confirm and cancel toolbar for whichever placement or edit mode InputManager is in,
 * together with the name and gold cost of the pending action. Refresh chooses the visible buttons
 * and the source of the name and cost from InputManager.Type. It reruns when wallet gold or the
 * build preview cost changes, so the cost turns red whenever it exceeds current gold. Every button
 * handler switches on the same Type and forwards to the matching manager singleton, so the panel
 * keeps no build state of its own. Repair-all adds a yes/no confirmation that quotes the total
 * cost before asking BuildModel to repair.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildOperatePanel : Panel
{

    private Text m_NameText;
    private Text m_GoldText;

    private GameButton m_SureBtn;
    private GameButton m_CancelBtn;
    private GameButton m_RotateBtn;
    private GameButton m_RepairBtn;
    private GameButton m_RepairAllBtn;
    private GameButton m_DismantleBtn;



    public override void Init(Type uiType)
    {
        base.Init(uiType);
        m_NameText = opLogicBase.GetComponent<Text>("StateNameText");
        m_GoldText = opLogicBase.GetComponent<Text>("StateGoldText");
        m_SureBtn = opLogicBase.GetComponent<GameButton>("SureBtn");
        m_CancelBtn = opLogicBase.GetComponent<GameButton>("CancelBtn");
        m_RotateBtn = opLogicBase.GetComponent<GameButton>("RotateBtn");
        m_RepairBtn = opLogicBase.GetComponent<GameButton>("RepairBtn");
        m_RepairAllBtn = opLogicBase.GetComponent<GameButton>("RepairAllBtn");
        m_DismantleBtn = opLogicBase.GetComponent<GameButton>("DismantleBtn");
       
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        Refresh();
    }

    /// <summary>
    /// Six modes each show a fixed set of buttons. The three build previews show sure and cancel,
    /// plus rotate for BuildPreview and BuildMove only. Dismantle swaps sure for the dismantle
    /// button, and repair shows repair and repair-all. Any other Type leaves the buttons as they
    /// were and shows an empty name with cost 0.
    /// </summary>
    void Refresh()
    {
        string name = "";
        int cost = 0;
        switch (Singleton<InputManager>.Instance.Type)
        {
            case InputType.BuildPreview:
                m_SureBtn.gameObject.SetActive(true);
                m_CancelBtn.gameObject.SetActive(true);
                m_RotateBtn.gameObject.SetActive(true);
                m_DismantleBtn.gameObject.SetActive(false);
                m_RepairBtn.gameObject.SetActive(false);
                m_RepairAllBtn.gameObject.SetActive(false);
                name = Singleton<BuildPreviewManager>.Instance.Name;
                cost = Singleton<BuildPreviewManager>.Instance.Cost;
                break;
            case InputType.BuildMove:
                m_SureBtn.gameObject.SetActive(true);
                m_CancelBtn.gameObject.SetActive(true);
                m_RotateBtn.gameObject.SetActive(true);
                m_DismantleBtn.gameObject.SetActive(false);
                m_RepairBtn.gameObject.SetActive(false);
                m_RepairAllBtn.gameObject.SetActive(false);
                name = Singleton<BuildMoveManager>.Instance.Name;
                cost = Singleton<BuildMoveManager>.Instance.Cost;
                break;
            case InputType.RoadPreview:
                m_SureBtn.gameObject.SetActive(true);
                m_CancelBtn.gameObject.SetActive(true);
                m_RotateBtn.gameObject.SetActive(false);
                m_DismantleBtn.gameObject.SetActive(false);
                m_RepairBtn.gameObject.SetActive(false);
                m_RepairAllBtn.gameObject.SetActive(false);
                name = Singleton<BuildRoadManager>.Instance.Name;
                cost = Singleton<BuildRoadManager>.Instance.Cost;
                break;

            case InputType.DismantlePreview:
                m_SureBtn.gameObject.SetActive(false);
                m_CancelBtn.gameObject.SetActive(true);
                m_RotateBtn.gameObject.SetActive(false);
                m_DismantleBtn.gameObject.SetActive(true);
                m_RepairBtn.gameObject.SetActive(false);
                m_RepairAllBtn.gameObject.SetActive(false);
                name = Singleton<DismantleManager>.Instance.Name;
                cost = Singleton<DismantleManager>.Instance.Cost;
                break;
            case InputType.Repair:
                m_SureBtn.gameObject.SetActive(false);
                m_CancelBtn.gameObject.SetActive(true);
                m_RotateBtn.gameObject.SetActive(false);
                m_DismantleBtn.gameObject.SetActive(false);
                m_RepairBtn.gameObject.SetActive(true);
                m_RepairAllBtn.gameObject.SetActive(true);
                name = Singleton<RepairManager>.Instance.Name;
                cost = Singleton<RepairManager>.Instance.Cost;
                break;
            case InputType.WallPreview:
                m_SureBtn.gameObject.SetActive(true);
                m_CancelBtn.gameObject.SetActive(true);
                m_RotateBtn.gameObject.SetActive(false);
                m_DismantleBtn.gameObject.SetActive(false);
                m_RepairBtn.gameObject.SetActive(false);
                m_RepairAllBtn.gameObject.SetActive(false);
                name = Singleton<BuildWallManager>.Instance.Name;
                cost = Singleton<BuildWallManager>.Instance.Cost;
                break;
        }
        m_NameText.text = name;
        m_GoldText.text = StringUtils.GetMathValue(cost, ",");
        // The comparison is strict: with 1200 gold, a cost of 1500 turns red, while a cost of
        // exactly 1200 keeps the normal gold-yellow (1, 0.86, 0).
        if (cost > Model<WalletModel, WalletModelEvent>.Instance.Gold)
        {
            m_GoldText.color = Color.red;
        }
        else
        {
            m_GoldText.color = new Color(1f, 0.86f, 0);
        }
    }

    /// <summary>
    /// The two overloads share one name so each AddEventListener call binds the one whose listener
    /// type matches that model's event enum; both just redraw.
    /// </summary>
    void GoldUpdateHandler(IEventListener<WalletModelEvent> target, object args = null)
    {
        Refresh();
    }
    void GoldUpdateHandler(IEventListener<BuildModelEventType> target, object args = null)
    {
        Refresh();
    }

    protected override void AddEvent()
    {
        Model<WalletModel, WalletModelEvent>.Instance.AddEventListener(WalletModelEvent.GoldUpdate, GoldUpdateHandler);
        Model<BuildModel, BuildModelEventType>.Instance.AddEventListener(BuildModelEventType.PreviewCostUpdate, GoldUpdateHandler);
        // The repair button reuses SureClickHandler, which calls RepairManager.Repair in Repair
        // mode.
        UIEventListener.Get(m_SureBtn.gameObject, "Click_MapDown").onClick = SureClickHandler;
        UIEventListener.Get(m_CancelBtn.gameObject, "Click_MapDown").onClick = CancelClickHandler;
        UIEventListener.Get(m_RotateBtn.gameObject, "Click_MapDown").onClick = RotateClickHandler;
        UIEventListener.Get(m_DismantleBtn.gameObject, "Click_MapDown").onClick = DismantleClickHandler;
        UIEventListener.Get(m_RepairBtn.gameObject, "Click_MapDown").onClick = SureClickHandler;
        UIEventListener.Get(m_RepairAllBtn.gameObject, "Click_MapDown").onClick = RepairAllClickHandler;
    }
    protected override void RemoveEvent()
    {
        // Each registration in AddEvent has a matching removal here, using the same event keys and
        // handler overloads.
        base.RemoveEvent();
        Model<WalletModel, WalletModelEvent>.Instance.RemoveEventListener(WalletModelEvent.GoldUpdate, GoldUpdateHandler);
        Model<BuildModel, BuildModelEventType>.Instance.RemoveEventListener(BuildModelEventType.PreviewCostUpdate, GoldUpdateHandler);
        UIEventListener.Get(m_SureBtn.gameObject, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_CancelBtn.gameObject, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_RotateBtn.gameObject, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_DismantleBtn.gameObject, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_RepairBtn.gameObject, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_RepairAllBtn.gameObject, "Click_MapDown").onClick = null;
    }

    void SureClickHandler(PointerEventData eData)
    {
        // Dispatch follows the current mode, not which button was shown. In DismantlePreview this
        // triggers the same OnMouseLeftUp as the dismantle button, though Refresh hides the sure
        // button in that mode.
        switch (Singleton<InputManager>.Instance.Type)
        {
            case InputType.BuildPreview:
                Singleton<BuildPreviewManager>.Instance.OnMouseLeftUp();
                break;
            case InputType.BuildMove:
                Singleton<BuildMoveManager>.Instance.PutBuild();
                break;
            case InputType.RoadPreview:
                Singleton<BuildRoadManager>.Instance.OnMouseLeftUp();
                break;
            case InputType.DismantlePreview:
                Singleton<DismantleManager>.Instance.OnMouseLeftUp();
                break;
            case InputType.Repair:
                Singleton<RepairManager>.Instance.Repair();
                break;
            case InputType.WallPreview:
                Singleton<BuildWallManager>.Instance.PutWall();
                break;
        }
    }
    void CancelClickHandler(PointerEventData eData)
    {
        // Each mode has its own cancel method; Repair mode goes through
        // RepairManager.CancelDismantle.
        switch (Singleton<InputManager>.Instance.Type)
        {
            case InputType.BuildPreview:
                Singleton<BuildPreviewManager>.Instance.CancelPreview();
                break;
            case InputType.BuildMove:
                Singleton<BuildMoveManager>.Instance.CancelPreview();
                break;
            case InputType.RoadPreview:
                Singleton<BuildRoadManager>.Instance.CancelBuildRoad();
                break;
            case InputType.DismantlePreview:
                Singleton<DismantleManager>.Instance.CancelDismantle();
                break;
            case InputType.Repair:
                Singleton<RepairManager>.Instance.CancelDismantle();
                break;
            case InputType.WallPreview:
                Singleton<BuildWallManager>.Instance.CancelBuildWall();
                break;
        }
    }
    void RotateClickHandler(PointerEventData eData)
    {
        // Only the two modes that show the rotate button react; clicks in any other mode do
        // nothing.
        switch (Singleton<InputManager>.Instance.Type)
        {
            case InputType.BuildPreview:
                Singleton<BuildPreviewManager>.Instance.DoRotate();
                break;
            case InputType.BuildMove:
                Singleton<BuildMoveManager>.Instance.DoRotate();
                break;
        }
    }

    void DismantleClickHandler(PointerEventData eData)
    {
        switch (Singleton<InputManager>.Instance.Type)
        {
            case InputType.DismantlePreview:
                Singleton<DismantleManager>.Instance.OnMouseLeftUp();
                break;
        }
    }

    void RepairAllClickHandler(PointerEventData eData)
    {
        switch (Singleton<InputManager>.Instance.Type)
        {
            case InputType.Repair:
                // The total is read at click time. A positive total, say 2500, is formatted into
                // the localized message in place of %value% and shown in a yes/no alert, and the
                // repair runs only if the player confirms. A total of 0 or less shows only a
                // popup.
                int tCost = Model<BuildModel, BuildModelEventType>.Instance.GetRepairAllCost();
                if (tCost > 0)
                {
                    string content = LaMgr.GetLa("BuildModel_Alert_RepairAll");
                    content = StringUtils.ReplaceStr(content, "%value%", StringUtils.GetSimpleValue(tCost, false, false));
                    AlertPanel.Alert(AlertPanelType.YesOrNo, content, TextAnchor.MiddleCenter)
                              .AddSureHandler(SureToRepairAllHandler);
                }                
                else
                {
                    Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("BuildModel_Pop_NoBuildNeedRepair"));
                }
                break;
        }

    }
    /// <summary>
    /// Confirmation callback from the alert; it ignores args and repairs all builds through
    /// BuildModel.
    /// </summary>
    void SureToRepairAllHandler(object[] args)
    {
        Model<BuildModel, BuildModelEventType>.Instance.RepairAllBuilds();
    }
}
