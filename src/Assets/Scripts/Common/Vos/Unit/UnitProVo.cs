public class UnitProVo : BaseVo
{
    public int Energy;// 体力
    public int Health;// 健康
    public int Satiation;// 饱食
    public int Recreation;// 娱乐
    public int Happiness;// 幸福

    public float MoveSpeed;// 移动速度
    public float WorkSpeed;// 施工速度

    public float ResearchSpeed;// 研究速度
    public float ShoppingSpeed;// 购物速度

    public int HpMax;
    public int Hp;
    public int Atk;// 攻击
    public int Def;// 防御
    public float AtkSpeed;// 攻击速度
    public float ViewRange;// 视野范围
    public float AtkRange;// 攻击范围
    public float SputterRange;// 攻击溅射范围

    /// <summary>
    /// Each ability is a pair of Base and working values; this class keeps no link between the two
    /// fields.
    /// </summary>
    public int BaseBattleAbility;
    public int BattleAbility;

    public int BaseWorkAbility;// 基本施工能力（影响研究和购物的速度）
    public int WorkAbility;// 施工能力（影响研究和购物的速度）

    public int BaseExploreAbility;
    public int ExploreAbility;

    public int BaseResearchAbility;// 基本研究能力（影响研究速度）
    public int ResearchAbility;// 研究能力（影响研究速度）
}
