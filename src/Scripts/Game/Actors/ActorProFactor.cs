/*
 * Loads the Risker stat settings from GameSettingLO through Init and exposes them through
 * read-only getters. Each field comes from the setting whose key is Risker_ plus the field name
 * without m_, with the text content parsed as an int or as an invariant-culture float; the one
 * exception is m_AtkRange, which reads Risker_AttackRange. Until Init runs every getter returns
 * zero, and nothing here reloads the values, so settings changed later take effect only if Init is
 * called again.
 */
using Common;
using System;
using System.Globalization;

/// <summary>
/// 角色的属性因子
/// </summary>
public class ActorProFactor
{
    /// <summary>
    /// 角色的基础快乐因子
    /// </summary>
    private int m_BaseHappiness;

    /// <summary>
    /// 角色的基础生命值
    /// </summary>
    private float m_BaseHp;
    /// <summary>
    /// 角色的基础生命值系数
    /// </summary>
    private float m_BaseHpFatcor;
    /// <summary>
    /// 角色的基础生命值成长系数
    /// </summary>
    private float m_BaseHpGrowFatcor;
    /// <summary>
    /// 角色的生命成长系数
    /// </summary>
    private float m_HpGrowFatcor;
    /// <summary>
    /// 角色的生命修正系数，根据思想状态来修正系数
    /// </summary>
    private float m_HpFixFatcor;

    /// <summary>
    /// 角色的基础攻击
    /// </summary>
    private float m_BaseAtk;
    /// <summary>
    /// 角色的基础攻击力系数
    /// </summary>
    private float m_BaseAtkFatcor;
    /// <summary>
    /// 角色的基础攻击力成长系数
    /// </summary>
    private float m_BaseAtkGrowFatcor;
    /// <summary>
    /// 角色的攻击成长系数
    /// </summary>
    private float m_AtkGrowFatcor;
    /// <summary>
    /// 角色的攻击修正系数，根据思想状态来修正系数
    /// </summary>
    private float m_AtkFixFatcor;

    /// <summary>
    /// 角色的基础防御
    /// </summary>
    private float m_BaseDef;
    /// <summary>
    /// 角色的基础防御系数
    /// </summary>
    private float m_BaseDefFatcor;
    /// <summary>
    /// 角色的基础防御成长系数
    /// </summary>
    private float m_BaseDefGrowFatcor;
    /// <summary>
    /// 角色的防御成长系数
    /// </summary>
    private float m_DefGrowFatcor;
    /// <summary>
    /// 角色的防御修正系数，根据思想状态来修正系数
    /// </summary>
    private float m_DefFixFatcor;

    /// <summary>
    /// 角色的基础战斗能力最小值
    /// </summary>
    private int m_BaseBattleAbilityMin;
    /// <summary>
    /// 角色的基础战斗能力最大值
    /// </summary>
    private int m_BaseBattleAbilityMax;
    /// <summary>
    /// 角色的战斗成长因子最小值
    /// </summary>
    private int m_BattleAbilityGrowMin;
    /// <summary>
    /// 角色的战斗成长因子最大值
    /// </summary>
    private int m_BattleAbilityGrowMax;

    /// <summary>
    /// 角色的基础工作能力最小值
    /// </summary>
    private int m_BaseWorkAbilityMin;
    /// <summary>
    /// 角色的基础工作能力最大值
    /// </summary>
    private int m_BaseWorkAbilityMax;
    /// <summary>
    /// 角色的工作成长因子最小值
    /// </summary>
    private int m_WorkAbilityGrowMin;
    /// <summary>
    /// 角色的工作成长因子最大值
    /// </summary>
    private int m_WorkAbilityGrowMax;
    /// <summary>
    /// 角色的基础工作速度
    /// </summary>
    private float m_WorkSpeedBase;
    /// <summary>
    /// 角色的工作速度系数
    /// </summary>
    private float m_WorkSpeedFatcor;
    /// <summary>
    /// 角色的基础工作速度成长系数
    /// </summary>
    private float m_WorkSpeedBaseGrowFatcor;
    /// <summary>
    /// 角色的工作速度成长系数
    /// </summary>
    private float m_WorkSpeedGrowFatcor;
    /// <summary>
    /// 角色的工作速度修正系数，根据思想状态来修正系数
    /// </summary>
    private float m_WorkSpeedFixFatcor;

    /// <summary>
    /// 角色的基础探索能力最小值
    /// </summary>
    private int m_BaseExploreAbilityMin;
    /// <summary>
    /// 角色的基础探索能力最大值
    /// </summary>
    private int m_BaseExploreAbilityMax;
    /// <summary>
    /// 角色的探索成长因子最小值
    /// </summary>
    private int m_ExploreAbilityGrowMin;
    /// <summary>
    /// 角色的探索成长因子最大值
    /// </summary>
    private int m_ExploreAbilityGrowMax;
    /// <summary>
    /// 角色的基础探索速度
    /// </summary>
    private float m_ExploreSpeedBase;
    /// <summary>
    /// 角色的探索速度系数
    /// </summary>
    private float m_ExploreSpeedFatcor;
    /// <summary>
    /// 角色的基础探索速度成长系数
    /// </summary>
    private float m_ExploreSpeedBaseGrowFatcor;
    /// <summary>
    /// 角色的探索速度成长系数
    /// </summary>
    private float m_ExploreSpeedGrowFatcor;
    /// <summary>
    /// 角色的探索速度修正系数，根据思想状态来修正系数
    /// </summary>
    private float m_ExploreSpeedFixFatcor;

    /// <summary>
    /// 角色的基础科研能力最小值
    /// </summary>
    private int m_BaseResearchAbilityMin;
    /// <summary>
    /// 角色的基础科研能力最大值
    /// </summary>
    private int m_BaseResearchAbilityMax;
    /// <summary>
    /// 角色的科研成长因子最小值
    /// </summary>
    private int m_ResearchAbilityGrowMin;
    /// <summary>
    /// 角色的科研成长因子最大值
    /// </summary>
    private int m_ResearchAbilityGrowMax;
    /// <summary>
    /// 角色的基础科研速度
    /// </summary>
    private float m_ResearchSpeedBase;
    /// <summary>
    /// 角色的科研速度系数
    /// </summary>
    private float m_ResearchSpeedFatcor;
    /// <summary>
    /// 角色的基础科研速度成长系数
    /// </summary>
    private float m_ResearchSpeedBaseGrowFatcor;
    /// <summary>
    /// 角色的科研速度成长系数
    /// </summary>
    private float m_ResearchSpeedGrowFatcor;
    /// <summary>
    /// 角色的科研速度修正系数，根据思想状态来修正系数
    /// </summary>
    private float m_ResearchSpeedFixFatcor;

    /// <summary>
    /// 移动速度
    /// </summary>
    private float m_MoveSpeed;
    /// <summary>
    /// 攻击速度（平均发动一次的时间）
    /// </summary>
    private float m_AtkSpeed;
    /// <summary>
    /// 攻击范围
    /// </summary>
    private float m_AtkRange;
    /// <summary>
    /// 视野范围
    /// </summary>
    private float m_ViewRange;
    /// <summary>
    /// 性格个数
    /// </summary>
    private int m_NatureCount;

    /// <summary>
    /// Reads every setting in one pass; because the assignments run in order, a key whose content
    /// fails to parse throws at that line and leaves every field after it at its previous value,
    /// zero on a first call.
    /// </summary>
    public void Init()
    {
        // Read as an integer, so the setting text must be a whole number such as 10; a value
        // written as 10.0 makes Int32.Parse throw.
        m_BaseHappiness = GetIntValue("Risker_BaseHappiness");

        // The Hp, Atk and Def groups each load five floats in the same order: base value, base
        // factor, base growth factor, growth factor and fix factor.
        m_BaseHp = GetFloatValue("Risker_BaseHp");
        m_BaseHpFatcor = GetFloatValue("Risker_BaseHpFatcor");
        m_BaseHpGrowFatcor = GetFloatValue("Risker_BaseHpGrowFatcor");
        m_HpGrowFatcor = GetFloatValue("Risker_HpGrowFatcor");
        m_HpFixFatcor = GetFloatValue("Risker_HpFixFatcor");

        // Same five-key layout as the Hp group, with Atk in each key.
        m_BaseAtk = GetFloatValue("Risker_BaseAtk");
        m_BaseAtkFatcor = GetFloatValue("Risker_BaseAtkFatcor");
        m_BaseAtkGrowFatcor = GetFloatValue("Risker_BaseAtkGrowFatcor");
        m_AtkGrowFatcor = GetFloatValue("Risker_AtkGrowFatcor");
        m_AtkFixFatcor = GetFloatValue("Risker_AtkFixFatcor");

        // Same five-key layout again, with Def in each key.
        m_BaseDef = GetFloatValue("Risker_BaseDef");
        m_BaseDefFatcor = GetFloatValue("Risker_BaseDefFatcor");
        m_BaseDefGrowFatcor = GetFloatValue("Risker_BaseDefGrowFatcor");
        m_DefGrowFatcor = GetFloatValue("Risker_DefGrowFatcor");
        m_DefFixFatcor = GetFloatValue("Risker_DefFixFatcor");

        // Ability groups load integer min/max pairs, first for the base value and then for growth;
        // the pairs are stored exactly as read, without reordering min and max.
        m_BaseBattleAbilityMin = GetIntValue("Risker_BaseBattleAbilityMin");
        m_BaseBattleAbilityMax = GetIntValue("Risker_BaseBattleAbilityMax");
        m_BattleAbilityGrowMin = GetIntValue("Risker_BattleAbilityGrowMin");
        m_BattleAbilityGrowMax = GetIntValue("Risker_BattleAbilityGrowMax");

        // Work, Explore and Research each load their four integer ability bounds first and then
        // five speed floats in the base, factor, base growth, growth and fix order used by Hp.
        m_BaseWorkAbilityMin = GetIntValue("Risker_BaseWorkAbilityMin");
        m_BaseWorkAbilityMax = GetIntValue("Risker_BaseWorkAbilityMax");
        m_WorkAbilityGrowMin = GetIntValue("Risker_WorkAbilityGrowMin");
        m_WorkAbilityGrowMax = GetIntValue("Risker_WorkAbilityGrowMax");
        m_WorkSpeedBase = GetFloatValue("Risker_WorkSpeedBase");
        m_WorkSpeedFatcor = GetFloatValue("Risker_WorkSpeedFatcor");
        m_WorkSpeedBaseGrowFatcor = GetFloatValue("Risker_WorkSpeedBaseGrowFatcor");
        m_WorkSpeedGrowFatcor = GetFloatValue("Risker_WorkSpeedGrowFatcor");
        m_WorkSpeedFixFatcor = GetFloatValue("Risker_WorkSpeedFixFatcor");

        // Same nine-key layout as the Work group, with Explore in each key.
        m_BaseExploreAbilityMin = GetIntValue("Risker_BaseExploreAbilityMin");
        m_BaseExploreAbilityMax = GetIntValue("Risker_BaseExploreAbilityMax");
        m_ExploreAbilityGrowMin = GetIntValue("Risker_ExploreAbilityGrowMin");
        m_ExploreAbilityGrowMax = GetIntValue("Risker_ExploreAbilityGrowMax");
        m_ExploreSpeedBase = GetFloatValue("Risker_ExploreSpeedBase");
        m_ExploreSpeedFatcor = GetFloatValue("Risker_ExploreSpeedFatcor");
        m_ExploreSpeedBaseGrowFatcor = GetFloatValue("Risker_ExploreSpeedBaseGrowFatcor");
        m_ExploreSpeedGrowFatcor = GetFloatValue("Risker_ExploreSpeedGrowFatcor");
        m_ExploreSpeedFixFatcor = GetFloatValue("Risker_ExploreSpeedFixFatcor");

        // Same nine-key layout as the Work group, with Research in each key.
        m_BaseResearchAbilityMin = GetIntValue("Risker_BaseResearchAbilityMin");
        m_BaseResearchAbilityMax = GetIntValue("Risker_BaseResearchAbilityMax");
        m_ResearchAbilityGrowMin = GetIntValue("Risker_ResearchAbilityGrowMin");
        m_ResearchAbilityGrowMax = GetIntValue("Risker_ResearchAbilityGrowMax");
        m_ResearchSpeedBase = GetFloatValue("Risker_ResearchSpeedBase");
        m_ResearchSpeedFatcor = GetFloatValue("Risker_ResearchSpeedFatcor");
        m_ResearchSpeedBaseGrowFatcor = GetFloatValue("Risker_ResearchSpeedBaseGrowFatcor");
        m_ResearchSpeedGrowFatcor = GetFloatValue("Risker_ResearchSpeedGrowFatcor");
        m_ResearchSpeedFixFatcor = GetFloatValue("Risker_ResearchSpeedFixFatcor");

        // Movement and combat values are single settings, with no base/growth split.
        m_MoveSpeed = GetFloatValue("Risker_MoveSpeed");
        m_AtkSpeed = GetFloatValue("Risker_AtkSpeed");
        // The key spells Attack while the field and its getter use Atk.
        m_AtkRange = GetFloatValue("Risker_AttackRange");
        m_ViewRange = GetFloatValue("Risker_ViewRange");
        // Parsed as an integer like the ability bounds, so it must be a whole number.
        m_NatureCount = GetIntValue("Risker_NatureCount");
    }

    /// <summary>
    /// Int32.Parse with its default integer rules accepts surrounding whitespace and a leading
    /// sign, but rejects a decimal point or thousands separator.
    /// </summary>
    private int GetIntValue(string key)
    {
        // Null or empty Content makes Int32.Parse throw an ArgumentNullException or
        // FormatException, which surfaces out of Init.
        return Int32.Parse(GameSettingLO.Get(key).Content);
    }

    /// <summary>
    /// InvariantCulture fixes '.' as the decimal separator, so 1.5 reads as one and a half on any
    /// device; under a locale that uses ',' for decimals the same text would parse as 15.
    /// </summary>
    private float GetFloatValue(string key)
    {
        // Single.Parse throws on null or non-numeric Content, which surfaces out of Init like the
        // integer case.
        return Single.Parse(GameSettingLO.Get(key).Content, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Getters only return what Init stored, so each is zero until Init has run.
    /// </summary>
    public int BaseHappiness { get { return m_BaseHappiness; } }

    /// <summary>
    /// Hp, Atk and Def getters mirror the five fields of each group one to one.
    /// </summary>
    public float BaseHp { get { return m_BaseHp; } }
    public float BaseHpFatcor { get { return m_BaseHpFatcor; } }
    public float BaseHpGrowFatcor { get { return m_BaseHpGrowFatcor; } }
    public float HpGrowFatcor { get { return m_HpGrowFatcor; } }
    public float HpFixFatcor { get { return m_HpFixFatcor; } }

    public float BaseAtk { get { return m_BaseAtk; } }
    public float BaseAtkFatcor { get { return m_BaseAtkFatcor; } }
    public float BaseAtkGrowFatcor { get { return m_BaseAtkGrowFatcor; } }
    public float AtkGrowFatcor { get { return m_AtkGrowFatcor; } }
    public float AtkFixFatcor { get { return m_AtkFixFatcor; } }

    public float BaseDef { get { return m_BaseDef; } }
    public float BaseDefFatcor { get { return m_BaseDefFatcor; } }
    public float BaseDefGrowFatcor { get { return m_BaseDefGrowFatcor; } }
    public float DefGrowFatcor { get { return m_DefGrowFatcor; } }
    public float DefFixFatcor { get { return m_DefFixFatcor; } }

    /// <summary>
    /// These four drop Base from their names but return the base ability bounds; the Grow pair
    /// returns the growth bounds.
    /// </summary>
    public int BattleAbilityMin { get { return m_BaseBattleAbilityMin; } }
    public int BattleAbilityMax { get { return m_BaseBattleAbilityMax; } }
    public int BattleAbilityGrowMin { get { return m_BattleAbilityGrowMin; } }
    public int BattleAbilityGrowMax { get { return m_BattleAbilityGrowMax; } }

    /// <summary>
    /// Single values read from Risker_MoveSpeed, Risker_AtkSpeed, Risker_AttackRange,
    /// Risker_ViewRange and Risker_NatureCount.
    /// </summary>
    public float MoveSpeed { get { return m_MoveSpeed; } }
    public float AtkSpeed { get { return m_AtkSpeed; } }
    public float AtkRange { get { return m_AtkRange; } }
    public float ViewRange { get { return m_ViewRange; } }
    public int NatureCount { get { return m_NatureCount; } }

    /// <summary>
    /// As with battle ability, Min and Max return the base bounds, and the five speed getters
    /// follow in load order.
    /// </summary>
    public int WorkAbilityMin { get { return m_BaseWorkAbilityMin; } }
    public int WorkAbilityMax { get { return m_BaseWorkAbilityMax; } }
    public int WorkAbilityGrowMin { get { return m_WorkAbilityGrowMin; } }
    public int WorkAbilityGrowMax { get { return m_WorkAbilityGrowMax; } }
    public float WorkSpeedBase { get { return m_WorkSpeedBase; } }
    public float WorkSpeedFatcor { get { return m_WorkSpeedFatcor; } }
    public float WorkSpeedBaseGrowFatcor { get { return m_WorkSpeedBaseGrowFatcor; } }
    public float WorkSpeedGrowFatcor { get { return m_WorkSpeedGrowFatcor; } }
    public float WorkSpeedFixFatcor { get { return m_WorkSpeedFixFatcor; } }

    /// <summary>
    /// Explore getters follow the same pattern as Work.
    /// </summary>
    public int ExploreAbilityMin { get { return m_BaseExploreAbilityMin; } }
    public int ExploreAbilityMax { get { return m_BaseExploreAbilityMax; } }
    public int ExploreAbilityGrowMin { get { return m_ExploreAbilityGrowMin; } }
    public int ExploreAbilityGrowMax { get { return m_ExploreAbilityGrowMax; } }
    public float ExploreSpeedBase { get { return m_ExploreSpeedBase; } }
    public float ExploreSpeedFatcor { get { return m_ExploreSpeedFatcor; } }
    public float ExploreSpeedBaseGrowFatcor { get { return m_ExploreSpeedBaseGrowFatcor; } }
    public float ExploreSpeedGrowFatcor { get { return m_ExploreSpeedGrowFatcor; } }
    public float ExploreSpeedFixFatcor { get { return m_ExploreSpeedFixFatcor; } }

    /// <summary>
    /// Research getters follow the same pattern as Work.
    /// </summary>
    public int ResearchAbilityMin { get { return m_BaseResearchAbilityMin; } }
    public int ResearchAbilityMax { get { return m_BaseResearchAbilityMax; } }
    public int ResearchAbilityGrowMin { get { return m_ResearchAbilityGrowMin; } }
    public int ResearchAbilityGrowMax { get { return m_ResearchAbilityGrowMax; } }
    public float ResearchSpeedBase { get { return m_ResearchSpeedBase; } }
    public float ResearchSpeedFatcor { get { return m_ResearchSpeedFatcor; } }
    public float ResearchSpeedBaseGrowFatcor { get { return m_ResearchSpeedBaseGrowFatcor; } }
    public float ResearchSpeedGrowFatcor { get { return m_ResearchSpeedGrowFatcor; } }
    public float ResearchSpeedFixFatcor { get { return m_ResearchSpeedFixFatcor; } }
}
