/*
 * Covers the screen and, after a delay or at once, starts spinning an indicator image. Open either
 * schedules DelayHandler on the timer heap after TIMEOUT, or calls it directly when arg[0] is
 * true. DelayHandler cancels any pending timer and starts an endless chain of quarter turns.
 * Clicking the mask closes the panel, and Close cancels the timer and kills the tweens.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// 屏蔽界面
/// </summary>
public class ScreenMaskerPanel : Panel
{
    RawImage Masker;
    RawImage Pic;

    Tweener m_AlphaTweener;
    Tweener m_RotateTweener;
    /// <summary>
    /// Nonzero while a delay timer is pending; 0 means none is pending.
    /// </summary>
    uint m_WaitRespondTimeId;
    const uint TIMEOUT = 1500;

    const float FROM_ALPHA = 0;
    const float TO_ALPHA = 0.6f;
    const float DURATION = 2f;

    public override void Init(Type uiType)
    {
        base.Init(uiType);
        Masker = opLogicBase.GetGameObject("Masker").GetComponent<RawImage>();
        Pic = opLogicBase.GetGameObject("Pic").GetComponent<RawImage>();
    }

    protected override void AddEvent()
    {
        UIEventListener.Get(Masker.gameObject).onClick = ClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        UIEventListener.Get(Masker.gameObject).onClick = null;
    }

    void ClickHandler(PointerEventData data)
    {
        Singleton<UIManager>.Instance.Close(typeof(ScreenMaskerPanel));
    }

    public override void Open(object[] arg = null)
    {
        base.Open(arg);
        bool immediately = false;
        if (arg != null)
        {
            // When args are given, arg[0] must be a bool.
            immediately = (bool)arg[0];
        }
        if (!immediately)
        {
            m_WaitRespondTimeId = Singleton<TimerHeap>.Instance.CallLater(TIMEOUT, DelayHandler);
        }
        else
        {
            DelayHandler();
        }
    }

    void DelayHandler()
    {
        if (m_WaitRespondTimeId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_WaitRespondTimeId);
            m_WaitRespondTimeId = 0;
        }
        PlayRotateLoop();
    }

    void PlayRotateLoop()
    {
        // Each step turns 90 degrees past the current z angle in 0.8 s at linear speed, and its
        // completion starts the next step. Killing the current tweener stops the chain, since a
        // killed tween does not run its OnComplete.
        m_RotateTweener = Pic.transform.DORotate(new Vector3(0, 0, Pic.transform.localEulerAngles.z + 90), 0.8f, RotateMode.Fast);
        m_RotateTweener.SetEase(Ease.Linear);
        m_RotateTweener.OnComplete(PlayRotateLoop);
    }

    public override void Close(bool isDestroy = false)
    {
        if (m_WaitRespondTimeId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_WaitRespondTimeId);
            m_WaitRespondTimeId = 0;
        }
        if (m_AlphaTweener != null)
        {
            m_AlphaTweener.Kill();
            m_AlphaTweener = null;
        }
        if (m_RotateTweener != null)
        {
            m_RotateTweener.Kill();
            m_RotateTweener = null;
        }
        base.Close(isDestroy);
    }
}
