/*
 * Picks which damaged building a resident should repair and stores its id in the shared vo.
 * IsValid makes the choice once, guarded by IsInit. It collects buildings inside the resident's
 * work area whose hp is below max, skipping graves and bodies. It sets each one's PathDistance,
 * sorts the list and takes the first. Execute only confirms that the chosen building still exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InitRepairBuildInfoBehaviourParser : BaseActorBehaviourParser
{
    public override bool IsValid()
    {
        // Once IsInit is set, later checks return true without scanning again.
        if (!m_Vo.IsInit)
        {
            ResidentActor resident = GetActor<ResidentActor>();

            List<BuildProxy> builds = null;

            using (Dictionary<long, BuildProxy>.Enumerator itr = Model<BuildModel, BuildModelEventType>.Instance.BuildStore.GetEnumerator())
            {
                while (itr.MoveNext())
                {
                    BuildType type = itr.Current.Value.Lo.Type;

                    if (type == BuildType.Grave || type == BuildType.Body)
                        continue;

                    if (resident.IsValidWorkRect(itr.Current.Value) && itr.Current.Value.ProVo.Hp < itr.Current.Value.ProVo.HpMax)
                    {
                        if (builds == null)
                            builds = new List<BuildProxy>();

                        builds.Add(itr.Current.Value);

                        // Example: a resident at (2,3) and a building at (5,1) give a Manhattan
                        // distance of 3 + 2 = 5, refreshed before the sort below.
                        itr.Current.Value.PathDistance = VectorUtils.Manhattan(resident.IsoPosition, itr.Current.Value.IsoPosition);
                    }
                }
            }

            if (builds != null)
            {
                if (builds.Count > 1)
                {
                    builds.Sort(); //排序 升序
                }

                // IsInit and ToBuildId are set together only when a candidate exists. With none,
                // IsValid returns false and scans again next time.
                m_Vo.IsInit = true;
                m_Vo.ToBuildId = builds[0].Id;
                return true;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;

        base.Execute();

        //存在维修场所的建筑
        if (Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId) != null)
        {
            // Execute finishes at once; it only checks that ToBuildId still names a building.
            Complete();
        }
        else
        {
            BreakOff();
        }
    }
}
