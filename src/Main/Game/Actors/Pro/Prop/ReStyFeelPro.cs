/*
 * Actor property parsers that turn an actor, or the build model, into an integer. Most return a
 * 0/1 flag. The view-range parsers instead add up enemy counts over a fixed list of unit types,
 * which each subclass of BaseViewRangeAmountProParser supplies through TargetTypes.
 */
using System;

public class HasCenterBuildProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        // The actor is ignored here; the flag depends only on whether any Recruit building exists.
        if(Model<BuildModel, BuildModelEventType>.Instance.HasBuild(BuildType.Recruit))
        {
            return 1;
        }
        return 0;
    }
}

public class PopFeelingProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        var riskerActor = actor as RiskerActor;
        if (riskerActor != null)
        {
            // All three conditions must hold: battle index 0 or below, not rescued, and the think
            // cooldown already past. A timestamp exactly equal to ThinkTimeCd still gives 0.
            if(riskerActor.BattleIndex <= 0 && !riskerActor.IsRescued && Singleton<TimerHeap>.Instance.Timestamp > riskerActor.ThinkTimeCd)
            {
                return 1;
            }
        }
        return 0;
    }
}

public class RepairBuildProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        return 1;
    }
}

public class ViewRangeCenterBuildAmountProParser : BaseViewRangeAmountProParser
{
    protected override UnitType[] TargetTypes => m_TargetTypes;
    private UnitType[] m_TargetTypes = new UnitType[] { UnitType.CenterBuild };
}

public class ViewRangeCommonBuildAmountProParser : BaseViewRangeAmountProParser
{
    protected override UnitType[] TargetTypes => m_TargetTypes;
    private UnitType[] m_TargetTypes = new UnitType[] { UnitType.CommonBuild };
}

public class ViewRangeDefenceBuildAmountProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        // Makes one call with UnitType.All instead of summing a list of types as the base class
        // does.
        return actor.ViewRangeHandler.GetEnemyCount(UnitType.All);
    }
}

public class ViewRangeDefenseBuildAmountProParser : BaseViewRangeAmountProParser
{
    protected override UnitType[] TargetTypes => m_TargetTypes;
    private UnitType[] m_TargetTypes = new UnitType[] { UnitType.DefenseBuild };
}

public class ViewRangeResidentAmountProParser : BaseViewRangeAmountProParser
{
    protected override UnitType[] TargetTypes => m_TargetTypes;
    /// <summary>
    /// Three types are counted, so the result is their sum; for example, 2 riskers, 1 visitor and 0
    /// buses give 3.
    /// </summary>
    private UnitType[] m_TargetTypes = new UnitType[] { UnitType.Risker, UnitType.Visitor, UnitType.VisitorBus };
}

public class VisitorBusLeaveHotelProParser : IActorProParser
{
    public int GetValue(IActor actor)
    {
        var busActor = actor as VisitorBusActor;
        if (busActor == null)
        {
            return 0;
        }
        var visitorGroup = Model<VisitorModel, VisitorModelEventType>.Instance.GetVisitorGroupVo(busActor.BusVo.Hotel);
        // Returns 1 once the bus has entered a building and at least as many actors have left as
        // the hotel's visitor group holds.
        if (busActor != null && busActor.EntryBuildId > 0 && busActor.BusVo.LeaveActors.Count >= visitorGroup.Visitors.Count)
        {
            return 1;
        }
        return 0;
    }
}

public abstract class BaseViewRangeAmountProParser : IActorProParser
{
    protected abstract UnitType[] TargetTypes { get; }
    public int GetValue(IActor actor)
    {
        int count = 0;
        // With an empty TargetTypes array the loop does not run and the result is 0.
        for (int i = 0; i < TargetTypes.Length; i++)
        {
            count += actor.ViewRangeHandler.GetEnemyCount(TargetTypes[i]);
        }
        return count;
    }
}
