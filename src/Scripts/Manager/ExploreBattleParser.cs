/*
 * Battle stage that runs the base parser's behaviour without changes.
 */
using UnityEngine;

public class ExploreBattleParser : BaseBattleParser 
{
}
