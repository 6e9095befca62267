/*
 * Plans an equipment upgrade purchase in IsValid and reserves the shop in Execute. It asks the
 * item model for items of the idea's item type, passing a level one above the current equipment
 * along with the actor's level and gold. It collects the distinct shops selling them that pass the
 * work-rect and shopping checks. It picks the shop with the smallest work distance that has a path
 * and a better item, and writes the shop, item and shopping flags into the behaviour data. Once
 * planned, IsValid returns true without searching again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InitBuyEquipBehaviourParser : BaseActorBehaviourParser
{
    public override bool IsValid()
    {
        if (m_Vo.IsInit==false)
        {
            var idea = Actor.IdeaConfigLO.Get(m_Vo.Id);

            var currentItem = m_Actor.GetUsingEquip(idea.ItemType);
            // A level 2 item gives 3, and with nothing equipped the value is 0.
            var userLevel = currentItem != null ? currentItem.Lo.Level+1 : 0;

            

            var itemList = Model<ItemModel, BaseModelEvent>.Instance.GetItemListFromType(idea.ItemType, userLevel, m_Actor.Level, m_Actor.Gold);

	        if (itemList!=null&&itemList.Count > 0)
	        {
		        itemList = itemList.OrderByDescending(e => e.Lo.Level).ToList();
		        List<BuildProxy> checkList = new List<BuildProxy>();
		        for (int i = 0; i < itemList.Count; i++)
		        {
			        var item = itemList[i];
			        if (item.Vo.FromBuild>0)
			        {
				       var build= Model<BuildModel, BuildModelEventType>.Instance.GetBuild(item.Vo.FromBuild);
				       if (checkList.Contains(build)==false&&m_Actor.IsValidWorkRect(build)&& build.IsValidShopping(m_Actor.Id) )
				       {
					       // The distance is written onto the shared build proxy and read by the
					       // sort below.
					       build.PathDistance = m_Actor.GetWorkDistance(build);
					       checkList.Add(build);
				       }
			        }
		        }

		        if (checkList.Count>0)
		        {
			        // OrderBy is stable, so shops at equal distance keep their order from the
			        // level-descending item list.
			        checkList = checkList.OrderBy(e=>e.PathDistance).ToList();
			        for (int i = 0; i < checkList.Count; i++)
			        {
				        var build = checkList[i];
				        if (build.FindPath(m_Actor.Position,true,true) != null)
				        {
					        var betterItem =
						        Model<ItemModel, BaseModelEvent>.Instance.GetBetterItemFromBuild(idea.ItemType,
							        build, userLevel, m_Actor.Level, m_Actor.Gold);

					        if (betterItem != null)
					        {
						        m_Vo.IsInit = true;
						        m_Vo.ToBuildId = build.Id;
						        m_Vo.BuyItem = betterItem.Id;
						        m_Vo.IsShopping = true;
						        return true;
					        }
				        }
			        }
				       
		        }
		        
	        } 
           
            
            return false;
        }

        return true;

    }

	public override void Execute()
	{
		if (m_IsExecuting)
		{
			return;
		}
		base.Execute();
		var store = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);

		if (store!=null&&store.IsValidShopping(m_Actor.Id))
		{
			// The shop records this actor as its customer before the behaviour completes.
			store.Customer = m_Actor.Id;
			Complete();
		}
		else
		{
			BreakOff();
		}

	}
}
