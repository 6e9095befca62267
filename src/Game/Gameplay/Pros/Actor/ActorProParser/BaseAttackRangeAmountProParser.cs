/// <summary>
/// Adds the attack-range handler's enemy count for each listed type; an empty list gives zero.
/// </summary>
public abstract class BaseAttackRangeAmountProParser : IActorProParser
{
    protected abstract UnitType[] TargetTypes { get; }

    public int GetValue(IActor actor)
    {
        int amount = 0;
        for (int i = 0; i < TargetTypes.Length; i++)
        {
            amount += actor.AttackRangeHandler.GetEnemyCount(TargetTypes[i]);
        }
        return amount;
    }
}
