/// <summary>
/// Holds one building kind's base stats, growth rates, attack speed, attack range and sputter. Init
/// reads them from game settings under the prefix plus a fixed suffix: prefix P reads P_BaseHp and
/// P_AttackRange. Values are parsed with the invariant culture, so a decimal point is expected
/// whatever the device locale, and text that is not a number makes float.Parse throw. Before Init,
/// every getter returns zero.
/// </summary>
public class BuildProFactor
{
    private float m_BaseHp;
    private float m_BaseAtk;
    private float m_BaseDef;
    private float m_HpGrow;
    private float m_AtkGrow;
    private float m_DefGrow;
    private float m_AtkSpeed;
    private float m_AtkRange;
    private float m_Sputter;


    public void Init(string prefix)
    {
        m_BaseHp = GetValue(prefix + "_BaseHp");
        m_BaseAtk = GetValue(prefix + "_BaseAtk");
        m_BaseDef = GetValue(prefix + "_BaseDef");
        m_HpGrow = GetValue(prefix + "_HpGrow");
        m_AtkGrow = GetValue(prefix + "_AtkGrow");
        m_DefGrow = GetValue(prefix + "_DefGrow");
        m_AtkSpeed = GetValue(prefix + "_AtkSpeed");
        m_AtkRange = GetValue(prefix + "_AttackRange");
        m_Sputter = GetValue(prefix + "_Sputter");
    }

    private float GetValue(string key)
    {
        return float.Parse(Common.GameSettingLO.Get(key).Content, System.Globalization.CultureInfo.InvariantCulture);
    }

    public float GetBaseHp()
    {
        return m_BaseHp;
    }

    public float GetBaseAtk()
    {
        return m_BaseAtk;
    }

    public float GetBaseDef()
    {
        return m_BaseDef;
    }

    public float GetHpGrow()
    {
        return m_HpGrow;
    }

    public float GetAtkGrow()
    {
        return m_AtkGrow;
    }

    public float GetDefGrow()
    {
        return m_DefGrow;
    }


    public float AtkSpeed
    {
        get { return m_AtkSpeed; }
    }

    public float AtkRange
    {
        get { return m_AtkRange; }
    }

    public float Sputter
    {
        get { return m_Sputter; }
    }
}
