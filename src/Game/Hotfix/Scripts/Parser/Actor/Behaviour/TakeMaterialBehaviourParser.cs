/// <summary>
/// Has an actor take configured materials from a building's store into its own package, then shows
/// a one-second progress bar. If the Vo names no material (id or amount not above zero), IsValid
/// accepts and Execute completes at once. Otherwise the source building must exist, report IsValid
/// and hold the full amount. TakeItem checks HasItem again, removes the items from the store, then
/// adds an ItemVoData with the same id and amount to the actor's package.
/// </summary>
public class TakeMaterialBehaviourParser : TimeProgressBehaviourParser
{
    public override bool IsValid()
    {
        if (m_Vo.MaterialItemId > 0 && m_Vo.MaterialItemAmount > 0)
        {
            var proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.MaterialItemFromBuildId);
            if (proxy == null || !proxy.IsValid)
            {
                return false;
            }

            if (!proxy.HasItem(m_Vo.MaterialItemId, m_Vo.MaterialItemAmount))
            {
                return false;
            }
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

        if (m_Vo.MaterialItemId > 0 && m_Vo.MaterialItemAmount > 0)
        {
            m_Actor.WorkProgress = 0f;
            var proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.MaterialItemFromBuildId);
            if (proxy == null || !proxy.IsValid)
            {
                BreakOff();
                return;
            }
            
            // The store is checked again here because it may have changed since IsValid; the timer
            // below starts whether or not the items were taken.
            if (proxy.HasItem(m_Vo.MaterialItemId, m_Vo.MaterialItemAmount))
            {
                TakeItem(proxy, m_Vo.MaterialItemId, m_Vo.MaterialItemAmount);
            }
            StartTime(1f);
        }
        else
        {
            Complete();
        }
    }

    protected override void ProgressHandler(float progress)
    {
        m_Actor.WorkProgress = progress;
    }

    public override void Stop()
    {
        m_Actor.WorkProgress = 0f;
        base.Stop();
    }

    public override void BreakOff()
    {
        m_Actor.WorkProgress = 0f;
        base.BreakOff();
    }

    protected override void Complete()
    {
        m_Actor.WorkProgress = 0f;
        base.Complete();
    }

    private void TakeItem(BuildProxy proxy, int id, int amount)
    {
        if (proxy != null && proxy.HasItem(id, amount))
        {
            proxy.RemoveItemFromStore(id, amount);
            var itemVo = new ItemVo();
            itemVo.Id = id;
            itemVo.Amount = amount;
            var data = new ItemVoData();
            data.Vo = itemVo;
            m_Actor.AddItemToPackage(data);
        }
    }
}
