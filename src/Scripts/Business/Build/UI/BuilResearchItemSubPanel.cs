/*
 * Shows one production line of a building as a list entry: its name, plus either the research
 * points it yields once unlocked or the research points needed to unlock it. Open takes three
 * arguments in a fixed order (the building proxy, the production config and a click callback) and
 * renders at once through Refresh. The button passes each click to that callback with this panel
 * as the argument, so the owner decides what a click means. The owner reports back by setting
 * IsProducing, which rewrites the button label. Hide drops the proxy and config so a reused
 * instance carries nothing into its next Open.
 */
using Actor;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuilResearchItemSubPanel : SubPanel
{
    private Text m_NameText;

    private Text m_EffectTextLable;
    private Text m_EffectText;

    private Button m_ProduceBtn;
    private Text m_ProduceBtnText;


    private Text m_ResearchCostTextLabel;
    //研究解锁价格
    private Text m_ResearchCostText;

    //配置
    private ProduceConfigLO m_Lo;

    /// <summary>
    /// Supplied by the owner as the third Open argument; invoked with this panel so the owner can
    /// read Lo and set IsProducing.
    /// </summary>
    private Action<BuilResearchItemSubPanel> m_ProduceBtnHandler;

    private bool m_IsProducing = false;

    private BuildProxy m_Proxy;

    protected override void Init()
    {
        base.Init();
        // Each component is looked up by child name, so these names must match the children in the
        // item's prefab.
        m_NameText = opLogicBase.GetComponent<Text>("ProduceNameText");
        m_ProduceBtn = opLogicBase.GetComponent<Button>("ProduceBtn");
        m_ProduceBtnText = opLogicBase.GetComponent<Text>("ProduceBtnText");
        m_EffectTextLable = opLogicBase.GetComponent<Text>("EffectText");
        m_EffectText= opLogicBase.GetComponent<Text>("EffectValueText");
        m_ResearchCostTextLabel = opLogicBase.GetComponent<Text>("ResearchCostText");
        m_ResearchCostText = opLogicBase.GetComponent<Text>("ResearchCostValueText");
    }

    public override void Open(params object[] arg)
    {
        // Arguments are cast by position: index 0 must be a BuildProxy, 1 a ProduceConfigLO and 2
        // the callback. A wrong type throws InvalidCastException, and fewer than three throws
        // IndexOutOfRangeException.
        m_Proxy = (BuildProxy)arg[0];
        m_Lo = (ProduceConfigLO)arg[1];
        //回调
        m_ProduceBtnHandler = (Action<BuilResearchItemSubPanel>)arg[2];
        // The fields are stored before base.Open and Refresh so the render reads this item's
        // config.
        base.Open(arg);
        Refresh();
    }

    public override void Refresh()
    {
        m_NameText.text = m_Lo.Name;
        // Unlock state is read from BuildModel on every refresh, so calling Refresh after an
        // unlock switches the panel from the cost view to the effect view.
        bool isUnlocked = BuildModel.Instance.IsUnlockProduce(m_Lo.id);
        if (isUnlocked)
        {
            m_EffectTextLable.gameObject.SetActive(true);
            m_EffectText.gameObject.SetActive(true);
            m_ResearchCostTextLabel.gameObject.SetActive(false);
            m_ResearchCostText.gameObject.SetActive(false);
            //显示数值
            RewardList reward = RewardModel.Instance.GetRewardList(m_Lo.Rewards, 1f);
            if (reward != null)
            {
                IRewardParser researchParser = reward.GetSimpleParser(RewardType.Research);
                if (researchParser != null)
                {
                    m_EffectText.text = researchParser.Amount + "科技点";
                }
            }
        }
        else
        {
            m_EffectTextLable.gameObject.SetActive(false);
            m_EffectText.gameObject.SetActive(false);
            m_ResearchCostTextLabel.gameObject.SetActive(true);
            m_ResearchCostText.gameObject.SetActive(true);
            // Lo returns m_Lo, so this is the same config used in the unlocked branch.
            m_ResearchCostText.text = Lo.ResearchCost + "科技点";
        }
    }
    protected override void AddEvent()
    {
        base.AddEvent();
        // Assigning onClick replaces any earlier handler on that listener instead of adding one,
        // which is why RemoveEvent can detach it by assigning null.
        UIEventListener.Get(m_ProduceBtn.gameObject).onClick = ProduceClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        UIEventListener.Get(m_ProduceBtn.gameObject).onClick = null;
    }

    private void ProduceClickHandler(PointerEventData eData)
    {

        // Without a callback, clicks do nothing.
        if (m_ProduceBtnHandler != null)
            m_ProduceBtnHandler(this);
    }

    public bool IsProducing
    {
        get {
            return m_IsProducing;
        }
        set
        {
            // The label depends on both the stored flag and the unlock state: a locked line always
            // reads 解锁 whatever value is stored, and an unlocked one chooses between 生产中... and
            // 开始生产.
            m_IsProducing = value;
            bool isUnlocked = BuildModel.Instance.IsUnlockProduce(m_Lo.id);
            if (isUnlocked)
            {
                if (m_IsProducing)
                {
                    m_ProduceBtnText.text = "生产中...";
                }
                else
                {
                    m_ProduceBtnText.text = "开始生产";
                }
            }
            else
            {
                m_ProduceBtnText.text = "解锁";
            }
        }
    }

    public ProduceConfigLO Lo
    {
        get
        {
            return m_Lo;
        }
    }

    public override void Hide()
    {
        base.Hide();
        m_Proxy = null;
        m_Lo = null;
        // Only the flag is reset; the button label stays as it was until IsProducing is set again.
        m_IsProducing = false;
    }
}
