/*
 * Scales its transform between zero and one with a DOTween tween. A non-null m_Tweener means an
 * animation is running, and m_IsOpen tells which direction it runs.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 缩放动画：打开时从0放大到1，关闭时缩小到0
/// </summary>
public class UIAnimationScale : MonoBehaviour, IUIAnimation
{
    public float Duration = 0.2f;

    private Tweener m_Tweener;
    private bool m_IsOpen;

    public bool IsPlayOpenAnimation
    {
        get { return m_Tweener != null && m_IsOpen; }
    }

    public bool IsPlayCloseAnimation
    {
        get { return m_Tweener != null && !m_IsOpen; }
    }

    public bool IsEnd
    {
        get { return m_Tweener == null; }
    }

    public bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public void DoOpen(Action callback = null)
    {
        Play(true, Vector3.zero, Vector3.one, callback);
    }

    public void DoClose(Action callback = null)
    {
        Play(false, Vector3.one, Vector3.zero, callback);
    }

    public void Stop(bool isReset = false)
    {
        if (m_Tweener != null)
        {
            m_Tweener.Kill();
            m_Tweener = null;
        }
        if (isReset)
        {
            transform.localScale = Vector3.one;
        }
    }

    private void Play(bool isOpen, Vector3 from, Vector3 to, Action callback)
    {
        // A new animation kills the running one first, and a killed tween does not fire
        // OnComplete, so that earlier callback is dropped. The scale then snaps to the start
        // value: closing at half size jumps to 1, then shrinks over Duration.
        Stop();
        m_IsOpen = isOpen;
        transform.localScale = from;
        m_Tweener = transform.DOScale(to, Duration);
        m_Tweener.OnComplete(() =>
        {
            // Cleared before the callback so IsEnd is already true inside it and the callback can
            // start another animation.
            m_Tweener = null;
            if (callback != null)
            {
                callback();
            }
        });
    }
}
