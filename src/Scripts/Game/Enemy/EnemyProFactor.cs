/*
 * Holds enemy stat ranges read from GameSettingLO by Init and hands out values from them. Base and
 * growth stats for Hp, Atk and Def are kept as min/max pairs, and each getter asks RandomUtils for
 * a fresh value on every call, so a caller that needs one stable roll must keep the result. Speed
 * and range values are returned exactly as read, and every getter gives zero or a zero-range draw
 * until Init has run.
 */
using Common;
using System;

/// <summary>
/// 敌兵的属性因子
/// </summary>
public class EnemyProFactor
{
    private float m_BaseHpMin;
    private float m_BaseHpMax;
    private float m_BaseAtkMin;
    private float m_BaseAtkMax;
    private float m_BaseDefMin;
    private float m_BaseDefMax;

    private float m_HpGrowMin;
    private float m_HpGrowMax;
    private float m_AtkGrowMin;
    private float m_AtkGrowMax;
    private float m_DefGrowMin;
    private float m_DefGrowMax;

    /// <summary>
    /// 移动速度
    /// </summary>
    private float m_MoveSpeed;
    /// <summary>
    /// 攻击速度（平均发动一次的时间）
    /// </summary>
    private float m_AttackSpeed;
    /// <summary>
    /// 攻击范围
    /// </summary>
    private float m_AttackRange;
    /// <summary>
    /// 视野范围
    /// </summary>
    private float m_ViewRange;

    public void Init()
    {
        // Keys are Enemy_ plus the field name without m_, except m_AttackSpeed, which reads
        // Enemy_AtkSpeed.
        m_BaseHpMin = GetValue("Enemy_BaseHpMin");
        m_BaseHpMax = GetValue("Enemy_BaseHpMax");
        m_BaseAtkMin = GetValue("Enemy_BaseAtkMin");
        m_BaseAtkMax = GetValue("Enemy_BaseAtkMax");
        m_BaseDefMin = GetValue("Enemy_BaseDefMin");
        m_BaseDefMax = GetValue("Enemy_BaseDefMax");

        m_HpGrowMin = GetValue("Enemy_HpGrowMin");
        m_HpGrowMax = GetValue("Enemy_HpGrowMax");
        m_AtkGrowMin = GetValue("Enemy_AtkGrowMin");
        m_AtkGrowMax = GetValue("Enemy_AtkGrowMax");
        m_DefGrowMin = GetValue("Enemy_DefGrowMin");
        m_DefGrowMax = GetValue("Enemy_DefGrowMax");

        m_MoveSpeed = GetValue("Enemy_MoveSpeed");
        // The key uses Atk while the field and its getter spell Attack.
        m_AttackSpeed = GetValue("Enemy_AtkSpeed");
        m_AttackRange = GetValue("Enemy_AttackRange");
        m_ViewRange = GetValue("Enemy_ViewRange");
    }

    /// <summary>
    /// Single.Parse without a culture reads Content with the current culture's number format, so
    /// the decimal separator depends on the device locale; null or non-numeric content throws out
    /// of Init.
    /// </summary>
    private float GetValue(string key)
    {
        return Single.Parse(GameSettingLO.Get(key).Content);
    }

    /// <summary>
    /// No result is cached, and before Init both bounds are zero.
    /// </summary>
    public float GetBaseHp()
    {
        return RandomUtils.GetRandom(m_BaseHpMin, m_BaseHpMax);
    }

    public float GetBaseAtk()
    {
        return RandomUtils.GetRandom(m_BaseAtkMin, m_BaseAtkMax);
    }

    public float GetBaseDef()
    {
        return RandomUtils.GetRandom(m_BaseDefMin, m_BaseDefMax);
    }

    /// <summary>
    /// Growth values use their own min/max pairs, separate from the base ranges.
    /// </summary>
    public float GetHpGrow()
    {
        return RandomUtils.GetRandom(m_HpGrowMin, m_HpGrowMax);
    }

    public float GetAtkGrow()
    {
        return RandomUtils.GetRandom(m_AtkGrowMin, m_AtkGrowMax);
    }

    public float GetDefGrow()
    {
        return RandomUtils.GetRandom(m_DefGrowMin, m_DefGrowMax);
    }

    /// <summary>
    /// Fixed values with no random range.
    /// </summary>
    public float MoveSpeed { get { return m_MoveSpeed; } }
    public float AttackSpeed { get { return m_AttackSpeed; } }
    public float AttackRange { get { return m_AttackRange; } }
    public float ViewRange { get { return m_ViewRange; } }
}
