/*
 * Fills one row of the resident table from a RiskerVo. It looks up the resident's actor on the map
 * by Id and shows the sex icon, name, level and the seven equipped items through child icon
 * panels. The row background alternates by ScrollIndex. Clicking the row's "SeeSign" object closes
 * the resident panel and opens that resident's actor panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ResidentEquipItemSubPanel : SubPanel
{
    /// <summary>
    /// White with near-zero alpha, so even rows look almost transparent next to the white odd rows.
    /// </summary>
    private static readonly Color LineColor = new Color(1.0f, 1.0f, 1.0f, 0.001f);

    private RiskerVo m_Vo;

    private Image m_Background;
    private RawImage m_MaleIcon;
    private RawImage m_FemaleIcon;
    private GameObject m_SeeGo;
    private Text m_NameText;
    private Text m_LevelText;
    private ResidentWeaponEquipIconSubPanel m_Weapon;
    private ResidentEquipIconSubPanel m_Hat;
    private ResidentEquipIconSubPanel m_Coat;
    private ResidentEquipIconSubPanel m_Glove;
    private ResidentEquipIconSubPanel m_Shoe;
    private ResidentEquipIconSubPanel m_Necklace;
    private ResidentEquipIconSubPanel m_Ring;

    protected override void Init()
    {
        base.Init();

        // Taken from the row's own object rather than a child, so the stripe colour covers the
        // whole row.
        m_Background = DisplayObject.GetComponent<Image>();
        m_MaleIcon = opLogicBase.GetComponent<RawImage>("SexMale");
        m_FemaleIcon = opLogicBase.GetComponent<RawImage>("SexFemale");
        m_NameText = opLogicBase.GetComponent<Text>("NameText");
        m_LevelText = opLogicBase.GetComponent<Text>("LevelText");

        m_Weapon = new ResidentWeaponEquipIconSubPanel();
        m_Hat = new ResidentEquipIconSubPanel();
        m_Coat = new ResidentEquipIconSubPanel();
        m_Glove = new ResidentEquipIconSubPanel();
        m_Shoe = new ResidentEquipIconSubPanel();
        m_Necklace = new ResidentEquipIconSubPanel();
        m_Ring = new ResidentEquipIconSubPanel();

        m_Weapon.SetDisplayObject(opLogicBase.GetGameObject("Weapon"));
        m_Hat.SetDisplayObject(opLogicBase.GetGameObject("Hat"));
        m_Coat.SetDisplayObject(opLogicBase.GetGameObject("Coat"));
        m_Glove.SetDisplayObject(opLogicBase.GetGameObject("Glove"));
        m_Shoe.SetDisplayObject(opLogicBase.GetGameObject("Shoe"));
        m_Necklace.SetDisplayObject(opLogicBase.GetGameObject("Necklace"));
        m_Ring.SetDisplayObject(opLogicBase.GetGameObject("Ring"));

        m_SeeGo = opLogicBase.GetGameObject("SeeSign");
    }

    public override void Open(params object[] arg)
    {
        base.Open(arg);

        // The RiskerVo is kept so ClickHandler can pass its Id later.
        m_Vo = (RiskerVo)arg[0];

        UpdateActorInfo();
    }

    private void UpdateActorInfo()
    {
        // Name, level, sex and equipment come from the live actor, not from the RiskerVo. If no
        // actor with this Id is found, the row's widgets are left as they were.
        ResidentActor unit = Singleton<MapManager>.Instance.GetActor<ResidentActor>(m_Vo.Id);
        if (unit != null)
        {
            // A Sex value other than Male or Female leaves both icons at their previous
            // visibility.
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

            m_NameText.text = unit.Name;
            m_LevelText.text = unit.Level.ToString();

            // The weapon slot uses its own panel type, which picks a melee, gun or bomb icon; the
            // other six slots share one icon panel type.
            m_Weapon.Open(unit.GetUsingEquip(ItemType.Weapon));
            m_Hat.Open(unit.GetUsingEquip(ItemType.Hat));
            m_Coat.Open(unit.GetUsingEquip(ItemType.Coat));
            m_Glove.Open(unit.GetUsingEquip(ItemType.Glove));
            m_Shoe.Open(unit.GetUsingEquip(ItemType.Shoe));
            m_Necklace.Open(unit.GetUsingEquip(ItemType.Necklace));
            m_Ring.Open(unit.GetUsingEquip(ItemType.Ring));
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
            // Odd indexes get white and even ones LineColor. Index 3 gives 3 % 2 = 1, so white;
            // index 4 gives 0, so LineColor. A negative odd index gives -1, so it also gets
            // LineColor.
            if (m_ScrollIndex % 2 > 0)
                m_Background.color = Color.white;
            else
                m_Background.color = LineColor;
        }
    }

    protected override void AddEvent()
    {
        base.AddEvent();

        // RemoveEvent clears the same "Click_MapDown" key on the same object.
        UIEventListener.Get(m_SeeGo, "Click_MapDown").onClick = ClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();

        UIEventListener.Get(m_SeeGo, "Click_MapDown").onClick = null;
    }

    private void ClickHandler(PointerEventData pData)
    {
        // The resident panel is closed before the actor panel opens on the StatePanel layer with
        // this resident's Id.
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
}
