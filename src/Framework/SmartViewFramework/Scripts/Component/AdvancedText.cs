using UnityEngine.UI;

/// <summary>
/// 扩展文本
/// </summary>
public class AdvancedText : Text
{
}
