/*
 * Plays named animator states on an actor and fires a one-shot callback when the clip reaches an
 * animation event or runs to its end. Init sends every clip event to TriggerPoint. PlayAction
 * stores the callback and its arguments. Whichever comes first, TriggerPoint or the end-of-state
 * check in Update, takes and clears the callback, so it runs at most once per PlayAction.
 */
using UnityEngine;
using System;

/// <summary>
/// 角色行为播放控制类
/// </summary>
public class ActorActionHandler : MonoBehaviour
{
    private Action<object[]> m_TriggerHandler;
    private object[] m_Args;
    private ActionType m_ActionType;
    private string m_CurActionStr;
    private Animator m_Animator;

    public void Init()
    {
        m_Animator = transform.GetComponent<Animator>();
        foreach (AnimationClip clip in m_Animator.runtimeAnimatorController.animationClips)
        {
            AnimationEvent[] events = clip.events;
            foreach (AnimationEvent ae in events)
            {
                // Every event in every clip now calls TriggerPoint, whatever its authored function
                // name was, so one pending callback serves all clips.
                ae.functionName = "TriggerPoint";
            }
            clip.events = events;
        }
        m_Animator.Rebind();
        ClearHandler();
    }

    private void TriggerPoint(int eventTag)
    {
        if (m_TriggerHandler != null)
        {
            Action<object[]> handler = m_TriggerHandler;
            // Cleared before the call, so the handler can call PlayAction again and set a new
            // callback without it being wiped.
            m_TriggerHandler = null;
            handler(m_Args);
        }
    }

    void Update()
    {
        if (m_TriggerHandler != null)
        {
            // Fallback for clips with no event: once layer 0's current state reaches
            // normalizedTime 1 (one full play), the callback runs.
            if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                Action<object[]> handler = m_TriggerHandler;
                m_TriggerHandler = null;
                handler(m_Args);
            }
        }
    }

    public void PlayAction(ActionType type, Action<object[]> triggerHandler = null, object[] args = null)
    {
        m_ActionType = type;
        m_TriggerHandler = triggerHandler;
        m_Args = args;
        if (m_Animator != null && m_Animator.isInitialized)
        {
            // State names are the ActionType names, so the controller needs a state called Reset
            // and one for each action played.
            m_Animator.Play(ActionType.Reset.ToString());
            m_Animator.Update(0);    //作此句防止动画事件错位
            m_Animator.Play(m_ActionType.ToString());
        }
    }


    public ActionType ActionType
    {
        get
        {
            return m_ActionType;
        }
    }

    public void ClearHandler()
    {
        m_TriggerHandler = null;
    }
}
