/*
 * Base for behaviours that last a fixed time. StartTime registers with UpdateManager, and OnUpdate
 * adds up elapsed time and reports progress, clamped to 0–1, through ProgressHandler. When
 * progress reaches 1, OnUpdate unregisters before calling Complete. Stop, BreakOff and Recover
 * also unregister through StopTime.
 */
using UnityEngine;

public abstract class TimeProgressBehaviourParser : BaseActorBehaviourParser, IUpdate
{
    private float m_TotalTime = 0f;
    private float m_PassTime = 0f;

    public override bool IsValid()
    {
        return true;
    }

    protected void StartTime(float totalTime)
    {
        m_PassTime = 0;
        m_TotalTime = totalTime;
        Singleton<UpdateManager>.Instance.AddHandler(this);
    }

    protected void StopTime()
    {
        m_PassTime = 0;
        m_TotalTime = 0f;
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
    }

    public void OnUpdate(float deltaTime)
    {
        m_PassTime += deltaTime;
        // For example, a total of 5 seconds with 5.02 passed gives 1.004, which is reported as 1
        // and finishes the behaviour.
        float progress = m_PassTime / m_TotalTime;
        ProgressHandler(Mathf.Clamp(progress, 0f, 1f));
        if (progress >= 1)
        {
            StopTime();
            Complete();
        }
    }

    protected abstract void ProgressHandler(float progress);

    public override void Stop()
    {
        StopTime();
        base.Stop();
    }

    public override void BreakOff()
    {
        StopTime();
        base.BreakOff();
    }

    public override void Recover()
    {
        StopTime();
        base.Recover();
    }
}
