/*
 * A battle log row whose Text component shows the string passed as the first Open argument.
 */
using UnityEngine.UI;

/// <summary>
/// 战斗日志项
/// </summary>
public class BattleViewLogSubPanel : SubPanel
{
    Text m_LogText;

    protected override void Init()
    {
        base.Init();
        m_LogText = this.DisplayObject.GetComponent<Text>();
    }

    public override void Open(params object[] arg)
    {
        base.Open(arg);
        m_LogText.text = (string)arg[0];
    }
}
