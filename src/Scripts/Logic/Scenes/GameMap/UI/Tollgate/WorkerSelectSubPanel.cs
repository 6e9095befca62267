/*
 * One row of a scrollable list that shows a risker's details and a selection state. Init looks up
 * the child widgets by name and clears the selection. Open takes a RiskerVo as its first argument
 * and fills the row from the matching ResidentActor on the map. IsSelect toggles the check box and
 * the select bar, and ScrollIndex colours the background by whether the row index is odd or even.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> 人员选择列表子面板 </summary>
public class WorkerSelectSubPanel : SubPanel
{
    private RiskerVo m_Vo;
    /// <summary>
    /// Near-transparent white used for the background of even rows.
    /// </summary>
    private static readonly Color LineColor = new Color(1, 1, 1, 0.001f);

    private Image m_Background;
    private Image m_SelectBar;
    private RawImage m_MaleIcon;
    private RawImage m_FemaleIcon;
    private RawImage m_CheckBoxOn;//选中状态
    private Text m_NameText;
    private Text m_LevelText;
    private Text m_BattleAbilityText;
    private Text m_WorkAbilityText;
    private Text m_ExploreAbilityText;
    private Text m_ResearchAbilityText;
    private Text m_StateText;

    private bool m_IsSelect;

    #region Public
    protected override void Init()
    {
        base.Init();

        // The background is taken from the panel's own object; every other widget is found by its
        // child name.
        m_Background = DisplayObject.GetComponent<Image>();
        m_MaleIcon = opLogicBase.GetComponent<RawImage>("SexMale");
        m_FemaleIcon = opLogicBase.GetComponent<RawImage>("SexFemale");
        m_CheckBoxOn = opLogicBase.GetComponent<RawImage>("CheckBoxOn");
        m_SelectBar = opLogicBase.GetComponent<Image>("SelectBar");
        m_NameText = opLogicBase.GetComponent<Text>("NameText");
        m_LevelText = opLogicBase.GetComponent<Text>("LevelText");
        m_BattleAbilityText = opLogicBase.GetComponent<Text>("BattleAbilityText");
        m_WorkAbilityText = opLogicBase.GetComponent<Text>("WorkAbilityText");
        m_ExploreAbilityText = opLogicBase.GetComponent<Text>("ExploreAbilityText");
        m_ResearchAbilityText = opLogicBase.GetComponent<Text>("ResearchAbilityText");
        m_StateText = opLogicBase.GetComponent<Text>("StateText");

        // Applies the unselected look to the check box and the select bar right after lookup.
        IsSelect = false;
    }
    public override void Open(params object[] arg)
    {
        base.Open(arg);

        // arg[0] must be a RiskerVo, otherwise the cast throws. The selection is cleared after the
        // fill, so a reused row never shows the previous selection.
        m_Vo = (RiskerVo)arg[0];
        UpdateActorInfo();

        IsSelect = false;
    }
    #endregion

    private void UpdateActorInfo()
    {
        var actor = Singleton<MapManager>.Instance.GetActor<ResidentActor>(m_Vo.Id);
        // If no ResidentActor with this id is on the map, every widget keeps its previous content.
        if (actor != null)
        {
            // A sex other than Male or Female leaves both icons as they were.
            switch (actor.ResidentVo.Sex)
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

            m_NameText.text = actor.Name;
            m_LevelText.text = "Lv." + actor.Level;
            m_BattleAbilityText.text = actor.ProVo.BattleAbility.ToString();
            m_WorkAbilityText.text = actor.ProVo.WorkAbility.ToString();
            m_ExploreAbilityText.text = actor.ProVo.ExploreAbility.ToString();
            m_ResearchAbilityText.text = actor.ProVo.ResearchAbility.ToString();

            // The state text comes from ActorProUtils for this actor.
            m_StateText.text = ActorProUtils.GetRiskerStateDesc(actor);
        }
    }
    public bool IsSelect
    {
        get { return m_IsSelect; }
        set
        {
            m_IsSelect = value;
            // The check box and the select bar are enabled or disabled together with the flag, so
            // they always match it.
            m_CheckBoxOn.enabled = m_IsSelect;
            m_SelectBar.enabled = m_IsSelect;
        }
    }
    public override int ScrollIndex
    {
        get { return m_ScrollIndex; }
        set
        {
            // Odd rows get a white background and even rows get LineColor. Example: 3 % 2 = 1
            // gives white, and 4 % 2 = 0 gives LineColor. A negative index such as -1 gives -1,
            // which also gets LineColor.
            m_ScrollIndex = value;
            //判断列表奇偶
            if (m_ScrollIndex % 2 > 0)
                m_Background.color = Color.white;
            else
                m_Background.color = LineColor;
        }
    }
    public RiskerVo Vo
    {
        get { return m_Vo; }
    }
}
