/*
 * Renders one row of the resident table for the RiskerVo passed to Open. The shown values come
 * from the ResidentActor found on the map by the vo's Id, not from the vo itself; if no such actor
 * exists, the widgets keep their previous content. Setting ScrollIndex stripes the row background.
 * Clicking SeeSign closes ResidentPanel and opens ActorPanel for this resident.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 远行者队长属性 
/// </summary>
public class ResidentAbilityItemSubPanel : SubPanel
{
    protected override void Init()
    {
        base.Init();

        // The striping Image sits on the row's root object, not on a named child.
        m_Background = DisplayObject.GetComponent<Image>();

        m_MaleIcon = opLogicBase.GetComponent<RawImage>("SexMale");
        m_FemaleIcon = opLogicBase.GetComponent<RawImage>("SexFemale");
        m_NameText = opLogicBase.GetComponent<Text>("NameText");
        m_LevelText = opLogicBase.GetComponent<Text>("LevelText");
        m_BattleAbilityText = opLogicBase.GetComponent<Text>("BattleAbilityText");
        m_WorkAbilityText = opLogicBase.GetComponent<Text>("WorkAbilityText");
        m_ExploreAbilityText = opLogicBase.GetComponent<Text>("ExploreAbilityText");
        m_ResearchAbilityText= opLogicBase.GetComponent<Text>("ResearchAbilityText");
        m_RankText = opLogicBase.GetComponent<Text>("RankText");
        m_StateText = opLogicBase.GetComponent<Text>("StateText");
        m_SeeGo = opLogicBase.GetGameObject("SeeSign");
    }

    public override void Open(params object[] arg)
    {
        base.Open(arg);

        // arg[0] must be a RiskerVo; only its Id is used to find the actor.
        m_Vo = (RiskerVo)arg[0];

        this.UpdateActorInfo();
    }

    private void UpdateActorInfo()
    {
        ResidentActor risker = Singleton<MapManager>.Instance.GetActor<ResidentActor>(m_Vo.Id);
        if (risker != null)
        {
            // Any sex value other than Male or Female leaves both icons as they were.
            switch (risker.ResidentVo.Sex)
            {
                case SexType.Male:
                    m_MaleIcon.gameObject.SetActive(true);
                    m_FemaleIcon.gameObject.SetActive(false);
                    break;
                case SexType.Female:
                    m_MaleIcon.gameObject.SetActive(false);
                    m_FemaleIcon.gameObject.SetActive(true);
                    break;
            }
            m_NameText.text = risker.Name;
            m_LevelText.text = risker.Level.ToString();
            // Each ability cell shows the current value followed by the base value in parentheses
            // coloured #D0FF4C; for example, 12 with a base of 10 becomes "12(10)" with "(10)"
            // coloured.
            m_BattleAbilityText.text = risker.ProVo.BattleAbility + ColorUtils.SetTextColor("(" + risker.BaseProVo.BaseBattleAbility + ")", "#D0FF4C");
            m_WorkAbilityText.text = risker.ProVo.WorkAbility + ColorUtils.SetTextColor("(" + risker.BaseProVo.BaseWorkAbility + ")", "#D0FF4C");
            m_ExploreAbilityText.text = risker.ProVo.ExploreAbility + ColorUtils.SetTextColor("(" + risker.BaseProVo.BaseExploreAbility + ")", "#D0FF4C");
            m_ResearchAbilityText.text = risker.ProVo.ResearchAbility + ColorUtils.SetTextColor("(" + risker.BaseProVo.BaseResearchAbility + ")", "#D0FF4C");

            // The RankText cell shows the actor's Gold.
            m_RankText.text = risker.Gold.ToString();

            m_StateText.text = ActorProUtils.GetStateDesc(risker.IdeaStateType);
        }
    }

    public override int ScrollIndex
    {
        get
        {
            return m_ScrollIndex;
        }
        set
        {
            m_ScrollIndex = value;
            // Odd indices get white and even ones LineColor; for example, index 3 is white and
            // index 4 is nearly transparent.
            if ((m_ScrollIndex % 2) > 0)
            {
                m_Background.color = Color.white;
            }
            else
            {
                m_Background.color = LineColor;
            }
        }
    }

    protected override void AddEvent()
    {
        base.AddEvent();

        UIEventListener.Get(m_SeeGo, "Click_MapDown").onClick = ClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();

        UIEventListener.Get(m_SeeGo, "Click_MapDown").onClick = null;
    }

    private void ClickHandler(PointerEventData pData)
    {
        // ResidentPanel is closed before ActorPanel opens on the StatePanel layer with this
        // resident's id.
        Singleton<UIManager>.Instance.Close(typeof(ResidentPanel));
        Singleton<UIManager>.Instance.Open(typeof(ActorPanel), LayerType.StatePanel, m_Vo.Id);
    }

    public override GameObject ClickRespondObject
    {
        get
        {
            return m_SeeGo;
        }
    }

    private RiskerVo m_Vo;

    private Image m_Background;
    private RawImage m_MaleIcon;
    private RawImage m_FemaleIcon;
    private GameObject m_SeeGo;

    private Text m_NameText;
    private Text m_LevelText;

    private Text m_BattleAbilityText;
    private Text m_WorkAbilityText;
    private Text m_ExploreAbilityText;
    private Text m_ResearchAbilityText;

    private Text m_RankText;
    private Text m_StateText;

    /// <summary>
    /// An alpha of 0.001 makes even rows almost invisible.
    /// </summary>
    private readonly static Color LineColor = new Color(1, 1, 1, 0.001f);
}
