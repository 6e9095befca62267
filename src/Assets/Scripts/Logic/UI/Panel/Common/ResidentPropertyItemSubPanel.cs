/*
 * Shows one resident's health, attack, defence and speed stats as a row in a scrolling list. Open
 * takes a RiskerVo as arg[0]. UpdateActorInfo then looks up the live ResidentActor on the map by
 * that Vo's Id and copies the name, level, sex icon and stats from the actor, not from the Vo. The
 * ScrollIndex setter stripes rows by parity, and a click on the SeeSign object replaces the
 * resident list panel with the actor's detail panel.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class ResidentPropertyItemSubPanel : SubPanel
{
    /// <summary>
    /// Nearly transparent white, used for even rows.
    /// </summary>
    private static readonly Color LineColor = new Color(1f, 1f, 1f, 0.001f);
    private RiskerVo m_Vo;

    private Image m_Background;
    private RawImage m_MaleIcon;

    private RawImage m_FemaleIcon;
    private GameObject m_SeeGo;
    private Text m_NameText;
    private Text m_LevelText;

    private Text m_HpText;
    private Text m_AtkText;
    private Text m_DefText;
    private Text m_MoveSpeedText;
    private Text m_WorkSpeedText;
    private Text m_ResearchSpeedText;

    protected override void Init()
    {
        base.Init();
        m_Background = DisplayObject.GetComponent<Image>();
        m_MaleIcon = opLogicBase.GetComponent<RawImage>("SexMale");
        m_FemaleIcon = opLogicBase.GetComponent<RawImage>("SexFemale");
        m_NameText = opLogicBase.GetComponent<Text>("NameText");
        m_LevelText = opLogicBase.GetComponent<Text>("LevelText");
        m_HpText = opLogicBase.GetComponent<Text>("HpText");
        m_AtkText = opLogicBase.GetComponent<Text>("AtkText");
        m_DefText = opLogicBase.GetComponent<Text>("DefText");
        m_MoveSpeedText = opLogicBase.GetComponent<Text>("MoveSpeedText");
        m_WorkSpeedText = opLogicBase.GetComponent<Text>("WorkSpeedText");
        m_ResearchSpeedText = opLogicBase.GetComponent<Text>("ResearchSpeedText");
        m_SeeGo = opLogicBase.GetGameObject("SeeSign");
    }

    public override void Open(params object[] arg)
    {
        base.Open(arg);
        // arg[0] must be a RiskerVo. Only its Id is read, for the map lookup here and for the
        // click handler later.
        m_Vo = (RiskerVo) arg[0];
        UpdateActorInfo();
    }

    private void UpdateActorInfo()
    {
        var unit = Singleton<MapManager>.Instance.GetActor<ResidentActor>(m_Vo.Id);
        // When no actor with that Id is on the map, nothing is written, so the row keeps whatever
        // texts and icons it had before.
        if (null != unit)
        {
            // A sex value other than Male or Female leaves both icons as they were.
            switch (unit.ResidentVo.Sex)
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

            var pFactor = Model<RiskerModel, RiskerModelEvent>.Instance.ProFactor;
            m_NameText.text = unit.Name;
            m_LevelText.text = unit.Level.ToString();
            m_HpText.text = unit.ProVo.HpMax.ToString();
            m_AtkText.text = unit.ProVo.Atk.ToString();
            m_DefText.text = unit.ProVo.Def.ToString();
            // Move speed is shown relative to the model's ProFactor.MoveSpeed, then floored: a
            // speed of 3 against a factor of 2 gives 1.5 * 100 = 150, shown as "150%".
            m_MoveSpeedText.text = (Mathf.FloorToInt(unit.ProVo.MoveSpeed / pFactor.MoveSpeed * 100)) + "%";
            // Work and research speed are offsets from 1: a WorkSpeed of 0.25 gives (1 + 0.25) *
            // 100 = 125, shown as "125%", and 0 shows "100%".
            m_WorkSpeedText.text = (Mathf.FloorToInt((1 + unit.ProVo.WorkSpeed) * 100)) + "%";
            m_ResearchSpeedText.text = (Mathf.FloorToInt((1 + unit.ProVo.ResearchSpeed) * 100)) + "%";
        }
    }

    public override int ScrollIndex
    {
        get => m_ScrollIndex;
        set
        {
            m_ScrollIndex = value;
            // Index 0 gives 0 % 2 = 0, so LineColor; index 1 gives white, so the rows alternate.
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
        // The list panel closes before the detail panel opens on the StatePanel layer with this
        // resident's Id.
        Singleton<UIManager>.Instance.Close(typeof(ResidentPanel));
        Singleton<UIManager>.Instance.Open(typeof(ActorPanel), LayerType.StatePanel, m_Vo.Id);
    }

    public override GameObject ClickRespondObject => m_SeeGo;
}
