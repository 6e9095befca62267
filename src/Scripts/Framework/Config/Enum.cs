///想法状态类型
public enum IdeaStateType {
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
}

///想法更新
public enum IdeaUpdateEventType {
	Update,
	Cancel,
	Complete,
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
}

///物品类型
public enum ItemType {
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

///界面层级
public enum LayerType {
	FullScreen = 0,
	Menu = 1000,
	StatePanel = 2000,
	PopPanel = 3000,
	Guide = 4000,
	Loading = 5000,
	Tooltip = 6000,
	PopTips = 6000,
	Post = 7000,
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

///玩家BUFF数据事件
public enum PlayerBuffModelEventType {
	Finished,
	Add,
	Remove,
	TimeUpdate,
}

///玩家BUFF类型
public enum PlayerBuffType {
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

///UI事件
public enum UIEventType {
    /// 打开
    Open,
    /// 关闭
    Close,
    /// 动画更新
    AnimationUpdate,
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
}
