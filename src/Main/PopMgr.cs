/// <summary>
/// 刷屏信息管理，把信息交给刷屏信息界面依次弹出
/// </summary>
public class PopMgr : Singleton<PopMgr>
{
    private PopMsgPanel m_Panel;

    public void Init()
    {
        // The as-cast yields null if Open returns something other than a PopMsgPanel.
        m_Panel = Singleton<UIManager>.Instance.Open(typeof(PopMsgPanel), LayerType.PopTips) as PopMsgPanel;
    }

    public void Show(string info)
    {
        // Opens the panel on first use, so Show works without an earlier Init.
        if (m_Panel == null)
        {
            Init();
        }
        m_Panel.ShowPop(info);
    }

    public void ClearAll()
    {
        if (m_Panel != null)
        {
            m_Panel.ClearAll();
        }
    }
}
