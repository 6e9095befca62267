/*
 * Shows one push-reward icon. Clicking it opens a video alert that describes the reward.
 * Confirming plays a video for the reward's SID and writes the rewards when it succeeds.
 * Cancelling the alert or a failed video skips the reward. Every step uses m_PushRewardId, which
 * Open sets from arg[0].
 */
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 推送奖励项子面板
/// </summary>
public class PushRewardItemSubPanel : SubPanel
{

    private int m_PushRewardId;
    private GameObject m_Item;
    private UIAnimationScale m_ItemScaler;
    private RawImage m_Icon;

    /// <summary>
    /// 推送奖励项ID
    /// </summary>
    public int PushRewardId
    {
        get
        {
            return m_PushRewardId;
        }
    }

    protected override void Init()
    {
        base.Init();
        m_Item = opLogicBase.GetGameObject("PushItem");
        m_ItemScaler = m_Item.GetComponent<UIAnimationScale>();
        m_Icon = opLogicBase.GetComponent<RawImage>("Icon");
    }

    public override void Open(params object[] arg)
    {
        // arg[0] must be a boxed int. The config entry for that id gives the texture name, which
        // is loaded from the PushRewards subfolder.
        m_PushRewardId = (int)arg[0];
        var lo = PushRewardConfigLO.Get(m_PushRewardId);
        m_Icon.texture= GameResMgr.Instance.GetTexture(lo.Texture,TextureSubFolderName.PushRewards);

        base.Open(arg);
        // The scale-open animation plays on every Open, with no completion callback.
        m_ItemScaler.DoOpen(null);
    }

    protected override void AddEvent()
    {
        UIEventListener.Get(m_Item).onClick= ClickBtnHandler;
    }

    protected override void RemoveEvent()
    {
        UIEventListener.Get(m_Item).onClick = null;
        base.RemoveEvent();
    }

    /// <summary>
    /// The alert handlers are member methods, so they act on the id this item holds when the user
    /// answers.
    /// </summary>
    private void ClickBtnHandler(PointerEventData pData)
    {
        //弹框提示
        var rewardDesc = PushRewardModel.Instance.GetDesc(m_PushRewardId);
        var alert = AlertPanel.Alert(AlertPanelType.Video, $"观看影片获得以下奖励：\n{rewardDesc}");
        alert.AddSureHandler(AlertSureHandler);
        alert.AddCancelHandler(CancelSureHandler);
    }

    private void AlertSureHandler(params object[] args)
    {
        var lo = PushRewardConfigLO.Get(m_PushRewardId);
        // The video result comes back through AdvertisingCallback. True writes the rewards for
        // this id and false skips it.
        PushRewardModel.Instance.PlayVideo(AdvertisingCallback, lo.SID);
    }

    private void CancelSureHandler(params object[] args)
    {
        PushRewardModel.Instance.Skip(m_PushRewardId);
    }

    private void AdvertisingCallback(bool result, object args)
    {
        if (result)
        {
            
            PushRewardModel.Instance.WriteRewards(m_PushRewardId);
        }
        else
        {
            PushRewardModel.Instance.Skip(m_PushRewardId);
        }
    }
}
