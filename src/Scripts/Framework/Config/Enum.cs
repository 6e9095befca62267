///动作状态类型
public enum ActionStateType {
	/// <summary>
	/// None is 0, so an uninitialised ActionStateType field or default(ActionStateType) reads as
	/// None; Idle is 1 and Fight is 2.
	/// </summary>
	None,
	Idle,
	Fight,
}

///角色动作
public enum ActionType {
	/// <summary>
	/// Values follow declaration order from Idle = 0, so GunIdle is 15 and CloseWeaponIdle is 20.
	/// Inserting a member shifts the integer of every later one, which matters wherever these are
	/// stored or compared as numbers.
	/// </summary>
	Idle,
	Walk,
	Attack,
	Hit,
	Throw,
	Reset,
	ToIdle,
	ToAttack,
	ToFallDown,
	UpIdle,
	UpWalk,
	DownIdle,
	DownWalk,
	AidWalk,
	CarryWalk,
	GunIdle,
	GunWalk,
	GunAttack,
	ToGunAttack,
	ResetGunAttack,
	CloseWeaponIdle,
	CloseWeaponWalk,
	CloseWeaponAttack,
	CloseWeaponHit,
	ToCloseWeaponAttack,
	ResetCloseWeaponAttack,
}

///角色心情类型
public enum ActorFeelingType {
	None,
}

///角色属性(兼属性更新事件)
public enum ActorProType {
	/// <summary>
	/// Null is 0 and is also the default value. Members count up in declaration order (Hp 1, HpMax
	/// 2), so adding a member in the middle renumbers everything after it.
	/// </summary>
	Null,
	Hp,
	HpMax,
	HpRate,
	Atk,
	Def,
	AtkRange,
	AtkSpeed,
	MoveSpeed,
	WorkSpeed,
	ResearchSpeed,
	ShoppingSpeed,
	Level,
	Exp,
	Gold,
	Energy,
	Health,
	Satiation,
	Recreation,
	Happiness,
	Home,
	AtHome,
	StateType,
	IdleTime,
	BattleIndex,
	PackageAmount,
	BattleEventAmount,
	AidJobAmount,
	ProduceJobAmount,
	ResearchJobAmount,
	WildEnemyHuntJobAmount,
	/// <summary>
	/// The attack-range and view-range groups list the same five unit kinds in the same order. Each
	/// view-range member is therefore exactly five above its attack-range partner, for example
	/// AttackRangeEnemyAmount 31 and ViewRangeEnemyAmount 36.
	/// </summary>
	AttackRangeEnemyAmount,
	AttackRangeResidentAmount,
	AttackRangeCenterBuildAmount,
	AttackRangeCommonBuildAmount,
	AttackRangeDefenseBuildAmount,
	ViewRangeEnemyAmount,
	ViewRangeResidentAmount,
	ViewRangeCenterBuildAmount,
	ViewRangeCommonBuildAmount,
	ViewRangeDefenseBuildAmount,
	/// <summary>
	/// The seven upgrade flags follow the same order as ItemType Weapon through Ring (0 to 6). Here
	/// they run from 41 to 47, so IsUpgradeRing is ItemType.Ring plus 41.
	/// </summary>
	IsUpgradeWeapon,
	IsUpgradeHat,
	IsUpgradeCoat,
	IsUpgradeGlove,
	IsUpgradeShoe,
	IsUpgradeNecklace,
	IsUpgradeRing,
	WildEnemyOutOfBornRange,
	VisitorShoppingValid,
	VisitorShoppingEnough,
	VisitorShoppingComplete,
	VisitorReadyToLeave,
	VisitorWaitBus,
	VisitorArriveHotel,
	VisitorBusToHotel,
	VisitorBusLeaveTown,
	UpdateBaseProEvent,
	UpdateBattleProEvent,
	UpdateEquipEvent,
	UpdateBehavior,
	BuffUpdate,
	FallDown,
}

///角色类型
public enum ActorType {
	/// <summary>
	/// These integers do not line up with the same-named members of IdeaStateType or UnitType.
	/// Visitor is 1 here, 8 in IdeaStateType and 2 in UnitType, so convert between them by name,
	/// not by casting.
	/// </summary>
	Risker,
	Visitor,
	VisitorBus,
	WildEnemy,
	BattleEnemy,
	BattleBox,
	CaveSpawnEnemy,
}

///广告模型事件
public enum AdModelEventType {
	Cached,
}

///广告代理事件
public enum AdProxyEventType {
	Cached,
	Complete,
	Cancel,
	Invalid,
}

///广告代理类型
public enum AdProxyType {
	DefaultAdProxy,
	AdmobAdProxy,
	PangolinAdProxy,
}

///广告场景类型
public enum AdStageType {
	Dismantle,
	Rename,
	Reskin,
	DailySupplyReward,
	ReLoginReward,
}

///弹窗类型
public enum AlertPanelType {
	Alert,
	YesOrNo,
	Video,
	FreeVideo,
}

///统计事件
public enum AnalyzeEventType {
	TryToPlayVideo,
	NoneVideo,
	ShowVideoSucceeded,
	ShowVideoFailed,
	ShowVideoComplete,
	InitializePayStart,
	InitializePayComplete,
	InitializePayFailed,
	AskToPayItem,
	PayItemSucceed,
	PayItemFailed,
	PayItemInvalid,
}

///应用平台
public enum AppPlatformType {
	/// <summary>
	/// None is 0, so a platform value that was never assigned reads as None rather than as a real
	/// platform.
	/// </summary>
	None,
	PC,
	AppStore,
	MacAppStore,
	IOS_CN,
	IOS_EN,
	Android_CN,
	Android_EN,
}

///寻路节点状态
public enum AStarNodeState {
	/// <summary>
	/// None (0) is the default, so a freshly created node state is none of Walkable, Buildable or
	/// the blocked states until it is set.
	/// </summary>
	None,
	Walkable,
	Buildable,
	Disable,
	HasBeenBuilt,
	HasSundries,
}

///寻路搜索方式
public enum AStarSearchType {
	/// <summary>
	/// With Plus as the only member, its value is 0, and any default search type is Plus.
	/// </summary>
	Plus,
}

///战斗事件
public enum BattleEventType {
	ProgressUpdate,
	LogUpdate,
	Finished,
}

///战斗数字事件
public enum BattleMathType {
	Complete,
}

///战斗结果
public enum BattleResultType {
	/// <summary>
	/// Victory is 0, so default(BattleResultType) or an unset result field reads as Victory, not as
	/// an undecided result.
	/// </summary>
	Victory,
	Defeat,
	Draw,
	TimeOver,
	GiveUp,
	Cancel,
}

///战斗类型
public enum BattleType {
	Explore,
	Cave,
	ToTown,
}

///行为事件
public enum BehaviourEventType {
	Complete,
	Break,
}

///行为类型
public enum BehaviourType {
	MoveToBuild,
	EntryBuild,
	ExitBuild,
	InitUpgradeEquip,
	BuyEquip,
	InitBuyUseItem,
	BuyAndUseItem,
	InitGoHomeInfo,
	TakeRest,
	InitProduceJobInfo,
	MoveToMaterialBuild,
	EntryMaterialBuild,
	TakeMaterial,
	ExitMaterialBuild,
	Produce,
	InitResearchJobInfo,
	Research,
	InitAidInfo,
	MoveToActor,
	CarryActor,
	ThrowActorToBuild,
	RestAtHome,
	Stroll,
	Wait,
	WaitFew,
	Wait1S,
	Faint,
	ToIdleActionState,
	ToFightActionState,
	ChangeToIdleState,
	WildEnemyWait,
	WildEnemyPatrol,
	WildEnemyBackToPatrol,
	SeachWildEnemy,
	AttackEnemy,
	MoveToViewRangeEnemy,
	InitGotoBattle,
	WaitTeammate,
	TeamGo,
	MoveToBattleEntryPosition,
	EntryBattle,
	BattleGoForward,
	MoveToBattleRangeEnemy,
	MoveToPosition,
	InitVisitorBusToHotelInfo,
	InitVisitorBusLeaveTownInfo,
	BusUnloadVisitors,
	BusVisitorComplete,
	InitVisitorShoppingInfo,
	SetShoppingEnough,
	VisitorShopping,
	VisitorRestAtHotel,
	VisitorEntryBus,
}

///BUFF触发事件
public enum BuffEventType {
	Energy,
	Health,
	Satiation,
	Recreation,
	Happiness,
	AnyFriendDie,
}

///BUFF更新
public enum BuffUpdateType {
	Update,
	Complete,
}

///建筑模型事件
public enum BuildModelEventType {
	AddBuild,
	RemoveBuild,
	AmountUpdate,
	CapacityUpdate,
	BuildUnlockUpdate,
	ProduceUnlockUpdate,
	PreviewStateUpdate,
	PreviewCostUpdate,
}

///建筑页签
public enum BuildPageType {
	Base,
	Produce,
	Live,
	Shop,
	Defence,
	Other,
}

///建筑类型
public enum BuildType {
	/// <summary>
	/// A direct int cast does not map BuildType to DefenseBuildType. Wall is 11 here but 1 there,
	/// and the four tower and wall members differ by exactly ten.
	/// </summary>
	Null,
	Home,
	Hotel,
	Road,
	Decorate,
	Research,
	Recruit,
	Rally,
	Cave,
	Grave,
	Body,
	Wall,
	ArrowTower,
	CannonTower,
	GunTower,
	Dismantle,
	Move,
	Repair,
}

///建筑更新事件
public enum BuildUpdateType {
	CapacityUpdate,
	ExportUpdate,
	BindWorkerUpdate,
	HotelConnectionUpdate,
	CoolTimeStart,
	HpRate,
}

///相机事件
public enum CameraEventType {
	TransitionStart,
	TransitionComplete,
}

///洞穴刷怪事件
public enum CaveEnemySpawnEventType {
	Remove,
}

///洞穴模型事件
public enum CaveModelEventType {
	Start,
	Complete,
}

///防御建筑属性
public enum DefenseBuildProType {
	Hp,
	Atk,
	Def,
	Maintain,
	Repair,
}

///防御建筑类型
public enum DefenseBuildType {
	/// <summary>
	/// Common takes 0, so Wall is 1, ArrowTower 2, CannonTower 3 and GunTower 4.
	/// </summary>
	Common,
	Wall,
	ArrowTower,
	CannonTower,
	GunTower,
}

///防御模型事件
public enum DefenseModelEventType {
	Upgrade,
}

///方向
public enum DirectionType {
	/// <summary>
	/// The four diagonal directions take 0 to 3. NS is 4 and WE is 5.
	/// </summary>
	RightDown,
	LeftDown,
	RightUp,
	LeftUp,
	NS,
	WE,
}

///探索模型事件
public enum ExploreModelEventType {
	Start,
	Complete,
}

///探索点事件类型
public enum ExplorePointEventType {
	Enemy,
	Box,
	Boss,
}

///阵营
public enum ForceType {
	/// <summary>
	/// All is 0, so an unset ForceType matches every side rather than none.
	/// </summary>
	All,
	Friend,
	Enemy,
}

///增益类型
public enum GainType {
	Normal,
	Good,
	Bad,
}

///游戏难度
public enum GameModeType {
	/// <summary>
	/// Easy is 0 and becomes the default difficulty whenever a value is not set.
	/// </summary>
	Easy,
	Normal,
	Hard,
	Hell,
}

///引导模型事件
public enum GuideModelEventType {
	Update,
}

///引导目标类型
public enum GuideTargetType {
	None,
	UI,
	World,
}

///血条显示类型
public enum HpBarType {
	AlwaysShow,
	AlwaysHide,
	Normal,
	UnFlush,
}

///网络请求事件
public enum HttpEventType {
	Complete,
	Error,
}

///想法状态类型
public enum IdeaStateType {
	/// <summary>
	/// Null is 0. Members sharing names with ActorType sit at different numbers here, for example
	/// BattleEnemy 5 and CaveSpawnEnemy 11.
	/// </summary>
	Null,
	Idle,
	FallDown,
	Reset,
	BattleActor,
	BattleEnemy,
	BattleBox,
	WildEnemy,
	Visitor,
	VisitorBus,
	LeaveHome,
	CaveSpawnEnemy,
}

///想法更新
public enum IdeaUpdateEventType {
	Update,
	Cancel,
	Complete,
}

///建造拖动方式
public enum InputBuildDragMode {
	Mouse,
	Camera,
}

///输入
public enum InputEventType {
	Update,
}

///输入类型
public enum InputType {
    /// 通用
	Common,
    /// 建造预览
    BuildPreview,
    /// 道路预览
    RoadPreview,
    /// 拆除预览
    DismantlePreview,
    /// 建筑移动
    BuildMove,
    /// 修理
    Repair,
    /// 城墙预览
    WallPreview,
}

///IP地址类型
public enum IpAddressType {
	IPv4,
	IPv6,
}

///物品子类型
public enum ItemMinorType {
	MeleeWeapon,
	GunWeapon,
	BombWeapon,
}

///物品品质
public enum ItemQuality {
	/// <summary>
	/// The cast is needed because an enum member must be initialised with a constant of the
	/// underlying integer type. Common therefore equals 0, the value of White.
	/// </summary>
	Common = (int)QualityType.White,
}

///物品类型
public enum ItemType {
	/// <summary>
	/// Weapon is 0, so default(ItemType) is Weapon, not Null. Other is 11, All 12, Belt 13 and
	/// Cloak 14, and Belt and Cloak sit after All.
	/// </summary>
	Weapon,///武器
	Hat,///帽子
	Coat,///衣服
	Glove,///手套
	Shoe,///鞋
	Necklace,///项链
	Ring,///戒指
	Energy,///能量
	Health,///健康
	Satiation,///饱腹度
	Recreation,///娱乐度
	Other,///其它
	All,
	Belt,///腰带
	Cloak,///披风
	/// <summary>
	/// Null is set to 99 explicitly, so it keeps that value however many members are added above
	/// it.
	/// </summary>
	Null = 99,
}

///工作类型
public enum JobType {
    /// 研究
    Research,
    /// 生产
    Produce,
    /// 接待
    Visitor,
    /// 洞穴
    Cave,
}

///语言种类
public enum LanguageType {
    /// 中文
    Chinese,
    /// 英文
    English,
    /// 西班牙文
    Spanish,
}

///Unity层
public enum LayerEnum {
	/// <summary>
	/// This matches Unity's built-in UI layer index 5; as a layer mask bit it is 1 &lt;&lt; 5 = 32.
	/// </summary>
	UI = 5,
}

///界面层级
public enum LayerType {
	/// <summary>
	/// The sorting bands are spaced 1000 apart, which leaves room for ordering offsets inside each
	/// band without crossing into the next one.
	/// </summary>
	FullScreen = 0,
	Menu = 1000,
	StatePanel = 2000,
	PopPanel = 3000,
	Guide = 4000,
	Loading = 5000,
	/// <summary>
	/// Tooltip and PopTips share 6000, so they compare equal. They cannot both appear as separate
	/// case labels in one switch, and converting 6000 to a name can yield either of them.
	/// </summary>
	Tooltip = 6000,
	PopTips = 6000,
	Post = 7000,
	UI = 8000,
}

///地图事件
public enum MapModelEventType {
	MapPartChange,
}

///地图区块类型
public enum MapPartType {
	Enabled,
	Locked,
	Unknown,
	Exploring,
}

///材质子目录名
public enum MaterialSubFolderName {
	Common,
}

///模组类型
public enum ModuleType {
	System,
	Account,
	Wallet,
	Player,
	Hero,
	Pack,
	Battle,
}

///自然影响修正类型
public enum NatureFixType {
	FixIdea,
	AddIdea,
	FixPro,
	FixReward,
}

///网络记录模型事件
public enum NetRecordModelEventType {
}

///付费商品
public enum PayItemType {
	SkipAd,
	MoreOfflineReward,
}

///商店页签
public enum PayStorePageType {
	Common,
	Gem,
}

///付费商品类型
public enum PaySubType {
	Consumable,
	NonConsumable,
	Subscription,
}

///玩家BUFF数据事件
public enum PlayerBuffModelEventType {
	Finished,
	Add,
	Remove,
	TimeUpdate,
}

///玩家BUFF类型
public enum PlayerBuffType {
	/// <summary>
	/// Values run PlayerGold 0 and PlayerResearch 1, then ResidentGold 2 through
	/// ResidentShoppingSpeed 8, then VisitorMoveSpeed 9 through VisitorAmount 11.
	/// </summary>
	PlayerGold,///玩家金币产出乘区
	PlayerResearch,///玩家科研产出乘区
	///角色
	ResidentGold,///角色金币产出乘区
	ResidentExp,///角色经验获取乘区
	ResidentAtk,///角色攻击力乘区
	ResidentDef,///角色防御力乘区
	ResidentMoveSpeed,///角色移动速度乘区
	ResidentWorkSpeed,///角色工作效率乘区
	ResidentShoppingSpeed,///角色消费效率乘区
	///游客
	VisitorMoveSpeed,///游客移动速度乘区
	VisitorShoppingSpeed,///游客消费效率乘区
	VisitorAmount,///游客数量乘区
}

///预制子目录名
public enum PrefabSubFolderName {
	HUD,
	Builds,
	Actors,
	ActorSkinRoots,
	ActorSkinParts,
	MapTiles,
}

/// 生产类型
public enum ProduceType {
    /// 通用
    Common,
    /// 材料
    Material,
    /// 加工品
    Process,
    /// 商品
    Commodity,
    /// 近战武器
    MeleeWeapon,
    /// 远程武器
    RangeWeapon,
    /// 帽子
    Hat,
    /// 衣服
    Coat,
    /// 手套
    Glove,
    /// 鞋
    Shoe,
    /// 项链
    Necklace,
    /// 戒指
    Ring,
    /// 研究
    Research,
}

/// 推送奖励模型事件
public enum PushRewardModelEventType {
    /// 更新
    Update,
}

/// 推送奖励类型
public enum PushRewardType {
    /// 单个奖励,只有一个奖励项
    Once,
    /// 多个奖励，奖励项由多个
    Multi,
}

///品质
public enum QualityType {
    /// 白色
    White,
    /// 绿色
    Green,
    /// 蓝色
    Blue,
    /// 紫色
    Purple,
    /// 黄色
    Yellow,
    /// 橙色
    Orange,
    /// 红色
    Red,
}

///范围事件
public enum RangeEventType {
	Update,
}

///范围类型
public enum RangeType {
	Attack,
	View,
}

///研究模型事件
public enum ResearchModelEventType {
	UpdateProgress,
	Complete,
}

///研究页面类型
public enum ResearchPageType {
	Null,
	Build,
	Produce,
	Ability,
}

///居民页签
public enum ResidentPageType {
	Ability,
	Property,
	Survival,
	Nature,
	Equip,
}

///资源类型
public enum ResourceType {
	Prefab,
	Texture,
	Bytes,
}

///奖励弹窗事件
public enum RewardPopEventType {
	Complete,
}

///奖励弹窗类型
public enum RewardPopType {
    /// 空
    Null,
    /// 物品
    Cargo,
    /// 金币
    Gold,
    ///角色金币
    ActorGold,
    ///角色等级
    Level,
    ///研究度
    Research,
    /// <summary>
    /// Counting from Null = 0, EquipMelee is 6 and the nine equip members run 6 to 14.
    /// </summary>
    EquipMelee,
    EquipGun,
    EquipBomb,
    EquipHat,
    EquipCoat,
    EquipGlove,
    EquipShoe,
    EquipNecklace,
    EquipRing,
    /// <summary>
    /// The break members repeat the equip order, so each is exactly nine above its equip partner:
    /// BreakMelee is 15 and BreakRing is 23.
    /// </summary>
    BreakMelee,
    BreakGun,
    BreakBomb,
    BreakHat,
    BreakCoat,
    BreakGlove,
    BreakShoe,
    BreakNecklace,
    BreakRing,
}

/// 奖励目标类型
public enum RewardTargetType {
    /// 空
    Null,
    /// 玩家
    Player,
    /// 承担风险者
    Risker,
}

///奖励类型
public enum RewardType {
    /// 空
    Null,
    /// 金币
    Gold,
    /// 宝石(经济不兼容,会导致出现配置差异)
    Gem,
    /// 普通物品
    ActorItem,
    /// 角色金币
    ActorGold,
    /// 角色等级
    ActorLevel,
    /// 角色经验
    ActorExp,
    /// 角色健康度
    ActorHealth,
    /// 角色饱腹度
    ActorSatiation,
    /// 角色娱乐度
    ActorRecreation,
    /// 角色幸福度
    ActorHappiness,
    /// 角色体力
    ActorEnergy,
    /// 角色生命
    ActorHp,
    /// 研究度
    Research,
}

///风险者模型事件
public enum RiskerModelEvent {
	///移民更新
	ImmigrantsUpdate,
	ImmigrantRefreshTimeUpdate,
	ResidentAmountUpdate,
	AnyResidentUpdateHome,
	AnyFirendDie,
}

///风险者进度事件
public enum RiskerProgreesEventType {
	Complete,
}

/// 性别类型
public enum SexType {
    /// 通用
    All,
    /// 男
    Male,
    /// 女
    Female,
}

public enum SkillEffectType {
    Damage,
    Cure,
}

///角色皮肤部位
public enum SkinPartType {
	Body,
	Head,
	RArm,
	LArm,
	Coat,
	RArmCoat,
	LArmCoat,
	Mouth,
	Eyes,
	Brow,
	HairFront,
	HairBack,
	Headwear,
	Shield,
	RWeapon,
	LWeapon,
}

///角色皮肤类型
public enum SkinType {
	Underwear,
	Coat,
	Mouth,
	Eyes,
	Brow,
	Hair,
	Headwear,
	Shield,
	Weapon,
}

///场景类型
public enum StageType {
    ///入口场景
    Entry,
    /// <summary>
    /// Login sits between the two scenes, so Entry is 0, Login 1 and Game 2.
    /// </summary>
    Login,
    ///游戏场景
    Game,
}

///状态类型
public enum StateType {
	NoHome,
	HasJob,
	Idle,
	Exploring,
}

///标签类型
public enum TagType {
	MapActor,
	MapTile,
	InputActor,
	InputBuild,
}

///角色标签
public static class ActorTag {
	/// <summary>
	/// nameof is evaluated at compile time, so this constant is the string "InputActor". It stays
	/// tied to the TagType member name and can be used in attributes and switch cases.
	/// </summary>
	public const string InputActor = nameof(TagType.InputActor);
}

///建筑标签
public static class BuildTag {
	/// <summary>
	/// Like the actor tag, this holds the compile-time string "InputBuild", taken from the TagType
	/// member name.
	/// </summary>
	public const string InputBuild = nameof(TagType.InputBuild);
}

///任务事件
public enum TaskModelEvent {
	Update,
	TaskDraw,
	TaskComplete,
}

///任务类型
public enum TaskType {
	Trunk,
	Branch,
}

///材质子目录名
public enum TextureSubFolderName {
	Builds,
	BattleStages,
	Towns,
	PushRewards,
	PayStore,
	Feelings,
}

///瓦片规则边界类型
[System.Serializable]
public enum TileRuleCareType {
    CareSame, ///关注相同的tile
    CareNotSame,///关注不相同的tile
    HasBuild,///有建筑物，这个类型不需要tile，只需要判断在这个tile上有没有建筑物
}

///瓦片规则类型
public enum TileRuleType {
    /// <summary>
    /// Null is 0, so a tile rule that is never set is Null rather than Grass.
    /// </summary>
    Null,
	Grass,///可修路
	Road,///可建造并修路
	AStarBuildable,///可建造，可行走，称为正常状况
	AStarWalkable,///可行走
	AStarDisable,///不可用
}

///时间片更新
public enum TimePartType {
	Update,
}

///红点提示类型
public enum TipEventType {
	ImmigrantsUpdate,
}

///红点提示模型事件
public enum TipModelEventType {
	Update,
	NewBuild,
	NewProduct,
}

///居民列表排序属性
public enum TitlePropertyType {
	/// <summary>
	/// Null (0) is the default sort property. Nature1 to Nature3 are three distinct numbered
	/// members, not one indexed value.
	/// </summary>
	Null,
	Id,
	Level,
	State,
	Hp,
	Atk,
	Def,
	MoveSpeed,
	WorkSpeed,
	ResearchSpeed,
	Gold,
	Energy,
	Health,
	Satiation,
	Recreation,
	Happiness,
	BattleAbility,
	ExploreAbility,
	ResearchAbility,
	WorkAbility,
	Nature1,
	Nature2,
	Nature3,
	Weapon,
	Hat,
	Coat,
	Glove,
	Shoe,
	Necklace,
	Ring,
}

///排序方式
public enum TitleSortingType {
	/// <summary>
	/// Null is 0, so a sorting mode that was never chosen reads as Null rather than Normal.
	/// </summary>
	Null,
	Normal,
	Upper,
	Lower,
}

///提示类型
public enum TooltipType {
    /// 文本
    Text,
    /// 语言
    Language,
    /// 动态文本
    Dynamic,
}

///小镇方位
public enum TownDirType {
	East,
	South,
	West,
	North,
}

///小镇信息页签
public enum TownInfoPageType {
	Info,
	DayReport,
	WeekReport,
}

///UI事件
public enum UIEventType {
    /// 打开
    Open,
    /// 关闭
    Close,
    /// 动画更新
    AnimationUpdate,
}

///单位类型
public enum UnitType {
	/// <summary>
	/// All is 0, so an unset UnitType covers every unit kind. The other members are numbered
	/// differently from ActorType; Risker is 1 here but 0 there.
	/// </summary>
	All,
	Risker,
	Visitor,
	VisitorBus,
	CenterBuild,
	CommonBuild,
	DefenseBuild,
}

///数据更新类型
public enum UpdateType {
    /// 添加
    Add,
    /// 移除
    Remove,
}

///用户数据事件
public enum UserModelEventType {
	DateYearUpdate,
	DateMonthUpdate,
	DateDayUpdate,
	DateHourUpdate,
	MusicEnabledUpdate,
	SoundEnabledUpdate,
	PayInfoUpdate,
	ReportLogUpdate,
	RiskerConsumeLogUpdate,
	VisitorConsumeLogUpdate,
	KillCountLogUpdate,
}

///游客模型事件
public enum VisitorModelEventType {
	ExploreStart,
	ExploreComplete,
	FriendShipUpdate,
	VisitComplete,
	AddVisitorGroup,
	RemoveVisitorGroup,
}

///钱包模型事件
public enum WalletModelEvent {
	GoldUpdate,
	GemUpdate,
	ResearchUpdate,///研究计数器
}

///野怪模型事件
public enum WildEnemyModelEvent {
	Update,
	Add,
	Remove,
	KillWaveUpdate,
	Warning,
}
