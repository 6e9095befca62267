/// <summary>
/// Reports how many DefenseBuild units lie in the actor's attack range.
/// </summary>
public class AttackRangeDefenseBuildAmountProParser : BaseAttackRangeAmountProParser
{
    private UnitType[] m_TargetTypes = new UnitType[]{ UnitType.DefenseBuild };
    protected override UnitType[] TargetTypes
    {
        get { return m_TargetTypes; }
    }
}
