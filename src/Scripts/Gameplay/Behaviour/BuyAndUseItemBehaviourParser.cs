/*
 * Runs a timed purchase of one consumable from a building and applies its use rewards to the
 * buyer. Execute checks the stock and starts a timer whose length shrinks with the actor's
 * shopping speed. The progress handler mirrors progress onto the actor's work bar, which every
 * exit path resets to zero.
 */
using UnityEngine;

public class BuyAndUseItemBehaviourParser : TimeProgressBehaviourParser {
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

        m_Actor.WorkProgress = 0;
        var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);
       
        if (build!=null)
        {
            if (build.HasItem(m_Vo.BuyItem,1))
            {
                var item = build.GetItem(m_Vo.BuyItem);
                // The divisor is clamped to at least 0.1. Time 10 with ShoppingSpeed 0.25 gives 8
                // seconds, and ShoppingSpeed -2 gives 100 seconds rather than a negative or
                // infinite value.
                var time = item.Lo.Time / Mathf.Clamp(1 + m_Actor.ShoppingSpeed, 0.1f, int.MaxValue );
                StartTime(time);
                return;
            }
        }

        BreakOff();
    }

    protected override void ProgressHandler(float progress)
    {
        m_Actor.WorkProgress = progress;
    }

    public override void Stop()
    {
        m_Actor.WorkProgress = 0;
        base.Stop();
    }

    public override void BreakOff()
    {
        m_Actor.WorkProgress = 0;
        base.BreakOff();
    }

    protected override void Complete()
    {
        m_Actor.WorkProgress = 0;

        var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);
        if (build != null)
        {
            // Stock and gold are checked again because they can change while the timer runs. If
            // either fails, nothing is bought but the Complete event still fires.
            if (build.HasItem(m_Vo.BuyItem, 1))
            {
                var item = build.GetItem(m_Vo.BuyItem);

                if (m_Actor.Gold >= item.Lo.Price)
                {
                    build.RemoveItemFromStore(m_Vo.BuyItem, 1);
                    m_Actor.Gold -= item.Lo.Price;
                    Model<WalletModel, WalletModelEvent>.Instance.Gold += item.Lo.Price;
                    Model<UserModel, UserModelEventType>.Instance.AddRiskerConsumeLog(item.Lo.Price);
                    build.PopReward(RewardType.Gold, item.Lo.Price);

                    if (item.Lo.UseRewards!=null&&item.Lo.UseRewards.Count>0)
                    {
                        var rewards = Model<RewardModel, BaseModelEvent>.Instance.GetRewardList(item.Lo.UseRewards);
                        rewards.WriteIn(m_Actor.Id);
                    }
                }

            }
        }

        base.Complete();
    }
}
