/*
 * Shows one resident's survival needs as a row in a scrolling list. Open takes a RiskerVo as
 * arg[0]. UpdateActorInfo then looks up the live ResidentActor on the map by that Vo's Id and
 * copies the name, level, sex icon, energy, health, satiation, recreation and happiness from the
 * actor. The ScrollIndex setter stripes rows by parity, and a click on the SeeSign object replaces
 * the resident list panel with the actor's detail panel.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class ResidentSurvivalItemSubPanel : SubPanel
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

    private Text m_EnergyText;
    private Text m_HealthText;
    private Text m_SatiationText;
    private Text m_RecreationText;
    private Text m_HappinessText;

    protected override void Init()
    {
        base.Init();
        m_Background = DisplayObject.GetComponent<Image>();
        m_MaleIcon = opLogicBase.GetComponent<RawImage>("SexMale");
        m_FemaleIcon = opLogicBase.GetComponent<RawImage>("SexFemale");
        m_NameText = opLogicBase.GetComponent<Text>("NameText");
        m_LevelText = opLogicBase.GetComponent<Text>("LevelText");
        m_EnergyText = opLogicBase.GetComponent<Text>("EnergyText");
        m_HealthText = opLogicBase.GetComponent<Text>("HealthText");
        m_SatiationText = opLogicBase.GetComponent<Text>("SatiationText");
        m_RecreationText = opLogicBase.GetComponent<Text>("RecreationText");
        m_HappinessText = opLogicBase.GetComponent<Text>("HappinessText");
        m_SeeGo = opLogicBase.GetGameObject("SeeSign");
    }

    public override void Open(params object[] arg)
    {
        base.Open(arg);
        // arg[0] must be a RiskerVo. Only its Id is read, both here and in the click handler.
        m_Vo = (RiskerVo) arg[0];
        UpdateActorInfo();
    }

    private void UpdateActorInfo()
    {
        var unit = Singleton<MapManager>.Instance.GetActor<ResidentActor>(m_Vo.Id);
        // When no actor with that Id is on the map, nothing is written, so the row keeps whatever
        // it showed before.
        if (null != unit)
        {
            // A sex value other than Male or Female leaves both icons unchanged.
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
            // The need values are shown as their plain ToString, with no scaling or percent sign.
            m_EnergyText.text = unit.ProVo.Energy.ToString();
            m_HealthText.text = unit.ProVo.Health.ToString();
            m_SatiationText.text = unit.ProVo.Satiation.ToString();
            m_RecreationText.text = unit.ProVo.Recreation.ToString();
            m_HappinessText.text = unit.ProVo.Happiness.ToString();
        }
    }

    public override int ScrollIndex
    {
        get => m_ScrollIndex;
        set
        {
            m_ScrollIndex = value;
            // Index 0 gives LineColor and index 1 gives white, so adjacent rows alternate.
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
        // The list panel closes first, then the detail panel opens on the StatePanel layer with
        // this resident's Id.
        Singleton<UIManager>.Instance.Close(typeof(ResidentPanel));
        Singleton<UIManager>.Instance.Open(typeof(ActorPanel), LayerType.StatePanel, m_Vo.Id);
    }

    public override GameObject ClickRespondObject => m_SeeGo;
}
