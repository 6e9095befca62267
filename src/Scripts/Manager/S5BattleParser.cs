using UnityEngine;

/// <summary>
/// 基地防御
/// </summary>
public class ToTownBattleParser : BaseBattleParser 
{
}
