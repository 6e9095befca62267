/*
 * One selectable row in an exploring actor list. It shows a risker's sex icon, name, level,
 * abilities, stats and state, plus a selection mark and a background that alternates by scroll
 * position. Open stores the RiskerVo, fills the fields from the ResidentActor found on the map by
 * the same id, and resets the selection. IsSelect shows or hides the check mark and select bar
 * together.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 探险中的人物选择项
/// </summary>
public class ExploreActorSelectSubPanel : SubPanel
{
    /// <summary>
    /// Near-transparent white used as the background of even rows.
    /// </summary>
    static readonly Color LineColor = new Color(1, 1, 1, 0.001f);

    RiskerVo m_Vo;

    Image m_Background;
    RawImage m_CheckBoxOn;
    Image m_SelectBar;
    RawImage m_SexMaleIcon;
    RawImage m_SexFemaleIcon;
    Text m_NameText;
    Text m_LevelText;
    Text m_BattleAblityText;
    Text m_ExploreAblityText;
    Text m_HpText;
    Text m_AtkText;
    Text m_DefText;
    Text m_StateText;
    bool m_IsSelect;

    protected override void Init()
    {
        base.Init();
        m_Background = DisplayObject.GetComponent<Image>();
        m_CheckBoxOn = opLogicBase.GetComponent<RawImage>("CheckBoxOn");
        m_SelectBar = opLogicBase.GetComponent<Image>("SelectBar");
        m_SexMaleIcon = opLogicBase.GetComponent<RawImage>("SexMale");
        m_SexFemaleIcon = opLogicBase.GetComponent<RawImage>("SexFemale");
        m_NameText = opLogicBase.GetComponent<Text>("NameText");
        m_LevelText = opLogicBase.GetComponent<Text>("LevelText");
        m_BattleAblityText = opLogicBase.GetComponent<Text>("BattleAbilityText");
        m_ExploreAblityText = opLogicBase.GetComponent<Text>("ExploreAbilityText");
        m_HpText = opLogicBase.GetComponent<Text>("HpText");
        m_AtkText = opLogicBase.GetComponent<Text>("AtkText");
        m_DefText = opLogicBase.GetComponent<Text>("DefText");
        m_StateText = opLogicBase.GetComponent<Text>("StateText");
        // Starts unselected, so the check mark and bar begin hidden.
        IsSelect = false;
    }

    public override void Open(params object[] arg)
    {
        base.Open(arg);
        m_Vo = (RiskerVo)arg[0];
        UpdateActorInfo();
        IsSelect = false;
    }

    void UpdateActorInfo()
    {
        ResidentActor actor = Singleton<MapManager>.Instance.GetActor<ResidentActor>(m_Vo.Id);
        // If no actor with the Vo's id is on the map, every field keeps its previous content.
        if (actor != null)
        {
            // Any other sex value leaves both icons as they were.
            switch (actor.ResidentVo.Sex)
            {
                case SexType.Male:
                    m_SexMaleIcon.gameObject.SetActive(true);
                    m_SexFemaleIcon.gameObject.SetActive(false);
                    break;
                case SexType.Female:
                    m_SexMaleIcon.gameObject.SetActive(false);
                    m_SexFemaleIcon.gameObject.SetActive(true);
                    break;
            }
            m_NameText.text = actor.Name;
            m_LevelText.text = "Lv." + actor.Level;
            m_BattleAblityText.text = actor.ProVo.BattleAbility.ToString();
            m_ExploreAblityText.text = actor.ProVo.ExploreAbility.ToString();
            m_HpText.text = actor.ProVo.HpMax.ToString();
            m_AtkText.text = actor.ProVo.Atk.ToString();
            m_DefText.text = actor.ProVo.Def.ToString();
            m_StateText.text = ActorProUtils.GetStateDesc(actor.IdeaStateType);
        }
    }

    public bool IsSelect
    {
        get { return m_IsSelect; }
        set
        {
            m_IsSelect = value;
            m_CheckBoxOn.enabled = m_IsSelect;
            m_SelectBar.enabled = m_IsSelect;
        }
    }

    public override int ScrollIndex
    {
        get { return m_ScrollIndex; }
        set
        {
            m_ScrollIndex = value;
            // Odd indices get opaque white; even and negative ones get LineColor. For example, 3 %
            // 2 = 1 gives white, while 4 and -1 give LineColor.
            if (m_ScrollIndex % 2 > 0)
            {
                m_Background.color = Color.white;
            }
            else
            {
                m_Background.color = LineColor;
            }
        }
    }

    public RiskerVo Vo { get { return m_Vo; } }
}
