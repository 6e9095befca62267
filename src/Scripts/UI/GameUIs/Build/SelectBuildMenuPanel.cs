/*
 * Shows an action menu for one map building, chosen by the id passed to Open, with info, move,
 * repair, dismantle and cancel buttons. Open looks the building up in BuildModel, caches its
 * config and the three costs, shows only the buttons the config allows, then paints the cost
 * labels. The gold-update listener repaints those labels in yellow or red as the wallet changes.
 * The remove-build listener closes the menu once its own building no longer exists. Each click
 * handler looks the building up again by m_BuildId, and every early return in those handlers
 * clears the selected build.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Map.BuildConfigLO;

/// <summary>
/// 建筑菜单界面
/// </summary>
public class SelectBuildMenuPanel : Panel
{
    private GameObject m_InfoBtn;
    private GameObject m_MoveBtn;
    private GameObject m_RepairBtn;
    private GameObject m_DismantleBtn;
    private GameObject m_CancelBtn;
    private AdvancedText m_MoveCostText;
    private AdvancedText m_RepairCostText;
    private AdvancedText m_DismantleCostText;
    /// <summary>
    /// Costs fetched in Open: move and dismantle costs come from BuildModel without arguments,
    /// while the repair cost depends on the building's level.
    /// </summary>
    private int m_MoveCost;
    private int m_RepairCost;
    private int m_DismantleCost;
    /// <summary>
    /// Key used to look the building up again in every handler, since the cached config can outlive
    /// the building.
    /// </summary>
    private long m_BuildId;
    private Map.BuildConfigLO m_Lo;

    /// <summary>
    /// Cost label color when the wallet's gold is below the cost; Yellow is used when gold is at
    /// least the cost.
    /// </summary>
    private static readonly Color Red = new Color(1.0f, 0.1f, 0f);
    private static readonly Color Yellow = new Color(1.0f, 0.86f , 0f);

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="uiType"></param>
    public override void Init(Type uiType)
    {
        base.Init(uiType);

        m_InfoBtn = opLogicBase.GetGameObject("InfoBtn");
        m_MoveBtn = opLogicBase.GetGameObject("MoveBtn");
        m_RepairBtn = opLogicBase.GetGameObject("RepairBtn");
        m_DismantleBtn = opLogicBase.GetGameObject("DismantleBtn");
        m_CancelBtn = opLogicBase.GetGameObject("CancelBtn");
        m_MoveCostText = opLogicBase.GetComponent<AdvancedText>("MoveCostText");
        m_RepairCostText = opLogicBase.GetComponent<AdvancedText>("RepairCostText");
        m_DismantleCostText = opLogicBase.GetComponent<AdvancedText>("DismantleCostText");
    }

    /// <summary>
    /// 打开面板
    /// </summary>
    /// <param name="args"></param>
    public override void Open(params object[] args)
    {
        base.Open(args);

        // Without arguments only the base open runs, and no field or button is refreshed.
        if (args == null || args.Length == 0)
            return;

        // args[0] must be a boxed long; a boxed int here throws InvalidCastException on unboxing.
        m_BuildId = (long)args[0];
        BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_BuildId);
        if (build == null)
            return;

        m_Lo = build.Lo;
        m_MoveCost = Model<BuildModel, BuildModelEventType>.Instance.GetMoveBuildCost();
        m_DismantleCost = Model<BuildModel, BuildModelEventType>.Instance.GetDismantleBuildCost();
        m_RepairCost = Model<BuildModel, BuildModelEventType>.Instance.GetRepairCost(build.Level);

        // 判断按钮
        UpdateOperateState();
        // Called with a null sender to paint the cost labels once now, instead of waiting for the
        // first gold update.
        GoldChangeHandler(null);
    }


    /// <summary>
    /// 判断按钮
    /// </summary>
    private void UpdateOperateState()
    {
        if (m_Lo == null)
            return;

        // The info button appears only when the config names a panel; an empty or whitespace-only
        // name counts as none. Cancel is always shown.
        m_InfoBtn.SetActive(!string.IsNullOrWhiteSpace(m_Lo.Panel));
        m_MoveBtn.SetActive(m_Lo.IsMove);
        m_RepairBtn.SetActive(m_Lo.IsRepair);
        m_DismantleBtn.SetActive(m_Lo.IsDismantle);
        m_CancelBtn.SetActive(true);
    }

    #region 监听事件
    /// <summary>
    /// 监听事件
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();
        // Assigning onClick replaces any earlier handler, so calling AddEvent again does not stack
        // click callbacks.
        UIEventListener.Get(m_InfoBtn, "Click_MapDown").onClick = ClickInfoBtnHandler;
        UIEventListener.Get(m_MoveBtn, "Click_MapDown").onClick = ClickMoveHandler;
        UIEventListener.Get(m_RepairBtn, "Click_MapDown").onClick = ClickRepairHandler;
        UIEventListener.Get(m_DismantleBtn, "Click_MapDown").onClick = ClickDismantleHandler;
        UIEventListener.Get(m_CancelBtn, "Click_MapDown").onClick = ClickCancelHandler;
        // These model listeners are removed in RemoveEvent; otherwise the models would keep
        // calling into this panel after it closes.
        Model<WalletModel, WalletModelEvent>.Instance.AddEventListener(WalletModelEvent.GoldUpdate, GoldChangeHandler);
        Model<BuildModel, BuildModelEventType>.Instance.AddEventListener(BuildModelEventType.RemoveBuild, BuildRemoveHandler);
    }

    /// <summary>
    /// 移除事件
    /// </summary>
    protected override void RemoveEvent()
    {
        UIEventListener.Get(m_InfoBtn, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_MoveBtn, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_RepairBtn, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_DismantleBtn, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_CancelBtn, "Click_MapDown").onClick = null;
        Model<WalletModel, WalletModelEvent>.Instance.RemoveEventListener(WalletModelEvent.GoldUpdate, GoldChangeHandler);
        Model<BuildModel, BuildModelEventType>.Instance.RemoveEventListener(BuildModelEventType.RemoveBuild, BuildRemoveHandler);
        base.RemoveEvent();
    }

    /// <summary>
    /// 关闭本界面
    /// </summary>
    private void CloseThis()
    {
        UIManager.Instance.Close(typeof(SelectBuildMenuPanel));
    }

    /// <summary>
    /// 描述按钮
    /// </summary>
    /// <param name="eData"></param>
    private void ClickInfoBtnHandler(PointerEventData eData)
    {
        // Fetched again because the building may have been removed while the menu was open.
        BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_BuildId);
        if (build == null)
        {
            Model<BuildModel, BuildModelEventType>.Instance.SetSelectBuild(null);
            return;
        }

        if (string.IsNullOrWhiteSpace(build.Lo.Panel))
        {
            Model<BuildModel, BuildModelEventType>.Instance.SetSelectBuild(null);
            return;
        }

        // The selection is cleared before the detail panel opens.
        Model<BuildModel, BuildModelEventType>.Instance.SetSelectBuild(null);
        // Type.GetType resolves the config's Panel string as a type name and returns null when no
        // such type exists. The building id is forwarded as the new panel's first argument.
        Type type = Type.GetType(build.Lo.Panel);
        UIManager.Instance.Open(type, new object[] { m_BuildId });
    }

    /// <summary>
    /// 移动建筑
    /// </summary>
    /// <param name="eData"></param>
    private void ClickMoveHandler(PointerEventData eData)
    {
        BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_BuildId);
        if (build == null)
        {
            Model<BuildModel, BuildModelEventType>.Instance.SetSelectBuild(null);
            return;
        }
        if (!build.Lo.IsMove)
        {
            Model<BuildModel, BuildModelEventType>.Instance.SetSelectBuild(null);
            return;
        }
        // The menu is closed before moving starts.
        CloseThis();
        Singleton<BuildMoveManager>.Instance.StartMoveHandler(build.Id);
    }


    /// <summary>
    /// 维修建筑
    /// </summary>
    /// <param name="eData"></param>
    private void ClickRepairHandler(PointerEventData eData)
    {
        BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_BuildId);
        if (build == null)
        {
            Model<BuildModel, BuildModelEventType>.Instance.SetSelectBuild(null);
            return;
        }
        if (!build.Lo.IsRepair)
        {
            Model<BuildModel, BuildModelEventType>.Instance.SetSelectBuild(null);
            return;
        }
        // Repair leaves the menu open and the selection unchanged; the outcome is left to
        // RepairManager.
        Singleton<RepairManager>.Instance.RepairBuild(build);
    }

    /// <summary>
    /// 拆除建筑
    /// </summary>
    /// <param name="eData"></param>
    private void ClickDismantleHandler(PointerEventData eData)
    {
        BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_BuildId);
        if (build == null)
        {
            Model<BuildModel, BuildModelEventType>.Instance.SetSelectBuild(null);
            return;
        }
        // The selection is cleared only when DismantleBuild returns true; on false the menu stays
        // as it is.
        if (Singleton<DismantleManager>.Instance.DismantleBuild(build))
        {
            Model<BuildModel, BuildModelEventType>.Instance.SetSelectBuild(null);
        }
    }

    /// <summary>
    /// 关闭菜单
    /// </summary>
    /// <param name="eData"></param>
    private void ClickCancelHandler(PointerEventData eData)
    {
        // Cancel only clears the selected build.
        Model<BuildModel, BuildModelEventType>.Instance.SetSelectBuild(null);
    }

    /// <summary>
    /// 金币发生变化
    /// </summary>
    /// <param name="target"></param>
    private void GoldChangeHandler(IEventListener<WalletModelEvent> target, object args = null)
    {
        BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_BuildId);
        if (build == null)
            return;

        // Only labels for operations the config enables are updated, matching the buttons shown by
        // UpdateOperateState. Example: with 120 gold and a move cost of 150, 120 >= 150 is false,
        // so the label reads "150" in Red.
        if (build.Lo.IsMove)
        {
            Color color = Model<WalletModel, WalletModelEvent>.Instance.Gold >= m_MoveCost ? Yellow:Red;
            m_MoveCostText.color = color;
            m_MoveCostText.text = m_MoveCost.ToString();
        }

        if (build.Lo.IsRepair)
        {
            Color color = Model<WalletModel, WalletModelEvent>.Instance.Gold >= m_RepairCost? Yellow : Red;
            m_RepairCostText.color = color;
            m_RepairCostText.text = m_RepairCost.ToString();
        }

        if (build.Lo.IsDismantle)
        {
            Color color = Model<WalletModel, WalletModelEvent>.Instance.Gold >= m_DismantleCost? Yellow : Red;
            m_DismantleCostText.color = color;
            m_DismantleCostText.text = m_DismantleCost.ToString();
        }
    }

    /// <summary>
    /// 建筑发生变化
    /// </summary>
    /// <param name="target"></param>
    private void BuildRemoveHandler(IEventListener<BuildModelEventType> target, object args = null)
    {
        // RemoveBuild fires for any building, so the menu closes only when its own building can no
        // longer be found.
        BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_BuildId);
        if (build == null)
        {
            CloseThis();
        }
    }
    #endregion
}
