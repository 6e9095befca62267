/*
 * Cave spawn job. While the cave's map tile has a known part type, it keeps a cooldown on the
 * build proxy. Each time that cooldown has expired, it spawns cave enemies and starts the next
 * one. Every cooldown lasts EnemySpawnCD plus a random offset within ten percent of it.
 */
using UnityEngine;

public class CaveJobParser : BaseJobParser
{
    public override void Init(BuildProxy proxy)
    {
        base.Init(proxy);

        // With no stored end time the first cooldown starts here; a stored end time is resumed or
        // acted on through UpdateJobState.
        if (m_Proxy.EndTime <= 0)
        {
            MapTile tile = Model<MapModel, MapModelEventType>.Instance.GetTile(m_Proxy.IsoPosition);
            if (tile != null && tile.PartType != MapPartType.Unknown)
            {
                Map.CaveRuleLO caveRuleLo = Model<CaveModel, CaveModelEventType>.Instance.GetCaveLo();
                float currTimeStamp = Singleton<TimerHeap>.Instance.Timestamp;
                // For example, an EnemySpawnCD of 100 gives an end time between now+90 and
                // now+110.
                float min = caveRuleLo.EnemySpawnCD * 0.1f;
                float increase = RandomUtils.GetRandom(-min, min);
                m_Proxy.SetCoolTime(currTimeStamp, currTimeStamp + caveRuleLo.EnemySpawnCD + increase);
            }
        }
        else
        {
            this.UpdateJobState();
        }
    }
    public override bool HasAnyValidJob(long actorId)
    {
        MapTile tile = Model<MapModel, MapModelEventType>.Instance.GetTile(m_Proxy.IsoPosition);
        return tile != null && tile.PartType != MapPartType.Unknown;
    }

    public override void UpdateJobState()
    {
        MapTile tile = Model<MapModel, MapModelEventType>.Instance.GetTile(m_Proxy.IsoPosition);
        if (tile != null && tile.PartType != MapPartType.Unknown)
        {
            float currTimeStamp = Singleton<TimerHeap>.Instance.Timestamp;
            // Cooldown still running: StartCoolTime is called and nothing spawns.
            if (m_Proxy.EndTime > currTimeStamp)
            {
                m_Proxy.StartCoolTime();
            }
            else
            {
                var lo = Model<CaveModel, CaveModelEventType>.Instance.GetCaveLo();
                // An end time of 0 or below means no cooldown was ever set, so one starts without
                // spawning. A positive end time already passed spawns enemies first, then sets the
                // next cooldown.
                if (m_Proxy.EndTime <= 0)
                {
                    float min = lo.EnemySpawnCD * 0.1f;
                    float increase = RandomUtils.GetRandom(-min, min);
                    m_Proxy.SetCoolTime(currTimeStamp, currTimeStamp + lo.EnemySpawnCD + increase);
                }
                else if (lo != null)
                {
                    Model<CaveModel, CaveModelEventType>.Instance.SpawnCaveEnemies(m_Proxy.Id);

                    float min = lo.EnemySpawnCD * 0.1f;
                    float increase = RandomUtils.GetRandom(-min, min);
                    m_Proxy.SetCoolTime(currTimeStamp, currTimeStamp + lo.EnemySpawnCD + increase);
                }
            }
        }
    }

    /// <summary>
    /// Executing the job only re-evaluates the cooldown through UpdateJobState.
    /// </summary>
    public override void ExecuteJobTask(long actorId)
    {
        this.UpdateJobState();
    }

    public override void SetJobTask(int id)
    {
        // The task id is stored before UpdateJobState, which may spawn enemies if the cooldown has
        // expired.
        base.Vo.JobTask = id;
        this.UpdateJobState();
    }

    public override void ClearJobTask()
    {
        base.Vo.JobTask = 0;
    }

    protected override JobType GetJobType()
    {
        return JobType.Cave;
    }
}
