/*
 * Loading mask panel that shows its first open argument as text, or the localized default loading
 * text when no argument is given.
 */
using UnityEngine;

/// <summary>
/// 加载遮罩面板
/// </summary>
public class LoadingMaskPanel : Panel
{
    private AdvancedText m_Text;

    public override void Init(System.Type uiType)
    {
        base.Init(uiType);
        m_Text = opLogicBase.GetComponent<AdvancedText>("TextInfo");
    }

    public override void Open(object[] arg = null)
    {
        base.Open(arg);
        if (arg != null && arg.Length > 0)
        {
            m_Text.text = arg[0].ToString();
        }
        else
        {
            m_Text.text = LaMgr.GetLa("Loading_DefaultDesc");
        }
    }
}
