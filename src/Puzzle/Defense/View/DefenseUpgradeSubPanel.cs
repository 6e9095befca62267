using System;
using UnityEngine;
using UnityEngine.UI;
using Defense;
using UnityEngine.EventSystems;

public class DefenseUpgradeSubPanel : SubPanel
{
	private static readonly Color GoldNormalColor = new Color(1f, 0.866f, 0f);
	private static readonly Color ResearchNormalColor = new Color(0.427f, 1f, 0f);
	private static readonly Color NotEnoughColor = new Color(1f, 0.23f, 0f);
	
	private DefenseTechConfigLO m_Lo = null;
	private string m_SortLayerName;
	private int m_SortingOrder;

	private Transform m_BuildSkinContainer;
	private Text m_NameText;
	private ImageGrayFx m_ImageGrayFx;

	private Text m_NowHpText;
	private Text m_NextHpText;
	private GameObject m_NextHpArrow;

	private Text m_NowAtkText;
	private Text m_NextAtkText;
	private GameObject m_NextAtkArrow;

	private Text m_NowDefText;
	private Text m_NextDefText;
	private GameObject m_NextDefArrow;

	private Text m_NowMaintainText;
	private Text m_NextMaintainText;
	private GameObject m_NextMaintainArrow;

	private Text m_NowRepairText;
	private Text m_NextRepairText;
	private GameObject m_NextRepairArrow;

	private GameObject m_UpgradeBtn;
	private Text m_UpgradeGoldValueText;
	private Text m_UpgradeResearchValueText;
	
	private Text m_LockDescText;
	private Text m_MaxLevelDescText;

	private BuildSkin m_Skin;
	private RewardList m_CostInfo;
	private int m_Level = 0;
	private IRewardParser m_GoldRewardParser;
	private IRewardParser m_ResearchRewardParser;
	private bool m_IsEnoughCost = false;

	#region Open Close

	protected override void Init()
	{
		base.Init();

		m_ImageGrayFx = this.opLogicBase.GetComponent<ImageGrayFx>("BuildInfo");
		m_NameText = this.opLogicBase.GetGameObject("TechNameText").GetComponent<Text>();
		m_BuildSkinContainer = this.opLogicBase.GetGameObject("BuildSkinContainer").transform;

		m_NowHpText = this.opLogicBase.GetComponent<Text>("HpNowValue");
		m_NextHpText = this.opLogicBase.GetComponent<Text>("HpNextValue");
		m_NextHpArrow = this.opLogicBase.GetGameObject("HpArrow");

		m_NowAtkText = this.opLogicBase.GetComponent<Text>("AtkNowValue");
		m_NextAtkText = this.opLogicBase.GetComponent<Text>("AtkNextValue");
		m_NextAtkArrow = this.opLogicBase.GetGameObject("AtkArrow");

		m_NowDefText = this.opLogicBase.GetComponent<Text>("DefNowValue");
		m_NextDefText = this.opLogicBase.GetComponent<Text>("DefNextValue");
		m_NextDefArrow = this.opLogicBase.GetGameObject("DefArrow");

		m_NowMaintainText = this.opLogicBase.GetComponent<Text>("MaintainNowValue");
		m_NextMaintainText = this.opLogicBase.GetComponent<Text>("MaintainNextValue");
		m_NextMaintainArrow = this.opLogicBase.GetGameObject("MaintainArrow");

		m_NowRepairText = this.opLogicBase.GetComponent<Text>("RepairNowValue");
		m_NextRepairText = this.opLogicBase.GetComponent<Text>("RepairNextValue");
		m_NextRepairArrow = this.opLogicBase.GetGameObject("RepairArrow");

		m_UpgradeBtn = this.opLogicBase.GetGameObject("UpgradeBtn");
		m_UpgradeGoldValueText = this.opLogicBase.GetComponent<Text>("UpgradeGoldText");
        m_UpgradeResearchValueText = this.opLogicBase.GetComponent<Text>("UpgradeResearchText");
        m_LockDescText = this.opLogicBase.GetComponent<Text>("LockDesc");
        m_MaxLevelDescText = this.opLogicBase.GetComponent<Text>("MaxLevelDesc");
	}

	public override void Open(params object[] arg)
	{
        m_Lo = (DefenseTechConfigLO)arg[0];
        m_SortLayerName = (string)arg[1];
        m_SortingOrder = (int)arg[2];

		base.Open( arg );

		this.CurrencyUpdateHandler(null, null);
		this.UpgradeEventHandler(null, m_Lo.id);
	}

    public void UpdateSortHandler(string sortLayerName, int sortingOrder) {
        m_SortLayerName = sortLayerName;
        m_SortingOrder = sortingOrder;

        if (m_Skin != null)
        {
            m_Skin.SortLayerName = m_SortLayerName;
            m_Skin.SortingOrder = m_SortingOrder;
        }
    }

    protected override void AddEvent()
	{
		base.AddEvent();

		Model<MapModel, MapModelEventType>.Instance.AddEventListener(MapModelEventType.MapPartChange, MapPartUpdateHandler);
        Model<DefenseModel, DefenseModelEventType>.Instance.AddEventListener(DefenseModelEventType.Upgrade, this.UpgradeEventHandler);
		Model<WalletModel, WalletModelEvent>.Instance.AddEventListener(WalletModelEvent.GoldUpdate, this.CurrencyUpdateHandler);
        Model<WalletModel, WalletModelEvent>.Instance.AddEventListener(WalletModelEvent.ResearchUpdate, this.CurrencyUpdateHandler);

        UIEventListener.Get(m_UpgradeBtn).onClick = this.ClickHandler;
	}

	protected override void RemoveEvent()
	{
		Model<MapModel, MapModelEventType>.Instance.RemoveEventListener(MapModelEventType.MapPartChange, MapPartUpdateHandler);
        Model<DefenseModel, DefenseModelEventType>.Instance.RemoveEventListener(DefenseModelEventType.Upgrade, this.UpgradeEventHandler);
        Model<WalletModel, WalletModelEvent>.Instance.RemoveEventListener(WalletModelEvent.GoldUpdate, this.CurrencyUpdateHandler);
        Model<WalletModel, WalletModelEvent>.Instance.RemoveEventListener(WalletModelEvent.ResearchUpdate, this.CurrencyUpdateHandler);

        UIEventListener.Get(m_UpgradeBtn).onClick = null;

		base.RemoveEvent();
	}
	#endregion

	#region Handler
	private void CurrencyUpdateHandler(IEventListener<WalletModelEvent> target, object args)
	{
        int curLevel = Model<DefenseModel, DefenseModelEventType>.Instance.GetLevel(m_Lo.id);
        if (!m_Level.Equals(curLevel))
        {
            m_Level = curLevel;
            if (m_CostInfo != null) {
                m_GoldRewardParser = null;
                m_ResearchRewardParser = null;
                Singleton<PoolManager>.Instance.Recover(m_CostInfo);
                m_CostInfo = null;
            }
            if (m_CostInfo == null) {
                m_CostInfo = Model<DefenseModel, DefenseModelEventType>.Instance.GetUpgradeCostInfo(m_Lo.id, curLevel);
                m_GoldRewardParser = m_CostInfo.GetSimpleParser(RewardType.Gold);
                m_ResearchRewardParser = m_CostInfo.GetSimpleParser(RewardType.Research);
            }
        }
        
        bool flag1 = true;
		if( m_GoldRewardParser != null )
		{
			m_UpgradeGoldValueText.text = StringUtils.GetSimpleValue(m_GoldRewardParser.Amount);
			flag1 = m_GoldRewardParser.CheckEnoughCost(0L);
			
			if (flag1) {
				m_UpgradeGoldValueText.color = GoldNormalColor;
			} else {
				m_UpgradeGoldValueText.color = NotEnoughColor;
			}
		}

        bool flag2 = true;
		if( m_ResearchRewardParser != null )
		{
            m_UpgradeResearchValueText.text = StringUtils.GetSimpleValue(m_ResearchRewardParser.Amount);
            flag2 = m_ResearchRewardParser.CheckEnoughCost(0L);
			
			if (flag2) {
                m_UpgradeResearchValueText.color = ResearchNormalColor;
			} else {
                m_UpgradeResearchValueText.color = NotEnoughColor;
			}
		}

        m_IsEnoughCost = flag1 & flag2;
	}

	private void MapPartUpdateHandler(IEventListener<MapModelEventType> target, object args)
	{
	}

    private void UpgradeEventHandler(IEventListener<DefenseModelEventType> target, object args)
    {
        if (((int)args).Equals(m_Lo.id))
        {
            int curLevel = Model<DefenseModel, DefenseModelEventType>.Instance.GetLevel(m_Lo.id);
            bool isMaxLevel = curLevel >= Model<DefenseModel, DefenseModelEventType>.Instance.GetMaxLevel();
            int nextLevel = isMaxLevel ? curLevel : curLevel + 1;
            this.CurrencyUpdateHandler(null, null);

            m_NameText.text = m_Lo.Name + " Lv." + curLevel;

            if (m_Skin != null)
            {
                Singleton<PoolManager>.Instance.Recover(m_Skin);
                m_Skin = null;
            }
            if (m_Skin == null)
            {
                m_Skin = Singleton<PoolManager>.Instance.Impl<BuildSkin>();
            }
            SkinVo vo = new SkinVo();
            vo.PrefabName = m_Lo.PrefabName;
            m_Skin.Init(vo, PrefabSubFolderName.Builds, m_BuildSkinContainer);
            m_Skin.Layer = 5;
            m_Skin.SortLayerName = m_SortLayerName;
            m_Skin.SortingOrder = m_SortingOrder;
            m_Skin.Direction = DirectionType.RightDown;
            m_Skin.Scale = 160;
            m_Skin.IsUnderMask = false;

            DefenseLevelConfigLO curLevelLo = DefenseLevelConfigLO.Get(curLevel);
            bool isUnlock = Model<DefenseModel, DefenseModelEventType>.Instance.IsUnlock(m_Lo.id);
            bool isEnoughLevel = Singleton<MapManager>.Instance.MapPartEnableAmount >= curLevelLo.ExploreLevel;
            if (isUnlock)
            {
                m_Skin.IsGray = false;
                m_ImageGrayFx.enabled = false;
                m_NextHpArrow.SetActive(true);
                m_NextHpText.gameObject.SetActive(true);
                m_NextAtkArrow.SetActive(true);
                m_NextAtkText.gameObject.SetActive(true);
                m_NextDefArrow.SetActive(true);
                m_NextDefText.gameObject.SetActive(true);
                m_NextMaintainArrow.SetActive(true);
                m_NextMaintainText.gameObject.SetActive(true);
                m_NextRepairArrow.SetActive(true);
                m_NextRepairText.gameObject.SetActive(true);
                m_UpgradeBtn.SetActive(true);
                if (isMaxLevel)
                {
                    m_UpgradeBtn.SetActive(false);
                    m_MaxLevelDescText.gameObject.SetActive(true);
                    m_LockDescText.gameObject.SetActive(false);
                }
                else if (!isEnoughLevel)
                {
                    m_UpgradeBtn.SetActive(false);
                    m_MaxLevelDescText.gameObject.SetActive(false);
                    m_LockDescText.gameObject.SetActive(true);
                    m_LockDescText.text = LaMgr.GetLa("DefenseUpgradePanel_LockLevelDesc") + ">" + curLevelLo.ExploreLevel;
                }
                else
                {
                    m_UpgradeBtn.SetActive(true);
                    m_MaxLevelDescText.gameObject.SetActive(false);
                    m_LockDescText.gameObject.SetActive(false);
                }
            }
            else
            {
                m_Skin.IsGray = true;
                m_ImageGrayFx.enabled = true;
                m_NextHpArrow.SetActive(false);
                m_NextHpText.gameObject.SetActive(false);
                m_NextAtkArrow.SetActive(false);
                m_NextAtkText.gameObject.SetActive(false);
                m_NextDefArrow.SetActive(false);
                m_NextDefText.gameObject.SetActive(false);
                m_NextMaintainArrow.SetActive(false);
                m_NextMaintainText.gameObject.SetActive(false);
                m_NextRepairArrow.SetActive(false);
                m_NextRepairText.gameObject.SetActive(false);
                m_UpgradeBtn.SetActive(false);
                m_UpgradeBtn.SetActive(false);
                m_MaxLevelDescText.gameObject.SetActive(false);
                m_LockDescText.gameObject.SetActive(true);
                m_LockDescText.text = LaMgr.GetLa("DefenseUpgradePanel_LockDesc");
            }

            m_NowHpText.text = GetPro(DefenseBuildProType.Hp, curLevel);
            m_NextHpText.text = GetPro(DefenseBuildProType.Hp, nextLevel);

            m_NowAtkText.text = GetPro(DefenseBuildProType.Atk, curLevel);
            m_NextAtkText.text = GetPro(DefenseBuildProType.Atk, nextLevel);

            m_NowDefText.text = GetPro(DefenseBuildProType.Def, curLevel);
            m_NextDefText.text = GetPro(DefenseBuildProType.Def, nextLevel);

            m_NowMaintainText.text = GetPro(DefenseBuildProType.Maintain, curLevel);
            m_NextMaintainText.text = GetPro(DefenseBuildProType.Maintain, nextLevel);

            m_NowRepairText.text = GetPro(DefenseBuildProType.Repair, curLevel);
            m_NextRepairText.text = GetPro(DefenseBuildProType.Repair, nextLevel);
        }
    }

    private string GetPro(DefenseBuildProType type, int level)
    {
        float pro = Model<BattleModel, BaseModelEvent>.Instance.GetBuildPro(m_Lo.Type, type, level);
        return StringUtils.GetSimpleValue(Mathf.FloorToInt(pro));
    }

	private void ClickHandler(PointerEventData data)
	{
		if (m_IsEnoughCost)
		{
			Model<DefenseModel, DefenseModelEventType>.Instance.AddLevel(m_Lo.id, 1);
		}
		else {
			Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("Defense_Pop_NotEnoughResUpgrade"));
		}
	}
	#endregion
	
	#region Get | Set
	public DefenseTechConfigLO Lo
	{
		get { return m_Lo; }
	}
	#endregion
	
	public override void Hide()
	{
		if (m_Skin != null)
		{
			Singleton<PoolManager>.Instance.Recover(m_Skin);
			m_Skin = null;
		}
		m_Level = 0;
		m_GoldRewardParser = null;
		m_ResearchRewardParser = null;
        if (m_CostInfo != null) {
            Singleton<PoolManager>.Instance.Recover(m_CostInfo);
            m_CostInfo = null;
        }
		
		base.Hide();
	}
}
