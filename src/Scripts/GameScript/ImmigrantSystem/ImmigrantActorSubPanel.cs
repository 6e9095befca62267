/*
 * Shows one immigrant candidate as an item in the immigrant list. It is opened with an id, a sort
 * layer name and a sorting order. Refresh fetches the candidate's RiskerVo from RiskerModel and
 * builds a pooled actor skin. It fills in ability values and bar strings, the three nature labels
 * with tooltips, the sex icon and the recruit cost for the next resident. A WalletModel gold
 * listener recolours the cost whenever gold changes. Accepting checks the resident cap, which
 * comes from the number of enabled map parts, then checks gold, deducts the cost and hands the id
 * to RiskerModel; Hide returns the skin to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Common;
using Actor;

public class ImmigrantActorSubPanel : SubPanel
{
    /// <summary>
    /// Label colours for the Good and Bad nature effect types; Normal uses white.
    /// </summary>
    private static readonly Color UsefulNatureColor = new Color(0.078f, 0.729f, 0.827f);
    private static readonly Color HarmfulNatureColor = new Color(0.827f, 0.219f, 0.078f);

    /// <summary>
    /// The cost text is yellow when gold covers the cost and red when it does not.
    /// </summary>
    private static readonly Color GoldNormalColor = new Color(1f, 0.866f, 0f);
    private static readonly Color GoldNotEnoughColor = new Color(1f, 0.1f, 0f);

    private Transform m_ActorTransform;
    private List<Text> m_NatureList = new List<Text>();
    private List<TooltipBinder> m_NatureTooltipList = new List<TooltipBinder>();
    private Text m_NameText;
    private Text m_BattleAbilityText;
    private Text m_BattleAbilityProgressText;
    private Text m_WorkAbilityText;
    private Text m_WorkAbilityProgressText;
    private Text m_ExploreAbilityText;
    private Text m_ExploreAbilityProgressText;
    private Text m_ResearchAbilityText;
    private Text m_ResearchAbilityProgressText;
    private RawImage m_MaleIcon;
    private RawImage m_FemaleIcon;
    private GameButton m_AcceptBtn;
    private AdvancedText m_AcceptBtnText;

    /// <summary>
    /// Created on the first Refresh with a positive id and recovered to the pool in Hide; null
    /// means no skin is held.
    /// </summary>
    private ResidentActorSkin m_Skin;

    private long m_Id;
    /// <summary>
    /// Applied to the skin so it sorts with the UI; SetSortLayer keeps these and the live skin in
    /// step.
    /// </summary>
    private string m_SortLayerName;
    private int m_SortingOrder;

    protected override void Init()
    {
        base.Init();
        m_ActorTransform = opLogicBase.GetGameObject("ActorContainer").transform;
        m_NameText = opLogicBase.GetGameObject("NameText").GetComponent<Text>();
        m_BattleAbilityText = opLogicBase.GetComponent<Text>("BattleAbilityValueText");
        m_BattleAbilityProgressText = opLogicBase.GetComponent<Text>("BattleAbilityProgressText");
        m_WorkAbilityText = opLogicBase.GetComponent<Text>("WorkAbilityValueText");
        m_WorkAbilityProgressText = opLogicBase.GetComponent<Text>("WorkAbilityProgressText");
        m_ExploreAbilityText = opLogicBase.GetComponent<Text>("ExploreAbilityValueText");
        m_ExploreAbilityProgressText = opLogicBase.GetComponent<Text>("ExploreAbilityProgressText");
        m_ResearchAbilityText = opLogicBase.GetComponent<Text>("ResearchAbilityValueText");
        m_ResearchAbilityProgressText = opLogicBase.GetComponent<Text>("ResearchAbilityProgressText");
        m_MaleIcon = opLogicBase.GetComponent<RawImage>("MaleIcon");
        m_FemaleIcon = opLogicBase.GetComponent<RawImage>("FemaleIcon");
        m_AcceptBtn = opLogicBase.GetComponent<GameButton>("AcceptBtn");
        m_AcceptBtnText = opLogicBase.GetComponent<AdvancedText>("AcceptBtnText");

        // Refresh indexes vo.Natures by slot position, so a candidate needs at least three
        // natures.
        m_NatureList.Add(opLogicBase.GetComponent<Text>("Nature_1_Text"));
        m_NatureList.Add(opLogicBase.GetComponent<Text>("Nature_2_Text"));
        m_NatureList.Add(opLogicBase.GetComponent<Text>("Nature_3_Text"));

        // The tooltip binders come from the same objects as the labels, so index i in both lists
        // refers to the same slot.
        m_NatureTooltipList.Add(opLogicBase.GetComponent<TooltipBinder>("Nature_1_Text"));
        m_NatureTooltipList.Add(opLogicBase.GetComponent<TooltipBinder>("Nature_2_Text"));
        m_NatureTooltipList.Add(opLogicBase.GetComponent<TooltipBinder>("Nature_3_Text"));
    }

    public override void Open(params object[] arg)
    {
        // The argument order is id (long), sort layer (string), sorting order (int); each cast
        // needs that exact type, so a boxed int id fails to unbox to long.
        m_Id = (long)arg[0];
        m_SortLayerName = (string)arg[1];
        m_SortingOrder = (int)arg[2];
        base.Open(arg);
        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();

        // An id of 0 or less skips all candidate fields, and only the cost colour is refreshed.
        if (m_Id > 0)
        {
            RiskerVo vo = Model<RiskerModel, RiskerModelEvent>.Instance.GetImmigrantVo(m_Id);
            m_ActorTransform.gameObject.SetActive(true);
            // The skin is built only once, so later Refresh calls keep the existing skin and only
            // update the text fields.
            if (m_Skin == null)
            {
                m_Skin = Singleton<PoolManager>.Instance.Impl<ResidentActorSkin>();
                m_Skin.Init((ResidentSkinVo)vo.SkinVo, PrefabSubFolderName.ActorSkinRoots, m_ActorTransform);
                m_Skin.Scale = 40f;
                m_Skin.Layer = 5; // Actor Layer Is 5,see Unity Layer Setting!!!
                m_Skin.SortLayerName = m_SortLayerName;
                m_Skin.SortingOrder = m_SortingOrder;
                m_Skin.Visible = true;
            }
            m_NameText.text = vo.Name;
            m_BattleAbilityText.text = vo.BaseProVo.BaseBattleAbility.ToString();
            m_WorkAbilityText.text = vo.BaseProVo.BaseWorkAbility.ToString();
            m_ExploreAbilityText.text = vo.BaseProVo.BaseExploreAbility.ToString();
            m_ResearchAbilityText.text = vo.BaseProVo.BaseResearchAbility.ToString();
            // Each bar compares the base value with the model's maximum for that ability.
            m_BattleAbilityProgressText.text = GetSignStr("/", Model<RiskerModel, RiskerModelEvent>.Instance.ProFactor.BattleAbilityMax, vo.BaseProVo.BaseBattleAbility);
            m_WorkAbilityProgressText.text = GetSignStr("/", Model<RiskerModel, RiskerModelEvent>.Instance.ProFactor.WorkAbilityMax, vo.BaseProVo.BaseWorkAbility);
            m_ExploreAbilityProgressText.text = GetSignStr("/", Model<RiskerModel, RiskerModelEvent>.Instance.ProFactor.ExploreAbilityMax, vo.BaseProVo.BaseExploreAbility);
            m_ResearchAbilityProgressText.text = GetSignStr("/", Model<RiskerModel, RiskerModelEvent>.Instance.ProFactor.ResearchAbilityMax, vo.BaseProVo.BaseResearchAbility);

            for (int i = 0, n = m_NatureList.Count; i < n; i++)
            {
                Text nature = m_NatureList[i];
                NatureConfigLO lo = NatureConfigLO.Get(vo.Natures[i]);
                nature.text = lo.Name;

                // Any other effect type leaves the label's previous colour.
                switch (lo.EffectType)
                {
                    case GainType.Normal:
                        nature.color = Color.white;
                        break;
                    case GainType.Good:
                        nature.color = UsefulNatureColor;
                        break;
                    case GainType.Bad:
                        nature.color = HarmfulNatureColor;
                        break;
                }

                TooltipBinder tooltipBinder = m_NatureTooltipList[i];
                tooltipBinder.Type = TooltipType.Text;
                tooltipBinder.Tooltip = lo.Desc;
            }

            // Any sex other than Male shows the female icon.
            if (vo.Sex == SexType.Male)
            {
                m_MaleIcon.gameObject.SetActive(true);
                m_FemaleIcon.gameObject.SetActive(false);
            }
            else
            {
                m_MaleIcon.gameObject.SetActive(false);
                m_FemaleIcon.gameObject.SetActive(true);
            }

            // The cost is keyed by the resident count after acceptance; for example, with 4
            // residents the row for 5 is used. If there is no row, the text is left unchanged.
            var immigrantLo = RecruitCostConfigLO.Get(Model<RiskerModel, RiskerModelEvent>.Instance.ResidentAmount + 1);
            if (immigrantLo != null)
            {
                m_AcceptBtnText.text = immigrantLo.Cost.ToString();
            }
        }

        // Applies the affordability colour for the current gold balance.
        GoldUpdateHandler(null,null);
    }

    /// <summary>
    /// Builds a rich-text bar with cur signs in green followed by max - cur plain signs. Example:
    /// max 5 and cur 2 give "&lt;color=#4DD213&gt;//&lt;/color&gt;///". When cur exceeds max the
    /// second loop does not run.
    /// </summary>
    private string GetSignStr(string sign, int max, int cur)
    {
        string content = "<color=#" + "4DD213" + ">";
        for (int i = 0; i < cur; i++)
        {
            content += sign;
        }
        content += "</color>";
        int len = max - cur;
        for (int i = 0; i < len; i++)
        {
            content += sign;
        }
        return content;
    }

    /// <summary>
    /// Lets the parent list push a new sort order, applying it to the live skin at once.
    /// </summary>
    public void SetSortLayer(string sortLayerName, int sortingOrder)
    {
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
        Model<WalletModel, WalletModelEvent>.Instance.AddEventListener(WalletModelEvent.GoldUpdate, GoldUpdateHandler);
        UIEventListener.Get(m_AcceptBtn.gameObject).onClick = AcceptClickHandler;
    }
    protected override void RemoveEvent()
    {
        Model<WalletModel, WalletModelEvent>.Instance.RemoveEventListener(WalletModelEvent.GoldUpdate, GoldUpdateHandler);
        UIEventListener.Get(m_AcceptBtn.gameObject).onClick = null;
        base.RemoveEvent();
    }

    private void GoldUpdateHandler(IEventListener<WalletModelEvent> target, object args)
    {
        // Uses the same cost lookup as Refresh; the text turns red only when gold is strictly
        // below the cost.
        var immigrantLo = RecruitCostConfigLO.Get(Model<RiskerModel, RiskerModelEvent>.Instance.ResidentAmount + 1);
        if (immigrantLo != null)
        {
            if (Model<WalletModel, WalletModelEvent>.Instance.Gold < immigrantLo.Cost)
            {
                m_AcceptBtnText.color = GoldNotEnoughColor;
            }
            else
            {
                m_AcceptBtnText.color = GoldNormalColor;
            }
        }
    }

    private void AcceptClickHandler(PointerEventData eData)
    {
        // The cap is looked up by the number of enabled map parts; with no matching row the limit
        // is 0, so every accept is refused.
        ResidentLimitConfigLO config = ResidentLimitConfigLO.Get(Singleton<MapManager>.Instance.MapPartEnableAmount);
        int enableLimit = config != null ? config.Limit : 0;
        if (Model<RiskerModel, RiskerModelEvent>.Instance.ResidentAmount >= enableLimit)
        {
            Singleton<PopMgr>.Instance.Show("接纳的居民已达上限，探索新区域可提高居民上限。");
            return;
        }

        // Gold is deducted before AcceptImmigrant is called; when no cost row exists, the click
        // does nothing.
        var immigrantLo = RecruitCostConfigLO.Get(Model<RiskerModel, RiskerModelEvent>.Instance.ResidentAmount + 1);
        if (immigrantLo!=null)
        {
            if (Model<WalletModel, WalletModelEvent>.Instance.Gold < immigrantLo.Cost)
            {
                Singleton<PopMgr>.Instance.Show("金币不足");
                return;
            }

            Model<WalletModel, WalletModelEvent>.Instance.Gold -= immigrantLo.Cost;
            Model<RiskerModel, RiskerModelEvent>.Instance.AcceptImmigrant(m_Id);
        }
    }

    public override void Hide()
    {
        // The skin goes back to the pool before the base hide, and the field is cleared so the
        // next Refresh builds a fresh one.
        if (m_Skin != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_Skin);
            m_Skin = null;
        }
        base.Hide();
    }
}
