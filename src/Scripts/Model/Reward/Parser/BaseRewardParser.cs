/*
 * Holds the type, code and amount that every reward parser reads from a reward config, plus
 * pooling hooks. Each subclass picks its target, an actor by id or the player wallet, and supplies
 * the check, grant and cost logic.
 */
using UnityEngine;

public abstract class BaseRewardParser : IRewardParser, IPoolInstance
{
    protected RewardType m_Type;
    protected int m_Code;
    protected int m_Amount;
    public abstract RewardTargetType TargetType { get; }
    public abstract bool CheckEnoughCost(long id);
    public abstract bool WriteIn(long id, float factor = 1f, bool isCrit = false);
    public abstract bool CostIn(long id);

    public virtual void Init(jsonDataLo.RewardLo lo)
    {
        this.m_Type = lo.Type;
        this.m_Code = lo.Code;
        this.m_Amount = lo.Amount;
    }

    public virtual RewardType Type => m_Type;
    
    public virtual bool IsOverlay => true;

    public virtual int Amount
    {
        get => m_Amount;
        set => m_Amount = value;
    }

    /// <summary>
    /// The display name is looked up by the reward type's enum name.
    /// </summary>
    public virtual string Name => Reward.RewardNameLO.Get(m_Type.ToString()).Name;

    /// <summary>
    /// At factor 1 it gives name plus amount. Above 1 it appends a green bonus of amount times
    /// (factor minus 1), so amount 10 at factor 1.5 adds "(+5)". Below 1 it gives the base text
    /// only.
    /// </summary>
    public string Desc(float factor = 1f)
    {
        if (factor.Equals(1))
        {
            return Name + "+" + Amount;
        }
        else
        {
            var desc = Name + "+" + Amount;
            if (factor > 1f)
            {
                desc += ColorUtils.SetTextColor("(+" + Amount * (factor - 1) + ")", "#2CE800");
            }
            return desc;
        }
    }
    
    public virtual void Impl()
    {

    }

    /// <summary>
    /// Resets the type and amount for pool reuse; m_Code is left as it is.
    /// </summary>
    public virtual void Recover()
    {
        m_Type = RewardType.Null;
        m_Amount = 0;
    }
}
