/*
 * Ad proxy without an SDK: PreLoadAd marks a video cached after two seconds, and TryToPlayVideo
 * completes at once.
 */
using Player;

public class DefaultAdProxy : BaseAdProxy
{
    uint m_TimerId;

    bool m_IsCached;
    public override bool HasCache()
    {
        return m_IsCached;
    }

    public override void PreLoadAd()
    {
        if (m_TimerId <= 0)
        {
            m_TimerId = Singleton<TimerHeap>.Instance.CallLaterForce(2f, DelayComplete);
        }
    }

    void DelayComplete()
    {
        m_TimerId = 0;
        m_IsCached = true;
        DispatchEvent(AdProxyEventType.Cached, null);
    }

    public override void TryToPlayVideo(AdStageType type)
    {
        base.TryToPlayVideo(type);

        m_IsCached = false;
        // CallComplete is called directly, not through CallEvent, so no delay is queued.
        CallComplete();
    }

    public override bool IsPlaying
    {
        get{ return false; }
    }
}
