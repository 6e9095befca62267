/*
 * Push reward that grants a randomly chosen player buff after a rewarded video. Task completion
 * drives unlocking, there are no care listeners, and IsTrigger is always true. PushRewardTip picks
 * the buff before the base push. ClickHandler shows an alert that describes the buff; the sure
 * button plays an ad, and the cancel button skips this reward in the push reward model. A finished
 * ad writes the reward, adding the buff and showing a popup, and an unfinished one skips;
 * WriteRewards, Skip and Recover all clear the chosen buff.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;

public class BuffPushRewardParser : BasePushRewardParser
{
    /// <summary>
    /// 添加解锁事件监听
    /// </summary>
    protected override void AddUnlockEventListeners()
    {
        Model<TaskModel, TaskModelEvent>.Instance.AddEventListener(TaskModelEvent.TaskComplete,
            UnlockEventUpdateHandler);
    }

    /// <summary>
    /// 移除解锁事件监听
    /// </summary>
    protected override void RemoveUnlockEventListeners()
    {
        Model<TaskModel, TaskModelEvent>.Instance.RemoveEventListener(TaskModelEvent.TaskComplete,
            UnlockEventUpdateHandler);
    }

    /// <summary>
    /// 添加持续监听刷新事件监听
    /// </summary>
    protected override void AddCareEventListeners()
    {
    }

    /// <summary>
    /// 移除持续监听刷新事件监听
    /// </summary>
    protected override void RemoveCareEventListeners()
    {
    }

    /// <summary>
    /// 是否触发状态
    /// </summary>
    protected override bool IsTrigger(object args = null)
    {
        return true;
    }

    /// <summary>
    /// 奖励点击处理
    /// </summary>
    public void ClickHandler()
    {
        // No buff was picked, for example because the random store is missing or empty, so
        // clicking does nothing.
        if (m_BuffLo == null)
        {
            return;
        }

        List<string> descs = Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetBuffDesc(m_BuffLo);
        string context = string.Join("\n", descs);
        string result = LaMgr.GetLa("Alert_AdRewardDesc");
        result = StringUtils.ReplaceStr(result, "%content%", context);
        AlertArgs alertArgs = new AlertArgs();
        // A free-ad stage uses the FreeVideo alert type and any other stage uses Video; the type
        // is also passed on to the sure handler.
        if (Model<UserModel, UserModelEventType>.Instance.IsFreeAd(m_Lo.AdStageType))
        {
            alertArgs.Type = AlertPanelType.FreeVideo;
        }
        else
        {
            alertArgs.Type = AlertPanelType.Video;
        }

        alertArgs.ContentText = result;
        alertArgs.Texture = Singleton<GameResMgr>.Instance.GetTexture(m_Lo.Texture, TextureSubFolderName.PushRewards);
        AlertPanel panel = AlertPanel.Alert(alertArgs);
        panel.AddSureHandler(AlertSureHandler, m_Lo.AdStageType, alertArgs.Type);
        panel.AddCancelHandler(CancelSureHandler);
    }

    private void AlertSureHandler(object[] args)
    {
        // args[0] is the AdStageType passed to AddSureHandler in ClickHandler; the alert type in
        // args[1] is not used here.
        AdStageType adStageType = (AdStageType) args[0];
        Model<AdModel, AdModelEventType>.Instance.PlayVideo(AdvertisingCallback, adStageType);
    }

    private void CancelSureHandler(object[] args)
    {
        Model<PushRewardModel, PushRewardModelEventType>.Instance.Skip(Id);
    }

    /// <summary>
    /// 激励视频结束回调
    /// </summary>
    private void AdvertisingCallback(bool result, object args)
    {
        if (result)
        {
            WriteRewards();
        }
        else
        {
            //未看完广告
            Skip();
        }
    }

    protected override void PushRewardTip()
    {
        if (m_Lo.RandomStore != null && m_Lo.RandomStore.Count > 0)
        {
            // The buff is chosen before the base push so that ClickHandler has it to describe
            // later.
            int index = RandomUtils.GetRandom(0, m_Lo.RandomStore.Count - 1);
            int buffId = m_Lo.RandomStore[index];
            m_BuffLo = PlayerBuffConfigLO.Get(buffId);
        }

        base.PushRewardTip();
    }

    /// <summary>
    /// 写入奖励
    /// </summary>
    /// <param name="factor">系数</param>
    public override void WriteRewards(float factor = 1f)
    {
        if (m_BuffLo != null)
        {
            Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.AddBuff(m_BuffLo.id, false);
            string result = LaMgr.GetLa("Buff_Pop_GetBuffDesc");
            string buffName = ColorUtils.SetTextColor("[" + m_BuffLo.Name + "]", Color.green);
            result = StringUtils.ReplaceStr(result, "%buff%", buffName);
            Singleton<PopMgr>.Instance.Show(result);
        }

        // Cleared even when no buff was set, so the next push starts without a leftover choice.
        m_BuffLo = null;
        base.WriteRewards(factor);
    }

    public override void Skip()
    {
        m_BuffLo = null;
        base.Skip();
    }

    public override void Recover()
    {
        m_BuffLo = null;
        base.Recover();
    }
}
