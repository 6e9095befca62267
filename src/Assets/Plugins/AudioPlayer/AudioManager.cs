/// <summary>
/// 音频管理
/// 记录当前背景音乐与最近播放的音效；这个版本没有音频输出
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    /// <summary>
    /// Name last passed to PlayBgm; PauseBgm and ResumeBgm only flip the paused flag and never
    /// clear the name.
    /// </summary>
    private string m_BgmName;
    private bool m_IsBgmPaused;
    private string m_LastSound;

    public void PlayBgm(string name)
    {
        m_BgmName = name;
        m_IsBgmPaused = false;
    }

    public void PauseBgm()
    {
        m_IsBgmPaused = true;
    }

    public void ResumeBgm()
    {
        m_IsBgmPaused = false;
    }

    public void PlaySound(string name)
    {
        // Keeps only the latest name, and each call overwrites the one before.
        m_LastSound = name;
    }
}
