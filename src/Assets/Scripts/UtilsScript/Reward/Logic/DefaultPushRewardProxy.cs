
/// <summary>
/// Reward-video proxy that plays nothing: PlayVideo at once reports success to the callback with
/// the given args, IsPlaying is always false, and Init only sets a flag once.
/// </summary>
public class DefaultPushRewardProxy : IPushRewardProxy
{
    private bool m_IsInit;
    private System.Action<bool, object> m_Callback;
    private object m_Args;

    public void Init()
    {
        if (m_IsInit)
        {
            return;
        }

        m_IsInit = true;

    }

    public void PlayVideo(System.Action<bool, object> callback, string sid, object args)
    {
        m_Callback = callback;
        m_Args = args;
        Complete(true);
    }

    /// <summary>
    /// The callback is cleared before it is invoked, so each PlayVideo reports at most once.
    /// </summary>
    private void Complete(bool result)
    {
        if (m_Callback != null)
        {
            System.Action<bool, object> cb = m_Callback;
            m_Callback = null;
            cb(result, m_Args);
        }
    }

    public bool IsPlaying
    {
        get { return false; }
    }

    public void Destroy()
    {
    }
}
