/*
 * Runs the game session: loading a save, initialising models and the map, returning to login and
 * game over. InitGameMap registers task, input and UI listeners, and BackToLoginPanel removes them
 * again. The input and UI handlers keep the menu panels matched to the input mode. They also show
 * or hide TaskPopPanel after a half-second delay. Two timer ids keep at most one pending open and
 * one pending close, and scheduling either one cancels the other.
 */
using System;
using UnityEngine;

public class GameLogicManager : Singleton<GameLogicManager>
{
    
    /// <summary>
    /// The save slot is loaded into the user cache before the stage switches to Game; the login
    /// panel is closed afterwards.
    /// </summary>
    public void LoadGame(int index)
    {
        Singleton<UserCacheMananger>.Instance.LoadGame(index);
        Singleton<StageManager>.Instance.ChangeStage(StageType.Game, null);
        Singleton<UIManager>.Instance.Close(typeof(LoginPanel), false);
    }

    /// <summary>
    /// Only loads each model's cached data. The Init calls that need the map come later in
    /// InitGameMap, which also loads the guide model's cache.
    /// </summary>
    public void InitModels()
    {
        Singleton<ExpressionManager>.Instance.Init();
        Model<SystemModel, BaseModelEvent>.Instance.InitModelCacheData();
        Model<VersionUpperModel, BaseModelEvent>.Instance.InitModelCacheData();
        Model<UserModel, UserModelEventType>.Instance.InitModelCacheData();
        Model<RewardModel, BaseModelEvent>.Instance.InitModelCacheData();
        Model<BattleModel, BaseModelEvent>.Instance.InitModelCacheData();
        Model<TipModel, TipModelEventType>.Instance.InitModelCacheData();
        Model<JobModel, BaseModelEvent>.Instance.InitModelCacheData();
        Model<MapModel, MapModelEventType>.Instance.InitModelCacheData();
        Model<WalletModel, WalletModelEvent>.Instance.InitModelCacheData();
        Model<VisitorModel, VisitorModelEventType>.Instance.InitModelCacheData();
        Model<DefenseModel, DefenseModelEventType>.Instance.InitModelCacheData();
        Model<BuildModel, BuildModelEventType>.Instance.InitModelCacheData();
        Model<RiskerModel, RiskerModelEvent>.Instance.InitModelCacheData();
        Model<ExploreModel, ExploreModelEventType>.Instance.InitModelCacheData();
        Model<CaveModel, CaveModelEventType>.Instance.InitModelCacheData();
        Model<WildEnemyModel, WildEnemyModelEvent>.Instance.InitModelCacheData();
        Model<TaskModel, TaskModelEvent>.Instance.InitModelCacheData();
        Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.InitModelCacheData();
        Model<PushRewardModel, PushRewardModelEventType>.Instance.InitModelCacheData();
        Model<ItemModel, BaseModelEvent>.Instance.InitModelCacheData();
        Model<AdModel, AdModelEventType>.Instance.InitModelCacheData();
    }

    public void InitGameMap(Transform root)
    {
        // The map and battle stage are set up on root first; the build model, map actors and the
        // other models follow.
        Model<MapModel, MapModelEventType>.Instance.Init(root, false);
        Model<BattleModel, BaseModelEvent>.Instance.InitBattleStageInfo(root);
        // Map
        Model<BuildModel, BuildModelEventType>.Instance.Init();
        Singleton<MapManager>.Instance.InitMapActors();
        Model<ExploreModel, ExploreModelEventType>.Instance.Init();
        Model<CaveModel, CaveModelEventType>.Instance.Init();
        Model<VisitorModel, VisitorModelEventType>.Instance.Init();
        Singleton<RewardPopManager>.Instance.Init();
        Model<WildEnemyModel, WildEnemyModelEvent>.Instance.Init();
        // 启动更新系统
        Singleton<UpdateManager>.Instance.Resume();
        // Re-login rewards are checked one second after setup rather than immediately.
        Singleton<TimerHeap>.Instance.CallLaterForce(1f, Model<UserModel, UserModelEventType>.Instance.CheckReLoginRewards);
        Model<TaskModel, TaskModelEvent>.Instance.AddEventListener(TaskModelEvent.Update, TaskUpdateHandler);
        Model<PushRewardModel, PushRewardModelEventType>.Instance.Init();
        Model<PayModel, BaseModelEvent>.Instance.RefreshPayBuffs();
        Model<GuideModel, GuideModelEventType>.Instance.InitModelCacheData();

        // 强制展示层
        Singleton<UIManager>.Instance.AddCloseAllException(typeof(GuidePanel));
        Singleton<UIManager>.Instance.AddCloseAllException(typeof(TooltipPanel));
        Singleton<UIManager>.Instance.AddCloseAllException(typeof(PopMsgPanel));
        Singleton<UIManager>.Instance.AddCloseAllException(typeof(CurrencyMenuPanel));
        // CurrencyMenuPanel is both opened here and exempted from close-all, so it survives the
        // CloseAll in the input handler.
        Singleton<UIManager>.Instance.Open(typeof(CurrencyMenuPanel), LayerType.Menu);

        Model<AdModel, AdModelEventType>.Instance.PreLoadAd();
        Singleton<InputManager>.Instance.AddEventListener(InputEventType.Update, InputEventUpdateHandler);
        // Called once directly so the menus match the current input mode before any input event
        // arrives.
        this.InputEventUpdateHandler(null, null);

        Singleton<UIManager>.Instance.AddEventListener(UIEventType.Open, UIOpenHandler);
        Singleton<UIManager>.Instance.AddEventListener(UIEventType.Close, UICloseHandler);
    }

    /// <summary>
    /// Listeners are removed first so no handler reacts while panels close. Next come input, popups
    /// and caches. The close-all exceptions are then dropped so CloseAll(true) also closes the menu
    /// panels. Finally updates pause and HTTP requests stop before the login stage loads.
    /// </summary>
    public void BackToLoginPanel()
    {
        Model<TaskModel, TaskModelEvent>.Instance.RemoveEventListener(TaskModelEvent.Update, TaskUpdateHandler);
        Singleton<InputManager>.Instance.RemoveEventListener(InputEventType.Update, InputEventUpdateHandler);

        Singleton<UIManager>.Instance.RemoveEventListener(UIEventType.Open, UIOpenHandler);
        Singleton<UIManager>.Instance.RemoveEventListener(UIEventType.Close, UICloseHandler);

        Singleton<InputManager>.Instance.Exit();
        Singleton<PopMgr>.Instance.ClearAll();
        this.ClearAllCache();

        Singleton<UIManager>.Instance.RemoveCloseAllException(typeof(GuidePanel));
        Singleton<UIManager>.Instance.RemoveCloseAllException(typeof(TooltipPanel));
        Singleton<UIManager>.Instance.RemoveCloseAllException(typeof(PopMsgPanel));
        Singleton<UIManager>.Instance.RemoveCloseAllException(typeof(CurrencyMenuPanel));
        Singleton<UIManager>.Instance.CloseAll(true);

        Singleton<UpdateManager>.Instance.Pause();

        Singleton<HttpMgr>.Instance.StopAll();

        Singleton<StageManager>.Instance.ChangeStage(StageType.Login, null);
    }

    public void GameOver()
    {
        // Updates are paused before the alert, so the game stays frozen until the player confirms;
        // confirming returns to login.
        Singleton<UpdateManager>.Instance.Pause();
        AlertPanel.Alert(AlertPanelType.Alert, LaMgr.GetLa("Alert_GameOver"), TextAnchor.MiddleCenter).AddSureHandler(this.GameOverHandler);
    }

    private void GameOverHandler(object[] args)
    {
        BackToLoginPanel();
    }

    public void ClearAllCache()
    {
        Singleton<BattleManager>.Instance.Destroy();
        Singleton<RewardPopManager>.Instance.Destroy();
        Singleton<ModelManager>.Instance.ClearModelCache();
        Singleton<CameraManager>.Instance.Destroy();
        Singleton<UIManager>.Instance.Destroy();
        Singleton<RewardPopManager>.Instance.Destroy();
    }

    private void TaskUpdateHandler(IEventListener<TaskModelEvent> target, object args)
    {
        // The task menu stays open while any task is in progress or PassDay is below the game
        // mode's PassCondition. For example, PassDay 3 with condition 5 keeps it open even with no
        // tasks.
        if (Model<TaskModel, TaskModelEvent>.Instance.HasAnyProgressTask() || Model<UserModel, UserModelEventType>.Instance.PassDay < Model<UserModel, UserModelEventType>.Instance.GameModeLo.PassCondition)
        {
            if (!Singleton<UIManager>.Instance.IsOpen(typeof(TaskMenuPanel)))
            {
                Singleton<UIManager>.Instance.Open(typeof(TaskMenuPanel), LayerType.Menu);
            }
        }
        else
        {
            Singleton<UIManager>.Instance.Close(typeof(TaskMenuPanel), false);
        }

    }
    /// <summary>
    /// Ids of pending TaskPopPanel timers; 0 means none is pending.
    /// </summary>
    uint m_DelayOpenTaskPanelTimeId = 0;
    uint m_DelayCloseTaskPanelTimeId = 0;

    private void InputEventUpdateHandler(IEventListener<InputEventType> target, object args)
    {
        // In building-selection mode, the operate panel closes and the bottom, task, date and push
        // reward menus are ensured open. In any other mode, every non-exempt panel closes and only
        // BuildOperatePanel opens.
        if (Singleton<InputManager>.Instance.Type == InputEventType.SelectBuilding)
        {
            Singleton<UIManager>.Instance.Close(typeof(BuildOperatePanel), false);

            Singleton<UIManager>.Instance.Open(typeof(BottomMenuPanel), LayerType.Menu);
            if (Model<TaskModel, TaskModelEvent>.Instance.HasAnyProgressTask() || Model<UserModel, UserModelEventType>.Instance.PassDay < Model<UserModel, UserModelEventType>.Instance.GameModeLo.PassCondition)
            {
                if (!Singleton<UIManager>.Instance.IsOpen(typeof(TaskMenuPanel)))
                {
                    Singleton<UIManager>.Instance.Open(typeof(TaskMenuPanel), LayerType.Menu);
                }
            }

            if (!Singleton<UIManager>.Instance.IsOpen(typeof(DateMenuPanel)))
            {
                Singleton<UIManager>.Instance.Open(typeof(DateMenuPanel), LayerType.Menu);
            }

            if (!Singleton<UIManager>.Instance.IsOpen(typeof(PushRewardPanel)))
            {
                Singleton<UIManager>.Instance.Open(typeof(PushRewardPanel), LayerType.Menu);
            }
        }
        else
        {
            Singleton<UIManager>.Instance.CloseAll(false);

            Singleton<UIManager>.Instance.Open(typeof(BuildOperatePanel), LayerType.Menu);
        }

        // Both UI handlers run directly so the task popup is rescheduled for the new input mode
        // even though no UI event fired.
        this.UIOpenHandler(null, null);
        this.UICloseHandler(null, null);
    }


    private void UIOpenHandler(IEventListener<UIEventType> target, object args)
    {
        // While a pop panel is open or the player is not selecting buildings, a 0.5 s timer is
        // scheduled to show TaskPopPanel. This is skipped when a show is already pending or the
        // panel is already open, and any pending close is cancelled.
        if (Singleton<UIManager>.Instance.GetLayerCount(LayerType.PopPanel) > 0 || Singleton<InputManager>.Instance.Type != InputEventType.SelectBuilding)
        {
            if (m_DelayOpenTaskPanelTimeId > 0)
            {
                return;
            }
            if (Singleton<UIManager>.Instance.IsOpen(typeof(TaskPopPanel)))
            {
                return;
            }
            ClearDelayCloseTaskTimer();
            m_DelayOpenTaskPanelTimeId = Singleton<TimerHeap>.Instance.CallLaterForce(0.5f, DelayOpenTaskPopPanel);
        }
    }

    private void UICloseHandler(IEventListener<UIEventType> target, object args)
    {
        // Mirror of UIOpenHandler: with no pop panels open and back in selection mode, a close is
        // scheduled. This happens only while TaskPopPanel is open and the current progress task is
        // focused.
        if (Singleton<UIManager>.Instance.GetLayerCount(LayerType.PopPanel) <= 0 && Singleton<InputManager>.Instance.Type == InputEventType.SelectBuilding)
        {
            if (m_DelayCloseTaskPanelTimeId > 0)
            {
                return;
            }
            if (!Singleton<UIManager>.Instance.IsOpen(typeof(TaskPopPanel)))
            {
                return;
            }
            this.ClearDelayOpenTaskTimer();
            TaskVoData taskVo = Model<TaskModel, TaskModelEvent>.Instance.GetAnyProgressTask();
            if(taskVo == null || taskVo.Lo.IsFocus == false)
            {
                return;
            }
            m_DelayCloseTaskPanelTimeId = Singleton<TimerHeap>.Instance.CallLaterForce(0.5f, DelayCloseTaskPopPanel);
        }
    }

    private void DelayOpenTaskPopPanel()
    {
        // The id is reset because this timer has fired. The conditions are checked again because
        // the UI or input mode may have changed during the delay.
        m_DelayOpenTaskPanelTimeId = 0;
        if (Singleton<UIManager>.Instance.GetLayerCount(LayerType.PopPanel) > 0 || Singleton<InputManager>.Instance.Type != InputEventType.SelectBuilding)
        {
            if (Singleton<UIManager>.Instance.IsOpen(typeof(TaskPopPanel)))
            {
                return;
            }
            this.ClearDelayOpenTaskTimer();
            ClearDelayCloseTaskTimer();
            TaskVoData taskVo = Model<TaskModel, TaskModelEvent>.Instance.GetAnyProgressTask();
            // Only a focused progress task gets the popup; with no task in progress nothing opens.
            if (taskVo == null || taskVo.Lo.IsFocus == false)
            {
                return;
            }
            Singleton<UIManager>.Instance.Open(typeof(TaskPopPanel), LayerType.Tooltip);
        }
    }
    private void DelayCloseTaskPopPanel()
    {
        // Repeats the close conditions from UICloseHandler, since they may have changed during the
        // half-second delay.
        m_DelayCloseTaskPanelTimeId = 0;
        if (Singleton<UIManager>.Instance.GetLayerCount(LayerType.PopPanel) <= 0 && Singleton<InputManager>.Instance.Type == InputEventType.SelectBuilding)
        {
            if (!Singleton<UIManager>.Instance.IsOpen(typeof(TaskPopPanel)))
            {
                return;
            }
            this.ClearDelayOpenTaskTimer();
            this.ClearDelayCloseTaskTimer();
            Singleton<UIManager>.Instance.Close(typeof(TaskPopPanel), false);
        }
    }

    /// <summary>
    /// RemoveTimer runs only for a nonzero id. The id is then reset so the handlers see no pending
    /// timer.
    /// </summary>
    private void ClearDelayOpenTaskTimer()
    {
        if (m_DelayOpenTaskPanelTimeId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_DelayOpenTaskPanelTimeId);
            m_DelayOpenTaskPanelTimeId = 0;
        }
    }
    private void ClearDelayCloseTaskTimer()
    {
        if (m_DelayCloseTaskPanelTimeId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_DelayCloseTaskPanelTimeId);
            m_DelayCloseTaskPanelTimeId = 0;
        }
    }
}
