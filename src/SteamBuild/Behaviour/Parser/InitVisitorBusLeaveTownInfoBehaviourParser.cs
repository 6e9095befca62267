/*
 * Sets the destination for a visitor bus that is leaving town. IsValid acts only while the bus is
 * inside a building and not yet initialised, and only once every visitor in the hotel's group has
 * joined the bus's leave list. It then finds the road cell nearest the bus and asks the map for a
 * town entry position in the home town's direction. That position becomes the target, unless it is
 * the hotel's own cell, in which case the hotel's nearest exit cell is used.
 */
using UnityEngine;

public class InitVisitorBusLeaveTownInfoBehaviourParser : BaseActorBehaviourParser
{
    public override bool IsValid()
    {
        // An EntryBuildId above 0 means the bus is currently inside a building.
        if (m_Actor.EntryBuildId > 0 && !m_Vo.IsInit)
        {
            VisitorBusActor visitorBus = m_Actor as VisitorBusActor;
            VisitorGroupVo visitorGroupVo = Model<VisitorModel, VisitorModelEventType>.Instance.GetVisitorGroupVo(visitorBus.BusVo.Hotel);
            // For example, a group of 4 visitors with 3 leave actors keeps the bus waiting; 4 or
            // more lets it set off.
            if (visitorBus != null && visitorBus.BusVo.LeaveActors.Count >= visitorGroupVo.Visitors.Count)
            {
                BuildProxy hotel = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(visitorBus.BusVo.Hotel);
                if (hotel != null)
                {
                    Visitor.TownConfigLO czlo = Visitor.TownConfigLO.Get(visitorBus.BusVo.FormTown);
                    Vector2Int nearIsoPosition = Singleton<MapManager>.Instance.GetNearValidRoadIsoPosition(m_Actor.Position, true);
                    Vector2Int hotelEntPosition = Singleton<MapManager>.Instance.GetValidTownEntryIsoPosition(nearIsoPosition, czlo.Direction);
                    // When the entry position lands on the hotel's own cell, a warning is logged
                    // and the nearest exit cell of the hotel becomes the target instead.
                    if (hotel.IsoPosition.Equals(hotelEntPosition))
                    {
                        Singleton<LogMgr>.Instance.LogWarning("找不到有效路径，找最近的位置。");
                        m_Vo.ToIsoPosition = hotel.GetNearExitIsoPosition(m_Actor.Position);
                    }
                    else
                    {
                        m_Vo.ToIsoPosition = hotelEntPosition;
                    }
                    m_Vo.IsInit = true;
                    m_Vo.IsPathOffset = true;
                }
            }
            // Returns true even when the group is incomplete or the hotel is missing; IsInit then
            // stays false, so a later call tries again.
            return true;
        }
        return false;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;
        base.Execute();

        Complete();
    }
}
