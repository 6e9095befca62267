/*
 * Keeps the top bar's gold, research and population readouts in sync with the wallet, resident and
 * map models. Open fills every readout directly by calling the handlers with a null target.
 * AddEvent registers those same handlers on the models' update events, and RemoveEvent drops them
 * again.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CurrencyMenuPanel : Panel
{
    private AdvancedText m_GoldText;
    private AdvancedText m_ResearchText;
    private AdvancedText m_PopulationText;
    private TooltipBinder m_GoldTip;
    private TooltipBinder m_ResearchTip;

    public override void Init(Type uiType)
    {
        base.Init(uiType);
        m_GoldText = opLogicBase.GetComponent<AdvancedText>("GoldValueText");
        m_ResearchText = opLogicBase.GetComponent<AdvancedText>("ResearchValueText");
        m_PopulationText = opLogicBase.GetComponent<AdvancedText>("ResidentValueText");
        // The tooltips read from the same objects as the value texts and carry the plain integer
        // from ToString, while the visible text uses GetSimpleValue.
        m_GoldTip = opLogicBase.GetComponent<TooltipBinder>("GoldValueText");
        m_ResearchTip = opLogicBase.GetComponent<TooltipBinder>("ResearchValueText");

    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        // The handlers ignore their target argument, so null is enough; calling them here makes
        // the readouts correct before any update event arrives.
        GoldChangeHandler(null);
        ResearchChangeHandler(null);
        ResidentChangeHandler(null);
        ResidentMaxChangeHandler(null);
    }

    protected override void AddEvent()
    {
        Model<WalletModel, WalletModelEvent>.Instance.AddEventListener(WalletModelEvent.GoldUpdate, GoldChangeHandler);
        Model<WalletModel, WalletModelEvent>.Instance.AddEventListener(WalletModelEvent.ResearchUpdate, ResearchChangeHandler);
        Model<RiskerModel, RiskerModelEvent>.Instance.AddEventListener(RiskerModelEvent.ResidentAmountUpdate, ResidentChangeHandler);
        Model<MapModel, MapModelEventType>.Instance.AddEventListener(MapModelEventType.MapPartChange, ResidentMaxChangeHandler);
    }

    protected override void RemoveEvent()
    {
        Model<WalletModel, WalletModelEvent>.Instance.RemoveEventListener(WalletModelEvent.GoldUpdate, GoldChangeHandler);
        Model<WalletModel, WalletModelEvent>.Instance.RemoveEventListener(WalletModelEvent.ResearchUpdate, ResearchChangeHandler);
        Model<RiskerModel, RiskerModelEvent>.Instance.RemoveEventListener(RiskerModelEvent.ResidentAmountUpdate, ResidentChangeHandler);
        Model<MapModel, MapModelEventType>.Instance.RemoveEventListener(MapModelEventType.MapPartChange, ResidentMaxChangeHandler);
        base.RemoveEvent();
    }


    void GoldChangeHandler(IEventListener<WalletModelEvent> target, object args = null)
    {
        int gold = Model<WalletModel, WalletModelEvent>.Instance.Gold;
        // Zero counts as non-negative: 0 shows white, while -50 shows red (1, 0.1, 0).
        Color textColor = gold >= 0 ? Color.white : new Color(1f, 0.1f, 0f);
        m_GoldText.text = StringUtils.GetSimpleValue(gold, false, true);
        m_GoldText.color = textColor;
        m_GoldTip.Tooltip = gold.ToString();
    }

    void ResearchChangeHandler(IEventListener<WalletModelEvent> target, object args = null)
    {
        int research = Model<WalletModel, WalletModelEvent>.Instance.Research;
        Color textColor = research >= 0 ? Color.white : new Color(1f, 0.1f, 0f);
        m_ResearchText.text = StringUtils.GetSimpleValue(research, false, true);
        m_ResearchText.color = textColor;
        m_ResearchTip.Tooltip = research.ToString();

    }
    void ResidentChangeHandler(IEventListener<RiskerModelEvent> target, object args = null)
    {
        // Shown as amount/max; for example, 12 residents with a maximum of 20 gives "12/20".
        m_PopulationText.text = Model<RiskerModel, RiskerModelEvent>.Instance.ResidentAmount + "/" + Model<RiskerModel, RiskerModelEvent>.Instance.ResidentMax;
    }

    void ResidentMaxChangeHandler(IEventListener<MapModelEventType> target, object args = null)
    {
        // Rebuilds the same amount/max text as ResidentChangeHandler, but on MapModel's
        // MapPartChange event instead of the resident event.
        m_PopulationText.text = Model<RiskerModel, RiskerModelEvent>.Instance.ResidentAmount + "/" + Model<RiskerModel, RiskerModelEvent>.Instance.ResidentMax;
    }

}
