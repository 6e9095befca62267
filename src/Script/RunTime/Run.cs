/*
 * Drives the game's top-level flow. NewGame and LoadGame create or load a user, switch to the game
 * stage and close the login panel. InitModels and InitGameMap prepare model caches and the map
 * scene, and BackToLoginPanel tears them down. A task-update listener and RecoverDefaultMenuState
 * both open the task menu and guide panels while any task is in progress. While in the game, four
 * panels are registered as UIManager.CloseAll exceptions, and that registration is undone before
 * the final CloseAll on the way back to login.
 */
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    public void NewGame(string userName)
    {
        // The user is created before the stage change, so it already exists when the game stage
        // starts.
        Model<UserModel, UserModelEventType>.Instance.CreateUser(userName);
        Singleton<StageManager>.Instance.ChangeStage(StageType.Game);
        Singleton<UIManager>.Instance.Close(typeof(LoginPanel));
    }

    public void LoadGame(int index)
    {
        // index selects the saved slot handed to UserCacheMananger; the rest of the flow matches
        // NewGame.
        Singleton<UserCacheMananger>.Instance.LoadGame(index);
        Singleton<StageManager>.Instance.ChangeStage(StageType.Game);
        Singleton<UIManager>.Instance.Close(typeof(LoginPanel));
    }

    public void InitModels()
    {
        // ExpressionManager.Init only builds its parser once, so calling InitModels again does not
        // register the expression functions twice.
        Singleton<ExpressionManager>.Instance.Init();
        Model<SystemModel, BaseModelEvent>.Instance.InitModelCacheData();
        Model<UserModel, UserModelEventType>.Instance.InitModelCacheData();
        Model<RewardModel, BaseModelEvent>.Instance.InitModelCacheData();
        Model<ResearchModel, ResearchModelEventType>.Instance.InitModelCacheData();
        Model<JobModel, BaseModelEvent>.Instance.InitModelCacheData();
        Model<MapModel, MapModelEventType>.Instance.InitModelCacheData();
        Model<WalletModel, WalletModelEvent>.Instance.InitModelCacheData();
        Model<VisitorModel, VisitorModelEventType>.Instance.InitModelCacheData();
        Model<BuildModel, BuildModelEventType>.Instance.InitModelCacheData();
        Model<RiskerModel, RiskerModelEvent>.Instance.InitModelCacheData();
        Model<ExploreModel, ExploreModelEventType>.Instance.InitModelCacheData();
        Model<CaveModel, CaveModelEventType>.Instance.InitModelCacheData();
        Model<BattleModel, BaseModelEvent>.Instance.InitModelCacheData();
        Model<DefenseModel, DefenseModelEventType>.Instance.InitModelCacheData();
        Model<WildEnemyModel, WildEnemyModelEvent>.Instance.InitModelCacheData();
        Model<TaskModel, TaskModelEvent>.Instance.InitModelCacheData();
        Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.InitModelCacheData();
        Model<PushRewardModel, PushRewardModelEventType>.Instance.InitModelCacheData();
        Model<PayModel, BaseModelEvent>.Instance.Init(null);
    }

    public void InitGameMap(Transform root)
    {
        Singleton<TooltipMgr>.Instance.Init();
        Singleton<PopMgr>.Instance.Init();
        Model<MapModel, MapModelEventType>.Instance.Init(root);
        Model<BattleModel, BaseModelEvent>.Instance.InitBattleStageInfo(root);
        Model<BuildModel, BuildModelEventType>.Instance.Init();
        Singleton<MapManager>.Instance.InitMapActors();
        Model<ExploreModel, ExploreModelEventType>.Instance.Init();
        Model<CaveModel, CaveModelEventType>.Instance.Init();
        Model<VisitorModel, VisitorModelEventType>.Instance.Init();
        Singleton<RewardPopManager>.Instance.Init();
        Model<WildEnemyModel, WildEnemyModelEvent>.Instance.Init();
        // Builds the default menu layout once here; after that, the TaskModel Update listener
        // added next keeps the task and guide panels in step.
        RecoverDefaultMenuState();
        Model<TaskModel, TaskModelEvent>.Instance.AddEventListener(TaskModelEvent.Update, TaskUpdateHandler);
        Model<PushRewardModel, PushRewardModelEventType>.Instance.Init();
        Model<GuideModel, GuideModelEventType>.Instance.InitModelCacheData();
        // Registers these panels as CloseAll exceptions; BackToLoginPanel removes the same four
        // before its own CloseAll, so the two lists must match.
        Singleton<UIManager>.Instance.AddCloseAllException(typeof(GuidePanel));
        Singleton<UIManager>.Instance.AddCloseAllException(typeof(PushRewardPanel));
        Singleton<UIManager>.Instance.AddCloseAllException(typeof(TooltipPanel));
        Singleton<UIManager>.Instance.AddCloseAllException(typeof(PopMsgPanel));
    }

    public void BackToLoginPanel()
    {
        // Caches and singletons are torn down before the stage switches to login.
        ClearAllCache();
        Singleton<StageManager>.Instance.ChangeStage(StageType.Login);
        Singleton<UIManager>.Instance.RemoveCloseAllException(typeof(GuidePanel));
        Singleton<UIManager>.Instance.RemoveCloseAllException(typeof(PushRewardPanel));
        Singleton<UIManager>.Instance.RemoveCloseAllException(typeof(TooltipPanel));
        Singleton<UIManager>.Instance.RemoveCloseAllException(typeof(PopMsgPanel));
        // This runs after the exceptions are removed, so the guide, push-reward, tooltip and popup
        // panels are included too.
        Singleton<UIManager>.Instance.CloseAll();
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

    /// <summary>
    /// Handles every task update: with a task in progress it opens the task menu and guide panels
    /// if they are not already open; otherwise it closes both. RecoverDefaultMenuState repeats this
    /// check, so a change here must be made there as well.
    /// </summary>
    private void TaskUpdateHandler(IEventListener<TaskModelEvent> target, object args)
    {
        if (Model<TaskModel, TaskModelEvent>.Instance.HasAnyProgressTask())
        {
            if (!Singleton<UIManager>.Instance.IsOpen(typeof(TaskMenuPanel)))
            {
                Singleton<UIManager>.Instance.Open(typeof(TaskMenuPanel), LayerType.Menu);
            }
            if (!Singleton<UIManager>.Instance.IsOpen(typeof(GuidePanel)))
            {
                Singleton<UIManager>.Instance.Open(typeof(GuidePanel), LayerType.Guide);

            }
        }
        else
        {
            Singleton<UIManager>.Instance.Close(typeof(TaskMenuPanel));
            Singleton<UIManager>.Instance.Close(typeof(GuidePanel));
        }
    }

    public void SetBuildingMenuState()
    {
        // Closes every panel except BottomMenuPanel, then hides that panel's operation part.
        Singleton<UIManager>.Instance.CloseAll(false, new System.Type[] { typeof(BottomMenuPanel) });
        BottomMenuPanel panel = Singleton<UIManager>.Instance.GetPanel<BottomMenuPanel>();
        if (panel != null)
        {
            panel.HideOperate();
        }
    }

    public void RecoverDefaultMenuState()
    {
        // Reverses SetBuildingMenuState: shows the bottom menu's operation part if the panel
        // exists, or opens the panel otherwise.
        BottomMenuPanel panel = Singleton<UIManager>.Instance.GetPanel<BottomMenuPanel>();
        if (panel != null)
        {
            panel.ShowOperate();
        }
        else
        {
            Singleton<UIManager>.Instance.Open(typeof(BottomMenuPanel), LayerType.Menu);
        }
        // Same in-progress task check as TaskUpdateHandler, but this never closes the panels when
        // no task is running.
        if (Model<TaskModel, TaskModelEvent>.Instance.HasAnyProgressTask())
        {
            if (!Singleton<UIManager>.Instance.IsOpen(typeof(TaskMenuPanel)))
            {
                Singleton<UIManager>.Instance.Open(typeof(TaskMenuPanel), LayerType.Menu);
            }
            if (!Singleton<UIManager>.Instance.IsOpen(typeof(GuidePanel)))
            {
                Singleton<UIManager>.Instance.Open(typeof(GuidePanel), LayerType.Guide);

            }
        }
        // The date and push-reward panels, like the task panels, are opened only when they are not
        // already open.
        if (!Singleton<UIManager>.Instance.IsOpen(typeof(DateMenuPanel)))
        {
            Singleton<UIManager>.Instance.Open(typeof(DateMenuPanel), LayerType.Menu);
        }
        if (!Singleton<UIManager>.Instance.IsOpen(typeof(PushRewardPanel)))
        {
            Singleton<UIManager>.Instance.Open(typeof(PushRewardPanel), LayerType.Menu);
        }
    }
}
