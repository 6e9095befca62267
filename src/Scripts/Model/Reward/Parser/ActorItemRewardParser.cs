/*
 * Adds, checks and removes an item stack in a map actor's package. The item config is looked up
 * once in Init and supplies the display name.
 */
using UnityEngine;

public class ActorItemRewardParser : BaseRewardParser
{
    private Items.ItemConfigLO m_ItemLo;
    
    public override void Init(jsonDataLo.RewardLo lo)
    {
        m_Type = lo.Type;
        m_Code = lo.Code;
        m_Amount = lo.Amount;
        m_ItemLo = Items.ItemConfigLO.Get(m_Code);;
    }

    /// <summary>
    /// Reports false, unlike the base default of true.
    /// </summary>
    public override bool IsOverlay => false;

    public override RewardTargetType TargetType => RewardTargetType.Risker;

    public override bool CheckEnoughCost(long id)
    {
        var actor = Singleton<MapManager>.Instance.GetActor(id);
        return actor != null && actor.HasItem(m_Code, m_Amount);
    }

    public override bool WriteIn(long id,float factor = 1f,bool isCrit = false)
    {
        var actor = Singleton<MapManager>.Instance.GetActor(id);
        
        if (actor != null)
        {
            // Only the caller's factor scales the count here; the actor's rate is not applied. The
            // new item's amount is also set explicitly before it is packed.
            var value = Mathf.FloorToInt(m_Amount * factor);
            var itemVo = Model<ItemModel, BaseModelEvent>.Instance.GetNewItemVoDate(m_Code, value);
            itemVo.Vo.Amount = value;
            actor.AddItemToPackage(itemVo);
            actor.PopReward(Type, value, isCrit);
        }

        return true;
    }

    public override bool CostIn(long id)
    {
        var actor = Singleton<MapManager>.Instance.GetActor(id);
        if (actor != null)
        {
            // Removes the count given by the Amount property, which returns m_Amount unless
            // overridden.
            actor.RemoveItemFromPackage(m_Code, Amount);
        }
        return true;
    }

    /// <summary>
    /// Reads the cached config, so it is only valid between Init and Recover.
    /// </summary>
    public override string Name => m_ItemLo.Name;

    public override void Impl()
    {
    }
    
    /// <summary>
    /// Clears the type and the cached config for pool reuse; m_Code and m_Amount keep their values
    /// until the next Init.
    /// </summary>
    public override void Recover()
    {
        m_Type = RewardType.Null;
        m_ItemLo = null;
    }
    
}
