/*
 * Shows the gold, experience and research rewards a battle earned, and lets the player take them
 * as they are or watch a video for a multiplied amount. Open stores the actor ids, the RewardList,
 * an optional factor and an optional statistics id. Refresh then shows only the reward rows the
 * list has a parser for. Closing by the background or close button grants the rewards at factor 1.
 * The video button starts playback through PushRewardModel; its callback grants the rewards at
 * m_Factor on success or at factor 1 on failure, then closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// 战斗结束的收入经验页
/// </summary>
public class BattleResultPanel : Panel
{
    GameObject m_CloseBg;
    GameObject m_CloseBtn;
    GameObject m_GoldInfoGo;
    GameObject m_ExpInfoGo;
    GameObject m_ResearchInfoGo;
    AdvancedText m_GoldValueText;
    AdvancedText m_ExpValueText;
    AdvancedText m_ResearchValueText;
    GameButton m_VideoBtn;
    Text m_DescText;

    // 战斗包含的角色id
    List<long> m_Actors;

    /// <summary>
    /// 所获得的奖励
    /// </summary>
    RewardList m_Rewards;

    /// <summary>
    /// 加成多少
    /// </summary>
    float m_Factor;

    /// <summary>
    /// 统计事件
    /// </summary>
    string m_Sid;

    public override void Init(Type uiType)
    {
        base.Init(uiType);

        // 控件初始化.
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_GoldInfoGo = opLogicBase.GetGameObject("Gold");
        m_ExpInfoGo = opLogicBase.GetGameObject("Exp");
        m_ResearchInfoGo = opLogicBase.GetGameObject("Research");
        m_GoldValueText = opLogicBase.GetComponent<AdvancedText>("GoldValueText");
        m_ExpValueText = opLogicBase.GetComponent<AdvancedText>("ExpValueText");
        m_ResearchValueText = opLogicBase.GetComponent<AdvancedText>("ResearchValueText");
        m_DescText = opLogicBase.GetComponent<Text>("DescText");
        m_VideoBtn = opLogicBase.GetComponent<GameButton>("VideoBtn");
    }

    public override void Open(object[] args = null)
    {
        m_Actors = (List<long>)args[0];
        m_Rewards = (RewardList)args[1];
        // Optional entries: the factor defaults to 1 and the statistics id to null. The factor
        // must be boxed as a float, since unboxing an int or double to float throws.
        m_Factor = args.Length > 2 ? (float)args[2] : 1f;
        m_Sid = args.Length > 3 ? (string)args[3] : null;

        base.Open(args);
        Refresh();
    }

    /// <summary>
    /// 界面为固定值, 但是文字显示的 则需要动态计算。
    /// </summary>
    private void Refresh()
    {
        UpdateValue(m_Rewards, RewardType.ActorGold);
        UpdateValue(m_Rewards, RewardType.ActorExp);
        UpdateValue(m_Rewards, RewardType.Research);

        // The factor is printed as it is, so a factor of 2 reads as a 2-times reward and the
        // default 1 as a 1-times reward.
        m_DescText.text = "观看影片可获得<color=#ffdd00><size=36>" + m_Factor + "倍奖励！</size></color>";
    }

    private void UpdateValue(RewardList rewards, RewardType type)
    {
        IRewardParser parser = null;

        // Reward types other than these three are ignored.
        switch (type)
        {
            case RewardType.ActorGold:
                {
                    // A null parser hides the row; otherwise the row is shown with the text
                    // parser.Desc builds from the factor.
                    parser = rewards.GetSimpleParser(type);
                    if (parser != null)
                    {
                        // show
                        m_GoldInfoGo.SetActive(true);

                        // update args
                        m_GoldValueText.text = parser.Desc(m_Factor);
                    }
                    else
                    {
                        m_GoldInfoGo.SetActive(false);
                    }
                }
                break;
            case RewardType.ActorExp:
                {
                    parser = rewards.GetSimpleParser(type);
                    if (parser != null)
                    {
                        // show
                        m_ExpInfoGo.SetActive(true);

                        // update args
                        m_ExpValueText.text = parser.Desc(m_Factor);
                    }
                    else
                    {
                        m_ExpInfoGo.SetActive(false);
                    }
                }
                break;
            case RewardType.Research:
                {
                    parser = rewards.GetSimpleParser(type);
                    if (parser != null)
                    {
                        // show
                        m_ResearchInfoGo.SetActive(true);

                        // update args
                        m_ResearchValueText.text = parser.Desc(m_Factor);
                    }
                    else
                    {
                        m_ResearchInfoGo.SetActive(false);
                    }
                }
                break;
        }
    }

    protected override void AddEvent()
    {
        UIEventListener.Get(m_VideoBtn.gameObject).onClick = this.ClickPlayVideoHandler;
        UIEventListener.Get(m_CloseBg).onClick = this.CloseClickHandler;
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = CloseClickHandler;
    }

    protected override void RemoveEvent()
    {
        UIEventListener.Get(m_VideoBtn.gameObject).onClick = null;
        UIEventListener.Get(m_CloseBg).onClick = null;
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = null;
        base.RemoveEvent();
    }

    private void ClickPlayVideoHandler(PointerEventData pData)
    { 
        // 点击事件
        PushRewardModel.Instance.PlayVideo(AdvertisingCallback, m_Sid, null);
    }

    private void AdvertisingCallback(bool result, object args)
    {
        // If the rewards were already handed out and cleared, the callback does nothing and the
        // panel stays open.
        if (m_Rewards != null)
        {

            if (result)
            {
                // <广告播放成功>

                // 加成奖励
                this.m_Rewards.PopRewards(m_Factor);
                // On success the rewards are granted at the boosted factor through WriteInFactor
                // rather than WriteIn.
                this.m_Rewards.WriteInFactor(m_Actors, m_Factor, false, true);

                // 关闭面板
                UIManager.Instance.Close(this.GetType(), false);
            }
            else
            {
                // <失败提示>

                // 弹出1倍的提示
                PopMgr.Instance.Show("观看广告失败.");
                // A failed video still grants the base rewards at factor 1, then clears m_Rewards
                // so a later close cannot grant them a second time.
                this.m_Rewards.PopRewards(1f);
                this.m_Rewards.WriteIn(m_Actors, 1f, false, true);
                this.m_Rewards = null;

                // 关闭面板
                UIManager.Instance.Close(this.GetType(), false);
            }
        }
    }

    private void CloseClickHandler(PointerEventData pData)
    {
        // Grants the rewards at factor 1 unless the video path already cleared them; the panel
        // closes either way.
        if (m_Rewards != null)
        {
            this.m_Rewards.PopRewards(1f);
            this.m_Rewards.WriteIn(m_Actors, 1f, false, true);
        }

        UIManager.Instance.Close(this.GetType(), false);
    }
}
