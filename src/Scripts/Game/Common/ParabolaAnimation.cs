/*
 * Moves a GameObject along a quadratic Bezier arc from start to end over a set duration, then
 * calls a done callback with the stored argument. Init computes the raised control point, and Play
 * registers with UpdateManager. OnUpdate advances the position each frame and unregisters at the
 * end. Recover unregisters and drops references, so a pooled instance fires nothing later.
 */
using System;
using UnityEngine;

/// <summary>
/// 抛物线动画：物体沿二次贝塞尔曲线从起点飞到终点，完成后回调
/// </summary>
public class ParabolaAnimation : IPoolInstance, IUpdate, IMonoHandler
{
    private const float Height = 0.5f;

    private GameObject m_Go;
    private Vector3 m_Start;
    private Vector3 m_Mid;
    private Vector3 m_End;
    private float m_Duration;
    private float m_Time;
    private Action<object> m_DoneHandler;
    private object m_Args;

    public void Init(GameObject go, Vector3 start, Vector3 end, float duration, Action<object> doneHandler, object args)
    {
        m_Go = go;
        m_Start = start;
        m_End = end;
        // The control point is the midpoint lifted by Height plus half the distance, so longer
        // throws arc higher. From (0,0,0) to (4,0,0) it is (2,2.5,0), and the peak at t=0.5 is
        // (2,1.25,0).
        m_Mid = (start + end) * 0.5f + new Vector3(0, Height + Vector3.Distance(start, end) * 0.5f, 0);
        m_Duration = duration;
        m_DoneHandler = doneHandler;
        m_Args = args;
        m_Time = 0;
    }

    public void Play()
    {
        Singleton<UpdateManager>.Instance.AddHandler(this);
    }

    public void OnUpdate(float deltaTime)
    {
        // If the object is gone, updating stops without invoking the done callback.
        if (m_Go == null)
        {
            Singleton<UpdateManager>.Instance.RemoveHandler(this);
            return;
        }
        m_Time += deltaTime;
        // A zero or negative duration jumps straight to the end and completes on the first update.
        float t = m_Duration > 0 ? Mathf.Clamp01(m_Time / m_Duration) : 1;
        Vector3 a = Vector3.Lerp(m_Start, m_Mid, t);
        Vector3 b = Vector3.Lerp(m_Mid, m_End, t);
        m_Go.transform.position = Vector3.Lerp(a, b, t);
        if (t >= 1)
        {
            // Removed from updates before the callback runs, so the arc completes only once.
            Singleton<UpdateManager>.Instance.RemoveHandler(this);
            if (m_DoneHandler != null)
            {
                m_DoneHandler(m_Args);
            }
        }
    }

    public void Impl()
    {
    }

    public void Recover()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        m_Go = null;
        m_DoneHandler = null;
        m_Args = null;
    }
}
