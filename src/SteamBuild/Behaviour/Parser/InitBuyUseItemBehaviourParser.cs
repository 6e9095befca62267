/*
 * Chooses a shop building and an item for the actor to buy, and Execute later reserves that shop
 * for the actor. IsValid does the choosing only once: it asks the item model for affordable items
 * of the idea's item type, collects the distinct buildings those items come from that lie in the
 * actor's work area and accept shopping, and sorts them by path distance. The nearest reachable
 * building that offers a better item wins. The choice goes into m_Vo with IsInit set, so later
 * IsValid calls return true without searching again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class InitBuyUseItemBehaviourParser : BaseActorBehaviourParser
{
    public override bool IsValid()
    {
        if (!m_Vo.IsInit)
        {
            var itemConfigLO = Actor.IdeaConfigLO.Get(m_Vo.Id);

            // subIndex stays 0 and is passed to both item-model queries, so the candidate list and
            // the final pick use the same sub-type.
            int subIndex = 0;
            List<ItemVoData> itemListFromType = Model<ItemModel, BaseModelEvent>.Instance.GetItemListFromType(itemConfigLO.ItemType, subIndex, m_Actor.Level, m_Actor.Gold);
            if (itemListFromType != null && itemListFromType.Count > 0)
            {
                // 按照物品的等级从高到低
                itemListFromType = itemListFromType.OrderByDescending(e => e.Lo.Level).ToList();

                List<BuildProxy> validBuilds = new List<BuildProxy>();
                for (int index = 0; index < itemListFromType.Count; index++)
                {
                    var itemData = itemListFromType[index];
                    // Items with a FromBuild of 0 have no source building and are skipped; the
                    // Contains check stops a building that supplies several items from being added
                    // twice.
                    if (itemData.Vo.FromBuild > 0)
                    {
                        var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(itemData.Vo.FromBuild);
                        if (!validBuilds.Contains(build) && m_Actor.IsValidWorkRect(build) && build.IsValidShopping(m_Actor.Id))
                        {
                            // PathDistance is written onto the build object itself so that the
                            // OrderBy below can read it.
                            build.PathDistance = m_Actor.GetWorkDistance(build);
                            validBuilds.Add(build);
                        }
                    }
                }

                if (validBuilds.Count > 0)
                {
                    // Nearest first: distances 12, 5 and 8 are tried in the order 5, 8, 12. The
                    // first building with a path and a better item wins, and the rest are never
                    // checked.
                    validBuilds = validBuilds.OrderBy(e => e.PathDistance).ToList();
                    for (int index = 0; index < validBuilds.Count; index++)
                    {
                        var toBuild = validBuilds[index];
                        // 检测路线有效值
                        List<UnityEngine.Vector3> path = toBuild.FindPath(m_Actor.Position, true, true);
                        if (path != null)
                        {
                            // The item bought is whatever GetBetterItemFromBuild returns for this
                            // building, not necessarily the highest-level item in the sorted list
                            // above.
                            ItemVoData toBetteritemData = Model<ItemModel, BaseModelEvent>.Instance.GetBetterItemFromBuild(itemConfigLO.ItemType, toBuild, subIndex, m_Actor.Level, m_Actor.Gold);
                            if (toBetteritemData != null)
                            {
                                m_Vo.IsInit = true;
                                m_Vo.ToBuildId = toBuild.Id;
                                m_Vo.BuyItem = toBetteritemData.Id;
                                m_Vo.IsShopping = true;
                                return true;
                            }
                        }
                    }
                }
            }
            // Reached when no item, building, path or better item was found; m_Vo stays
            // uninitialised, so the next call searches again.
            return false;
        }
        return true;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;
        base.Execute();

        BuildProxy toBuild = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);
        // Shopping validity is checked again because it is read fresh at execution time; setting
        // Customer claims the building for this actor.
        if (toBuild != null && toBuild.IsValidShopping(m_Actor.Id))
        {
            toBuild.Customer = m_Actor.Id;
            Complete();
        }
        else
        {
            BreakOff();
        }
    }
}
