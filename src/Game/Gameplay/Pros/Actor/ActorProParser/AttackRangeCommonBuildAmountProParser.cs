/// <summary>
/// Reports how many CommonBuild units lie in the actor's attack range.
/// </summary>
public class AttackRangeCommonBuildAmountProParser : BaseAttackRangeAmountProParser
{
    private UnitType[] m_TargetTypes = new UnitType[] { UnitType.CommonBuild };
    protected override UnitType[] TargetTypes
    {
        get { return m_TargetTypes; }
    }
}
