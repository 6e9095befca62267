/*
 * Holds one actor's numeric stats: needs such as energy and happiness, speeds, combat values, and
 * four abilities, each with a Base field and a non-Base field.
 */
using UnityEngine;

public class ActorProVo : BaseVo
{
    // 精力
    public int Energy;
    // 健康
    public int Health;
    // 饱食
    public int Satiation;
    // 娱乐
    public int Recreation;
    // 幸福
    public int Happiness;

    // 移动速度
    public float MoveSpeed;
    public float WorkSpeed;
    public float ResearchSpeed;
    public float ShoppingSpeed;

    // 血量
    public int HpMax;
    public int Hp;
    public int Atk;
    public int Def;
    public float AtkSpeed;
    public float ViewRange;
    public float AtkRange;

    // 战斗力
    public int BaseBattleAbility;
    /// <summary>
    /// RiskerModel rolls the Base field randomly and adds the level growth rolls to this field.
    /// </summary>
    public int BattleAbility;
    // 采集力
    public int BaseWorkAbility;
    public int WorkAbility;
    // 探索力
    public int BaseExploreAbility;
    public int ExploreAbility;
    // 研究力
    public int BaseResearchAbility;
    public int ResearchAbility;
}
