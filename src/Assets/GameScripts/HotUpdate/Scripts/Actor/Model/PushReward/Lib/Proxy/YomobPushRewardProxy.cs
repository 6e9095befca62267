/*
 * Wraps TGSDK rewarded ads behind IPushRewardProxy. Init registers the SDK callbacks and preloads,
 * and after each preload failure it retries once LoadTimeout has passed. PlayVideo allows one ad
 * at a time and arms a LoadTimeout timer; the timer is replaced by PlayTimeout once the ad shows
 * and is cleared on a click. Close, show failure, timeout and the no-ad case all end in Complete,
 * which reports the result and frees the proxy for the next play.
 */
using System;
using Together;
using UnityEngine;

public class YomobPushRewardProxy : IPushRewardProxy
{
    private bool m_IsPlay;
    private bool m_IsInit;
    private Action<bool, object> m_Callback;
    private object m_Args;
    private uint m_TimeoutId;
    private uint m_RetryId;
    private const float LoadTimeout = 5;
    private const float PlayTimeout = 60;

    public void Init()
    {
        TGSDK.PreloadAdSuccessCallback = OnPreloadAdSuccess;
        TGSDK.PreloadAdFailedCallback = OnPreloadAdFailed;
        TGSDK.AwardVideoLoadedCallback = OnAwardVideoLoadedCallback;
        TGSDK.AdShowSuccessCallback = OnAdShowSuccess;
        TGSDK.AdShowFailedCallback = OnAdShowFailed;
        TGSDK.AdCloseCallback = OnAdClose;
        TGSDK.AdClickCallback = OnAdClick;
        m_IsPlay = false;
        m_IsInit = false;
        TGSDK.PreloadAd();
    }

    private void OnPreloadAdSuccess(string ret)
    {
        m_IsInit = true;
    }

    private void OnPreloadAdFailed(string error)
    {
        // A pending retry is replaced, so repeated failures keep a single retry timer.
        if (m_RetryId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_RetryId);
        }
        m_RetryId = Singleton<TimerHeap>.Instance.CallLater(LoadTimeout, RetryPreload);
        Singleton<PopMgr>.Instance.Show("广告配置数据获取失败:" + error);
    }

    private void RetryPreload()
    {
        m_RetryId = 0;
        TGSDK.PreloadAd();
    }

    private void OnAwardVideoLoadedCallback(string ret)
    {
    }

    private void OnInterstitialVideoLoadedCallback(string ret)
    {
    }

    private void OnInterstitialLoadedCallback(string ret)
    {
    }

    private void OnAdShowSuccess(string scene, string name)
    {
        // The ad has started, so the short load timeout is swapped for the longer play timeout.
        CallLater(PlayTimeout);
    }

    private void OnAdShowFailed(string scene, string name, string error)
    {
        Complete(false);
    }

    private void OnAdClose(string scene, string name, bool award)
    {
        Complete(award);
    }

    private void OnAdClick(string scene, string name)
    {
        // Once the timeout is cleared by a click, only a close or a show failure ends the play.
        ClearTimer();
    }

    public void PlayVideo(Action<bool, object> callback, string sid, object args)
    {
        if (m_IsPlay)
        {
            // A call made while an ad is playing is ignored, and its callback is never invoked.
            return;
        }
        m_Callback = callback;
        m_Args = args;
        if (!TGSDK.CouldShowAd(sid) || !m_IsInit)
        {
            Singleton<PopMgr>.Instance.Show("没有可播放的广告。");
            // The callback is stored first so this immediate failure still reaches the caller,
            // synchronously.
            Complete(false);
            return;
        }
        m_IsPlay = true;
        CallLater(LoadTimeout);
        TGSDK.ShowAd(sid);
    }

    private void ClearTimer()
    {
        if (m_TimeoutId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeoutId);
            m_TimeoutId = 0;
        }
    }

    private void CallLater(float delay)
    {
        if (m_TimeoutId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeoutId);
            m_TimeoutId = 0;
        }
        // When the timer expires, Complete(false) runs and the play is reported as not rewarded.
        m_TimeoutId = Singleton<TimerHeap>.Instance.CallLater(delay, Complete, false);
    }
    
    private void Complete(bool result)
    {
        ClearTimer();
        m_IsPlay = false;
        if (m_Callback != null)
        {
            // The callback is cleared before it is invoked so it fires once per play; m_IsPlay is
            // already false, so the callback may start another play.
            var temp = m_Callback;
            m_Callback = null;
            temp(result, m_Args);
        }
    }

    public bool IsPlaying
    {
        get { return m_IsPlay; }
    }

    public void Destroy()
    {
        if (m_RetryId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_RetryId);
            m_RetryId = 0;
        }
        m_IsPlay = false;
        m_IsInit = false;
        TGSDK.PreloadAdSuccessCallback = null;
        TGSDK.PreloadAdFailedCallback = null;
        TGSDK.AwardVideoLoadedCallback = null;
        TGSDK.AdShowSuccessCallback = null;
        TGSDK.AdShowFailedCallback = null;
        TGSDK.AdCloseCallback = null;
        TGSDK.AdClickCallback = null;
    }
}
