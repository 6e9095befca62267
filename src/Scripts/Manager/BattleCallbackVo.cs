/*
 * Holds a battle's result callback together with the arguments passed back to it.
 */
using System;

/// <summary>
/// 战斗结束的回调
/// </summary>
public class BattleCallbackVo
{
	public System.Action<BattleResultType, object[]> Callback;
	public object[] Args;
}
