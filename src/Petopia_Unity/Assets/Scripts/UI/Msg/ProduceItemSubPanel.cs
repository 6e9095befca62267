/*
 * Draws one production or research option inside a building panel. It shows the option's name,
 * quality background, cost or reward, capacity, price and tooltip, plus a button with start, stop
 * or unlock states. Open takes the building proxy, the production config, the producing flag and a
 * click callback in that order. Refresh then picks the locked view or, for unlocked options, the
 * research or production layout by building type. The capacity text follows the proxy's capacity
 * updates, and a button click hands this sub-panel back to the owner's callback. Hide clears the
 * stored proxy, config and flag.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ProduceItemSubPanel:SubPanel
{
    /// <summary>
    /// Holds the six quality backgrounds Quality0 to Quality5, indexed by quality value.
    /// </summary>
    private List<GameObject> m_QualityBgList=new List<GameObject>();
    private AdvancedText m_NameText;
    private AdvancedText m_LockDescText;
    //解锁信息
    private GameObject m_CostInfo;
    //科技信息
    private GameObject m_UnlockInfo;
    private GameObject m_CapacityInfo;
    private GameObject m_PriceInfo;
    
    //资源消耗需求信息
    private Text m_CostLable;
    private Text m_CostText;
    //解锁所需科技点
    private Text m_UnlockText;
    //行动容量
    private Text m_CapacityText;
    
    //出售标号
    private Text m_PriceText;
    
    private GameButton m_ProduceBtn;
    private GameObject m_ProduceBtnStartGo;
    private GameObject m_ProduceBtnStopGo;
    private GameObject m_ProduceBtnUnlockGo;
    private TooltipBinder m_Tooltip;
    private Actor.ProduceConfigLO m_Lo;
    /// <summary>
    /// Supplied by the owner in Open and invoked with this sub-panel on each button click.
    /// </summary>
    private System.Action<ProduceItemSubPanel> m_ProduceBtnHandler;
    private bool m_IsProducing;
    private BuildProxy m_Proxy;
    
    protected override void Init()
    {
        base.Init();
        m_NameText = opLogicBase.GetComponent<AdvancedText>("ProduceNameText");
        m_LockDescText = opLogicBase.GetComponent<AdvancedText>("LockDescText");
        m_CostInfo = opLogicBase.GetGameObject("CostInfo");
        m_UnlockInfo = opLogicBase.GetGameObject("UnlockInfo");
        m_CapacityInfo = opLogicBase.GetGameObject("CapacityInfo");
        m_PriceInfo = opLogicBase.GetGameObject("PriceInfo");
        
        m_Tooltip = DisplayObject.GetComponent<TooltipBinder>();
        
        m_CostLable = opLogicBase.GetComponent<Text>("CostText");
        m_CostText = opLogicBase.GetComponent<Text>("CostValueText");
        
        m_UnlockText = opLogicBase.GetComponent<Text>("UnlockValueText");
        
        m_CapacityText = opLogicBase.GetComponent<Text>("CapacityValueText");
        m_PriceText = opLogicBase.GetComponent<Text>("PriceValueText");
        
        m_ProduceBtn = opLogicBase.GetComponent<GameButton>("ProduceBtn");
        m_ProduceBtnStartGo = opLogicBase.GetGameObject("StartImageState");
        m_ProduceBtnStopGo = opLogicBase.GetGameObject("StopImageState");
        m_ProduceBtnUnlockGo = opLogicBase.GetGameObject("UnlockImageState");
        // Index i must match the quality value that UpdateQualityBg compares against.
        for (int i = 0; i < 6; i++)
        {
            m_QualityBgList.Add(opLogicBase.GetGameObject("Quality" + i));
        }
    }
    
    public override void Open(params object[] arg)
    {
        // Arguments are positional: proxy, config, producing flag, click callback. Each cast
        // throws if the type differs, and arg[2] must be a boxed bool. The proxy is set before
        // base.Open because AddEvent subscribes on it.
        m_Proxy = (BuildProxy) arg[0];
        m_Lo = (Actor.ProduceConfigLO) arg[1];
        m_IsProducing = (bool) arg[2];
        m_ProduceBtnHandler = (System.Action<ProduceItemSubPanel>)arg[3];
        base.Open(arg);
        Refresh();
    }

    public override void Refresh()
    {
        //名称
        m_NameText.text = m_Lo.Name;
        m_NameText.color = QualityUtils.GetColor(m_Lo.Quality);
        //质量背景
        UpdateQualityBg(m_Lo.Quality);
        // Unlocked options show cost and capacity details; locked ones switch to the unlock layout
        // in the else branch.
        if (Model<BuildModel, BuildModelEventType>.Instance.IsUnlockProduce(m_Lo.id))
        {
            m_CostInfo.SetActive(true);
            m_UnlockInfo.SetActive(false);
            m_ProduceBtnUnlockGo.SetActive(false);
            m_LockDescText.gameObject.SetActive(false);
            CapacityUpdateHandler(null, null);
            // Research buildings show what one run yields instead of what it consumes, and hide
            // capacity and price.
            if (m_Proxy.Lo.Type == BuildType.Research)
            {
                //科技
                m_CapacityInfo.SetActive(false);
                m_PriceInfo.SetActive(false);
                m_CostLable.text = "获得:";
                string tooltip = "";
                if(m_Lo.Rewards!=null)
                {
                    // Rewards are resolved for a count of 1, and only the research-point part is
                    // shown as the gain.
                    RewardList rewards = Model<RewardModel, BaseModelEvent>.Instance.GetRewardList(m_Lo.Rewards, 1);
                    if (rewards != null)
                    {
                        string costDesc = GetSimpleReward(rewards, RewardType.Research);
                        m_CostText.text = costDesc;
                        m_CostText.color = QualityUtils.GetColor(1);
                    }
                }
                else
                {
                    m_CostText.text = "无";
                    m_CostText.color = QualityUtils.GetColor(0);
                }
                //所需时间
                tooltip = $"研究时间:{m_Lo.Time}\n";
                //冷却时间
                tooltip +=$"冷却时间:{m_Lo.Cooldown}" + "秒";
                // The research tooltip shows the research time and the cooldown on two lines.
                m_Tooltip.Tooltip = tooltip;
            }
            else
            {
                m_CapacityInfo.SetActive(true);
                m_PriceInfo.SetActive(true);
                string tooltip;
                m_CostLable.text="消耗:";
                // NeedItem of zero or less means no input item. Otherwise the text reads name x
                // amount in that item's quality color.
                if(m_Lo.NeedItem>0)
                {
                    Items.ItemConfigLO item = Items.ItemConfigLO.Get(m_Lo.NeedItem);
                    //所需道具
                    m_CostText.text = $"{item.Name}x{Lo.NeedItemAmount}";
                    m_CostText.color = QualityUtils.GetColor(item.Quality);
                }
                else
                {
                    m_CostText.text = "无";
                    m_CostText.color = QualityUtils.GetColor(0);
                }
                //生产道具
                Items.ItemConfigLO produceItem = Items.ItemConfigLO.Get(m_Lo.ProduceItem);
                //价格
                m_PriceText.text = produceItem.Price.ToString();
                //生产道具信息
                tooltip = $"生产道具:{produceItem.Name}\n";
                //道具等级
                tooltip +=$"道具等级:Lv.{produceItem.Level}\n";
                //使用限制
                tooltip +=$"使用限制:Lv.{produceItem.UseLevel}\n";
                //生产时间
                tooltip +=$"生产时间:{m_Lo.Time}秒\n";
                //生产奖励
                if (m_Lo.Rewards != null)
                {
                    RewardList rewards = Model<RewardModel, BaseModelEvent>.Instance.GetRewardList(m_Lo.Rewards, 1);
                    if (rewards!=null)
                    {
                        string goldReward = GetSimpleReward(rewards, RewardType.ActorGold);
                        string expReward = GetSimpleReward(rewards, RewardType.ActorExp);
                        // The reward line is added only when gold or experience has a description,
                        // and each present part is followed by a space. For example, with both
                        // present the line reads gold, exp, then a newline.
                        if (!string.IsNullOrEmpty(goldReward) || !string.IsNullOrEmpty(expReward))
                        {
                            tooltip += "生产奖励:";
                            tooltip += !string.IsNullOrEmpty(goldReward) ? goldReward + " " : "";
                            tooltip += !string.IsNullOrEmpty(expReward) ? expReward + " " : "";
                            tooltip += "\n";
                        }
                    }
                }
                //冷却时间
                tooltip += m_Lo.Cooldown>0 ? $"生产冷却:{m_Lo.Cooldown}秒\n" : "";
                //生产道具描述
                tooltip +=produceItem.Desc;
                // Tooltip order: item name, item level, use level, production time, optional
                // rewards, the cooldown only when it is above zero, then the item description.
                m_Tooltip.Tooltip = tooltip;
            }
        }
        else
        {
            // The locked view hides cost, capacity and price, shows the unlock cost in research
            // points, and puts the button in its unlock state.
            m_CostInfo.SetActive(false);
            m_UnlockInfo.SetActive(true);
            m_CapacityInfo.SetActive(false);
            m_PriceInfo.SetActive(false);
            
            m_ProduceBtnStartGo.SetActive(false);
            m_ProduceBtnStopGo.SetActive(false);
            m_ProduceBtnUnlockGo.SetActive(true);
            m_LockDescText.gameObject.SetActive(true);
            
            //锁状态是 启动按钮提示解锁信息
            m_Tooltip.Tooltip = "消耗科技点可解锁";
            //解锁所需科技点
            m_UnlockText.text=$"科技点x{Lo.ResearchCost}";
        }
        // Self-assignment re-runs the setter so the button state matches the current flag and
        // unlock status.
        IsProducing = IsProducing;
    }

    /// <summary>
    /// Returns the one-count description of the reward of the given type, or null when the list is
    /// null or has no parser for that type.
    /// </summary>
    private string GetSimpleReward(RewardList rewards, RewardType type)
    {
        if (rewards != null)
        {
            IRewardParser parser = rewards.GetSimpleParser(type);
            if (parser != null)
            {
                return parser.Desc(1);
            }
        }

        return null;
    }
    
    private void UpdateQualityBg(int quality)
    {
        // Shows only the background whose index equals quality, e.g. quality 2 shows Quality2
        // alone; a value outside 0 to 5 leaves all of them hidden.
        for (int i = 0; i < m_QualityBgList.Count; i++)
        {
            if (i == quality)
            {
                m_QualityBgList[i].SetActive(true);
            }
            else
            {
                m_QualityBgList[i].SetActive(false);
            }
        }
    }
    
    protected override void AddEvent()
    {
        base.AddEvent();
        m_Proxy.AddEventListener(BuildUpdateType.CapacityUpdate, CapacityUpdateHandler);
        UIEventListener.Get(m_ProduceBtn.gameObject).onClick = ProduceClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        m_Proxy.RemoveEventListener(BuildUpdateType.CapacityUpdate, CapacityUpdateHandler);
        UIEventListener.Get(m_ProduceBtn.gameObject).onClick = null;
    }

    private void CapacityUpdateHandler(IEventListener<BuildUpdateType> target, object args = null)
    {
        // Guards against updates arriving after Hide has cleared the proxy.
        if (m_Proxy != null)
        {
            // The capacity shown is the building's held amount of the item this option produces.
            int capacityValue = m_Proxy.GetItemAmount(m_Lo.ProduceItem);
            m_CapacityText.text = capacityValue.ToString();
        }
    }

    /// <summary>
    /// Leaves the start, stop or unlock decision to the owner, which can read Lo and IsProducing
    /// from the sub-panel it is passed.
    /// </summary>
    private void ProduceClickHandler(PointerEventData eData)
    {
        if (m_ProduceBtnHandler != null)
        {
            m_ProduceBtnHandler(this);
        }
    }

    public bool IsProducing
    {
        get { return m_IsProducing; }
        // Setting the flag also redraws the button. Unlocked options show stop while producing and
        // start otherwise; locked ones show only the unlock state.
        set
        {
            m_IsProducing = value;

            if (Model<BuildModel, BuildModelEventType>.Instance.IsUnlockProduce(m_Lo.id))
            {
                m_ProduceBtnUnlockGo.SetActive(false);
                if (m_IsProducing)
                {
                    m_ProduceBtnStopGo.SetActive(true);
                    m_ProduceBtnStartGo.SetActive(false);
                }
                else
                {
                    m_ProduceBtnStopGo.SetActive(false);
                    m_ProduceBtnStartGo.SetActive(true);
                }
            }
            else
            {
                m_ProduceBtnStartGo.SetActive(false);
                m_ProduceBtnStopGo.SetActive(false);
                m_ProduceBtnUnlockGo.SetActive(true);
            }
        }
    }

    public Actor.ProduceConfigLO Lo
    {
        get { return m_Lo; }
    }

    public override void Hide()
    {
        base.Hide();
        // Clears per-open state so the next Open supplies fresh values.
        m_Proxy = null;
        m_Lo = null;
        m_IsProducing = false;
    }
}
