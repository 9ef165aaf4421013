/// <summary>
/// Defines shared enums, plain data structs and layer-name constants for the game client, and none
/// of it runs any logic. The result codes cover exchange, gang, knife, shop, login and mop
/// operations. State enums cover login, network, game and level flow. Panel identifiers, id and
/// count pairs for items, rewards and privileges, and bit-flag sets for level finish conditions,
/// player actions and message handling complete it. Several enums declare alias members that reuse
/// an earlier member's number. Several others use explicit or gapped numbers, so a stored member is
/// identified by its integer, not by where it is declared.
/// </summary>
public enum ExchangeStatus
{
    Success,
    TimesNotEnough,
    SoulNotEnough,
    LevelNotRequire,
}

public enum ExchangeType
{
    ExchangeGold,
    ExchangePower,
    /// <summary>
    /// INTEGRAL is an alias with value 0, the same as ExchangeGold, so no comparison can tell them
    /// apart. One switch cannot hold case labels for both, and ToString may return either name.
    /// </summary>
    INTEGRAL = ExchangeGold, // 积分兑换金币
}

/// <summary>
/// [System.Serializable] lets Unity serialize this struct's public fields when it is a field of a
/// serialized object. The same applies to every other struct marked this way below.
/// </summary>
[System.Serializable]
public struct FashionBenefit
{
	public int	count;
	public float	value;
}

public enum FeatureState
{
    Disable,
    Enable,
}

public enum FighterGroupNameLv
{
    Alone,
    MergeToName,
}

public enum FighterGroupType
{
    Self,
    Enemy,
    None,
}

[System.Serializable]
public struct FirstRevealItem
{
	public int	id;
	public int	count;
}

[System.Serializable]
public struct FixPanelInfo
{
	public PanelType    panelType;
	/// <summary>
	/// position is an array, which is a reference type, so copying a FixPanelInfo copies only the
	/// reference and both copies share the same Vector3 elements. In a default-constructed value it
	/// is null.
	/// </summary>
	public UnityEngine.Vector3[]   position;
};

public enum FollowState
{
    Idle = 0,
    run,
    SkillOne,
    Dash,
    SkillTwo,
    ATTACKING_FIRST,
    ATTACKING_SECOND,
}

public enum FormType
{
    Entity,
    Skeleton,
}

public enum FriendshipAttributeColor
{
    /// <summary>
    /// Numbering starts at 15, so Active is 16. A zero-initialised field holds 0, which names no
    /// member.
    /// </summary>
    NotActive = 15,
    Active,
}

public enum GMType
{
    None,
    PlayerAttribute,
}



public enum GameState
{
    NotInit = 0,
    Init,
    Login,
    Start,
    Logout,
    Unit,
}

public enum GangAttribute
{
    GangExp,
    GangBuildPoint,
    Level,//帮派等级
    /// <summary>
    /// Exp aliases GangExp, and both are 0; Level keeps its value of 2.
    /// </summary>
    Exp = GangExp,
}

public enum GangBagGetBagResult
{
    Success,                //领取帮派福袋成功
    GangBagNotExist,        //帮派福袋不存在
    AlreadyGetGangBag,      //已经领取此福袋
    NoGangBagCopy,          //没有剩余份数的帮派福袋
    NoTimeLeft,				//帮派不存在或领取时间已过
	QuitGangTimePenalty,		//退出帮派惩罚时间内
    CanReceive,             //可以领取
}

public enum GangBagGetHealthResult
{
	Success,			//获取桃子成功
	NoHealthCanGet,     //没有可领取的桃子
	GangBagNotExist,    //帮派福袋不存在
	NoTimeLeft,			//帮派不存在或领取时间已过
	CanGetHealth,		//可以领取桃子
}

public enum GangBagGiveBagResult
{
    Success,                //发送帮派福袋成功
    NotEnoughSoul,          //灵魂不足
    AlreadySendBagType,     //该类型已经发送过福袋
}

public enum GangBagInfoChangeType
{
    Remove,//删除
    Add,//添加
    Update,//更新
}

public enum GangBagOperationType
{
    GiveGangBag,//发送福袋
    GetGangBag,//领取福袋
}

public enum GangBagRequestResult
{
    Success,
    GangBagNotExist,
}

public enum GangBagTag
{
    OthersGangBag,//别人的福袋
    SelfGangBag,//自己帮派的福袋
    /// <summary>
    /// GangBag aliases OthersGangBag at 0, so a stored GangBag reads back as OthersGangBag.
    /// </summary>
    GangBag = OthersGangBag,
}

public enum GangBuildType
{
    /// <summary>
    /// Values start at 1, so default(GangBuildType) is 0 and matches neither member.
    /// </summary>
    RewardItem = 1,//奖励帮众
    FunctionPrivilege = 2,//帮派功能优惠
}

public enum GangBuildUpgradeResult
{
    Success,//升级建筑成功
    MaxLevel,//已经是最大等级了
    NoGangLevel,//需要帮派升级建筑
    NoBuildPoint,//建设度不够
    NoCaptain,//不是帮主
}

public enum GangMemberBaseInfoChangeType
{
    /// <summary>
    /// Codes are explicit, running from 1 to 8. A new change type needs an unused number, and 0 is
    /// not a valid member.
    /// </summary>
    UseCharacterId = 1,//当前使用的帮众id
    PlayerLevel = 2,//玩家等级
    PlayerFightPower = 3,//玩家战斗力
    CaptainJob = 4,//帮主,副帮主
    UseCharacterStage = 5,//玩家使用的帮众阶级
    UseCharacterGrowthLevel = 6,//玩家使用的帮众成长等级
    TodayActive = 7,//当前玩家进入游戏时间
    OnlineState = 8,//在线状态
}

public enum GangMenberChangeType
{
    Remove,
    Update,
    Add,
}

public enum GangOperation
{
    /// <summary>
    /// Operations carry fixed codes from 1 to 17, so reordering the lines does not change any
    /// value. A new operation must take a number not already used.
    /// </summary>
    DealApplyList = 1,//处理申请列表
    AgreeApply = 2,//同意加入帮派
    RefuseApply = 3,//拒绝加入帮派
    ApplyJoin = 4,//申请加入帮派
    ChangeNotice = 5,//改变公告
    CreateGang = 6,//创建帮派
    ExistGang = 7,//退出帮派
    RemoveMember = 8,//移除帮派成员
    Worship = 9,//膜拜
    ChangeFlag = 10,//帮众头像更改
    JoinSetting = 11,//入帮设置
    StartSupport = 12,//转让帮众
    FinishSupport = 13,//归还帮众
    CaptainSetting = 14,//职务设置
    OpenActivity = 15,//开启帮派活动
    EnterActivity = 16,//进入帮派活动
    VerifyGangName = 17,  //检测帮派名字合法性
}

public enum GangOperationResult
{
    Success,//操作成功
    NoLimit,//权限不够
    PlayerNotExist,//玩家不存在
    MemberCountExceeded,//帮派人数已经达到上限
    AlreadyHasGang,//已经有帮派啦 不能创建或者加入
    InvalidGangName,//不合法的帮派名字
    SoulNotEnough,//灵魂不足
    WorshipRepeated,//重复膜拜
    HighJob,//职务过高 无法操作
    SupportInCD,//帮众转让处于cd时间
    CharacterNotExist,//帮众不存在，可能是还角色没有解锁
    AlreadySupport,//已经有帮派支援 不能再支援
    PlayerLevelNotEnough,//玩家等级不足
    ApplyerCountExceeded,//玩家申请数量已达上限
    SystemError,//系统错误
    InvalidParam,//非法参数
    ActivityAreadyOpen,//活动已经开启
    ActivityFinished,//活动已经结束
    ActivityBusy,//活动正在进行
    ActivityTimesExceeded,//活动次数已经达到上限
    ActiveNotEnough,//帮派活跃度不够
    AlreadyApplyed,//重复申请该帮派
    GangNotExist,//帮派不存在
	ActivityChallengeCdNotEnough, 	//挑战冷却未到期
	WorshipTimesExceeded,			//帮定膜拜领取帮派贡献次数达上限
	ViceCaptainJoinTimeNotEnough,	//副帮主入帮时间不足，无法担当帮主
	/// <summary>
	/// OK aliases Success, so both are 0 and every failure code is nonzero.
	/// </summary>
	OK = Success,
}

[System.Serializable]
public struct Gift
{
    public int id;
    public int count;
}

public enum GlobalBuffUpdateType
{
    Add,
    LevelUp,
    Enhence,
    Reset,
	Remove,
}

public enum GrowthCardUsability
{
	Invalid,
	OK,
	NotPurchase,
	NotMeetCondition,
	ReachedTopLevel,
}

public enum HitStrengthType
{
    /// <summary>
    /// Values run from 1 to 3, so a zero-initialised field holds 0, which names no strength.
    /// </summary>
    Tap = 1,
    Strike = 2,
    Thump = 3,
}

public enum HitType
{
    Normal,
    DOT,
    Trigger,
}

public enum HoleTriggerType
{
    Click,
    Press,
}

public enum HongBaoClickType
{
	None,
	Send,
	Recive,
	Main,
}

public enum IconSystemId
{
    Item,
    Mail,
    Shop,
    Skill,
    Sign,
    Achievement,
    CharacterType,
    BigCharacterType,
    DeathPowerButton,
    GangMemberTitle,
    SpecialTrainingIco,
    SpecialTrainingTitle,
    GangBagType,
    BigGangBagType,
    Recharge,
    Cooking,
    SoulResonance,
    Unlimit,
    Million,
    Restrain,
    None,
}

[System.Serializable]
public struct IdPair
{
	public int	id;
	public int	value;
}

public enum ItemBaseType
{
    Normal = 0,
    SoulPiece = 1,
    Strengthen = 2,
    Food = 3,
    Fashion = 4,
}

public enum ItemIconType
{
    Simple,
    HasNum,
}

[System.Serializable]
public struct ItemNeed
{
    public int id;
    public int count;
}

public enum ItemTipsType
{
    None = 0,
    SimpleTips = 1,
    DetailTips = 2,
    SpecialTips = 3,
    GirlItemTips = 4,
    BagItemTips = 5,
    SimpleRewardListTips = 6,
}

public enum ItemType
{
    Normal,
    SoulPiece,
    StageUp,
    Food,
    GirlFashion,
    GirlLink,
	ExceedGrowthNormal,
	ExceedGrowthSpecial,
}

public enum KnifeChangeType
{
	None,//无变化
	Upgrade,//升级
	Breach,//破阶
	Stage,//升阶
	Level,//升星
	/// <summary>
	/// Starup aliases Level. Counting from None at 0 gives Upgrade 1, Breach 2, Stage 3, and Level
	/// and Starup both 4.
	/// </summary>
	Starup = Level,//升星
}

public enum KnifeSkinBuyResult
{
	Success,//购买成功
	NotEnoughMoney,//购买失败，钢玉不够
	NotEnoughStage,//购买失败，阶级不够
}

public enum KnifeSkinBuyType
{
	Three,//3天
	Seven,//7天
	Thirty,//30天
	AllTime,//永久
}

public enum KnifeSkinChangeResult
{
	Success,//使用成功
	Using,//正在使用
	NotActivated,//没有该类型的武器皮肤
}

public enum KnifeSkinType
{
	/// <summary>
	/// Use is 1 and Buy is 2, so 0 is not a member.
	/// </summary>
	Use = 1,//使用中
	Buy,//没有购买
}

public enum KnifeUpResult
{
	Success,//升级成功
	ItemNotEnough,//材料不足
	MaxLevel,//柴刀满级
	NotOpen,//插件没有开启
	InvalidConfig,//游戏配置文件错误
}

public enum LanguageType
{
	SimpleChinese,			//简体中文
}

/// <summary>
/// Each constant is a name string, not a number, so a misspelled value still compiles. UI holds
/// "NGUI" while UI_3D holds "UI", so the two cannot be swapped.
/// </summary>
public static class Layers
{
	public const string HIT_COLLIDER		= "HitCollider";
    public const string HIT_COLLIDER1 =     "HitCollider1";
	public const string ENEMY_HIT_COLLIDER	= "EnemyAttackCollider";
    public const string ENEMY_HIT_COLLIDER1 = "EnemyAttackCollider1";
	public const string HURT_COLLIDER		= "HurtCollider";
	public const string ENEMY_HURT_COLLIDER = "EnemyHurtCollider";
	public const string ACTOR				= "Actor";
	public const string GHOST				= "Ghost";
	public const string BACK_GROUND			= "BackGround";
	public const string UI 					= "NGUI";
	public const string UI_3D  				= "UI";
}

public enum LevelDifficulty
{
	Normal,
	Elite,
	Bleach,
}

/// <summary>
/// This struct lacks [System.Serializable], unlike its neighbours, so Unity will not serialize it
/// as a field. The same is true of LogData, PreviewChat and RechargeResult.
/// </summary>
public struct LevelDifficultyInfo
{
	public int	levelId;
	public LevelDifficulty	difficulty;
}

public enum LevelFinishType
{
	/// <summary>
	/// Each member is a separate bit, so conditions can be OR-ed together; for example,
	/// KillFinalBoss | TimeOut gives 0x21, which is 33. The enum has no [Flags] attribute, so
	/// ToString on such a combination returns "33", and a single condition is tested with (value
	/// &amp; flag) != 0.
	/// </summary>
	KillFinalBoss	= 0x01,
	KillAllBoss		= 0x02,
	ClearEnemyGroup	= 0x04,
	ReachKillCount	= 0x08,
	AdhereToCertainTime	= 0x10,
	TimeOut			= 0x20,
	MainPlayerDead	= 0x40,
	AllPlayerDead	= 0x80,
}

public enum LevelItemType
{
	Normal,
	Boss,
}

[System.Serializable]
public struct LevelPreCondition
{
	public	int		preLevel;
	public int		playerMinLevel;
}

public enum LevelSceneEventType
{
	Start,
	SkipGuide,
	SpawnFinish,
	OpenLoading,
	CloseLoading,
}

public enum LevelSceneState
{
	Unlocked,
	NotMeetPrecondition,
	PlayerLevelNotMeet,
	LowerDifficultySceneNotPass,
}

public enum LevelState
{
	Passed,
	NewUnLocked,
	Locked,
}

[System.Serializable]
public struct LimitArenaReward
{
	public int type;
	public int id;
	public int num;
}

[System.Serializable]
public struct LimitArenaRules
{
	public int day;
	public int type;
}

public enum LimitTimeChallengeUpdateType
{
	None,
	Add,
	ProgressUpdate,
	Finish,
	Rewarded,
	LeftTimeUpdate,
	TimeOverRemoved,
}

public enum LinkType
{
	Player = 0,
	JoinGang = 1,
	Voice = 2,
}

public enum LockMsgStatus
{
	Unlock,
	Lock,
	TimeOut,
}

public struct LogData
{
	public string time;
	public string type;
	public string message;
	public string stackTrace;
}

public enum LoginResult
{
	PlatformLoginFailed,
	PlatformLoginSuccess,
	GameServerLoginSuccess,
	ServerNotOpen,
	AccountOrPasswordInvalid,
	BannedIp,
	BannedAccount,
	NeedNewVersion,
	ExceedMaxPlayerCount,
	/// <summary>
	/// PlatformLoginFailure aliases PlatformLoginFailed at 0, so PlatformLoginSuccess is still 1.
	/// </summary>
	PlatformLoginFailure = PlatformLoginFailed,
}

public enum LoginRewardStatus
{
	CanReward,
	Rewarded,
	NotReward,
}


public enum LoginState
{
	None,
	PlatformLogining,
	PlatformSDKLoginSuccess,
	PlatformLoginSuccess,
	Disconnect,
	Logout,
	Connecting,
	Connected,
	Logining,
	LoginSuccessNoPlayer,
	CreatingPlayer,
	LoginSuccess,
	GameStart,
}

public enum LotteryType
{
	Gold,
	TenGold,
	Soul,
	TenSoul,
	Special,
}

public enum MailType
{
	/// <summary>
	/// Mail types are numbered from 1 to 8, so 0 is not a mail type.
	/// </summary>
	Activity	= 1,
    Arena = 2,
    Butterfly = 3,
    GangInstance = 4,
    Operating = 5,
    LimitArena = 6,
    GangBattle = 7,
    TopArena = 8,
}

public enum MainCampType
{
	Normal,                 //普通蓝色
	Special,                //特殊白色
}

/// <summary>
/// Bits combine: Compressed | Encrypted is 3, and None at 0 means neither is set.
/// </summary>
public enum MessageSpecialFlag
{
    None = 0,
    Compressed = 0x1,
    Encrypted = 0x2,
}

public enum MopSoulTrialResult
{
	Success,
	/// <summary>
	/// CanMop aliases Success at 0, so VipNotEnough is 1 and the members after it count up from
	/// there.
	/// </summary>
	CanMop = Success, // 可以扫荡(界面里的名字)
	VipNotEnough,
	InReady,
	InReward,
	PassedMaxMopSoulTrialLevel,
	AlreadyMopInThisRound,
}

public enum MopUnlimitResult
{
	Success,
	/// <summary>
	/// SucceedAndContinued aliases Success at 0, so NeverWinBoss is 1.
	/// </summary>
	SucceedAndContinued = Success, // 可以快速扫荡(连续扫荡)
	NeverWinBoss,
	SpecialBoss,
	CostItemNotEnougn,
	VipNotEnough,
}

public enum MoveAction
{
	Start,
	Stop,
	SmallStep,
}

public enum MoveDirection
{
	Left,
	Right,
}

[System.Serializable]
public struct NeedItem
{
	public	int		itemId;
	public  int 	itemCount;
}

public enum NetState
{
	Disconnected,
	Connecting,
	Connected,
	Droped
}

public enum OpenGangActivityResult
{
	Success,//开启活动挑战成功
	NotGangMember,//没有加入帮派
	NotEnoughActive,//活跃度不足
	ActivityNotUnlock,//活动没有解锁
	ActivityAlreadyOpen,//活动已经开启
}

public enum OpponentChangedState
{
    None,
    Player,
    Character,
}

public enum Orientation
{
    None,
    Left,
    Right,
}

public enum PanelGroup
{
    Default = 0,
    Main = 1,
}

/// <summary>
/// Invalid aliases None at 0. Members after MillionPanel (1) are numbered by position, so inserting
/// or reordering one shifts every later value below 500. Unity stores enum fields such as
/// FixPanelInfo.panelType as integers, so saved data would then name different panels. The
/// positional run must also stay below 500, because C# accepts a duplicate value without error.
/// </summary>
public enum PanelType
{
    None = 0,
    Invalid = None,
    MillionPanel,
    GirlsPanel,
    ShopPanel,
    CookPanel,
    AchievementPanel,
    HotSpringPrePanel,
    EventMenuPanel,
    CharacterPanel,
    CharacterSelectPanel,
    EquipEnhancePanel,
    ItemTipPanel,
    MissionCleanRewardPanel,
    InputMaskPanel,
    BattleMainHudPanel,
    MissionPanel,
    DiscoveryPanel,
    TrainingPanel,
    MainPanel,
    SoulTrialPanel,
    DestinyPanel,
    AlertMessage,
    BuyItemPanel,
    ArenaPanel,
    ButterflyPanel,
    ReChargeSoulPanel,
    OtherPlayerInfoPanel,
    PrewarPreviewPanel,
    ArenaShopPanel,
    ArenaRecordPanel,
    ArenaRankingPanel,
    ExchangePanel,
    LevelPanel,
    RewardPanel,
    MailPanel,
    SignPanel,
    SimpleItemTipsPanel,
    LotteryPanel,
    SimpleSkillTipsPanel,
    AssistSkillPanel,
    EnergyTipsPanel,
    GirlItemTipPanel,
    GirlMain,
    GirlMeet,
    GirlLink,
    GirlFashion,
    CharacterFriendShip,
    CharacterEquipStrengthen,
    CharacterSoulAbility,
    CharacterRankup,
    ForceGuidePanel,
    LevelUpPanel,
    SoulClassPanel,
    WakeTipsPanel,
    GuideArrowPanel,
    BubblePanel,
    FightGuidePanel,
    SettlementPanel,
    LotteryRewardPanel,
	GuideBlock,
	BagPanel,
	DailyTaskPanel,
	SkillPreviewPanel,
	GuideSkillPanel,
	GuidePromptPanel,
	LoginRewardPanel,
    ServerAnnouncePanel,
	LimitArenaPanel,
	ChatPanel,
	SoulTrialShopPanel,
    HelpPanel,
    FightPausePanel,
    AssistCharacterPanel,
	LoadingResourcePanel,
    SingleBattlePanel,
	MulitipleBattlePanel,
	SettlementOptionPanel,
	DeathPowerPanel,
	BuffTipsPanel,
    CharacterSupportSkillPanel,
    PassiveSkillTips,
    CharacterShowPanel,
	BagItemTipsPanel,
	SellItemPanel,
	SpecialTrainingPanel,
	FightQuitPanel,
	LockMsgPanel,
	LimitArenaRewardPreviewPanel,
	StageUpAttributePanel,
	LevelFinishConditionPanel,
	CharacterDataPanel,
	GameSettingPanel,
	ActivityPanel,
	VipPanel,
	StrategyPanel,
	WarningPanel,
	RechargeConfirmPanel,
	RankingPanel,
	GrowthCardPanel,
	GrowthCardConfirmPanel,
	DamageStatisticsPanel,
	LimitTimeChallengePanel,
	MemoryRoadPanel,
	ReactorPanel,
	SharePanel,
	SoulResonancePanel,
	SoulResonanceSelectPanel,
	SoulResonanceComparePanel,
	UnlimitPanel,
	CharacterShowingPanel,
	RankingShopPanel,
	VipWelfarePanel,
	SpecialItemTipsPanel,
	GangBattleApplyPanel,
	GangBattleApplyedInfoPanel,
	GangBattleInfoPanel,
	GangBattleFightingPanel,
	GangBattlePreparePanel,
    TopArenaPanel,
    TopArenaRankPanel,
    TopArenaRecordsPanel,
    TopArenaRecordDetailPanel,
    TopArenaGrandingRewardPanel,
    MillionRewardInfoPanel,
	ExceedGrowthUpPanel,
    RechargeBingoPanel,
	AdvanceTrialPanel,
	SpecialShopPanel,
	CharacterDetailPanel,
	FriendsRelationshipPanel,
	CampPanel,
	MonthCardTipsPanel,
	TotalRewardTipsPanel,
	CharSelectCharacterPanel,
	SoulPressPanel,
	AnswerPanel,
	MobilePhonePanel,
	EscortPanel,
	RetrievePanel,
	ResourceUpdatePanel,
	WorldBossPrePanel,
	WorldBossShopPanel,
	WorldBossSyncPlayerPanel,
	BattleMainHudWorldBossPanel,
	SoulSkeletonPanel,
	SkeletonSkillPanel,
	RechargeRankPanel,
	CrushPanel,
	WarriorsPanel,
	WarriorsRankPanel,
    WarriorsRecordsPanel,
    WarriorsRecordDetailPanel,
    WarriorsGrandingRewardPanel,
	WarriorsRewardPanel,
	WarriorsTipsPanel,
	WarriorsSuperStarPanel,
	LimitChargePanel,
	RechargeDaysGoldPanel,
	StaticBloodPanel,
	HongBaoPanel,
	IchigoTrialPanel,
	IchigoTrialShopPanel,
	IchigoTrialMainHudPanel,
	IchigoTrialSettlemenPanel,
	ChargeActivityPanel,
	KnifePanel,
	NewContinueChargeDayPanel,
	ShuluoLingPanel,
	RebatePlanPanel,
	NewRebatePlanPanel,

    // 500-600开始保留做帮派用
    GangJoinPanel = 500,
	GangDetailPanel,
	CreateGangPanel,
	CaptainSettingPanel,
	GangApplyListPanel,
	GangLogPanel,
	GangActivityPanel,
	GangAssistPanel,
	GangMemberDetailPanel,
	ChangeFlagPanel,
	GangWorshipRewardPanel,
	GangBagPanel,
	GangPanel,
	GangShopPanel,
	GangMissionPanel,
	GangListBrowsePanel,
	JoinGangSearchPanel,
	GangNamePanel,
	GangLevelPanel,
	GangBuildPanel,
	GangSettingPanel,
	GangWishPanel,
	GangWishPublishPanel,

    /// <summary>
    /// These two take fixed values of 1000 and 1001, outside both numbered runs.
    /// </summary>
    FightGuideAissistPanel = 1000,
    FightGestureGuidePanel = 1001,
}

[System.Serializable]
public struct PassiveSkillEffect
{
	public int id;
	public string effect;
}

public enum PassiveSkillUpdateType
{
	Add,
	LevelUp,
	Remove,
}

/// <summary>
/// Each action is one bit, so Run | Attack is 0x201, which is 513. Defend and CancelDefend are
/// distinct bits, and nothing in the type prevents both from being set at once.
/// </summary>
public enum PlayerActionType
{
    Run = 1,
    Dash = 2,
    Defend = 4,
    CancelDefend = 8,
    SkillLeft = 0x10,
    SkillRight = 0x20,
    SkillUp = 0x40,
    SkillDown = 0x80,
    Skill = 0x100,
    Attack = 0x200,
}

/// <summary>
/// Level through EscortHealth take 0 to 16 by position. After that, 17 and 19 are unused:
/// WorldBossPoint is 18, IchigoCurrency 20 and Gang 21, while PlayerLevel aliases Level at 0.
/// </summary>
public enum PlayerAttributeType
{
    Level,
    Exp,
    Gold,
    Spirit,
    Soul,
	ArenaPoint,
	Star,
	Health,
	Contribution,
	TrialPoint,
	SkillPoint,
	Butterfly,
	VipLevel,
	ChargeSoul,
    RankPoint,
    MillionScore,
	EscortHealth,
    WorldBossPoint = 18,
    IchigoCurrency = 20,
    PlayerLevel = Level,
    Gang = 21,
}

public enum PlayerCommandType
{
    None = 0,
    Run = 1,
    Finish = 2,
}

public enum PrefabPriority
{
	Low,
	Normal,
	High,
	Highest,
	/// <summary>
	/// MAX is 4, the number of members above it, and stays equal to that count only while new
	/// members are added above it.
	/// </summary>
	MAX,
}

[System.Serializable]
public struct PremiumCount
{
	public int	buyCount;
	public int	premium;
}

public struct PreviewChat
{
	public ChatMsgType msgType;
	public string	   content;
}

public enum PriceType
{
	RMB = 1,
	Soul = 2,
}

[System.Serializable]
public struct Privilege
{
	public int		id;
	public int		value;
};

/// <summary>
/// Every id is explicit, so the gaps (30 to 32, then jumps to 101 and 201) are never filled by
/// position. WorldBossRefresh is 33, the gang caps are 101 to 103, and the gang benefits are 201
/// and 202.
/// </summary>
public enum PrivilegeID
{
	BuyHealth = 1,
	BuyGold = 2,
	FillSign = 3,
	DetinyRefreshTimes = 4,
	LotterySpecial = 5,
	FastDailyMission = 6,
	FreeWorldSpeak = 7,
	BuyGangGift = 8,
	ButterflyRefreshCD = 9,
	PuyuanShopRefresh = 10,
	ArenaShopRefresh = 11,
	SoulTrialShopRefresh = 12,
	GangShopRefresh = 13,
	RedoCook = 14,
	HotspringGameTimes = 15,
	SoulHotspring = 16,
	LimitArenaResetTimes = 17,
	SoulTrialResetTimes = 18,
	AutoBattle = 19,
	BuyMemoryRoadTimes = 20,
	RankingShopRefresh = 21,
	MaxMopSoulTrialLevel = 22,				//扫荡魂试炼
	MopLimitArena = 23,						//扫荡极限竞技场
	OneKeySpecialTraning = 24,				//一键备战
	EatFoodMaxStoreTimes = 25,				//食物最大储藏数量
	MopDestiny = 26,						//可以扫荡宿命
	FastMopUnlimitFight = 27,				//降低扫荡极限模式的消耗
	TakeTenBath = 28,						//泡温泉十倍效果
	RechargeBingoTimes = 29,				//每天免费摇奖次数
	
	WorldBossRefresh = 33,					//世界BOSS刷新
	HundredSweep = 34,						//百次扫荡

	MaxGangActive = 101,					// 帮派最大activity
	MaxGangMemberActive = 102,				// 帮派成员最大activity
	MaxGangMemberNum = 103,					// 帮派成员最大num
	GangWorshipReward = 201,				// 每日帮众可膜拜的次数
	GangGagBuildDiscount = 202,				// 建设度减少
}

public enum PrivilegeType
{
	NumberChange,
	FunctionOpen,
}

public enum PurchaseFailedType
{
	None,
    CommodityExpiry,				//商品到期
    NotMeetPurchasePrecondition,	//不满足购买前提条件
    SoulNotEnough,					//灵魂不足
    RechargeNotOpen,				//充值没有开启
    ForbiddenRecharge,				//屏蔽充值
    CommodityNotOnSell,				//商品没有上架
}

public enum PurchasePrecondition
{
    /// <summary>
    /// Starts at 1, so VipLevel is 2 and 0 is not a precondition.
    /// </summary>
    PurchasedCommodity = 1,			//购买过相同商品
    VipLevel,						//VIP等级达到
}

public enum RankType
{
	CharacterWinRate,			//人物胜率
	CharacterPower,				//人物战斗力
	PlayerPower,				//玩家战斗力
	PlayerLevel,				//玩家等级
    GangBattle, 				//帮派战
    None,
}

public enum RankUpStage
{
	None,
	Start,
	ChangeBody,
}

public enum ReactorItemType
{
	Compose,
	Decompose,
	ComposeAndDecompose,
}

public enum ReactorType
{
	Compose,
	Decompose,
}

public struct RechargeResult
{
    public string orderId;
    public int commodityId;
    public float currencyAmount;
    /// <summary>
    /// A default-constructed RechargeResult has isSuccess false, orderId null and currencyAmount 0,
    /// so it reads as a failed recharge.
    /// </summary>
    public bool isSuccess;
}

public enum RechargeSoulBingoResult
{
	Success,
	SoulBingoTimesNotEnough,
	BaseRewardRatioActivityNotOpen,
}

public enum RefreshDestinyResult
{
	Success,
	NotOpen,
	NotEnoughSoulRefresh,
	NotEnoughTimesRefresh,
}

public enum RefreshShopType
{
	None,
	Soul,
	Item,
}

public enum RelationPlayerInfoChange
{
    /// <summary>
    /// Change kinds run from 1 to 7, so 0 is not a member.
    /// </summary>
    CharacterId = 1,            //玩家当前使用人物id
    CharacterStage,				//玩家人物阶级
    CharacterGrowth,			//玩家人物成长等级
    PlayerLevel,                //玩家等级
    PlayerName,                 //玩家昵称
    OfflineTime,				//玩家下线时间
    PlayerVIP,                  //玩家vip等级
}

public enum RelationshipType
{
    BlackList, //黑名单列表
    FriendsList, //好友列表
}

public enum RemoveBombType
{
	/// <summary>
	/// Values are 1 and 2, so 0 is not a member.
	/// </summary>
	Replacement = 1,			//换炸弹
	Soul = 2,					//花灵魂
}

public enum RemoveRelationshipResult
{
    Success, //操作成功
    NotExist, //删除的玩家信息不存在
    InvalidList, //操作的列表不正确
    InvalidOperation, //执行了非法操作,比如把自己加为好友
}

[System.Serializable]
public struct ResonanceGroupLevel
{
	public int skillLevel;
	public int buffLevel;
}

public enum ResourcePriority
{
    Low,
    Normal,
    High,
    /// <summary>
    /// MaxCount is 3, the number of priorities above it, as long as new priorities are added above
    /// it.
    /// </summary>
    MaxCount
}

public enum RestartOneKeyTrainingResult
{
	Success,				//开始一键备战成功
	InsufficientGold, 		//强化(铜板)不足
	InsufficientSoul, 		//灵魂不足
	CanNotFinish, 			//未达到备战结束要求
	MaxTraining, 			//午餐时已备战满额
	InvalidState, 			//当前不能开始
}

public enum Restrain
{
    /// <summary>
    /// Values are explicit from 0 to 3, with None at 0 being the default.
    /// </summary>
    None = 0,           //不相克
    Human = 1,          //人参公鸡
    Hun = 2,            //铁骨铮铮
    XuQuan =3,          //蓄劝老愎
}

[System.Serializable]
public struct RevealItem
{
	public int id;
	public int count;
}

[System.Serializable]
public struct RewardItem
{
	public int itemId;
	public int itemCount;
}
