using UnityEngine.UI;

/// <summary>
/// 游戏按钮
/// </summary>
public class GameButton : Button
{
}
