/*
 * Shows one resident actor's details: name, sex, traits, abilities, needs, equipment, current
 * behaviour and a pooled skin preview. Init looks up every widget by object name once; Open takes
 * the actor id from args[0], wires the needs tooltips and calls ResetActor, which moves the event
 * listeners to the new actor, redraws everything through UpdateInfo, points the camera and
 * highlights the actor's home building. After that each actor event re-runs only its own handler,
 * because the handlers double as the redraw steps UpdateInfo calls with null arguments. Close
 * reverses the camera lock and follow, the skin and the highlight, then drops the actor.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ActorPanel : Panel, ICameraLockHandler
{

    /// <summary>
    /// Trait text colours as RGB fractions: the first for Good traits, the second for Bad ones;
    /// Normal traits stay white.
    /// </summary>
    private static readonly Color UsefulNatureColor = new Color(0.078f, 0.729f, 0.827f);
    private static readonly Color HarmfulNatureColor = new Color(0.827f, 0.219f, 0.078f);


    private GameButton m_CloseBtn;
    /// <summary>
    /// Confirms and then expels the shown actor through ExpelClickHandler.
    /// </summary>
    private GameButton m_ExpelBtnBtn;

    private GameObject m_SexMale;
    private GameObject m_SexFemale;

    private Text m_NameText;
    private Text m_LevelText;
    private Text m_GoldText;
    private Text m_BehaviorDescText;
    /// <summary>
    /// Three parallel entries each: index i shows and explains m_Actor.Natures[i], so the actor
    /// must have at least three natures.
    /// </summary>
    private List<Text> m_Talents;
    private List<TooltipBinder> m_TalentTooltips;

    private Text m_EnergyText;
    private Text m_HealthText;
    private Text m_SatiationText;
    private Text m_RecreationText;
    private Text m_HappinessText;

    private TooltipBinder m_EnergyTooltip;
    private TooltipBinder m_HealthTooltip;
    private TooltipBinder m_SatiationTooltip;
    private TooltipBinder m_RecreationTooltip;
    private TooltipBinder m_HappinessTooltip;

    private Text m_BattleAbilityText;
    private Text m_ExploreAbilityText;
    private Text m_WorkAbilityText;
    private Text m_ResearchAbilityText;
    private TooltipBinder m_WeaponTooltip;
    private TooltipBinder m_HatTooltip;
    private TooltipBinder m_CoatTooltip;
    private TooltipBinder m_GloveTooltip;
    private TooltipBinder m_ShoeTooltip;
    private TooltipBinder m_NecklaceTooltip;
    private TooltipBinder m_RingTooltip;

    private Text m_WeaponText;
    private Text m_HatText;
    private Text m_CoatText;
    private Text m_GloveText;
    private Text m_ShoeText;
    private Text m_NecklaceText;
    private Text m_RingText;

    /// <summary>
    /// Parent under which the preview skin is built.
    /// </summary>
    private Transform m_ActorTransform;

    /// <summary>
    /// Pooled preview owned by this panel; it goes back to the pool on every refresh and on Close.
    /// </summary>
    private ResidentActorSkin m_Skin;
    /// <summary>
    /// Actor on display; set by ResetActor and set to null at the end of Close.
    /// </summary>
    private RiskerActor m_Actor;

    //=============================================InitPanel Begin===============================================

    public override void Init(Type uiType)
    {
        base.Init(uiType);
        // Each widget is fetched by its name string, so these strings must match the panel's
        // object names.
        m_CloseBtn = opLogicBase.GetComponent<GameButton>("CloseBtn");
        m_ExpelBtnBtn = opLogicBase.GetComponent<GameButton>("ExpelBtn");

        m_SexMale = opLogicBase.GetGameObject("MaleIcon");
        m_SexFemale = opLogicBase.GetGameObject("FemaleIcon");

        m_NameText = opLogicBase.GetComponent<Text>("ActorNameText");
        m_LevelText = opLogicBase.GetComponent<Text>("LevelValueText");
        m_GoldText = opLogicBase.GetComponent<Text>("GoldValueText");
        m_BehaviorDescText = opLogicBase.GetComponent<Text>("BehaviorDesc");
        m_Talents = new List<Text>();
        // Each TraitsText object carries both a Text and a TooltipBinder, added here in the same
        // order as the tooltip list below.
        m_Talents.Add(opLogicBase.GetComponent<Text>("TraitsText_1"));
        m_Talents.Add(opLogicBase.GetComponent<Text>("TraitsText_2"));
        m_Talents.Add(opLogicBase.GetComponent<Text>("TraitsText_3"));

        m_TalentTooltips = new List<TooltipBinder>();
        m_TalentTooltips.Add(opLogicBase.GetComponent<TooltipBinder>("TraitsText_1"));
        m_TalentTooltips.Add(opLogicBase.GetComponent<TooltipBinder>("TraitsText_2"));
        m_TalentTooltips.Add(opLogicBase.GetComponent<TooltipBinder>("TraitsText_3"));


        m_EnergyText = opLogicBase.GetComponent<Text>("EnergyValue");
        m_HealthText = opLogicBase.GetComponent<Text>("HealthValue");
        m_SatiationText = opLogicBase.GetComponent<Text>("SatiationValue");
        // Recreation and happiness values sit in objects named Entertainment and Mood.
        m_RecreationText = opLogicBase.GetComponent<Text>("EntertainmentValue");
        m_HappinessText = opLogicBase.GetComponent<Text>("MoodValue");
        m_EnergyTooltip = opLogicBase.GetComponent<TooltipBinder>("EnergyInfo");
        m_HealthTooltip = opLogicBase.GetComponent<TooltipBinder>("HealthInfo");
        m_SatiationTooltip = opLogicBase.GetComponent<TooltipBinder>("SatiationInfo");
        m_RecreationTooltip = opLogicBase.GetComponent<TooltipBinder>("EntertainmentInfo");
        m_HappinessTooltip = opLogicBase.GetComponent<TooltipBinder>("MoodInfo");

        m_BattleAbilityText = opLogicBase.GetComponent<Text>("BattleAbilityValue");
        m_ExploreAbilityText = opLogicBase.GetComponent<Text>("ExploreAbilityValue");
        m_WorkAbilityText = opLogicBase.GetComponent<Text>("WorkAbilityValue");
        m_ResearchAbilityText = opLogicBase.GetComponent<Text>("ResearchAbilityValue");
        m_WeaponTooltip = opLogicBase.GetComponent<TooltipBinder>("WeaponInfo");
        m_HatTooltip = opLogicBase.GetComponent<TooltipBinder>("HatInfo");
        m_CoatTooltip = opLogicBase.GetComponent<TooltipBinder>("CoatInfo");
        m_GloveTooltip = opLogicBase.GetComponent<TooltipBinder>("GloveInfo");
        m_ShoeTooltip = opLogicBase.GetComponent<TooltipBinder>("ShoeInfo");
        m_NecklaceTooltip = opLogicBase.GetComponent<TooltipBinder>("NecklaceInfo");
        m_RingTooltip = opLogicBase.GetComponent<TooltipBinder>("RingInfo");

        m_WeaponText = opLogicBase.GetComponent<Text>("WeaponValue");
        m_HatText = opLogicBase.GetComponent<Text>("HatValue");
        m_CoatText = opLogicBase.GetComponent<Text>("CoatValue");
        m_GloveText = opLogicBase.GetComponent<Text>("GloveValue");
        m_ShoeText = opLogicBase.GetComponent<Text>("ShoeValue");
        m_NecklaceText = opLogicBase.GetComponent<Text>("NecklaceValue");
        m_RingText = opLogicBase.GetComponent<Text>("RingValue");

        // This transform becomes the skin's parent in RefreshBaseInfo.
        m_ActorTransform = opLogicBase.GetGameObject("ActorContainer").transform;
    }

    public override void Open(object[] args = null)
    {
        // args[0] must hold a boxed long; a boxed int fails this cast, and the default null args
        // fails on indexing.
        long id = (long)args[0];
        ResetActor(id);
        // Dynamic tooltips build their text when shown, calling GetProTips with the actor id and a
        // property name, so they reflect the values at that moment.
        m_EnergyTooltip.Type = TooltipType.Dynamic;
        m_EnergyTooltip.DynamicDescFunc = GetProTips;
        m_EnergyTooltip.Args = new object[] { id, "Energy" };

        m_HealthTooltip.Type = TooltipType.Dynamic;
        m_HealthTooltip.DynamicDescFunc = GetProTips;
        m_HealthTooltip.Args = new object[] { id, "Health" };

        m_SatiationTooltip.Type = TooltipType.Dynamic;
        m_SatiationTooltip.DynamicDescFunc = GetProTips;
        m_SatiationTooltip.Args = new object[] { id, "Satiation" };

        m_RecreationTooltip.Type = TooltipType.Dynamic;
        m_RecreationTooltip.DynamicDescFunc = GetProTips;
        m_RecreationTooltip.Args = new object[] { id, "Recreation" };

        m_HappinessTooltip.Type = TooltipType.Dynamic;
        // Happiness has its own text builder that needs only the id.
        m_HappinessTooltip.DynamicDescFunc = GetHappinessTips;
        m_HappinessTooltip.Args = new object[] { id };

        // The base opening runs only after the actor and its tooltips are in place.
        base.Open(args);
    }

    private string GetProTips(object[] args)
    {
        // Unpacks the array in the order Open built it: id first, then the property name handed to
        // ActorProUtils.
        long actorId = (long)args[0];
        string proName = (string)args[1];
        return ActorProUtils.GetProTips(actorId, proName);
    }

    private string GetHappinessTips(object[] args)
    {
        return ActorProUtils.GetHappinessTips((long)args[0]);
    }

    //=============================================OpenPanel Socket=============================================

    public void ResetActor(long id)
    {
        // Listeners leave the previous actor first, so its later events no longer redraw this
        // panel.
        RemoveActorEvents();
        m_Actor = Singleton<MapManager>.Instance.GetActor<RiskerActor>(id);
        AddActorEvents();

        // Fills every section and registers this panel as a camera lock handler.
        UpdateInfo();

        // Set Camera
        if (Singleton<BattleManager>.Instance.IsInBattle(m_Actor.Id))
        {
            // An actor in battle is framed by its battle's entry tile, found through the parser at
            // its battle index, rather than by its own display object; both branches zoom to the
            // minimum and use the same follow offset.
            IBattleParser parser = Singleton<BattleManager>.Instance.GetParser(m_Actor.BattleIndex);

            MapTile tile = Model<MapModel, MapModelEventType>.Instance.GetTile(parser.Config.EntryIsoPosition);
            Singleton<CameraManager>.Instance.SetZoomTo(Singleton<CameraManager>.Instance.MinZoom);
            Singleton<CameraManager>.Instance.StartFollow(tile.gameObject, new Vector2(0.5f, 0.3f));
        }
        else
        {
            // Set Camera
            Singleton<CameraManager>.Instance.SetZoomTo(Singleton<CameraManager>.Instance.MinZoom);
            Singleton<CameraManager>.Instance.StartFollow(m_Actor.DisplyObject, new Vector2(0.5f, 0.3f));
        }

        //highlight home building
        if (m_Actor.Home > 0)  // 高亮。
        {
            // A home id above zero marks a home building, whose area and selection stay shown
            // until Close clears the same two flags.
            var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Actor.Home);
            if (build != null)
            {
                build.IsShowAffectArea = true;
                build.IsSelectBuild = true;
            }
        }
    }

    /// <summary>
    /// Part of ICameraLockHandler; the panel joins the camera manager's lock handlers in UpdateInfo
    /// and leaves them in Close.
    /// </summary>
    public bool IsLockCamera
    {
        get { return true; }
    }

    public bool IsLockClick
    {
        get { return false; }
    }

    #region Update State Info

    private void UpdateInfo()
    {
        // Base Info
        RefreshBaseInfo();
        // LevelChangeHandler also calls ExpChangeHandler, so the level text is set here too.
        LevelChangeHandler();
        GoldChangeHandler();

        // Health Info
        EnergyChangeHandler();
        HealthChangeHandler();
        SatiationChangeHandler();
        RecreationChangeHandler();
        HappinessChangeHandler();

        // Equip Info
        EquipChangeHandler();

        // Dafault Behavior Info
        BehaviorChangeHandler();

        // 性别
        switch (m_Actor.ResidentVo.Sex)
        {
            // Sex values other than Male and Female leave both icons as they were.
            case SexType.Male:
                m_SexMale.SetActive(true);
                m_SexFemale.SetActive(false);
                break;
            case SexType.Female:
                m_SexMale.SetActive(false);
                m_SexFemale.SetActive(true);
                break;
        }

        Singleton<CameraManager>.Instance.AddLockHandler(this);
    }

    private void RefreshBaseInfo()
    {
        // 名字
        m_NameText.text = m_Actor.Name;

        // 性格特征
        for (int i = 0, count = m_Talents.Count; i < count; i++)
        {
            Text talentText = m_Talents[i];
            // Looks up the trait config by the actor's nature id at the same index.
            Actor.NatureConfigLO natureLo = Actor.NatureConfigLO.Get(m_Actor.Natures[i]);
            talentText.text = natureLo.Name;
            // GainType values outside these three keep whatever colour the text had before.
            switch (natureLo.EffectType)
            {
                case GainType.Normal:
                    talentText.color = Color.white;
                    break;
                case GainType.Good:
                    talentText.color = UsefulNatureColor;
                    break;
                case GainType.Bad:
                    talentText.color = HarmfulNatureColor;
                    break;
            }

            TooltipBinder tooltip = m_TalentTooltips[i];
            tooltip.Type = TooltipType.Text;
            tooltip.Tooltip = natureLo.Desc;
        }
        // 皮肤
        if (m_Skin != null)
        {
            // Any previous skin goes back to the pool, so the check below always passes and a
            // fresh skin is built for the current actor.
            Singleton<PoolManager>.Instance.Recover(m_Skin);
            m_Skin = null;
        }
        if (m_Skin == null)
        {
            // The skin comes from the pool and is filled from the actor's resident skin data under
            // m_ActorTransform.
            m_Skin = Singleton<PoolManager>.Instance.Impl<ResidentActorSkin>();

            m_Skin.Init(m_Actor.GetSkinVo<ResidentSkinVo>(), PrefabSubFolderName.ActorSkinRoots, m_ActorTransform);
            // Layer 5 is Unity's built-in UI layer; with the UI sorting layer and order LayerSort
            // + 1 the skin draws just above the panel's own order.
            m_Skin.Scale = 35;
            m_Skin.Layer = 5;
            m_Skin.SortLayerName = "UI";
            m_Skin.SortingOrder = LayerSort + 1;
            m_Skin.Visible = true;
        }
    }

    /// <summary>
    /// Keeps the skin's sorting at one above LayerSort, the same rule RefreshBaseInfo applies.
    /// </summary>
    protected override void SortUpdateHandler()
    {
        if (m_Skin != null)
        {
            m_Skin.SortLayerName = "UI";
            m_Skin.SortingOrder = LayerSort + 1;
        }
    }

    /// <summary>
    /// Each ability shows the current value with the base in brackets, such as 12(10).
    /// </summary>
    private void LevelChangeHandler(IEventListener<ActorProType> target = null, object args = null)
    {
        // 战斗能力
        m_BattleAbilityText.text = m_Actor.ProVo.BattleAbility + "(" + m_Actor.BaseProVo.BaseBattleAbility + ")";

        // 探索能力
        m_ExploreAbilityText.text = m_Actor.ProVo.ExploreAbility + "(" + m_Actor.BaseProVo.BaseExploreAbility + ")";

        // 工作能力
        m_WorkAbilityText.text = m_Actor.ProVo.WorkAbility + "(" + m_Actor.BaseProVo.BaseWorkAbility + ")";

        // 研究能力
        m_ResearchAbilityText.text = m_Actor.ProVo.ResearchAbility + "(" + m_Actor.BaseProVo.BaseResearchAbility + ")";

        // 等级
        ExpChangeHandler();
    }

    private void ExpChangeHandler(IEventListener<ActorProType> target = null, object args = null)
    {
        // The float cast avoids integer division: Exp 30 of TotalExp 120 gives 0.25, which f2
        // formats so that level 3 reads 3(0.25%).
        float exp = m_Actor.Exp / (float)m_Actor.TotalExp;
        // 等级
        m_LevelText.text = m_Actor.Level + "(" + exp.ToString("f2") + "%)";
    }

    private void GoldChangeHandler(IEventListener<ActorProType> target = null, object args = null)
    {
        // Gold is shown as a plain number with no formatting.
        m_GoldText.text = m_Actor.Gold.ToString();
    }

    private void EnergyChangeHandler(IEventListener<ActorProType> target = null, object args = null)
    {
        // Four colour bands by strict comparison: above 75 green, above 50 blue, above 25 purple,
        // otherwise red, so exactly 75 is blue and exactly 25 is red.
        if (m_Actor.Energy > 75)
        {
            m_EnergyText.color = QualityUtils.GetColor(QualityType.Green);
        }
        else if (m_Actor.Energy > 50)
        {
            m_EnergyText.color = QualityUtils.GetColor(QualityType.Blue);
        }
        else if (m_Actor.Energy > 25)
        {
            m_EnergyText.color = QualityUtils.GetColor(QualityType.Purple);
        }
        else
        {
            m_EnergyText.color = QualityUtils.GetColor(QualityType.Red);
        }

        // The number is written after the colour; this handler runs again on each Energy event.
        m_EnergyText.text = m_Actor.Energy.ToString();
    }

    private void HealthChangeHandler(IEventListener<ActorProType> target = null, object args = null)
    {
        // Same four bands as energy.
        if (m_Actor.Health > 75)
        {
            m_HealthText.color = QualityUtils.GetColor(QualityType.Green);
        }
        else if (m_Actor.Health > 50)
        {
            m_HealthText.color = QualityUtils.GetColor(QualityType.Blue);
        }
        else if (m_Actor.Health > 25)
        {
            m_HealthText.color = QualityUtils.GetColor(QualityType.Purple);
        }
        else
        {
            m_HealthText.color = QualityUtils.GetColor(QualityType.Red);
        }

        m_HealthText.text = m_Actor.Health.ToString();
    }

    private void SatiationChangeHandler(IEventListener<ActorProType> target = null, object args = null)
    {
        // Same four bands as energy and health.
        if (m_Actor.Satiation > 75)
        {
            m_SatiationText.color = QualityUtils.GetColor(QualityType.Green);
        }
        else if (m_Actor.Satiation > 50)
        {
            m_SatiationText.color = QualityUtils.GetColor(QualityType.Blue);
        }
        else if (m_Actor.Satiation > 25)
        {
            m_SatiationText.color = QualityUtils.GetColor(QualityType.Purple);
        }
        else
        {
            m_SatiationText.color = QualityUtils.GetColor(QualityType.Red);
        }

        m_SatiationText.text = m_Actor.Satiation.ToString();
    }

    private void RecreationChangeHandler(IEventListener<ActorProType> target = null, object args = null)
    {
        // Same four bands as the other needs.
        if (m_Actor.Recreation > 75)
        {
            m_RecreationText.color = QualityUtils.GetColor(QualityType.Green);
        }
        else if (m_Actor.Recreation > 50)
        {
            m_RecreationText.color = QualityUtils.GetColor(QualityType.Blue);
        }
        else if (m_Actor.Recreation > 25)
        {
            m_RecreationText.color = QualityUtils.GetColor(QualityType.Purple);
        }
        else
        {
            m_RecreationText.color = QualityUtils.GetColor(QualityType.Red);
        }

        m_RecreationText.text = m_Actor.Recreation.ToString();
    }

    private void HappinessChangeHandler(IEventListener<ActorProType> target = null, object args = null)
    {
        // Read once so the text and the colour use the same value.
        int happiness = m_Actor.Happiness;
        m_HappinessText.text = happiness.ToString();
        // Compares with the model's base happiness: above is green, below red, equal white; the
        // number itself is shown unchanged.
        if (happiness > Model<RiskerModel, RiskerModelEvent>.Instance.RiskerBaseHappiness)
        {
            m_HappinessText.color = QualityUtils.GetColor(QualityType.Green);
        }
        else if (happiness < Model<RiskerModel, RiskerModelEvent>.Instance.RiskerBaseHappiness)
        {
            m_HappinessText.color = QualityUtils.GetColor(QualityType.Red);
        }
        else
        {
            m_HappinessText.color = QualityUtils.GetColor(QualityType.White);
        }
    }

    private void EquipChangeHandler(IEventListener<ActorProType> target = null, object args = null)
    {
        // Each of the seven slots reads the equipped item; an empty slot shows placeholder text in
        // the name and a null tooltip.
        m_WeaponText.text = GetUsingEquipName(ItemType.Weapon);
        m_HatText.text = GetUsingEquipName(ItemType.Hat);
        m_CoatText.text = GetUsingEquipName(ItemType.Coat);
        m_GloveText.text = GetUsingEquipName(ItemType.Glove);
        m_ShoeText.text = GetUsingEquipName(ItemType.Shoe);
        m_NecklaceText.text = GetUsingEquipName(ItemType.Necklace);
        m_RingText.text = GetUsingEquipName(ItemType.Ring);

        m_WeaponTooltip.Tooltip = GetUsingEquipTooltip(ItemType.Weapon);
        m_HatTooltip.Tooltip = GetUsingEquipTooltip(ItemType.Hat);
        m_CoatTooltip.Tooltip = GetUsingEquipTooltip(ItemType.Coat);
        m_GloveTooltip.Tooltip = GetUsingEquipTooltip(ItemType.Glove);
        m_ShoeTooltip.Tooltip = GetUsingEquipTooltip(ItemType.Shoe);
        m_NecklaceTooltip.Tooltip = GetUsingEquipTooltip(ItemType.Necklace);
        m_RingTooltip.Tooltip = GetUsingEquipTooltip(ItemType.Ring);
    }

    private void BehaviorChangeHandler(IEventListener<ActorProType> target = null, object args = null)
    {
        // With no actor or no idea handler a fixed idle text is shown; otherwise fall-down and the
        // Null and Reset states get fixed texts, and any other state shows the handler's own
        // behaviour description.
        if (m_Actor != null && m_Actor.IdeaHandler != null)
        {
            switch (m_Actor.IdeaStateType)
            {
                case IdeaStateType.FallDown:
                    m_BehaviorDescText.text = "倒地不起";
                    break;
                case IdeaStateType.Null:
                case IdeaStateType.Reset:
                    m_BehaviorDescText.text = "思考中";
                    break;
                default:
                    m_BehaviorDescText.text = m_Actor.IdeaHandler.BehaviourDesc;
                    break;
            }
        }
        else
        {
            m_BehaviorDescText.text = "无事可做";
        }
    }

    private string GetUsingEquipName(ItemType type)
    {
        // GetUsingEquipName and GetUsingEquipTooltip look the slot up separately, each returning
        // its own fallback on an empty slot.
        var itemVo = m_Actor.GetUsingEquip(type);
        if (itemVo == null)
        {
            return "无";
        }
        return itemVo.Lo.Name;
    }

    private string GetUsingEquipTooltip(ItemType type)
    {
        var itemVo = m_Actor.GetUsingEquip(type);
        if (itemVo != null)
        {
            // EquipUtils builds the tooltip text from the equipped item.
            return EquipUtils.GetEquipTooltip(itemVo);
        }
        return null;
    }

    #endregion

    private void AddActorEvents()
    {
        // These ten subscriptions mirror RemoveActorEvents one for one; add a property here only
        // together with its removal there.
        if (m_Actor != null)
        {
            m_Actor.AddEventListener(ActorProType.Level, LevelChangeHandler);
            m_Actor.AddEventListener(ActorProType.Exp, ExpChangeHandler);
            m_Actor.AddEventListener(ActorProType.Gold, GoldChangeHandler);

            m_Actor.AddEventListener(ActorProType.Energy, EnergyChangeHandler);
            m_Actor.AddEventListener(ActorProType.Health, HealthChangeHandler);
            m_Actor.AddEventListener(ActorProType.Satiation, SatiationChangeHandler);
            m_Actor.AddEventListener(ActorProType.Recreation, RecreationChangeHandler);
            m_Actor.AddEventListener(ActorProType.Happiness, HappinessChangeHandler);

            m_Actor.AddEventListener(ActorProType.UpdateEquipEvent, EquipChangeHandler);

            m_Actor.AddEventListener(ActorProType.UpdateBehavior, BehaviorChangeHandler);
        }
    }

    private void RemoveActorEvents()
    {
        // Does nothing when no actor is set.
        if (m_Actor != null)
        {
            m_Actor.RemoveEventListener(ActorProType.Level, LevelChangeHandler);
            m_Actor.RemoveEventListener(ActorProType.Exp, ExpChangeHandler);
            m_Actor.RemoveEventListener(ActorProType.Gold, GoldChangeHandler);

            m_Actor.RemoveEventListener(ActorProType.Energy, EnergyChangeHandler);
            m_Actor.RemoveEventListener(ActorProType.Health, HealthChangeHandler);
            m_Actor.RemoveEventListener(ActorProType.Satiation, SatiationChangeHandler);
            m_Actor.RemoveEventListener(ActorProType.Recreation, RecreationChangeHandler);
            m_Actor.RemoveEventListener(ActorProType.Happiness, HappinessChangeHandler);

            m_Actor.RemoveEventListener(ActorProType.UpdateEquipEvent, EquipChangeHandler);

            m_Actor.RemoveEventListener(ActorProType.UpdateBehavior, BehaviorChangeHandler);
        }
    }

    protected override void AddEvent()
    {
        // onClick is assigned rather than added to, so repeated calls replace the handler instead
        // of stacking it; RemoveEvent clears it with null.
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = CloseHandler;
        UIEventListener.Get(m_ExpelBtnBtn.gameObject).onClick = ExpelClickHandler;
        AddActorEvents();
    }

    protected override void RemoveEvent()
    {
        // Mirrors AddEvent, dropping the click handlers and the current actor's listeners.
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = null;
        UIEventListener.Get(m_ExpelBtnBtn.gameObject).onClick = null;
        RemoveActorEvents();
    }

    private void ExpelClickHandler(PointerEventData pData)
    {
        // The id and name are captured now and passed to the confirm handler, so it does not read
        // m_Actor, which Close sets to null.
        AlertPanel.Alert(AlertPanelType.YesOrNo, "你正在考虑让【" + m_Actor.Name + "】滚蛋！")
            .AddSureHandler(SureToExpelActorHandler, m_Actor.Id, m_Actor.Name);
    }

    private void SureToExpelActorHandler(params object[] args)
    {
        long id = (long)args[0];
        string name = (string)args[1];

        // Closing comes before the expulsion, which uses only the captured id.
        CloseHandler();
        Model<RiskerModel, RiskerModelEvent>.Instance.ExpelResident(id);
        Singleton<PopMgr>.Instance.Show(name + "已被驱逐");
    }

    private void CloseHandler(PointerEventData pData = null)
    {
        // The close goes through the UI manager by panel type rather than calling Close directly.
        Singleton<UIManager>.Instance.Close(typeof(ActorPanel));
    }

    public override void Close(bool isDestroy)
    {
        // Undoes ResetActor and UpdateInfo: the camera lock and follow, the pooled skin and the
        // home highlight.
        base.Close(isDestroy);

        // Removes the lock handler added in UpdateInfo and stops the follow begun in ResetActor.
        Singleton<CameraManager>.Instance.RemoveLockHandler(this);
        Singleton<CameraManager>.Instance.StopFollow();

        if (m_Skin != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_Skin);
            m_Skin = null;
        }

        if (m_Actor.Home > 0)  // 取消高亮。
        {
            // The home is read before m_Actor is cleared below, so the clearing must stay last.
            var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Actor.Home);
            if (build != null)
            {
                build.IsShowAffectArea = false;
                build.IsSelectBuild = false;
            }
        }

        m_Actor = null;
    }
}
