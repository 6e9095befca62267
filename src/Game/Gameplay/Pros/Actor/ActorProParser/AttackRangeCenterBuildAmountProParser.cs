/// <summary>
/// Reports how many CenterBuild units lie in attack range, using the base sum.
/// </summary>
public class AttackRangeCenterBuildAmountProParser : BaseAttackRangeAmountProParser
{
    private UnitType[] m_TargetTypes = new UnitType[]
            {
                UnitType.CenterBuild
            };
    protected override UnitType[] TargetTypes
    {
        get { return m_TargetTypes; }
    }
}
