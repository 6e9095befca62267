/*
 * A visitor buys one unit of BuyItem from the ToBuildId building. The item leaves the store, its
 * price is added to the wallet's gold and to the consume log, and the visitor's shopping count
 * rises. A timer then runs for the item's time scaled by shopping speed. On completion the
 * building pops a gold reward for that price; if no gold was recorded, the behaviour breaks off
 * instead.
 */
using UnityEngine;

/// <summary>
/// 游客逛街购物
/// </summary>
public class VisitorShoppingBehaviourParser : TimeProgressBehaviourParser
{
    private int m_AddGold = 0;

    public override bool IsValid()
    {
        return true;
    }
    
    public override void Execute()
    {
        if (m_IsExecuting)
        {
            return;
        }

        base.Execute();
        m_Actor.WorkProgress = 0f;
        var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);
        if (build != null && build.HasItem(m_Vo.BuyItem,1))
        {
            var data = build.GetItem(m_Vo.BuyItem);
            build.RemoveItemFromStore(m_Vo.BuyItem,1);
            Model<WalletModel, WalletModelEvent>.Instance.Gold += data.Lo.Price;
            Model<UserModel, UserModelEventType>.Instance.AddVisitorConsumeLog(data.Lo.Price);
            m_AddGold = data.Lo.Price;
            (m_Actor as VisitorActor).VisitorShoppingCount++;
            // The item's time is divided by 1 + ShoppingSpeed, clamped to at least 0.1. For
            // example, an item time of 6 with speed 0.5 gives 4 seconds, and any speed at or below
            // -0.9 turns 6 into 60.
            float time = data.Lo.Time / Mathf.Clamp(1f + m_Actor.ShoppingSpeed, 0.1f, int.MaxValue);
            StartTime(time);
        }
        else
        {
            BreakOff();
        }
    }

    protected override void ProgressHandler(float progress)
    {
        m_Actor.WorkProgress = progress;
    }

    public override void Stop()
    {
        m_AddGold = 0;
        m_Actor.WorkProgress = 0f;
        base.Stop();
    }

    public override void BreakOff()
    {
        m_AddGold = 0;
        m_Actor.WorkProgress = 0f;
        base.BreakOff();
    }

    protected override void Complete()
    {
        if (m_AddGold > 0)
        {
            var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);
            if (build != null)
            {
                build.PopReward(RewardType.Gold, m_AddGold, false);
            }
            m_AddGold = 0;
            base.Complete();
        }
        else
        {
            BreakOff();
        }
    }
}
