/*
 * Fills one row of the resident nature list from a RiskerVo. Open stores the value object and
 * looks up the live ResidentActor by its Id, then shows the actor's sex icon, name, level and
 * three nature labels, each tinted by its gain type. The row background alternates by ScrollIndex.
 * Clicking the SeeSign object closes ResidentPanel and opens ActorPanel for the same resident id.
 * Init resolves every widget that UpdateActorInfo and the event methods write to, so it has to run
 * before them.
 */
using DG.Tweening;
using System.Numerics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ResidentNatureItemSubPanel : SubPanel
{
    public override int ScrollIndex
    {
        get { return m_ScrollIndex; }
        // Odd indexes get opaque white and even ones get LineColor, so rows alternate: index 3
        // gives 3 % 2 = 1 and white, while index 4 gives 0 and LineColor. A negative index gives a
        // remainder of 0 or less, so it also takes LineColor.
        set
        {
            m_ScrollIndex = value;
            if (m_ScrollIndex % 2 > 0)
            {
                m_Background.color = global::UnityEngine.Color.white;
            }
            else
            {
                m_Background.color = LineColor;
            }
        }
    }

    public override GameObject ClickRespondObject
    {
        get
        {
            return m_SeeGo;
        }
    }

    #region UI
    private RiskerVo m_Vo;
    private Image m_Background;
    private RawImage m_MaleIcon;
    private RawImage m_FemaleIcon;
    private GameObject m_SeeGo;
    private Text m_NameText;
    #endregion

    private Text m_LevelText;
    private Text m_NatureText_1;
    private Text m_NatureText_2;
    private Text m_NatureText_3;

    /// <summary>
    /// White at alpha 0.001, which is nearly invisible, used for even rows.
    /// </summary>
    private static readonly global::UnityEngine.Color LineColor = new global::UnityEngine.Color(1f, 1f, 1f, 0.001f);

    private static readonly global::UnityEngine.Color UsefulNatureColor = new global::UnityEngine.Color(20 / 255f, 186 / 255f, 211 / 255f);
    private static readonly global::UnityEngine.Color HarmfulNatureColor = new global::UnityEngine.Color(211 / 255f, 56 / 255f, 20 / 255f);

    protected override void Init()
    {
        base.Init();

        m_Background = DisplayObject.GetComponent<Image>();

        m_MaleIcon = opLogicBase.GetComponent<RawImage>("SexMale");
        m_FemaleIcon = opLogicBase.GetComponent<RawImage>("SexFemale");
        m_NameText = opLogicBase.GetComponent<Text>("NameText");
        m_LevelText = opLogicBase.GetComponent<Text>("LevelText");
        m_NatureText_1 = opLogicBase.GetComponent<Text>("NatureText_1");
        m_NatureText_2 = opLogicBase.GetComponent<Text>("NatureText_2");
        m_NatureText_3 = opLogicBase.GetComponent<Text>("NatureText_3");

        m_SeeGo = opLogicBase.GetGameObject("SeeSign");
    }

    public override void Open(params object[] arg)
    {
        base.Open(arg);

        // arg[0] must be a RiskerVo, and the cast throws on any other type. m_Vo has to be set
        // before UpdateActorInfo reads its Id.
        m_Vo = (RiskerVo)arg[0];

        UpdateActorInfo();
    }

    private void UpdateActorInfo()
    {
        ResidentActor ra = Singleton<MapManager>.Instance.GetActor<ResidentActor>(m_Vo.Id);

        // With no actor on the map for this id, the row keeps whatever it showed before, including
        // text from an earlier Open.
        if (ra != null)
        {
            // A sex value other than Male or Female leaves both icons in their previous state.
            switch (ra.ResidentVo.Sex)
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

            m_NameText.text = ra.Name;
            m_LevelText.text = ra.Level.ToString();
            // Natures is indexed 0 to 2 directly, so the actor needs at least three natures, and
            // each config's Name is read without a null check.
            Actor.NatureConfigLO cfg0 = Actor.NatureConfigLO.Get(ra.Natures[0]);
            Actor.NatureConfigLO cfg1 = Actor.NatureConfigLO.Get(ra.Natures[1]);
            Actor.NatureConfigLO cfg2 = Actor.NatureConfigLO.Get(ra.Natures[2]);

            m_NatureText_1.text = cfg0.Name;
            m_NatureText_1.color = GetNatureColor(cfg0);
            m_NatureText_2.text = cfg1.Name;
            m_NatureText_2.color = GetNatureColor(cfg1);
            m_NatureText_3.text = cfg2.Name;
            m_NatureText_3.color = GetNatureColor(cfg2);
        }
    }

    private UnityEngine.Color GetNatureColor(Actor.NatureConfigLO lo)
    {
        // Normal and any unlisted gain type fall back to white; only Good and Bad get the useful
        // and harmful tints.
        switch (lo.EffectType)
        {
            case GainType.Normal:
                return global::UnityEngine.Color.white;
            case GainType.Good:
                return UsefulNatureColor;
            case GainType.Bad:
                return HarmfulNatureColor;
            default:
                return global::UnityEngine.Color.white;
        }
    }

    // 单击了此面板
    private void ClickHandler(PointerEventData pData)
    {
        // ResidentPanel is closed first, then ActorPanel opens on the StatePanel layer with the
        // resident id as its only argument.
        Singleton<UIManager>.Instance.Close(typeof(ResidentPanel));
        Singleton<UIManager>.Instance.Open(typeof(ActorPanel), LayerType.StatePanel, new object[]{m_Vo.Id});
    }

    #region Event
    protected override void AddEvent()
    {
        base.AddEvent();

        // The listener sits on m_SeeGo, the same object exposed as ClickRespondObject, and
        // RemoveEvent clears it under the same key.
        UIEventListener.Get(m_SeeGo, "Click_MapDown").onClick = ClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        
        UIEventListener.Get(m_SeeGo, "Click_MapDown").onClick = null;
    }
    #endregion
}
