/*
 * Shows the rewards earned while the player was away, and pays them out whenever the panel closes.
 * Open takes the elapsed seconds, and Refresh caps that time, builds the duration text, and picks
 * one of three layouts: PC with no ad or store, a paid MoreOfflineReward layout, or a default
 * layout with a video button and, outside the CN and None platforms, a store button. m_Factor is
 * the payout multiplier: 1 by default, raised to the pay factor by a successful ad or the paid
 * item. Every exit funnels through CloseClickHandler, which logs and writes the rewards at that
 * factor. A PayInfoUpdate event re-runs Refresh, so a purchase made while the panel is open
 * switches the layout.
 */
using UnityEngine;

public class ReLoginRewardPanel : Panel
{
    private GameObject m_CloseBtn;
    private GameObject m_GoldInfoGo;
    private GameObject m_ExpInfoGo;
    private GameObject m_ResearchInfoGo;
    private AdvancedText m_GoldValueText;
    private AdvancedText m_ResearchValueText;
    private AdvancedText m_VideoGoldValueText;
    private AdvancedText m_VideoResearchValueText;
    private GameObject m_VideoBtnGo;
    private GameObject m_PayBtnGo;
    private UnityEngine.UI.Text m_VideoBtnText;
    private GameObject m_LoadingGo;
    private GameObject m_VideoImageGo;
    private GameObject m_GetRewardTextGo;
    private UnityEngine.UI.Text m_DescText;
    private UnityEngine.UI.Text m_FreeDescText;
    private UnityEngine.UI.Text m_PayDescText;
    /// <summary>
    /// Seconds away; keeps its previous value when Open is given null args.
    /// </summary>
    private float m_PassTime;
    /// <summary>
    /// Read only at payout in CloseClickHandler; Refresh resets it to 1 except in the paid branch.
    /// </summary>
    private float m_Factor = 1;

    public override bool IsPauseTime => true;

    public override void Init(System.Type uiType)
    {
        base.Init(uiType);
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_GoldInfoGo = opLogicBase.GetGameObject("Gold");
        m_ExpInfoGo = opLogicBase.GetGameObject("Exp");
        m_ResearchInfoGo = opLogicBase.GetGameObject("Research");
        m_GoldValueText = opLogicBase.GetComponent<AdvancedText>("GoldValueText");
        m_ResearchValueText = opLogicBase.GetComponent<AdvancedText>("ResearchValueText");
        m_VideoGoldValueText = opLogicBase.GetComponent<AdvancedText>("VideoGoldValueText");
        m_VideoResearchValueText = opLogicBase.GetComponent<AdvancedText>("VideoResearchValueText");
        m_VideoBtnText = opLogicBase.GetComponent<UnityEngine.UI.Text>("VideoBtnText");
        m_DescText = opLogicBase.GetComponent<UnityEngine.UI.Text>("DescText");
        m_FreeDescText = opLogicBase.GetComponent<UnityEngine.UI.Text>("FreeDescText");
        m_PayDescText = opLogicBase.GetComponent<UnityEngine.UI.Text>("PayDescText");
        m_VideoBtnGo = opLogicBase.GetGameObject("VideoBtn");
        m_PayBtnGo = opLogicBase.GetGameObject("PayBtn");
        m_LoadingGo = opLogicBase.GetGameObject("LoadingGo");
        m_VideoImageGo = opLogicBase.GetGameObject("VideoImage");
        m_GetRewardTextGo = opLogicBase.GetGameObject("GetRewardText");
    }

    public override void Open(object[] args = null)
    {
        if (args != null)
        {
            // The first argument must be a boxed float; unboxing a boxed int or double throws.
            m_PassTime = (float)args[0];
        }

        base.Open(args);
        Refresh();
    }

    private void Refresh()
    {
        string timeStr = "";
        // Times above the maximum are clamped and prefixed with ">", so the text reads as at least
        // that long.
        if (m_PassTime > Model<UserModel, UserModelEventType>.Instance.GetReLoginMaxTime())
        {
            m_PassTime = Model<UserModel, UserModelEventType>.Instance.GetReLoginMaxTime();
            timeStr += ">";
        }
        // The time is split into whole hours and minutes, and seconds are dropped: 10000 s gives 2
        // hours and 46 minutes, since 10000 % 3600 = 2800 and 2800 / 60 = 46. Under a minute, with
        // no clamp, both parts are zero and the time text is empty.
        int hour = Mathf.FloorToInt(m_PassTime) / 3600;
        int minute = (Mathf.FloorToInt(m_PassTime) % 3600) / 60;
        if (hour > 0)
        {
            timeStr += hour + LaMgr.GetLa("Common_HourDesc");
        }

        if (minute > 0)
        {
            timeStr += minute + LaMgr.GetLa("Common_MinuteDesc");
        }

        var descStr = LaMgr.GetLa("ReLoginRewardPanel_DescText");
        descStr = StringUtils.ReplaceStr(descStr, "%time%", timeStr);
        m_DescText.text = descStr;

        RewardList rewardLo;

        // The PC layout hides the ad and store controls and pays at factor 1 unless the video path
        // sets the pay factor.
        if (Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.PC)
        {
            var hour2 = Mathf.RoundToInt(TimeUtils.GetHour(Model<UserModel, UserModelEventType>.Instance.GetReLoginFreeMaxTime()));
            var freeStr = LaMgr.GetLa("ReLoginRewardPanel_CurMaxTimeDesc");
            freeStr = StringUtils.ReplaceStr(freeStr, "%hour%", hour2.ToString());
            m_FreeDescText.text = freeStr;
            m_PayDescText.enabled = false;
            m_VideoImageGo.SetActive(false);
            m_LoadingGo.SetActive(false);
            m_GetRewardTextGo.SetActive(true);
            m_PayBtnGo.gameObject.SetActive(false);
            m_VideoBtnText.gameObject.SetActive(false);
            m_Factor = 1;
        }
        else if (Model<UserModel, UserModelEventType>.Instance.HasPayInfo(PayItemType.MoreOfflineReward))
        {
            m_Factor = Model<UserModel, UserModelEventType>.Instance.GetReLoginRewardPayFactor();
            var payHours = Mathf.RoundToInt(TimeUtils.GetHour(Model<UserModel, UserModelEventType>.Instance.GetReLoginPayMaxTime()));
            var payStr = LaMgr.GetLa("ReLoginRewardPanel_PayStateDesc");
            payStr = StringUtils.ReplaceStr(payStr, "%factor%", m_Factor.ToString());
            payStr = StringUtils.ReplaceStr(payStr, "%hour%", payHours.ToString());
            m_FreeDescText.text = payStr;
            m_PayDescText.enabled = false;
            m_VideoBtnText.text = LaMgr.GetLa("AlertPanel_FreeAdBtnText");
            m_VideoImageGo.SetActive(false);
            m_LoadingGo.SetActive(false);
            m_GetRewardTextGo.SetActive(true);
            m_PayBtnGo.gameObject.SetActive(false);
            m_VideoBtnText.gameObject.SetActive(false);
        }
        else
        {
            // In the default layout the player gets factor 1 unless they watch the video, which
            // this branch offers.
            var freeHours = Mathf.RoundToInt(TimeUtils.GetHour(Model<UserModel, UserModelEventType>.Instance.GetReLoginFreeMaxTime()));
            var freeStr = LaMgr.GetLa("ReLoginRewardPanel_AdMaxTimeDesc");
            freeStr = StringUtils.ReplaceStr(freeStr, "%hour%", freeHours.ToString());
            freeStr = StringUtils.ReplaceStr(freeStr, "%factor%", Model<UserModel, UserModelEventType>.Instance.GetReLoginRewardPayFactor().ToString());
            m_FreeDescText.text = freeStr;
            m_Factor = 1;
            m_VideoBtnText.text = LaMgr.GetLa("ReLoginRewardPanel_VideoBtnText");
            m_VideoBtnText.gameObject.SetActive(true);
            m_GetRewardTextGo.SetActive(false);

            // On these platforms no store offer is shown; elsewhere the text quotes the free and
            // paid hour caps and the multiplier.
            if (Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.Android_CN || Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.IOS_CN || Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.None)
            {
                m_PayDescText.enabled = false;
                m_PayBtnGo.gameObject.SetActive(false);
            }
            else
            {
                var payHours = Mathf.RoundToInt(TimeUtils.GetHour(Model<UserModel, UserModelEventType>.Instance.GetReLoginPayMaxTime()));

                var payStr = LaMgr.GetLa("ReLoginRewardPanel_WantPayDesc");
                payStr = StringUtils.ReplaceStr(payStr, "%minhour%", freeHours.ToString());
                payStr = StringUtils.ReplaceStr(payStr, "%maxhour%", payHours.ToString());
                payStr = StringUtils.ReplaceStr(payStr, "%factor%", Model<UserModel, UserModelEventType>.Instance.GetReLoginRewardPayFactor().ToString());
                m_PayDescText.text = payStr;
                m_PayDescText.enabled = true;
                m_PayBtnGo.gameObject.SetActive(true);
            }

            // This is the same readiness logic as a free ad, a cached ad, or a preload with the
            // loading image and a Cached subscription.
            if ((Model<UserModel, UserModelEventType>.Instance.IsFreeAd(AdStageType.ReLoginReward) || Model<UserModel, UserModelEventType>.Instance.HasPayInfo(PayItemType.SkipAd)))
            {
                m_VideoImageGo.SetActive(true);
                m_LoadingGo.SetActive(false);
                m_VideoBtnText.text = LaMgr.GetLa("AlertPanel_FreeAdBtnText");
            }
            else
            {
                m_VideoBtnText.text = LaMgr.GetLa("ReLoginRewardPanel_VideoBtnText");
                if (Model<AdModel, AdModelEventType>.Instance.HasCache(AdStageType.ReLoginReward))
                {
                    m_VideoImageGo.SetActive(true);
                    m_LoadingGo.SetActive(false);
                }
                else
                {
                    Model<AdModel, AdModelEventType>.Instance.PreLoadAd();
                    m_VideoImageGo.SetActive(false);
                    m_LoadingGo.SetActive(true);
                    Model<AdModel, AdModelEventType>.Instance.AddEventListener(AdModelEventType.Cached, VideoCacheCompleteHandler);
                }
            }
        }

        // The video columns always preview the pay factor, whatever the layout. With no rewards
        // every value shows "0", and closing then pays nothing.
        rewardLo = Model<UserModel, UserModelEventType>.Instance.GetReLoginRewards();
        if (rewardLo != null)
        {
            m_GoldValueText.text = StringUtils.GetSimpleValue(rewardLo.GetAmount(RewardType.Gold));
            m_ResearchValueText.text = StringUtils.GetSimpleValue(rewardLo.GetAmount(RewardType.Research));
            var adFactor = Model<UserModel, UserModelEventType>.Instance.GetReLoginRewardPayFactor();
            m_VideoGoldValueText.text = StringUtils.GetSimpleValue(rewardLo.GetAmount(RewardType.Gold, adFactor));
            m_VideoResearchValueText.text = StringUtils.GetSimpleValue(rewardLo.GetAmount(RewardType.Research, adFactor));
        }
        else
        {
            m_GoldValueText.text = "0";
            m_ResearchValueText.text = "0";
            m_VideoGoldValueText.text = "0";
            m_VideoResearchValueText.text = "0";
        }
    }
    
    /// <summary>
    /// The cache for this stage is re-checked rather than the event args read, so the loading image
    /// stays until this stage has an ad.
    /// </summary>
    private void VideoCacheCompleteHandler(IEventListener<AdModelEventType> target, object args)
    {
        if ((Model<AdModel, AdModelEventType>.Instance.HasCache(AdStageType.ReLoginReward)))
        {
            m_VideoImageGo.SetActive(true);
            m_LoadingGo.SetActive(false);
        }
        else
        {
            m_VideoImageGo.SetActive(false);
            m_LoadingGo.SetActive(true);
        }
    }

    /// <summary>
    /// Rebuilding the whole layout lets a purchase from the store switch this panel to the paid
    /// branch while it is open.
    /// </summary>
    private void PayInfoUpdateHandler(IEventListener<UserModelEventType> target, object args)
    {
        Refresh();
    }

    protected override void AddEvent()
    {
        Model<UserModel, UserModelEventType>.Instance.AddEventListener(UserModelEventType.PayInfoUpdate, PayInfoUpdateHandler);
        UIEventListener.Get(m_VideoBtnGo, "Click_MapDown").onClick = ClickPlayVideoHandler;
        // This opens the store above this panel; a resulting purchase comes back through
        // PayInfoUpdate.
        UIEventListener.Get(m_PayBtnGo, "Click_MapDown").onClick = ClickPayHandler;
        UIEventListener.Get(m_CloseBtn, "Close_Page").onClick = CloseClickHandler;
    }

    protected override void RemoveEvent()
    {
        Model<UserModel, UserModelEventType>.Instance.RemoveEventListener(UserModelEventType.PayInfoUpdate, PayInfoUpdateHandler);
        // This is removed even when Refresh never added it.
        Model<AdModel, AdModelEventType>.Instance.RemoveEventListener(AdModelEventType.Cached, VideoCacheCompleteHandler);
        UIEventListener.Get(m_VideoBtnGo, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_PayBtnGo, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_CloseBtn, "Click_MapDown").onClick = null;
        base.RemoveEvent();
    }

    private void ClickPayHandler(UnityEngine.EventSystems.PointerEventData pData)
    {
        Singleton<UIManager>.Instance.Open(typeof(PayStorePanel), LayerType.PopPanel);
    }

    private void ClickPlayVideoHandler(UnityEngine.EventSystems.PointerEventData pData)
    {
        // On PC no ad plays; the click counts as a successful ad, so the rewards pay at the pay
        // factor.
        if (Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.PC)
        {
            AdvertisingCallback(true, null);
        }
        else
        {
            // With no cached ad the click only starts a preload and the panel stays open; the
            // player must click again once the ad is ready.
            if (!Model<AdModel, AdModelEventType>.Instance.HasCache(AdStageType.ReLoginReward))
            {
                Model<AdModel, AdModelEventType>.Instance.PreLoadAd();
            }
            else
            {
                Model<AdModel, AdModelEventType>.Instance.PlayVideo(AdvertisingCallback, AdStageType.ReLoginReward);
            }
        }
    }

    private void AdvertisingCallback(bool result, object args)
    {
        // A failed or skipped ad still closes the panel and pays, but at the current factor, which
        // is 1 unless the paid item is owned.
        if (Model<UserModel, UserModelEventType>.Instance.GetReLoginRewards() != null && result)
        {
            m_Factor = Model<UserModel, UserModelEventType>.Instance.GetReLoginRewardPayFactor();
        }

        CloseClickHandler(null);
    }

    private void CloseClickHandler(UnityEngine.EventSystems.PointerEventData pData)
    {
        var rewardLo = Model<UserModel, UserModelEventType>.Instance.GetReLoginRewards();
        if (rewardLo != null)
        {
            // The paid item is checked again at payout, so an owner always gets the pay factor
            // whichever button closed the panel.
            if (Model<UserModel, UserModelEventType>.Instance.HasPayInfo(PayItemType.MoreOfflineReward))
            {
                m_Factor = Model<UserModel, UserModelEventType>.Instance.GetReLoginRewardPayFactor();
            }

            // Both logs and the final write use the same m_Factor, so the logged amounts match
            // what is written.
            Model<UserModel, UserModelEventType>.Instance.AddOtherIncomeLog(rewardLo.GetAmount(RewardType.Gold, m_Factor));
            Model<UserModel, UserModelEventType>.Instance.AddOtherResearchRewardLog(rewardLo.GetAmount(RewardType.Research, m_Factor));
            Model<UserModel, UserModelEventType>.Instance.WritReLoginRewards(m_Factor, true);
        }

        Singleton<UIManager>.Instance.Close(GetType());
    }
}
