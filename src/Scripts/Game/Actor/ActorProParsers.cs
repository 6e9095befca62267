/*
 * Computes one integer per actor property kind; each class answers a single kind through GetValue.
 * Simple classes pass a stat straight through from the actor. The others derive 0/1 flags, counts
 * or distances by combining the actor's own state with shared singletons such as the job, item,
 * visitor, build, battle and wild-enemy models. Resident and visitor classes cast the incoming
 * actor to ResidentActor, VisitorActor or VisitorBusActor before reading their fields. Only
 * IsUpgradeEquipProParser holds a field, the equipment slot fixed at construction.
 */
using System;
using System.Collections.Generic;

public class AidJobAmountProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        // Returns 1 only when the actor is not in a battle (index 0 or below) and the job model
        // reports an aid job. An actor that is fighting always reads 0.
        if (actor.BattleIndex <= 0 && Model<JobModel, BaseModelEvent>.Instance.HasAidJob())
        {
            return 1;
        }
        return 0;
    }
}

public class AtHomeProParser : IActorProParser
{

    public int GetValue(IActor actor)
    {
        ResidentActor resident = actor as ResidentActor;
        // A home id of 0 or below means no home. The flag is 1 only while the resident is inside
        // the very building registered as its home.
        if (resident.Home > 0 && resident.EntryBuildId == resident.Home)
        {
            return 1;
        }
        return 0;
    }
}

public class AttackRangeAmountProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        return actor.AttackRangeEnemyAmount;
    }
}

public class BattleEventAmountProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        // Outside a battle, or when the battle manager has no parser for that index, the count is
        // 0.
        if (actor.BattleIndex > 0)
        {
            IBattleParser battle = Singleton<BattleManager>.Instance.GetParser(actor.BattleIndex);
            if (battle != null)
            {
                return battle.RemainEventAmount;
            }
        }
        return 0;
    }
}

public class BattleIndexProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        return actor.BattleIndex;
    }
}

public class EnergyProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        return actor.Energy;
    }
}

public class ExpProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        return actor.Exp;
    }
}

public class GoldProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        return actor.Gold;
    }
}

public class HappinessProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        return actor.Happiness;
    }
}

public class HealthProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        return actor.Health;
    }
}

public class HomeProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        ResidentActor resident = actor as ResidentActor;
        // Any positive home id yields 1; the id itself is not returned.
        if (resident.Home > 0)
        {
            return 1;
        }
        return 0;
    }
}

public class IdleTimeProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        return (int)actor.IdleTime;
    }
}

public class IsUpgradeEquipProParser : IActorProParser
{

    private ItemType m_Type;

    public IsUpgradeEquipProParser(ItemType type)
    {
        m_Type = type;
    }

    public int GetValue(IActor actor)
    {
        // With the slot empty, level 0 is searched. With an item equipped at level 2, level 3 is
        // searched, so the flag asks whether a next-level item is available.
        ItemVoData item = actor.GetUsingEquip(m_Type);
        int level = item != null ? item.Lo.Level + 1 : 0;
        // The actor's level and gold are also passed to the item model's lookup. A null or empty
        // list yields 0.
        List<ItemVoData> list = Model<ItemModel, BaseModelEvent>.Instance.GetItemListFromType(m_Type, level, actor.Level, actor.Gold);
        if (list != null && list.Count > 0)
        {
            return 1;
        }
        return 0;
    }
}

public class LevelProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        return actor.Level;
    }
}

public class ProduceJobAmountProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        ResidentActor resident = actor as ResidentActor;
        // Assigned buildings are checked first. Any building with a non-empty produce list and a
        // valid job for this resident gives 1. Actors that are not residents skip this loop.
        if (resident != null && resident.AssignWorks.Count > 0)
        {
            int count = resident.AssignWorks.Count;
            for (int i = 0; i < count; i++)
            {
                BuildProxy build = resident.AssignWorks[i];
                if (build != null && build.Lo != null && build.Lo.Produces != null && build.Lo.Produces.Count > 0 && build.HasAnyValidJob(resident.Id))
                {
                    return 1;
                }
            }
        }
        // Otherwise the flag falls back to whether the job model holds any produce job at all. So
        // a resident with no qualifying assigned work can still read 1.
        if (Model<JobModel, BaseModelEvent>.Instance.HasAnyJob(JobType.Produce))
        {
            return 1;
        }
        return 0;
    }
}

public class RecreationProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        return actor.Recreation;
    }
}

public class ResearchJobAmountProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        ResidentActor resident = actor as ResidentActor;
        if (resident.AssignWorks.Count > 0)
        {
            int count = resident.AssignWorks.Count;
            for (int i = 0; i < count; i++)
            {
                BuildProxy build = resident.AssignWorks[i];
                // Same two-stage test as ProduceJobAmountProParser. Here an assigned building
                // qualifies by being of the Research type rather than by having produce entries.
                if (build.Lo.Type == BuildType.Research && build.HasAnyValidJob(resident.Id))
                {
                    return 1;
                }
            }
        }
        if (Model<JobModel, BaseModelEvent>.Instance.HasAnyJob(JobType.Research))
        {
            return 1;
        }
        return 0;
    }
}

public class SatiationProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        return actor.Satiation;
    }
}

public class ViewRangeAmountProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        return actor.ViewRangeEnemyAmount;
    }
}
public class VisitorArriveHotelProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        VisitorActor visitor = actor as VisitorActor;
        if (visitor != null)
        {
            // Counts as arrived when inside the building recorded as home and no shopping has been
            // done yet (count 0 or below).
            if (visitor.EntryBuildId > 0 && visitor.EntryBuildId.Equals(visitor.Home))
            {
                if (visitor.VisitorShoppingCount <= 0)
                {
                    return 1;
                }
            }
        }
        return 0;
    }
}

public class VisitorBusLeaveTownProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        VisitorBusActor visitorBus = actor as VisitorBusActor;
        if (visitorBus == null)
        {
            return 0;
        }
        // The group is looked up by the bus's hotel. The bus may leave once it is inside a
        // building and its leave list holds at least as many actors as the group has visitors. For
        // example, a four-visitor group needs 4 leaving actors.
        VisitorGroupVo groupVo = Model<VisitorModel, VisitorModelEventType>.Instance.GetVisitorGroupVo(visitorBus.BusVo.Hotel);
        if (visitorBus != null && visitorBus.EntryBuildId > 0 && visitorBus.BusVo.LeaveActors.Count >= groupVo.Visitors.Count)
        {
            return 1;
        }
        return 0;

    }
}

public class VisitorBusToHotelProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        // Reads the entry id of any actor type. It is 1 while the actor is not inside any building
        // (id 0 or below).
        if (actor.EntryBuildId <= 0)
        {
            return 1;
        }
        return 0;
    }
}

public class VisitorReadyToLeaveProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        VisitorActor visitor = actor as VisitorActor;
        // Returns 1 once the group's completed list is at least as long as its visitor list,
        // whatever this visitor's own position is.
        VisitorGroupVo groupVo = Model<VisitorModel, VisitorModelEventType>.Instance.GetVisitorGroupVo(visitor.VisitorVo.Hotel);
        if (groupVo.CompleteVisitors.Count >= groupVo.Visitors.Count)
        {
            return 1;
        }
        return 0;
    }
}

public class VisitorShoppingCompleteProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        VisitorActor visitor = actor as VisitorActor;
        if (visitor != null)
        {
            // Requires enough shopping and being inside some building other than home. A visitor
            // back at home with enough shopping is the case VisitorWaitBusProParser checks
            // instead.
            if (Model<VisitorModel, VisitorModelEventType>.Instance.IsShoppingEnough(visitor.VisitorShoppingCount))
            {
                if (!visitor.EntryBuildId.Equals(visitor.Home))
                {
                    return 1;
                }
            }
        }
        return 0;
    }
}


public class VisitorShoppingEnoughProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        VisitorActor visitor = actor as VisitorActor;
        if (visitor != null)
        {
            // Same test as the first step of VisitorShoppingValidProParser, without the building
            // search.
            if (Model<VisitorModel, VisitorModelEventType>.Instance.IsShoppingEnough(visitor.VisitorShoppingCount))
            {
                return 1;
            }
        }
        return 0;
    }
}


public class VisitorShoppingValidProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        VisitorActor visitor = actor as VisitorActor;
        if (visitor != null)
        {
            // A visitor that has already shopped enough counts as valid without any scan.
            if (Model<VisitorModel, VisitorModelEventType>.Instance.IsShoppingEnough(visitor.VisitorShoppingCount))
            {
                return 1;
            }
        }

        //有可消费的建筑的情况下返回可消费
        BuildProxy hotelBuild = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(visitor.Home);
        UnityEngine.Vector2Int hotelPos = hotelBuild.IsoPosition;
        List<BuildProxy> result = null;
        // Scans square rings around the hotel from radius 1 up to 9. It returns 1 at the first
        // radius with any usable shop, so nearer rings are searched first and the hotel's own cell
        // is never checked.
        int radius = 1;
        UnityEngine.RectInt targetRect = new UnityEngine.RectInt(hotelPos.x, hotelPos.y, hotelPos.x, hotelPos.y);
        while (radius < 10)
        {
            // The rect's width and height fields are used here as the ring's upper x and y bounds,
            // not as sizes. For a hotel at (5,5) and radius 1, the loops run x and y from 4 to 6.
            targetRect.x = hotelPos.x - radius;
            targetRect.y = hotelPos.y - radius;
            targetRect.width = hotelPos.x + radius;
            targetRect.height = hotelPos.y + radius;
            for (int x = targetRect.x; x <= targetRect.width; x++)
            {
                for (int y = targetRect.y; y <= targetRect.height; y++)
                {
                    // Only border cells are tested, so each radius visits just its own ring. At
                    // radius 1 that is the 8 cells around the hotel.
                    if (x == targetRect.x || y == targetRect.y || x == targetRect.width || y == targetRect.height)
                    {
                        BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(x, y);
                        // A build qualifies if it is valid, exporting, inside the visitor's work
                        // rect, open to this visitor for shopping, and has something in its store.
                        if (build != null && build.IsValid && build.IsExport && visitor.IsValidWorkRect(build) && build.IsValidShopping(visitor.Id) && build.Store.Count > 0)
                        {
                            if (result == null)
                            {
                                result = new List<BuildProxy>();
                            }
                            // Writes the Manhattan distance from the hotel onto the build object
                            // itself. This side effect stays on the shared build.
                            build.PathDistance = VectorUtils.Manhattan(hotelBuild.IsoPosition, build.IsoPosition);
                            result.Add(build);
                        }
                    }
                }
            }
            //如果有有效目标返回结果
            if (result != null && result.Count > 0)
            {
                return 1;
            }
            radius++;
        }
        // Finding nothing by radius 9 yields 0.
        return 0;
    }
}

public class VisitorWaitBusProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        VisitorActor visitor = actor as VisitorActor;
        if (visitor == null)
        {
            return 0;
        }
        VisitorGroupVo groupVo = Model<VisitorModel, VisitorModelEventType>.Instance.GetVisitorGroupVo(visitor.VisitorVo.Hotel);

        if (visitor != null)
        {
            if (Model<VisitorModel, VisitorModelEventType>.Instance.IsShoppingEnough(visitor.VisitorShoppingCount))
            {
                // Waiting for the bus means enough shopping, standing in the home building, and
                // not yet being listed among the group's completed visitors. Once listed, this
                // flag drops to 0.
                if (visitor.EntryBuildId.Equals(visitor.Home) && !groupVo.CompleteVisitors.Contains(visitor.Id))
                {
                    return 1;
                }
            }
        }
        return 0;
    }



}

public class WildEnemyHuntJobAmounttProParser : IActorProParser
{


    public int GetValue(IActor actor)
    {
        // With no wild enemy groups, the result is 0 without looking at any assignments.
        if (Model<WildEnemyModel, WildEnemyModelEvent>.Instance.GroupAmount > 0)
        {
            ResidentActor resident = actor as ResidentActor;
            if (resident != null)
            {
                List<BuildProxy> builds = resident.AssignWorks;
                if (builds != null && builds.Count > 0)
                {
                    int count = builds.Count;
                    for (int i = 0; i < count; i++)
                    {
                        // Returns 1 as soon as any assigned building is of the Rally type; how
                        // many such buildings there are is not returned.
                        if (builds[i].Lo.Type == BuildType.Rally)
                        {
                            return 1;
                        }
                    }
                }
            }
        }

        return 0;
    }

}

public class WildEnemyOutOfRangeProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        // Looks up the group this enemy belongs to by actor id. An actor in no group reads 0.
        WildEnemyGroupHandler groupHandler = Model<WildEnemyModel, WildEnemyModelEvent>.Instance.GetGroupHandlerFormEnemy(actor.Id);
        if (groupHandler != null)
        {
            // Returns a distance, not a flag. An actor at (3,4) with a born position of (1,1)
            // gives 2 + 3 = 5.
            return VectorUtils.Manhattan(actor.IsoPosition, groupHandler.Vo.BornIsoPosition);
        }
        return 0;
    }
}
