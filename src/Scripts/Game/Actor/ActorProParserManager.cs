/*
 * Maps each actor property kind to a parser object and answers property queries by handing them to
 * that parser. The constructor runs Init, which fills the table once behind a flag, so the
 * singleton is ready on first access. GetPro is the only lookup path. It finds the parser for the
 * requested kind and returns that parser's integer for the given actor. If no parser is
 * registered, it logs an error and returns 0. Most registered parsers return 0/1 flags; the rest
 * pass through raw stats, counts or distances.
 */
using System.Collections.Generic;

public class ActorProParserManager : Singleton<ActorProParserManager>
{

    private bool m_IsInit;
    /// <summary>
    /// Keyed by property kind. Each kind maps to at most one parser, because Register skips keys
    /// that are already present.
    /// </summary>
    private Dictionary<ActorProType, IActorProParser> m_ParserStore = new Dictionary<ActorProType, IActorProParser>();

    public ActorProParserManager()
    {
        Init();
    }

    public void Init()
    {
        // A second call, such as an explicit Init after construction, returns here instead of
        // registering everything again.
        if (m_IsInit)
        {
            return;
        }
        Register(ActorProType.Home, new HomeProParser());
        Register(ActorProType.Level, new LevelProParser());
        Register(ActorProType.Exp, new ExpProParser());
        Register(ActorProType.Energy, new EnergyProParser());
        Register(ActorProType.Health, new HealthProParser());
        Register(ActorProType.Satiation, new SatiationProParser());
        Register(ActorProType.Recreation, new RecreationProParser());
        Register(ActorProType.Happiness, new HappinessProParser());
        Register(ActorProType.Gold, new GoldProParser());
        Register(ActorProType.IdleTime, new IdleTimeProParser());
        Register(ActorProType.BattleIndex, new BattleIndexProParser());
        Register(ActorProType.WildEnemyHuntJobAmount, new WildEnemyHuntJobAmounttProParser());
        Register(ActorProType.WildEnemyOutOfBornRange, new WildEnemyOutOfRangeProParser());
        Register(ActorProType.AttackRangeEnemyAmount, new AttackRangeAmountProParser());
        Register(ActorProType.ViewRangeEnemyAmount, new ViewRangeAmountProParser());
        Register(ActorProType.BattleEventAmount, new BattleEventAmountProParser());

        // One parser class serves all seven equipment slots. The ItemType passed in chooses which
        // equipped item and which catalogue entries it checks.
        Register(ActorProType.IsUpgradeWeapon, new IsUpgradeEquipProParser(ItemType.Weapon));
        Register(ActorProType.IsUpgradeHat, new IsUpgradeEquipProParser(ItemType.Hat));
        Register(ActorProType.IsUpgradeCoat, new IsUpgradeEquipProParser(ItemType.Coat));
        Register(ActorProType.IsUpgradeGlove, new IsUpgradeEquipProParser(ItemType.Glove));
        Register(ActorProType.IsUpgradeShoe, new IsUpgradeEquipProParser(ItemType.Shoe));
        Register(ActorProType.IsUpgradeNecklace, new IsUpgradeEquipProParser(ItemType.Necklace));
        Register(ActorProType.IsUpgradeRing, new IsUpgradeEquipProParser(ItemType.Ring));

        Register(ActorProType.ProduceJobAmount, new ProduceJobAmountProParser());
        Register(ActorProType.ResearchJobAmount, new ResearchJobAmountProParser());
        Register(ActorProType.AidJobAmount, new AidJobAmountProParser());

        Register(ActorProType.AtHome, new AtHomeProParser());

        //游客属性
        Register(ActorProType.VisitorBusToHotel, new VisitorBusToHotelProParser());
        Register(ActorProType.VisitorBusLeaveTown, new VisitorBusLeaveTownProParser());
        Register(ActorProType.VisitorArriveHotel, new VisitorArriveHotelProParser());
        Register(ActorProType.VisitorShoppingEnough, new VisitorShoppingEnoughProParser());
        Register(ActorProType.VisitorShoppingValid, new VisitorShoppingValidProParser());
        Register(ActorProType.VisitorShoppingComplete, new VisitorShoppingCompleteProParser());
        Register(ActorProType.VisitorReadyToLeave, new VisitorReadyToLeaveProParser());
        Register(ActorProType.VisitorWaitBus, new VisitorWaitBusProParser());
        // Set last, so the guard above only trips once every kind has been registered.
        m_IsInit = true;
    }

    #region Private



    private void Register(ActorProType type, IActorProParser parser)
    {
        // The first registration for a kind wins. A later Register for the same kind is silently
        // ignored, rather than throwing the way Dictionary.Add does on a duplicate key.
        if (m_ParserStore.ContainsKey(type))
        {
            return;
        }
        m_ParserStore.Add(type, parser);
    }

    public int GetPro(IActor actor, ActorProType type)
    {
        // An unregistered kind falls through to the error log and returns 0, the same value a real
        // zero property would give.
        if (m_ParserStore.ContainsKey(type))
        {
            return m_ParserStore[type].GetValue(actor);
        }
        Singleton<LogMgr>.Instance.LogError("无法获取指定的属性:", type.ToString());
        return 0;
    }

    #endregion
}
