using System;
using UnityEngine;
using UnityEngine.UI;
using Map;
using Defense;
using UnityEngine.EventSystems;

public class DismantleTimePanel : Panel, IForceLateUpdate
{
	private static readonly Color GoldNormalColor = new Color(1f, 0.866f, 0f);
	private static readonly Color GoldNotEnoughColor = new Color(1f, 0.1f, 0f);

	private GameObject m_CloseBg;
	private GameObject m_CloseBtn;
	private GameObject m_ResearchInfoGo;
	private AdvancedText m_ResearchValueText;
	private AdvancedText m_CostGoldValueText;
	private Text m_DescText;
	private Text m_CoolTimeText;

	private GameObject m_LoadingGo;

	private GameButton m_VideoBtn;
	private GameObject m_VideoImageGo;
	private GameButton m_FreeVideoBtn;

	private long m_ProxyId;

	private float m_LeftTime;
	private int m_LastSecond = 0;

	#region Open Close
	public override void Init(Type uiType)
	{
		base.Init(uiType);

		m_CloseBg = this.opLogicBase.GetGameObject("BackgroundArea");
		m_CloseBtn = this.opLogicBase.GetGameObject("CloseBtn");
		m_ResearchInfoGo = this.opLogicBase.GetGameObject("Research");
		m_ResearchValueText = this.opLogicBase.GetComponent<AdvancedText>("ResearchValueText");
		m_CostGoldValueText = this.opLogicBase.GetComponent<AdvancedText>("CostGoldText");
		m_DescText = this.opLogicBase.GetComponent<Text>("DescText");
		m_CoolTimeText = this.opLogicBase.GetComponent<Text>("CoolTimeText");

		m_LoadingGo = this.opLogicBase.GetGameObject("LoadingGo");

		m_VideoBtn = this.opLogicBase.GetComponent<GameButton>("VideoBtn");
		m_FreeVideoBtn = this.opLogicBase.GetComponent<GameButton>("FreeVideoBtn");
		m_VideoImageGo = this.opLogicBase.GetGameObject("VideoImage");
	}

	public override void Open(object[] args = null)
	{
		m_ProxyId = (long)args[0];

		base.Open(args);

		Map.ExploreRuleLO lo = Model<ExploreModel, ExploreModelEventType>.Instance.GetExploreRuleLo();

		bool isPc = Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.PC;
		if (isPc)
		{
			m_ResearchInfoGo.SetActive(false);
			m_VideoImageGo.SetActive(false);
			m_LoadingGo.SetActive(false);
            m_CostGoldValueText.gameObject.SetActive(true);
            m_FreeVideoBtn.gameObject.SetActive(false);
			if (lo != null)
			{
				m_CostGoldValueText.text = StringUtils.GetSimpleValue(lo.DismantleCostGold);
			}

			BuildProxy proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_ProxyId);
			if (proxy != null && proxy.EndTime > Singleton<TimerHeap>.Instance.Timestamp) {
                m_LeftTime = proxy.EndTime - Singleton<TimerHeap>.Instance.Timestamp;
                m_LastSecond = -1;
				m_CoolTimeText.text = "[" + TimeUtils.ConvertSecondToHms(m_LeftTime) + "]";

                Singleton<UpdateManager>.Instance.AddHandler(this);

				m_DescText.text = LaMgr.GetLa("DismantleTimePanel_PayDesc");
			}
		}
		else {
            if (Model<UserModel, UserModelEventType>.Instance.IsFreeAd(AdStageType.Dismantle) || Model<UserModel, UserModelEventType>.Instance.HasPayInfo(PayItemType.SkipAd))
			{
				m_FreeVideoBtn.gameObject.SetActive(true);
				m_VideoBtn.gameObject.SetActive(false);
			}
			else
			{
				m_FreeVideoBtn.gameObject.SetActive(false);
				m_VideoBtn.gameObject.SetActive(true);

                if (Model<AdModel, AdModelEventType>.Instance.HasCache(AdStageType.Dismantle))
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

			m_ResearchInfoGo.SetActive(true);
            m_CostGoldValueText.gameObject.SetActive(false);
            if (lo != null)
			{
				m_ResearchValueText.text = "+" + lo.DismantleResearchReward;
			}

			BuildProxy proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_ProxyId);
			if (proxy != null && proxy.EndTime > Singleton<TimerHeap>.Instance.Timestamp) {
                m_LeftTime = proxy.EndTime - Singleton<TimerHeap>.Instance.Timestamp;
                m_LastSecond = -1;
				m_CoolTimeText.text = "[" + TimeUtils.ConvertSecondToHms(m_LeftTime) + "]";

                Singleton<UpdateManager>.Instance.AddHandler(this);

				string desc = LaMgr.GetLa("DismantleTimePanel_Desc");
				desc = desc.Replace("%name%", proxy.Lo.Name);
				m_DescText.text = desc;
			}
		}
	}

    private void VideoCacheCompleteHandler(IEventListener<AdModelEventType> target, object args)
	{
        if (Model<AdModel, AdModelEventType>.Instance.HasCache(AdStageType.Dismantle))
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
	#endregion

	#region Handler
	public void OnLateUpdate(float deltaTime)
	{
		m_LeftTime -= deltaTime;
        if (m_LeftTime > 0) {
            int lastSecond = Mathf.Clamp(Mathf.FloorToInt(m_LeftTime), 0, int.MaxValue);
            if (lastSecond != m_LastSecond)
            {
                m_LastSecond = lastSecond;
                m_CoolTimeText.text = "[" + TimeUtils.ConvertSecondToHms(m_LeftTime) + "]";
            }
        }
        else {
            this.CloseClickHandler(null);
        }
	}

    private void BuildRemoveHandler(IEventListener<BuildModelEventType> target, object args)
    {
        long buildId = (args != null)?(long)args:0;
        if (buildId > 0 && buildId == m_ProxyId)
        {
            this.CloseClickHandler(null);
        }
    }

    private void GoldUpdateHandler(IEventListener<WalletModelEvent> target, object args)
    {
        Map.ExploreRuleLO lo = Model<ExploreModel, ExploreModelEventType>.Instance.GetExploreRuleLo();
        if (lo != null)
        {
            if (lo.DismantleCostGold > Model<WalletModel, WalletModelEvent>.Instance.Gold)
            {
                m_CostGoldValueText.color = GoldNotEnoughColor;
            }
            else {
                m_CostGoldValueText.color = GoldNormalColor;
            }
        }
    }

    protected override void AddEvent()
    {
        Model<BuildModel, BuildModelEventType>.Instance.AddEventListener(BuildModelEventType.RemoveBuild, this.BuildRemoveHandler);
        if (Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.PC)
        {
            Model<WalletModel, WalletModelEvent>.Instance.AddEventListener(WalletModelEvent.GoldUpdate, this.GoldUpdateHandler);
        }

        UIEventListener.Get(this.m_VideoBtn.gameObject).onClick = this.ClickPlayVideoHandler;
        UIEventListener.Get(this.m_FreeVideoBtn.gameObject).onClick = this.ClickPlayVideoHandler;
        UIEventListener.Get(this.m_CloseBg, "Close_Page").onClick = this.CloseClickHandler;
        UIEventListener.Get(this.m_CloseBtn, "Close_Page").onClick = this.CloseClickHandler;
    }

    protected override void RemoveEvent()
    {
        Model<BuildModel, BuildModelEventType>.Instance.RemoveEventListener(BuildModelEventType.RemoveBuild, this.BuildRemoveHandler);
        Model<WalletModel, WalletModelEvent>.Instance.RemoveEventListener(WalletModelEvent.GoldUpdate, this.GoldUpdateHandler);
        Model<AdModel, AdModelEventType>.Instance.RemoveEventListener(AdModelEventType.Cached, this.VideoCacheCompleteHandler);

		UIEventListener.Get(this.m_VideoBtn.gameObject).onClick = null;
		UIEventListener.Get(this.m_FreeVideoBtn.gameObject).onClick = null;
		UIEventListener.Get(this.m_CloseBg).onClick = null;
		UIEventListener.Get(this.m_CloseBtn).onClick = null;
        base.RemoveEvent();
    }

    private void ClickPlayVideoHandler(PointerEventData pData)
    {
		if (Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.PC)
        {
            Map.ExploreRuleLO lo = Model<ExploreModel, ExploreModelEventType>.Instance.GetExploreRuleLo();
            if (lo.DismantleCostGold > Model<WalletModel, WalletModelEvent>.Instance.Gold)
            {
                Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("Common_Pop_NotEnoughGold"));
            }
            else
            {
                Model<UserModel, UserModelEventType>.Instance.AddBuildCostLog(-lo.DismantleCostGold);
                Model<WalletModel, WalletModelEvent>.Instance.Gold -= lo.DismantleCostGold;
                AdvertisingCallback(true, null);
            }
        }
        else {
            if (!Model<AdModel, AdModelEventType>.Instance.HasCache(AdStageType.Dismantle))
            {
                Model<AdModel, AdModelEventType>.Instance.PreLoadAd();
            }
            else
            {
                Model<AdModel, AdModelEventType>.Instance.PlayVideo(this.AdvertisingCallback, AdStageType.Dismantle);
            }
        }
    }

    private void AdvertisingCallback(bool result, object args)
    {
		if (result)
        {
			Map.ExploreRuleLO lo = Model<ExploreModel, ExploreModelEventType>.Instance.GetExploreRuleLo();
            if (lo != null)
            {
                if (Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.PC)
                {
                    BuildProxy proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_ProxyId);
                    if (proxy != null && proxy.IsDismantling)
                    {
                        string msg = LaMgr.GetLa("BuildModel_Pop_DismantleComplete");
                        msg = msg.Replace("%name%", proxy.Lo.Name);
                        Singleton<PopMgr>.Instance.Show(msg);

                        Model<BuildModel, BuildModelEventType>.Instance.RemoveBuild(proxy.Id);
                    }
                }
                else
                {
                    Model<WalletModel, WalletModelEvent>.Instance.Research += lo.DismantleResearchReward;
                    Model<UserModel, UserModelEventType>.Instance.AddOtherResearchRewardLog(lo.DismantleResearchReward);

                    BuildProxy proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_ProxyId);
                    if (proxy != null && proxy.IsDismantling)
                    {
                        string msg = LaMgr.GetLa("BuildModel_Pop_DismantleVideoComplete");
                        msg = msg.Replace("%name%", proxy.Lo.Name);
                        msg = msg.Replace("%value%", lo.DismantleResearchReward.ToString());
                        Singleton<PopMgr>.Instance.Show(msg);

                        Model<BuildModel, BuildModelEventType>.Instance.RemoveBuild(proxy.Id);
                    }
                }
            }
            Singleton<UIManager>.Instance.Close(this.GetType());
        }
	}

    private void CloseClickHandler(PointerEventData pData)
    {
        Singleton<UIManager>.Instance.Close(this.GetType());
    }

    public override void PlayCloseAnimation(bool isDestroy)
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);

        base.PlayCloseAnimation(isDestroy);
    }
    #endregion
}
