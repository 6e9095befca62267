/// <summary>
/// 提示管理，通过提示界面显示和隐藏提示
/// </summary>
public class TooltipMgr : Singleton<TooltipMgr>
{
    private TooltipPanel m_Panel;

    public void Init()
    {
        m_Panel = Singleton<UIManager>.Instance.Open(typeof(TooltipPanel), LayerType.Tooltip) as TooltipPanel;
    }

    public void ShowTip(string text)
    {
        // Unlike PopMgr there is no lazy open: before Init, or while the panel is not initialized,
        // show and hide requests are dropped.
        if (m_Panel != null && m_Panel.IsInit)
        {
            m_Panel.ShowTip(text);
        }
    }

    public void HideTip()
    {
        if (m_Panel != null && m_Panel.IsInit)
        {
            m_Panel.HideTip();
        }
    }
}
