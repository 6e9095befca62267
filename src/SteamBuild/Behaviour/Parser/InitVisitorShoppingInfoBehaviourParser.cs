/*
 * Chooses the export building nearest a resident's home where the actor can shop, and picks an
 * item from its store. IsValid searches square rings of growing radius, from 1 up to 9, around the
 * home's grid cell and stops at the first ring that yields any candidate. Candidates in that ring
 * are sorted by Manhattan distance to the home, and the closest is written into m_Vo with IsInit
 * set. After that, IsValid returns true without searching, and Execute only completes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InitVisitorShoppingInfoBehaviourParser : BaseActorBehaviourParser
{
    public override bool IsValid()
    {
        if (!m_Vo.IsInit)
        {
            ResidentActor residentActor = this.GetActor<ResidentActor>();
            BuildProxy homeBuild = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(residentActor.Home);
            Vector2Int homeIsoPosition = homeBuild.IsoPosition;
            List<BuildProxy> exportBuilds = null;
            int radius = 1;
            // The rect's width and height fields are used below to hold the far x and y
            // coordinates of the ring, not its size.
            RectInt detectionAreaRect = new RectInt(homeIsoPosition.x, homeIsoPosition.y, homeIsoPosition.x, homeIsoPosition.y);

            // Radius runs from 1 to 9 inclusive; if nothing is found within 9 cells, IsValid
            // returns false and m_Vo stays uninitialised.
            while (radius < 10)
            {
                detectionAreaRect.x = homeIsoPosition.x - radius;
                detectionAreaRect.y = homeIsoPosition.y - radius;
                detectionAreaRect.width = homeIsoPosition.x + radius;
                detectionAreaRect.height = homeIsoPosition.y + radius;

                for (int x = detectionAreaRect.x; x <= detectionAreaRect.width; x++)
                {
                    for (int y = detectionAreaRect.y; y <= detectionAreaRect.height; y++)
                    {
                        // Only border cells are checked, so each radius visits just its own ring:
                        // the 8 cells around the home at radius 1, and the 16 cells around those
                        // at radius 2.
                        if (x == detectionAreaRect.x || y == detectionAreaRect.y || x == detectionAreaRect.width || y == detectionAreaRect.height)
                        {
                            BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(x, y);
                            // A candidate must be valid, an export building, inside the actor's
                            // work area, open to this actor for shopping, and have a non-empty
                            // store.
                            if (build != null && build.IsValid && build.IsExport && m_Actor.IsValidWorkRect(build) && build.IsValidShopping(m_Actor.Id) && build.Store.Count > 0)
                            {
                                if (exportBuilds == null)
                                {
                                    exportBuilds = new List<BuildProxy>();
                                }
                                // PathDistance here is the grid Manhattan distance from the home,
                                // not a walking path length: a home at (10,10) and a building at
                                // (12,9) give 3.
                                build.PathDistance = VectorUtils.Manhattan(homeBuild.IsoPosition, build.IsoPosition);
                                exportBuilds.Add(build);
                            }
                        }
                    }
                }
                // Stopping at the first ring with any hit means buildings further out are never
                // compared; within the ring, a corner cell at offset (2,2) scores 4 and an edge
                // cell at (2,0) scores 2.
                if (exportBuilds != null && exportBuilds.Count > 0)
                {
                    break;
                }
                radius++;
            }

            if (exportBuilds != null && exportBuilds.Count > 0)
            {
                if (exportBuilds.Count > 1)
                {
                    exportBuilds = exportBuilds.OrderBy(e => e.PathDistance).ToList();
                }
                BuildProxy toBuild = exportBuilds[0];
                m_Vo.IsInit = true;
                m_Vo.ToBuildId = toBuild.Id;
                // The item to buy is whatever GetAnyItem returns from the chosen building's store.
                m_Vo.BuyItem = toBuild.GetAnyItem().Id;
                m_Vo.IsShopping = true;
                return true;
            }

            return false;
        }
        else
        {
            return true;
        }
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;
        base.Execute();

        Complete();
    }
}
