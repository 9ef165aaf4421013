/// <summary>
/// Declares the shared result, state and category enums, all int-backed values with no behaviour. A
/// member without an initializer takes the previous member's value plus one, starting at 0. Several
/// enums therefore begin at Success = 0, while others place Success later, so callers must compare
/// with the named member and not with zero. Aliases share a value with an earlier member: a switch
/// cannot have separate cases for both names, and Enum.ToString may return either name.
/// </summary>
public enum SelectCharacterShowType {
    ShowAllHideUsedLimit,
    ShowUnlockHideUsedLimit,
    ShowUnlockUsedHideLimit,
    ShowUnlockUsedLimit,
    UpgradeEquipOrOptionalGift,
    // 各玩法选武将时的显示方式
    ShowAll = ShowAllHideUsedLimit,
    CharacterStore = ShowAllHideUsedLimit,      // 武将库：全部武将，未解锁的显示碎片
    CharacterList = ShowAllHideUsedLimit,       // 主场景的武将列表(升阶、解锁)
    SoulAbility = ShowUnlockHideUsedLimit,      // 魂能：已解锁的武将
    BattlePrepare = ShowUnlockUsedHideLimit,    // 战前准备：已解锁的武将，用过的置灰
    BattlePrepareCancelGayStyle = ShowUnlockHideUsedLimit, // 战前准备(魂之试炼、世界BOSS)：用过的不能再选
}

public enum SelectState {
    UnSelect,
    Select,
    Limit,
}

public enum SellItemResult {
    Success,
    InvalidItemId,
    SellAmountTooLarge,
    SellAmountTooSmall,
    ExceedMaxGold,
}

public enum ServerGroupType {
    Recommend,
    Common,
    SpecialVersion,
    SpecialReview = SpecialVersion, // 审核版本专用服务器组
}

public enum ServerState {
    Normal,
    Busy,
    Stop,
}

public enum SexType {
    Man,
    Woman,
}

public enum ShopType {
    /// <summary>
    /// Values are explicit and 6 is skipped, so casting the int 6 yields a ShopType that matches no
    /// named member; Enum.IsDefined can detect this.
    /// </summary>
    PuyuanShop = 1,
    ArenaShop = 2,
    GangShop = 3,
    SoulTrialShop = 4,
    RankingShop = 5,
    WorldBossShop = 7,
}

public enum ShuluoSerchResult {
    NotOpen,
    NumNotEnough,
    TimeNotEnough,
    Success,
}

public enum ShuluolingChangeType {
    Upgrade,
    Breach,
    StageUp,
    StarUp,
    /// <summary>
    /// StarChange equals StarUp (3), so any check for one also matches the other.
    /// </summary>
    StarChange = StarUp,
}

public enum ShuluolingType {
    /// <summary>
    /// white is declared first but is 2, and red is 1. default(ShuluolingType) is therefore 0,
    /// which is neither member.
    /// </summary>
    white = 2,
    red = 1,
}

public enum ShuluolingUpResult {
    Success,
    ItemNotEnough,
    MaxLevel,
    NotOpen,
    InvalidSoulPress,
}

public enum SkillDirection {
    None,
    Left,
    Right,
    Up,
    Down,
}

public enum SkillPhaseFinishCondition {
    AnimatorIsEnd,
    TimeOut,
    IsHit,
    IsHitExcludeSubHit,
    IsHurt,
    IsHitAndAnimatorIsEnd,
    IsHitExcludeSubHitAndAnimatorIsEnd,
}

public enum SkillPreviewSpawnPos {
    Middle,
    Left,
}

public enum SkillState {
    Ready,
    Cooling,
    NotEnoughMp,
}

public enum SkillStyle {
    /// <summary>
    /// Numbering starts at 1, so the default value 0 is not a named style; SoulAbilityEffectType
    /// and BuffSystemType below do the same.
    /// </summary>
    LRSlide = 1,
    UpSlide = 2,
    DownSlide = 3,
    Assist = 4,
}

public enum SkillTipsType {
    PassiveSkill,
    SoulResonance,
    SkeletonSkill,
}

public enum SoulAbilityChange {
    None,
    Active,
    LevelUp,
    LimitChange,
}

public enum SoulAbilityEffectType {
    Buff = 1,
    PassiveSkill = 2,
    AssistPassiveSkill = 3,
}

public enum SoulPressChangeType {
    None,
    Upgrade,
    Breach,
    StarUpgrade,
    StageUpgrade,
}

public enum SoulPressUpResult {
    Success,
    StageNotEnough,
    ItemNotEnough,
    MaxLevel,
    NotOpen,
    InvalidSoulPress,
}

public enum SoulResonanceState {
    Disable,
    Enable,
}

public enum SoulTrialFailType {
    Success,
    Invalid,
    InSoulTrial,
    HpNotEnough,
    InvalidSoulTrialType,
}

public enum SoulTrialGlobalState {
    Invalid,
    Initial,
    InTrial,
    PassAll,
}

public enum SoulTrialState {
    Prepare,
    FightPrep = Prepare, // 准备挑战(界面里的名字)
    /// <summary>
    /// Ready is 1 because the alias FightPrep reuses 0 without advancing the count, and Reward
    /// follows as 2.
    /// </summary>
    Ready,
    Reward,
}

public enum SpeakerType {
    System,
    Self,
    OtherPlayer,
}

public enum StartAdvanceTrialResult {
    Success,
    SystemLocked,
    InAdvanceTrialIgnored,
    NoTimes,
    InvalidBoss,
    BossLocked,
    BossPassed,
}

public enum StartDestinyResult {
    Success,
    NotOpen,
    HealthNotEnough,
    LevelNotEnough,
    CharacterLock,
    IsFinished,
    InFighting,
    DifficultyIsLocked,
    DifficultyNotPassed,
    VipNotEnough,
}

public enum StartGangActivityResult {
    Success,
    ActivityNotOpen,
    ActivityAlreadyFinished,
    NotEnoughChanllengeChance,
    ActivityInCD,
    OtherInBattle,
    AlreadyInBattle,
    InJoinGangProtectionTime,
}

public enum StartLevelResult {
    Success,
    NoStamina,
    InMissionIgnored,
    InvalidLevel,
    LevelLocked,
}

public enum StartLotteryResult {
    Success,
    /// <summary>
    /// OK repeats Success (0), and Free continues from OK as 1, so the alias shifts no later value.
    /// </summary>
    OK = Success,
    Free,
    NotGold,
    NotSoul,
    NotOpen,
    SpecialNotOpen,
}

public enum StartManyTrainingResult {
    Success,
    NoVIPPrivilege,
    NoPrivilegeCard,
    InsufficientGold,
    InsufficientSoul,
    Training,
    OtherCharacterTraining,
    InvalidState,
}

public enum StartMemoryRoadResult {
    Success,
    NoTimes,
    InMemoryRoadIgnored,
    InvalidMemoryRoad,
    MemoryRoadLocked,
}

public enum StartOneKeyTraningResult {
    Success,
    OneKeyTrainingNotOpen,
    NotStartTraining,
    Training,
    InsufficientSoul,
}

public enum StartTrainingResult {
    Success,
    SystemNotOpen,
    InsufficientGold,
    OtherTraining,
    Training,
    MaxTraining,
    InvalidState,
}

public enum StartUnlimitResult {
    Success,
    InUnlimitIgnored,
    InvalidUnlimit,
    CostItemNotEnougn,
}

public enum SupportCharacterChangeType {
    None,
    Remove,
    Update,
    Add,
}

public enum SupportOperationResult {
    /// <summary>
    /// Success is 3 here, after the failure cases, so a zero test would treat Supporting as
    /// success.
    /// </summary>
    Supporting,
    NotSupporting,
    InSupportCD,
    Success,
    CannotUseButAllUsedGlobal, // 不是自己能用的角色
}

public enum SweepResult {
    Success,
    SweepTicketNotEnough,
    SoulNotEnough,
    VipLvLess,
}

/// <summary>
/// None is last (4) here but first (0) in SkillDirection. A cast between the two maps by number,
/// not name: Left is 1 in both, but SwipeDirection.Right (0) becomes SkillDirection.None.
/// </summary>
public enum SwipeDirection {
    Right,
    Left,
    Up,
    Down,
    None,
}

public enum BuffSystemType {
    GroundHotSpring = 1,
    NormalSpaBuff = GroundHotSpring,
    SkyHotSpring = 2,
    SpecialSpaBuff = SkyHotSpring,
    PassiveSkill = 3,
    Girl = 4,
    DeathPower = 5,
    SpecialTraining = 6,
    SoulResonance = 7,
}

public enum SystemOperationType {
    NONE,
    GirlMeet,
    GirlLink,
    Shopping,
    Lottery,
    Sign,
    MillionLuck,
    /// <summary>
    /// MAX is 7, equal to the number of members before it including NONE.
    /// </summary>
    MAX,
}

public enum SystemType {
    /// <summary>
    /// Values are explicit and have gaps (45, 52 to 54, 56, 57, 62 and 68 to 149 are unused), so an
    /// int cast to SystemType may match no member.
    /// </summary>
    None = 0,
    OripginalInvoke = None, // 不跳转到系统
    Destiny = 1,
    Soultrial = 2,
    Discovery = 3,
    Levels = 4,
    Achievement = 5,
    Gm = 6,
    Lottery = 7,
    HotSpring = 8,
    /// <summary>
    /// Spa and Spring both equal HotSpring (8); OripginalInvoke likewise shares 0 with None.
    /// </summary>
    Spa = HotSpring,
    Spring = HotSpring,
    Shop = 9,
    Mail = 10,
    Sign = 11,
    Character = 12,
    Cook = 13,
    Girls = 14,
    Train = 15,
    Equip = 16,
    GangInstance = 17,
    Arena = 18,
    Butterfly = 19,
    Exchange = 20,
    Million = 21,
    SoulAbility = 22,
    DailyTask = 23,
    Gang = 24,
    Chat = 25,
    Camp = 26,
    Login = 27,
    DeathPower = 28,
    Items = 29,
    SpecialTraining = 30,
    LoginReward = 31,
    LimitArena = 32,
    Recharge = 33,
    Ranking = 34,
    SYSTEM_RANK = Ranking,
    Vip = 35,
    LimitTimeChallenge = 36,
    MemoryRoad = 37,
    Reactor = 38,
    SoulResonance = 39,
    Unlimit = 40,
    VipWelfare = 41,
    GangBattle = 42,
    ExceedGrowth = 43,
    TopArena = 44,
    AdvanceTrial = 46,
    SpecialShop = 47,
    Answer = 48,
    SoulPress = 49,
    Escort = 50,
    Retrieve = 51,
    StaticBlood = 55,
    WorldBoss = 58,
    SoulSkeleton = 59,
    RechargeRank = 60,
    Crush = 61,
    Warriors = 63,
    IchigoTrial = 64,
    HongBao = 65,
    ShuLuoLing = 66,
    Knife = 67,
    Challenge = 150,
    Bag = 151,
    AssistSkill = 152,
    GameSetting = 153,
    GangBag = 154,
    Strategy = 155,
    MonthCardMgr = 156,
    GrowthCardMgr = 157,
    Develop = 158,
    Share = 159,
    FriendRelationship = 160,
    MobilePhone = 161,
    OldPlayerCamp = 162,
    None1 = 163,
    None2 = 164,
    None3 = 165,
    None4 = 166,
    ChargeActivity = 167,
    NewContinueChargeDay = 168,
    RebatePlan = 169,
    NewRebatePlan = 170,
    ArenaShop = 200,
    GangShop = 201,
    SoulTrialShop = 202,
    RankingShop = 203,
    WorldBossShop = 204,
    WarriorsSuperStart = 205,
    IchigoTrialShop = 206,
}

public enum TimePrecision {
    Day,
    Hour,
    Minute,
    UseLowestPrecision,
}

public enum TimeType {
    Unscaled,
    Scaled,
    Fixed,
    /// <summary>
    /// These aliases come after Fixed (2) and take explicit values: Render is 1 and Game is 0, so
    /// the numbering is unaffected.
    /// </summary>
    Render = Scaled, // 随 timeScale 缩放的时间
    Game = Unscaled, // 不随 timeScale 缩放的时间
}

public enum TouZiResult {
    Success,
    SoulNotEnough,
    VipNotEnough,
}

public enum TrainingBoxType {
    None,
    Bomb,
    Multiple,
    Level,
}

public enum UIGroupType {
    Main,
    /// <summary>
    /// MainWorld repeats Main (0) and Battle continues as 1, so Count is 8, the number of distinct
    /// groups declared before it.
    /// </summary>
    MainWorld = Main,
    Battle,
    PVP3,
    GlobalShared,
    BattleShared,
    Login,
    WorldBoss,
    IchigoTrial,
    Count,
}

public enum UISceneType {
    Login,
    Main,
    Battle,
    Global,
}

public enum UnCompressState {
    None,
    Staring,
    Error,
    Compressing,
    Done,
}

public enum UpgradeSoulAbilityResult {
    Success,
    NotActive,
    WeaponNotEnough,
    GoldNotEnough,
    SkillPointNotEngough,
    NoPriviligeCard,
    None,
    /// <summary>
    /// Valid is declared last with an explicit value, so None keeps 6 and Valid equals Success (0).
    /// </summary>
    Valid = Success,
}

public enum ValueChangeType {
    Absolute,
    Relative,
}

public enum WeaponType {
    Silence,
    Sword,
    Unarmed,
}

public enum WorshipOpertaionResult {
    NoWorshipTime,
    AlreadyWorshiped,
    JobHigherThanPlayer,
    InvalidMember,
    Success,
    /// <summary>
    /// MemberNotInGang equals InvalidMember (3), while Success stays 4 because it is declared
    /// before the alias.
    /// </summary>
    MemberNotInGang = InvalidMember,
}

public enum chongwuType {
    Knife,
}

public enum iTweenFSMType {
    all,
    move,
    rotate,
    scale,
    shake,
    position,
    value,
    look,
}
