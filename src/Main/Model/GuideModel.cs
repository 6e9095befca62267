/*
 * Decides which guide step is current for the task in progress and announces changes with
 * GuideModelEventType.Update. UpdateHandler looks up the guide config named by the task id and
 * walks its Next chain. It passes steps whose end condition holds and stops at the first whose
 * trigger holds. While any task is in progress, listeners on UI, camera, input and several models
 * rerun that check, and TaskUpdateHandler attaches or drops them as tasks change. The cached data
 * also records which story talks are finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuideModel : Model<GuideModel, GuideModelEventType>
{
    private GuideModelVo m_ModelVo;
    private List<Task.GuideConfigLO> m_OtherGuildList;
    private Task.GuideConfigLO m_CurLo;
    /// <summary>
    /// Guards against adding or removing the outside listeners twice.
    /// </summary>
    private bool m_HasEventListener = false;

    public override string ModelName => "GuideModel";

    public override void InitModelCacheData()
    {
        m_ModelVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<GuideModelVo>(ModelName);
        if(null == m_ModelVo)
        {
            m_ModelVo = new GuideModelVo();
            m_ModelVo.FinishedStoryStore = new List<int>();
            m_ModelVo.FinishedOtherGuideStore = new List<string>();
        }
        // Listens for task changes, then runs the handler once so the listeners and the current
        // step match the task state at load.
        TaskModel.Instance.AddEventListener(TaskModelEvent.Update, TaskUpdateHandler);
        
        TaskUpdateHandler(null);
        
        UpdateHandler();
    }

    public void UpdateAtNextFrame()
    {
        Singleton<TimerHeap>.Instance.CallLater(0.05f, UpdateHandler, true);
    }
    
    public void UpdateHandler(bool isForce = false)
    {
        // No checks run while the scene loading panel is open, leaving m_CurLo unchanged.
        if (Singleton<UIManager>.Instance.IsOpen(typeof(SceneLoadingPanel)))
        {
            // 切换场景的时候不要进行引导的监测
            return;
        }
        TaskVoData taskVo = TaskModel.Instance.GetAnyProgressTask();
        if (null != taskVo)
        {
            Task.GuideConfigLO loVo = Task.GuideConfigLO.Get(taskVo.Id.ToString());
            // A config marked IsOther skips the walk and becomes the current step as it is.
            if (null != loVo && !loVo.IsOther)
            {
                // E.g. steps A then B: if A's end condition holds, the walk moves to B; if B's
                // trigger then holds, B becomes current. If a step's conditions both fail, or the
                // chain ends after a passed step, there is no current step.
                while (null != loVo)
                {
                    if (CheckCondition(loVo.EndCondition, loVo.id, "End"))
                    {
                        if (null != loVo.Next)
                        {
                            loVo = Task.GuideConfigLO.Get(loVo.Next);
                        }
                        else
                        {
                            loVo = null;
                        }
                    }
                    else if(CheckCondition(loVo.TriggerCondition, loVo.id, "Trigger"))
                    {
                        break;
                    }
                    else
                    {
                        loVo = null;
                    }
                }
            }

            // Configs are compared by reference; a forced call dispatches Update even when the
            // step is the same.
            if (m_CurLo == loVo && !isForce)
            {
                // 避免重复更新
                return;
            }
            
            m_CurLo = loVo;
            DispatchEvent(GuideModelEventType.Update);
        }
        else if(null != m_CurLo)
        {
            // With no task in progress, Update is sent once when the step is cleared and not again
            // after that.
            m_CurLo = null;
            DispatchEvent(GuideModelEventType.Update);
        }
    }

    private bool CheckCondition( string condition, string id, string flag)
    {
        // An empty condition counts as met, so an empty end condition passes the step at once and
        // an empty trigger makes it current.
        if (string.IsNullOrEmpty(condition))
        {
            return true;
        }
        Singleton<LogMgr>.Instance.Log("id:",id, "  flag:",flag, "  检查条件：", condition);
        
        object result = Singleton<ExpressionManager>.Instance.Run(condition);
        
        // The expression must yield a bool; the cast throws on any other result, including null.
        bool resultBool = (bool) result;
        
        Singleton<LogMgr>.Instance.Log("id:",id, "  flag:",flag, "  检查条件：", condition, "  结果:", resultBool);
        
        return resultBool;
    }

    public GameObject GetElmFromCondition(string condition)
    {
        // Returns null when the expression yields null or anything that is not a GameObject.
        object element = Singleton<ExpressionManager>.Instance.Run(condition);
        if (null != element)
        {
            return element as GameObject;
        }

        return null;
    }

    private void InitEventListeners()
    {
        if (m_HasEventListener)
        {
            return;
        }
        m_HasEventListener = true;
        Singleton<UIManager>.Instance.AddEventListener(UIEventType.Open, CareEventUpdateHandler);
        Singleton<UIManager>.Instance.AddEventListener(UIEventType.Close, CareEventUpdateHandler);
        // AnimationUpdate uses the forcing handler, so listeners get Update even when the step has
        // not changed.
        Singleton<UIManager>.Instance.AddEventListener(UIEventType.AnimationUpdate, CareEventForceUpdateHandler);
        Singleton<CameraManager>.Instance.AddEventListener(CameraEventType.TransitionComplete, CareEventUpdateHandler);
        Singleton<CameraManager>.Instance.AddEventListener(CameraEventType.TransitionStart, CareEventUpdateHandler);
        Singleton<InputManager>.Instance.AddEventListener(InputEventType.Update, CareEventUpdateHandler);
        ResearchModel.Instance.AddEventListener(ResearchModelEventType.Complete, CareEventUpdateHandler);
        ExploreModel.Instance.AddEventListener(ExploreModelEventType.Start, CareEventUpdateHandler);
        ExploreModel.Instance.AddEventListener(ExploreModelEventType.Complete, CareEventUpdateHandler);
        BuildModel.Instance.AddEventListener(BuildModelEventType.BuildUnlockUpdate, CareEventUpdateHandler);
        BuildModel.Instance.AddEventListener(BuildModelEventType.ProduceUnlockUpdate, CareEventUpdateHandler);
    }

    private void ClearEventListeners()
    {
        if (!m_HasEventListener)
        {
            return;
        }

        m_HasEventListener = false;
        // Must mirror InitEventListeners exactly, including the forcing handler for
        // AnimationUpdate, or handlers stay registered.
        Singleton<UIManager>.Instance.RemoveEventListener(UIEventType.Open, CareEventUpdateHandler);
        Singleton<UIManager>.Instance.RemoveEventListener(UIEventType.Close, CareEventUpdateHandler);
        Singleton<UIManager>.Instance.RemoveEventListener(UIEventType.AnimationUpdate, CareEventForceUpdateHandler);
        Singleton<CameraManager>.Instance.RemoveEventListener(CameraEventType.TransitionComplete, CareEventUpdateHandler);
        Singleton<CameraManager>.Instance.RemoveEventListener(CameraEventType.TransitionStart, CareEventUpdateHandler);
        Singleton<InputManager>.Instance.RemoveEventListener(InputEventType.Update, CareEventUpdateHandler);
        ResearchModel.Instance.RemoveEventListener(ResearchModelEventType.Complete, CareEventUpdateHandler);
        ExploreModel.Instance.RemoveEventListener(ExploreModelEventType.Start, CareEventUpdateHandler);
        ExploreModel.Instance.RemoveEventListener(ExploreModelEventType.Complete, CareEventUpdateHandler);
        BuildModel.Instance.RemoveEventListener(BuildModelEventType.BuildUnlockUpdate, CareEventUpdateHandler);
        BuildModel.Instance.RemoveEventListener(BuildModelEventType.ProduceUnlockUpdate, CareEventUpdateHandler);
    }

    private void TaskUpdateHandler(IEventListener<TaskModelEvent> target, object args = null)
    {
        if (TaskModel.Instance.HasAnyProgressTask())
        {
            InitEventListeners();
        }
        else
        {
            ClearEventListeners();
        }
        Singleton<LogMgr>.Instance.Log("任务更新了");
        UpdateHandler();
    }

    private void CareEventUpdateHandler(object target, object args = null)
    {
        UpdateHandler();
    }

    private void CareEventForceUpdateHandler(object target, object args = null)
    {
        UpdateHandler(true);
    }

    public bool IsStoryFinished(int id)
    {
        Task.StoryTalksLO storyLo = Task.StoryTalksLO.Get(id);
        // Follows the story's Next chain and returns false at the first talk not recorded; an
        // unknown id or a Next of zero or less ends the chain. E.g. 5 with Next 6, and 6 with Next
        // 0, is finished only when both 5 and 6 are stored.
        while (null != storyLo)
        {
            if (!m_ModelVo.FinishedStoryStore.Contains(storyLo.id))
            {
                return false;
            }

            if (storyLo.Next > 0)
            {
                storyLo = Task.StoryTalksLO.Get(storyLo.Next);
            }
            else
            {
                storyLo = null;
            }
        }

        return true;
    }

    public void SetStoryFinished(int id)
    {
        // Duplicates are ignored; a new entry forces a guide check and an Update dispatch.
        if (!m_ModelVo.FinishedStoryStore.Contains(id))
        {
            m_ModelVo.FinishedStoryStore.Add(id);
            UpdateHandler(true);
        }
    }

    public Task.GuideConfigLO CurLo => m_CurLo;

    public override void SaveCacheData()
    {
        Singleton<UserCacheMananger>.Instance.SaveCache(ModelName, null, m_ModelVo);
    }

    public override void ClearCacheData()
    {
        // m_ModelVo becomes null, so InitModelCacheData must run again before the story methods
        // are used.
        m_CurLo = null;
        m_ModelVo = null;
        ClearEventListeners();
        base.ClearCacheData();
    }
}
