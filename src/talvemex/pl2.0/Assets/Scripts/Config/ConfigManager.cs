/*
 * ConfigManager.cs
 * Config manager singleton
 *
 */

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the game's configuration tables in one shared instance and fills them from two
/// scriptable-object assets. Preload or PreloadAsync first fetches the resource path table and the
/// language-string object. Load or LoadAsync then fetches the main and second config objects
/// through ResourceManager, and LoadConfigFromScriptableObject copies their fields into this
/// class's private fields. Most properties simply return one of those fields, so they give null
/// until a load has finished. Random names and conversations load separately and on demand. Paired
/// flags stop each load step from running twice and from overlapping its coroutine form.
/// </summary>
public class ConfigManager : Singleton<ConfigManager>
{
	/// <summary>
	/// Folder that CheckTrueConfigPath puts in front of a relative path, with CSV_SUFFIX after it,
	/// before it asks the file system whether the table's CSV file exists.
	/// </summary>
	public const string rootPath = "Assets/Raw Resources/";
	/// <summary>
	/// CheckTrueConfigPath adds this only for its existence check. The path it returns carries
	/// neither this suffix nor rootPath.
	/// </summary>
	public const string CSV_SUFFIX = ".csv";
	#region TABLE_NAME

    /// <summary>
    /// Folder template for the main config object. LoadAsync fills {0} with Global.CHANNEL_FLAG as
    /// written, while CONFIG_AB gets the lowercased flag. A flag of Demo gives the folder
    /// Demo/Config/ and the bundle assets.resources.demo.config.
    /// </summary>
    public const string CONFIG_OBJECT_PATH_TEMP = "{0}/Config/";
    /// <summary>
    /// Asset name of the main config object. LoadAsync passes the same string to LoadPrefabAsync,
    /// IsFinishLoad and GetPrefab, so it identifies the request from start to finish. Load asks for
    /// the object by this name alone.
    /// </summary>
    public const string CONFIG_OBJECT = "ConfigObj";
    public const string CONFIG_AB = "assets.resources.{0}.config";

    /// <summary>
    /// Folder template for the second config object. LoadConfigFromScriptableObject reads that
    /// object only for the skill and monster tables.
    /// </summary>
    public const string CONFIG_OBJECT2_PATH_TEMP = "{0}/Config2/";
    public const string CONFIG_OBJECT2 = "ConfigObj2";
    public const string CONGIF2_AB = "assets.resources.{0}.config2";

    /// <summary>
    /// Folder template for the resource path table. Preload, PreloadAsync and Load all format it
    /// with the channel flag as written, and pass it with the bundle name from
    /// RESOURCE_PATH_OBJECT_AB, which gets the lowercased flag.
    /// </summary>
    public const string RESOURCE_PATH_OBJECT_PATH_TEMP = "{0}/ResourcePath/";
    public const string RESOURCE_PATH_OBJECT = "ResourcePathConfigObj";
    public const string RESOURCE_PATH_OBJECT_AB = "assets.resources.{0}.resourcepath";

    /// <summary>
    /// Folder template for the language-string object. Only PreloadAsync formats it. Preload and
    /// Load ask for GLOBAL_STRING_OBJECT by asset name alone.
    /// </summary>
    public const string GLOBAL_STRING_OBJECT_PATH_TEMP = "{0}/GlobalString/";
    public const string GLOBAL_STRING_OBJECT = "GlobalStringObj";
    public const string GLOBAL_STRING_AB = "assets.resources.{0}.globalstring";

    public const string GLOBAL_RAMDOMNAMESOBJ_PATH_TEMP = "{0}/Other/";
    /// <summary>
    /// Asset name that LoadRandomNameConfig and LoadRandomNameConfigAsync request by name alone.
    /// Those methods pass no folder or bundle name.
    /// </summary>
    public const string RANDOM_NAME_OBJECT = "RandomNamesObj";
    public const string RANDOM_AB = "assets.resources.{0}.other";

    /// <summary>
    /// 一些配置文件
    /// </summary>
    public const string CONFIG_DEFAULT_PATH = "Config";
	/// <summary>
	/// From here on the table names are plain base names with no folder and no file suffix. In
	/// CheckTrueConfigPath, a folder is joined in front of such a name and CSV_SUFFIX is added only
	/// for the existence check.
	/// </summary>
	public const string RANDOM_NAME_CONFIG = "RandomName";
	public const string GLOBAL_STRING_CONFIG = "GlobalString";
	public const string CHARACTER_CONFIG = "CharacterConfig";				// 角色配置表
	public const string CHARACTER_RANK_CONFIG = "CharacterRankupConfig";	// 角色进阶配置表
	public const string FRIENDSHIP_CONFIG = "FriendshipConfig";				// 羁绊配置表
	public const string FRIENDSHIP_LEVEL_CONFIG = "FriendshipLevelConfig";	// 羁绊等级配置表
	public const string SCENE_CONFIG = "SceneConfig";						// 场景配置表
	public const string LEVEL_CONFIG = "LevelConfig";						// 实验室配置表
    public const string LEVEL_SETTING = "LevelSetting";						// 实验室设置表
    public const string LEVEL_DIFFICULTY_CONFIG = "LevelDifficultyConfig";	// 实验室难度配置
	public const string ITEM_CONFIG = "ItemConfig";							// 道具配置表
	public const string EQUIP_RANK_CONFIG = "EquipmentRankupConfig";		// 装备进阶配置表
	public const string EQUIP_BREACH_CONFIG = "EquipmentBreachConfig";		// 装备突破配置表
	public const string EQUIP_UPGRADE_CONFIG = "EquipmentUpgradeConfig";	// 装备升级配置表
    public const string GLOBAL_CONFIG = "GlobalSetting";                    // 系统设置表
    public const string SPRING_SETTING = "SpringSetting";                   // 温泉系统可配置
    public const string SPRING_CONFIG = "SpringConfig";                     // 温泉系统温泉表
    public const string SPRING_CHARACTER = "SpringCharacterConfig";         // 温泉沐浴角色表
	public const string BUFF_CONFIG = "SystemBuffConfig";					// 系统buff表
	public const string SOUL_TRIAL_CONFIG = "SoulTrialConfig";				// 魂试配置表
	public const string SOUL_TRIAL_SETTING = "SoulTrialSetting";			// 魂试配置系统配置表
    public const string STORE_SETTING = "StoreSetting";						//商城系统可配置
	public const string STORE_TYPE_CONFIG = "StoreTypeConfig";				//商城系统礼包表
	public const string STORE_LEVEL_CONFIG = "StoreLevelConfig";            //商城系统礼包购买等级表
    public const string PLAYER_LEVEL_CONFIG = "PlayerLevelConfig";			// 角色等级表
	public const string MILLION_SETTING = "MillionSetting";					// 百万转盘系统表
	public const string DESTINY_FIGHT_CONFIG = "DestinyFightConfig";		// 宿命副本关卡表
	public const string DESTINY_FIGHT_SETTING = "DestinyFightSetting";		// 宿命副本配置表
	public const string COOKING_CONFIG = "CookingConfig";					// 烹饪Boss配置表
	public const string COOKING_SETTING = "CookingSetting";					// 烹饪Boss配置表
	public const string DISCOVERY_CONFIG = "DiscoveryConfig";				// 美食发现配置表
    public const string DISCOVERY_SETTING = "DiscoverySetting";			    // 美食发现设置表
	public const string MONSTER_CONFIG = "MonsterConfig";					// 怪物表
	public const string NPC_CONFIG = "NpcConfig";							// 成员表
	public const string AREBA_CONFIG = "ArenaConfig";						// 试炼斗场表
	public const string AREBA_SETTING = "ArenaSetting";						// 试炼斗场设置表
	public const string EXCHANGE_CONFIG = "ExchangeConfig";					// 兑换配置表
	public const string EXCHANGE_SETTING = "ExchangeSetting";				// 兑换配置表
    public const string SKILL_CONFIG = "SkillConfig";						// 技能表
	public const string GIRL_CONFIG = "GirlConfig";							// 食灵配置表
	public const string GIRL_SETTING = "GirlSetting";						// 食灵配置系统表
	public const string GIRL_FASHION = "GirlFashionConfig";					// 食灵时装配置表
	public const string GIRL_MOOD_CONFIG = "GirlMoodConfig";				// 食灵心情配置表
    public const string SOUL_ABILITY_CONFIG = "SoulAbilityConfig";			// 灵魂共鸣
    public const string BUTTERFLY_SETTING = "ButterflySetting";				// 飞蝶系统配置
    public const string ICON_CONFIG = "IconConfig";                         // 图标配置表
    public const string SIGN_CONFIG = "SignInConfig";						// 签到配置表
    public const string SIGN_SETTING = "SignInSetting";						// 签到系统配置表
    public const string ACHIEVEMENT_CONFIG = "AchievementConfig";			// 成就配置表
	public const string LOTTERY_SETTING = "LotterySetting";					// 祈愿系统配置表
    public const string ASSIST_SKILL_CONFIG = "AssistSkillConfig";			// 助战技能配置
	public const string CHARACTER_SETTING = "CharacterSetting";				// 角色相关配置项（角色界面、精英界面、突破升阶界面、上阵界面等）
	public const string TIPS_CONFIG = "TipsConfig";							// 加载等待界面小贴士配置表
	public const string SOUL_ABILITY_SETTING = "SoulAbilitySetting";		// 灵魂共鸣相关可配置
	public const string LOTTERY_CHARACTER_CONFIG = "LotteryCharacterConfig"; // 祈愿界面展示角色关系表
	public const string HIT_SOUND_CONFIG = "HitSoundConfig";				// 专属音效配置表
    public const string GANG_SETTING = "GangSetting";                       //帮派相关配置
    public const string GANG_INSTANCE_CONFIG = "GangInstanceConfig";        //帮派副本相关配置
    public const string MONSTER_IN_LEVEL_CONFIG = "MonsterInLevelConfig";   //实验室-》怪物相关配置
    public const string DAILY_CONFIG = "DailyConfig";                        //"日常系统相关配置"
    public const string DAILY_SETTING = "DailySetting";                        //"日常系统设置表"
    public const string SYSTEM_GLOBAL_CONFIG = "SystemGlobalConfig";             // "系统设定"
    public const string COOKING_LEVEL_CONFIG = "CookingLevelConfig";             // "料理活动关卡表"
    public const string COOKING_ITEM_CONFIG = "CookingItemConfig";                //"料理金币、经验量表"
    public const string COOKING_LIVE2D_CONFIG = "CookingLive2DConfig";            //"料理活动立绘相关数值表"
    public const string RESULT_CONFIG = "ResultConfig";                           //"战斗结果表"
    public const string DEATH_POWER_CONFIG = "DeathPowerConfig";    //"杀戮之力表",
    public const string DEATH_POWER_SETTING = "DeathPowerSetting";    //"杀戮之力设置表",
    public const string SPECIAL_TRAINING_SETTING = "SpecialTrainingSetting";    //"特训设置表",
    public const string GANGBAG_CONFIG = "GangBagConfig";                       //"帮派仓库配置表",
    public const string ANNOUNCEMENT_CONFIG = "AnnouncementConfig";       //"公告配置表"
    public const string PRIVILEGE_TYPE_CONFIG = "PrivilegeTypeConfig";  //"特权类型配置表"
    public const string VIP_LEVEL_CONFIG = "VipLevelConfig";  //"VIP强化配置表"
    public const string STRATEGY_CONFIG = "StrategyConfig";  //"攻略配置表"
    public const string FAQ_CONFIG = "FAQConfig";  //"FAQ"
    public const string FAQ_TYPE_CONFIG = "FAQTypeConfig";  //"FAQ分类"
    public const string FUNC_OPEN_NOTICE_CONFIG = "FuncOpenNoticeConfig";  //"功能开启提示"
    public const string LOGIN_REWARD_CONFIG = "LoginRewardConfig";  //登陆奖励表
    public const string LIMITARENA_CONFIG = "LimitArenaConfig";                      //"限时斗技数据表"
    public const string LIMITARENA_REWARD_SETTING = "LimitArenaRewardSetting";       //"限时斗技奖励配置"
    public const string LIMITARENA_SETTING = "LimitArenaSetting";                    //"限时斗技系统配置"
    public const string RECHARGE_GROWTH_CARD_CONFIG = "RechargeGrowthCardConfig";       //"成长卡充值配置表"
    public const string MONTH_CARD_CONFIG = "MonthCardConfig";                          //"月卡充值配置表"
    public const string RECHARGE_ACTIVITY_CONFIG = "RechargeActivityConfig";            //"充值限时活动配置表"
    public const string RANKING_SETTING = "RankingSetting";                    		//'排行榜设置'
    public const string RANKING_AWARD = "RankingAward";                    		//'排行榜奖励'
    public const string LIMIT_TIME_CHALLENGE_CONFIG = "LimitTimeChallengeConfig";         //'定时演战配置表'
    public const string ITEM_CHANGE_SETTING = "ItemChangeSetting";                  //"材料推荐兑换配置"
    public const string MEMORY_ROAD_REWARD_CONFIG = "MemoryRoadRewardConfig";       //"记忆之路每日奖励"
    public const string MEMORY_ROAD_SETTING = "MemoryRoadSetting";                  //"记忆之路系统配置"
    public const string MEMORY_ROAD_STAGE_CONFIG = "MemoryRoadStageConfig";         //"记忆之路关卡配置"
    public const string SPRING_COMBINATION_CONFIG = "SpringCombinationConfig";      //'泡汤组合配置'
  
   //视频录制
    public const string VIDEO_RECORDING_SETTING = "VideoRecordingSetting";
    public const string SHARE_CONFIG = "ShareConfig";
    //灵魂共鸣
    public const string SOUL_RESONANCE_CONFIG = "SoulResonanceConfig";
    public const string SOUL_RESONANCE_GROUP_CONFIG = "SoulResonanceGroupConfig";
    public const string SOUL_RESONANCE_LEVEL_CONFIG = "SoulResonanceLevelConfig";
    public const string SOUL_RESONANCE_SETTING = "SoulResonanceSetting";

    //无尽模式
    public const string UNLIMITFIGHT_CONFIG = "UnlimitFightConfig";					  //"无尽模式数据表"
    public const string UNLIMITFIGHT_SETTING = "UnlimitFightSetting";                 //"无尽模式配置系统配置"

    // 帮派建设
    public const string GANG_LEVEL_CONFIG = "GangLevelConfig";                 //"帮派等级表"
    public const string GANG_BUILD_CONFIG = "GangBuildConfig";                 //"帮派建设表"
    public const string GANG_BUILD_LEVEL_CONFIG = "GangBuildLevelConfig";      //"帮派建设等级表"
    public const string MILLIONS_FORTUNE_SETTING = "MillionsFortuneSetting";   //"财神转盘配置"

    //联盟日志
    public const string GANG_LOG_CONFIG = "GangLogConfig";                      // '帮派日志配置表'
    //物品合成
    public const string ITEM_COMPOSE_CONFIG = "ItemComposeConfig";                      // '物品合成配置表'
    //物品分解
    public const string ITEM_DECOMPOSE_CONFIG = "ItemDecomposeConfig";                      // '物品分解配置表'
    public const string GANG_BATTLE_SETTING = "GangBattleSetting";                      // '联盟战配置'
    //联盟战奖励
    public const string GANG_BATTLE_AWARD_CONFIG = "GangBattleAwardConfig";             // '联盟战奖励配置'
    
    //超越成长
    public const string EXCEED_GROWTH_CONFIG = "ExceedGrowthConfig";             // '超越成长数据配置表'
    public const string EXCEED_GROWTH_SETTING = "ExceedGrowthSetting";             // '超越成长系统设置表'

	//巅峰竞技
	public const string TOP_ARENA_CONFIG = "TopArenaConfig";			//巅峰竞技数据配置表
    public const string TOP_ARENA_SETTING = "TopArenaSetting";             // '巅峰竞技系统设置表'

    // 高级商店
    public const string STORE_PREMIUM_CONFIG = "StorePremiumConfig";     // '高级商店配置表'
    public const string RECHARGE_COMMODITY_SETTING = "RechargeCommoditySetting";    // '充值商店配置表'
    	
    //高阶试炼
	public const string ADVANCETRIAL_LEVE_LCONFIG = "AdvanceTrialLevelConfig";
	public const string ADVANCETRIAL_BOSS_CONFIG = "AdvanceTrialBossConfig";
	public const string ADVANCETRIAL_SETTING = "AdvanceTrialSetting";
	
	//魂匣盲盒
	public const string SPECIAL_SOTRE_SETTING = "SpecialStoreSetting";  // '限时盲盒活动配置表'

    // 月卡系统培养净化
    public const string SOUL_PRESS_CONFIG = "SoulSuppressConfig";		// 净化配置
    public const string SOUL_PRESS_SETTING = "SoulSuppressSetting";     // 净化可配置

    //用户考试
    public const string EXAMTEXT_CONFIG = "ExamTextConfig";
    public const string EXAM_SETTING = "ExamSetting";

	// 角色保护突破值上限
	public const string THROUGH_BOUNDED_SETTING = "ThroughBoundedSetting";		// 角色突破上限

	// 资源
	public const string RESOURCE_UPDATE_SETTING = "ResourceUpdateSetting";		// 资源相关的配置动态可改

    //勇者大战
    public const string WORLD_BOSS_CONFIG = "WorldBossSetting";			   // 世界BOSS配置

    //魂骨系统
    public const string SOUL_SKELETON_SKILL = "SpiritSkeletonSkillsConfig";   //被动技能
    public const string SOUL_SKELETON_CONFIG = "SkeletonRighteousnessConfig"; // 魂骨之气
    public const string SOUL_SKELETON_SETTING = "SpiritSkeletonSetting";      // 魂骨数值配置
	
	//斩魄刀系统
	public const string KNIFECONFIG = "KnifeConfig";   //"斩魄刀配置表",
	public const string KNIFESKINCONFIG = "KnifeSkinConfig";   //"斩魄刀皮肤配置表"
	
	// 勇士大赛
	public const string WARRIORS_SETTING = "WarriorsSetting";           // 勇士大赛设置表
	public const string WARRIORS_RATIOK_CONFIG = "WarriorsRatioKConfig";   // 勇士大赛

    public const string EXAM_QUESTION_CONFIG = "ExamQuestionConfig";     //"考试题目配置表"
	public const string EXAM_REWARD_CONFIG = "ExamRewardConfig";          //"考试奖励配置表"

	// 静血系统
	public const string STATIC_BLOOD_CONFIG = "StaticBloodConfig";      //'静血系统回血配置表'

    //蓝染
    public const string ICHIGO_TRIAL_SETTING = "IchigoTrialSetting";    // "蓝染试炼设置表",
    public const string ICHIGO_TRIAL_SPHERE_CONFIG = "IchigoTrialSphereConfig";  //    "蓝染试炼球球配置表"

    //魂邸收藏
    public const string SPIRIT_COLLATERALS_CONFIG = "SpiritCollateralsConfig"; //魂邸收藏

	#endregion
	/// <summary>
	/// Only LoadAsync raises _isLoading, while it waits on its two requests, so that a second
	/// coroutine returns at once. Load or LoadAsync sets _isLoaded, after which every later call to
	/// either returns early.
	/// </summary>
	private bool	_isLoading	= false;
	private bool	_isLoaded	= false;

	/// <summary>
	/// The same pair for the preload step. Only PreloadAsync raises _isPreloading, and Preload or
	/// PreloadAsync sets _isPreloaded. Load reads neither flag, so it fetches the resource path
	/// table and the language strings again even after a preload.
	/// </summary>
	private bool	_isPreloading	= false;
	private bool	_isPreloaded	= false;
	
	/// <summary>
	/// Set by the preload step and again by Load. The LanUtil property returns it.
	/// </summary>
	private LanUtil							_lanUtil					= null;
	private ResourcePathConfig              _resourcePathConfig         = null;
	/// <summary>
	/// Stays null until RandomNames or LoadRandomNameConfig loads it synchronously, or until the
	/// async request's callback stores it. Neither Load path touches it.
	/// </summary>
	private RandomNamesConfig				_randomNameConfig			= null;
	/// <summary>
	/// Created together with the instance rather than by a load step, so Conversation never returns
	/// null. Its templates load only when LoadConversationConfig or LoadConversationConfigAsync is
	/// called.
	/// </summary>
	private ConversationConfigs				_conversationConfigs		= new ConversationConfigs();
	/// <summary>
	/// Every table field from here down starts null. Only LoadConfigFromScriptableObject assigns
	/// it, from the matching field of a loaded config object, so a property read before loading
	/// returns null.
	/// </summary>
	private CharacterConfigs				_characterConfig			= null;	// 角色配置表
	private CharacterRankupConfigs			_characterStageConfigs		= null;	// 角色进阶配置表
	private FriendshipConfigs				_friendShipConfig			= null;	// 羁绊配置表
	private FriendshipLevelConfigs			_friendShipLevelConfig		= null;	// 羁绊等级配置表
	private SceneConfigs					_sceneConfig				= null;	// 场景配置表
	private LevelConfigs					_levelConfig				= null;	// 实验室配置表
	private LevelSettings					_levelSetting				= null;	// 实验室设置表
    private LevelDifficultyConfigs			_levelDifficultyConfig		= null;	// 实验室难度配置表
	private ItemConfigs						_itemConfig					= null;	// 道具配置表
	private EquipmentRankupConfigs			_equipStageConfig			= null;	// 装备进阶配置表
	private EquipmentBreachConfigs			_equipBreachConfig			= null;	// 装备突破配置表
	private EquipmentUpgradeConfigs			_equipUpgradeConfig			= null;	// 装备升级配置表
	private GlobalSettings					_globalSetting				= null; // 系统设置表
	private SpringSettings					_springSetting				= null; // 温泉系统设置表
	private SpringConfigs					_springConfig				= null; // 温泉系统温泉表
	private SpringCharacterConfigs			_springCharacter			= null; // 温泉沐浴角色表
	private SystemBuffConfigs				_systemBuff					= null; // 系统buff
	private SoulTrialConfigs				_soulTrial					= null; // 魂试配置表
	private SoulTrialSettings				_soulTrialSetting			= null; // 魂试配置系统配置表
	private StoreSettings					_storeSetting				= null; //商城系统设置表
	private StoreTypeConfigs				_storeTypecConfig			= null; //商城系统礼包表
	private StoreLevelConfigs				_storeLevelConfig			= null; //商城系统礼包购买等级表
    private PlayerLevelConfigs				_playerLevelConfig			= null; //角色等级表
	private DestinyFightConfigs				_destinyFight				= null; // 宿命副本关卡表
	private DestinyFightSettings			_destinySetting				= null; // 宿命副本配置表
	private CookingConfigs					_cookingConfig				= null; //食谱表 
	private CookingSettings					_cookingSetting				= null; //烹饪Boss配置表 
	private DiscoveryConfigs				_discoveryConfig			= null; // 美食发现配置表
    /// <summary>
    /// Unlike its neighbours, this field comes from the second config object.
    /// </summary>
    private MonsterConfigs					_monsterConfig				= null;	// 怪物表
	private NpcConfigs						_npcConfig					= null;	// 成员表
	private ArenaConfigs					_arenaConfig				= null;	// 试练斗场表
	private ArenaSettings					_arenaSetting				= null;	// 试练斗场表
	private ExchangeConfigs					_exchangeConfig				= null;	// 兑换配置表
	private ExchangeSettings				_exchangeSettings			= null;	// 兑换配置表
    /// <summary>
    /// Filled from the second config object together with _monsterConfig. If that object is
    /// missing, both stay null while the other tables still load.
    /// </summary>
    private SkillConfigs					_skillConfig				= null;	// 技能表
    private GirlConfigs						_girlConfig					= null;	// 食灵表
    private GirlSettings					_girlSetting				= null;	// 食灵配置系统表
    private GirlFashionConfigs				_girlFashionConfigs			= null;	// 食灵时装表
    private GirlMoodConfigs					_girlMoodConfigs			= null;	// 食灵心情表
    private SoulAbilityConfigs				_soulAbilityConfigs			= null;	// 灵魂共鸣
    private IconConfigs						_iconConfigs				= null; // 图标配置表
    private ButterflySettings				_butterflySettings			= null; // 飞蝶系统配置
    private SignInConfigs					_signConfigs				= null;	// 签到配置表
    private SignInSettings					_signSettings				= null;	// 签到系统配置表
	private AchievementConfigs				_achievementConfigs			= null;	// 成就配置表
	private LotterySettings					_lotterySettings			= null;	// 祈愿配置项
    private AssistSkillConfigs				_assistConfigs				= null;	// 助战技能配置项
    private DiscoverySettings				_discoverySetting			= null; // 美食发现配置表
	private CharacterSettings				_characterSetting			= null;	// 角色配置项（角色养成）
	private TipsConfigs						_tipsConfigs				= null;	// 加载等待面板小贴士配置表
	private SoulAbilitySettings				_soulAbilitySetting			= null;	// 灵魂共鸣相关可配置
	private LotteryCharacterConfigs			_lotteryCharacterConfigs	= null;	// 祈愿界面展示角色关系表
	private HitSoundConfigs					_hitSoundConfigs			= null;	// 专属音效配置表
	/// <summary>
	/// Also backs the GangSetting property, which reads the entry with id 1 from this table on
	/// every access.
	/// </summary>
	private GangSettings					_gangSettings				= null;	// 帮派配置表
	private GangInstanceConfigs				_gangInstancesConfigs		= null;	// 帮派副本配置表
	private MonsterInLevelConfigs			_monsterInLevelConfigs		= null;	// 实验室-》怪物配置表
	private DailyConfigs					_dailyConfig			    = null;  // 日常系统配置表
    private DailySettings                   _dailySetting               = null;
    private SystemGlobalConfigs 			_systemGlobalConfig		    = null;	// 系统设定
    private CookingLevelConfigs 			_cookingLevelConfig			= null;	//"料理活动关卡表"
    private CookingItemConfigs 				_cookingItemConfig			= null;	//"料理活动金币、经验量表"
    private CookingLive2DConfigs 			_cookingLive2dConfig		= null;	//"料理活动立绘相关数值表"
    private ResultConfigs 					_resultConfig				= null;	//"战斗结果表"
    private DeathPowerConfigs 				_deathPowerConfig			= null;	//"食灵被动杀戮之力表"
    private DeathPowerSettings 				_deathPowerSetting			= null;	//"食灵被动杀戮之力设置表"
    private SpecialTrainingSettings 		_specialTrainingSetting		= null;	//"特训设置表"
    private GangBagConfigs 					_gangBagConfig				= null;	//"帮派仓库配置表"
    private AnnouncementConfigs				_announcementConfig			= null;	//"公告配置表"
    /// <summary>
    /// Filled from the config object's privilegeConfig field, whose name differs from this one.
    /// </summary>
    private PrivilegeTypeConfigs			_privilegeTypeConfig		= null;	//"特权类型配置表"
    private VipLevelConfigs					_vipLevelConfig				= null;	//"VIP强化配置表"
    private LimitArenaConfigs				_limitArenaConfigs			= null;	//"限时斗技数据表"
	private LimitArenaRewardSettings		_limitArenaRewardSettings	= null;	//"限时斗技奖励配置System"
	private LimitArenaSettings				_limitArenaSettings			= null;	//"限时斗技系统配置"
	private StrategyConfigs					_strategyConfig				= null;	//"攻略配置表"
	private FAQConfigs						_fAQConfig					= null;	//"FAQ"
	private FAQTypeConfigs					_fAQTypeConfig				= null;	//"FAQ分类"
	private FuncOpenNoticeConfigs			_funcOpenNoticeConfig		= null;	//"功能开启提示"
	private LoginRewardConfigs				_loginRewardConfig			= null; //登陆奖励表
	private RechargeGrowthCardConfigs		_rechargeGrowthCardConfig	= null; //成长卡充值配置表
	private MonthCardConfigs				_monthCardConfig			= null; //月卡充值配置表
	private RechargeActivityConfigs			_rechargeActivityConfig		= null; //充值限时活动配置表
	private RankingSettings					_rankingSetting				= null; // 排行榜设置
	private RankingAwards					_rankingAward				= null; // 排行榜奖励
	private LimitTimeChallengeConfigs		_limitTimeChallengeConfig	= null; //定时演战配置表
	private ItemChangeSettings				_itemChangeSetting			= null; //材料推荐相关配置
	private MemoryRoadRewardConfigs			_memoryRoadRewardConfig		= null; //记忆之路每日奖励表
	private MemoryRoadSettings				_memoryRoadSetting			= null; // 记忆之路系统配置
	private MemoryRoadStageConfigs			_memoryRoadStageConfig		= null; //记忆之路关卡配置表
	private SpringCombinationConfigs		_springCombinationConfig	= null; //泡汤组合配置表
    private VideoRecordingSettings          _videoRecordingSetting      = null; // 视频录制配置表
    private ShareConfigs                    _shareConfig                = null; // 分享配置表
    private SoulResonanceConfigs		    _soulResonanceConfig		= null; // 灵魂共鸣数值配置
    private SoulResonanceGroupConfigs		_soulResonanceGroupConfig	= null; // 灵魂共鸣组合技能配置
    private SoulResonanceLevelConfigs		_soulResonanceLevelConfig	= null; // 灵魂共鸣等级配置
    private SoulResonanceSettings			_soulResonanceSetting		= null; // 灵魂共鸣系统配置
    private UnlimitFightConfigs		        _unlimitFightConfig		    = null; // 无尽模式关卡表
    private UnlimitFightSettings			_unlimitFightSetting		= null; // 无尽模式配置
    private GangLevelConfigs		        _gangLevelConfig		    = null; // 帮派等级表
    private GangBuildConfigs		        _gangBuildConfig		    = null; // 帮派建设表
    private GangBuildLevelConfigs		    _gangBuildLevelConfig       = null; // 帮派建设等级表
    private MillionsFortuneSettings         _millionsFortuneSetting     = null; // 财神转盘
    private GangLogConfigs                  _gangLogConfig              = null; // 帮派日志配置
    private ItemComposeConfigs              _itemComposeConfig          = null; // 物品合成配置
    private ItemDecomposeConfigs            _itemDecomposeConfig        = null; // 物品分解配置
    private GangBattleSettings              _gangBattleSetting          = null; // 帮派战配置
    private GangBattleAwardConfigs          _gangBattleAwardConfig      = null; // 帮派战奖励配置
    private ExceedGrowthConfigs             _exceedGrowthConfig         = null; // 超越成长配置
    private ExceedGrowthSettings            _exceedGrowthSetting        = null; // 超越成长设置表
	private TopArenaConfigs					_topArenaConfig				= null;//巅峰竞技配置
	private TopArenaSettings				_topArenaSetting			= null; // 巅峰竞技配置

    private StorePremiumConfigs             _storePremiumConfig         = null; // 高级商店配置表
    private RechargeCommoditySettings       _rechargeCommoditySetting   = null; // 充值商店配置表
    private AdvanceTrialLevelConfigs        _advanceTrialLevelConfig    = null; // 高阶试炼
	private AdvanceTrialBossConfigs        	_advanceTrialBossConfig    	= null; // 高阶试炼boss
	private AdvanceTrialSettings        	_advanceTrialSetting    	= null; // 高阶试炼

	private SpecialStoreSettings			_specialStoreSetting		= null; // 限时营销配置表
    private SoulSuppressConfigs				_soulPressConfig			= null;	// 灵魂净化
    private SoulSuppressSettings	        _soulPressSetting			= null; // 灵魂净化配置

    private ExamTextConfigs					_examTextsConfig				= null;//考试
    private ExamSettings					_examSetting					= null;//考试配置

	private ThroughBoundedSettings			_throughBoundedSetting		= null; // 角色突破保护上限
	private ResourceUpdateSettings			_resouceUpdateSetting       = null; // 资源配置项
    private WorldBossSettings               _worldBossSetting           = null; // 世界BOSS配置项
	
	private KnifeConfigs		    		_knifeConfig                = null; // 斩魄刀配置表
    private KnifeSkinConfigs		    		_knifeSkinConfig                = null; // 斩魄刀皮肤配置表
	
	private SpiritSkeletonSkillsConfigs 	_skeletonSkillsConfig  = null; // 被动技能配置
    private SkeletonRighteousnessConfigs 	_skeletonConfig        = null; // 魂骨之气
    private SpiritSkeletonSettings 			_skeletonSetting       = null; // 魂骨数值配置
	
	private WarriorsSettings 				_warriorsSetting       = null; // 勇士大赛设置表
	private WarriorsRatioKConfigs 			_warriorsRatioKConfig  = null; // 勇士大赛RatioK表

    private ExamQuestionConfigs				_examQuestionConfig			= null;//考试题目配置表
    private ExamRewardConfigs				_examRewardConfig			= null;//考试奖励配置表

	private StaticBloodConfigs				_staticBloodConfig				= null;// 静血系统
    private IchigoTrialSettings             _ichigoTrialSetting       = null; // 蓝染试炼设置表
    private IchigoTrialSphereConfigs        _ichigoTrialSphereConfig  = null; // 蓝染试炼球球配置表

    private SpiritCollateralsConfigs        _spiritCollateralsConfig = null; //魂邸收藏
    
    /// <summary>
    /// Constructor with an empty body. All starting state comes from the field initializers, so
    /// nothing is loaded until a load method runs.
    /// </summary>
    public ConfigManager() {}

    /// <summary>
    /// Becomes true only after Load or LoadAsync has handed the config objects over. The preload
    /// step does not change it.
    /// </summary>
    public bool IsLoaded
    {
        get { return _isLoaded; }
    }

    /// <summary>
    /// Synchronous preload of the resource path table and the language strings. The resource path
    /// object is requested by folder, bundle and asset name. The language strings are requested by
    /// asset name alone, unlike in PreloadAsync. _isPreloading is neither read nor set here.
    /// </summary>
    public void Preload()
    {
        if (_isPreloaded)
        { return; }
        ResourceManager resourceMgr = Singleton<ResourceManager>.Instance;
        // The folder uses the channel flag as written. The bundle name on the next line lowercases
        // it.
        string resourcePath = string.Format(RESOURCE_PATH_OBJECT_PATH_TEMP, Global.CHANNEL_FLAG);
        string resourcePathAb = string.Format(RESOURCE_PATH_OBJECT_AB, Global.CHANNEL_FLAG.ToLower());
        _resourcePathConfig = resourceMgr.LoadPrefab<ResourcePathConfig>(resourcePath, resourcePathAb,
            RESOURCE_PATH_OBJECT, false);

        _lanUtil = resourceMgr.LoadPrefab<LanUtil>(GLOBAL_STRING_OBJECT, false);
        
        // Set without checking the loaded values, so any later call returns early even if either
        // load returned null.
        _isPreloaded = true;
    }

	/// <summary>
	/// Synchronous full load. It repeats the preload step's two loads, then loads both config
	/// objects by asset name and passes them to LoadConfigFromScriptableObject. It checks _isLoaded
	/// only; it neither reads nor sets _isLoading, the flag LoadAsync uses.
	/// </summary>
	public void Load()
	{
		if(_isLoaded)
		{ return; }
        
		ResourceManager resourceMgr		= Singleton<ResourceManager>.Instance;
        string resourcePath = string.Format(RESOURCE_PATH_OBJECT_PATH_TEMP, Global.CHANNEL_FLAG);
        string resourcePathAb = string.Format(RESOURCE_PATH_OBJECT_AB, Global.CHANNEL_FLAG.ToLower());
        _resourcePathConfig = resourceMgr.LoadPrefab<ResourcePathConfig>(resourcePath, resourcePathAb,
            RESOURCE_PATH_OBJECT, false);

        _lanUtil = resourceMgr.LoadPrefab<LanUtil>(GLOBAL_STRING_OBJECT, false);

        // Either object may come back null. LoadConfigFromScriptableObject checks each one
        // separately, so a missing object leaves its fields unchanged.
        ConfigObject configObj = resourceMgr.LoadPrefab<ConfigObject>(CONFIG_OBJECT, false);
        ConfigObject2 configObj2 = resourceMgr.LoadPrefab<ConfigObject2>(CONFIG_OBJECT2, false);
        LoadConfigFromScriptableObject(configObj, configObj2);

        // Set without regard to what was loaded. After this, neither Load nor LoadAsync loads
        // again, even if both objects were null.
        _isLoaded = true;
	}

	/// <summary>
	/// Loads the random names table only while the field is null. Once the table is set, later
	/// calls do nothing. RandomNames calls this on every read.
	/// </summary>
	public void LoadRandomNameConfig()
	{
		if(_randomNameConfig == null)
		{
			_randomNameConfig	= Singleton<ResourceManager>.Instance.LoadPrefab<RandomNamesConfig>(RANDOM_NAME_OBJECT, false);
		}
	}

	/// <summary>
	/// Hands the call to the conversation container, which always exists. This class keeps no flag
	/// for it, so each call reaches LoadTemplate again.
	/// </summary>
	public void LoadConversationConfig()
	{
		_conversationConfigs.LoadTemplate();
	}

	/// <summary>
	/// Starts the container's own async template load. This class tracks no completion for it, and
	/// repeated calls each start another.
	/// </summary>
	public void LoadConversationConfigAsync()
	{
		_conversationConfigs.LoadTemplateAsync();
	}

    /// <summary>
    /// Coroutine form of Preload. Both requests are sent at once. The coroutine then checks once
    /// per frame until ResourceManager reports both asset names finished, and only then reads the
    /// assets with GetPrefab. While it waits, _isPreloading keeps a second coroutine from sending
    /// duplicate requests.
    /// </summary>
    public IEnumerator PreloadAsync()
    {
        if (_isPreloaded || _isPreloading)
        { yield break; }

        // Raised before any request, so a second PreloadAsync started before this one ends stops
        // at the check above.
        _isPreloading = true;

        ResourceManager resourceMgr = Singleton<ResourceManager>.Instance;

        string resourcePath = string.Format(RESOURCE_PATH_OBJECT_PATH_TEMP, Global.CHANNEL_FLAG);
        string resourcePathAb = string.Format(RESOURCE_PATH_OBJECT_AB, Global.CHANNEL_FLAG.ToLower());
        // A false result from either request makes isSuccess false. The &= still runs the second
        // request, so both requests are always sent before the check below.
        bool isSuccess = resourceMgr.LoadPrefabAsync<ResourcePathConfig>(
            resourcePath, resourcePathAb, RESOURCE_PATH_OBJECT, ResourcePriority.Normal, false);

        // Unlike Preload, this requests the language strings with their folder and bundle names. A
        // flag of Demo gives Demo/GlobalString/ and assets.resources.demo.globalstring.
        string globalStrPath = string.Format(GLOBAL_STRING_OBJECT_PATH_TEMP, Global.CHANNEL_FLAG);
        string globalStrAb = string.Format(GLOBAL_STRING_AB, Global.CHANNEL_FLAG.ToLower());
        isSuccess &= resourceMgr.LoadPrefabAsync<LanUtil>(globalStrPath, globalStrAb, GLOBAL_STRING_OBJECT, ResourcePriority.Normal, false);

        // When a request is refused, the preloading flag is cleared so a later call can try again.
        // _isPreloaded stays false.
        if (!isSuccess)
        {
            _isPreloading = false;
            yield break;
        }

        // yield return null resumes the coroutine on the next frame, so this checks once per
        // frame. If IsFinishLoad never reports true for one of the names, the coroutine never ends
        // and _isPreloading stays true.
        while (!resourceMgr.IsFinishLoad(RESOURCE_PATH_OBJECT) || !resourceMgr.IsFinishLoad(GLOBAL_STRING_OBJECT))
        { yield return null; }

        // The finished assets are fetched by the same asset names the requests used.
        _resourcePathConfig = resourceMgr.GetPrefab<ResourcePathConfig>(RESOURCE_PATH_OBJECT);
        _lanUtil = resourceMgr.GetPrefab<LanUtil>(GLOBAL_STRING_OBJECT);

        _isPreloading = false;
        // Both flags change in the same frame as the fetch, so a caller never sees the step half
        // done.
        _isPreloaded = true;
    }

    /// <summary>
    /// Coroutine form of Load. It requests both config objects with their channel folders and
    /// bundle names, waits frame by frame until both report finished, then copies their tables. It
    /// requests only the two config objects. The resource path table and the language strings come
    /// from the preload step, which this coroutine does not run.
    /// </summary>
    public IEnumerator LoadAsync()
	{
		if(_isLoaded || _isLoading)
		{ 
			// A repeated or overlapping call is logged only when Global.DEBUG is set. Otherwise it
			// ends without a message.
			if(Global.DEBUG)
			{
				Debug.LogWarning("Config manager is already loaded/in loading!");
			}
			yield break;
		}
		
		// Raised before the requests, so a second LoadAsync started while this one waits returns
		// at the check above.
		_isLoading = true;
		
        ResourceManager resourceMgr = Singleton<ResourceManager>.Instance;
        string configAb = string.Format(CONFIG_AB, Global.CHANNEL_FLAG.ToLower());
        // As in PreloadAsync, &= sends the second request even when the first one is refused.
        bool isSuccess = resourceMgr.LoadPrefabAsync<ConfigObject>(
			string.Format(CONFIG_OBJECT_PATH_TEMP, Global.CHANNEL_FLAG), configAb, CONFIG_OBJECT, ResourcePriority.Normal, true);

        string configAb2 = string.Format(CONGIF2_AB, Global.CHANNEL_FLAG.ToLower());
        isSuccess &= resourceMgr.LoadPrefabAsync<ConfigObject2>(
            string.Format(CONFIG_OBJECT2_PATH_TEMP, Global.CHANNEL_FLAG), configAb2, CONFIG_OBJECT2, ResourcePriority.Normal, true);
        
        // Clearing _isLoading lets a later call try again. Nothing is logged in this case, and
        // _isLoaded stays false.
        if (!isSuccess)
		{
			_isLoading	= false;
			yield break;
		}
		
		// If IsFinishLoad never reports true for one of the names, the coroutine never ends and
		// _isLoading stays true, which turns every later LoadAsync away.
		while(!resourceMgr.IsFinishLoad(CONFIG_OBJECT) || !resourceMgr.IsFinishLoad(CONFIG_OBJECT2))
		{ 
			yield return null; 
		}
		
		// Timing starts after the waits, so the logged time covers only fetching the two objects
		// and copying their fields, not the bundle loading.
		float startTime = Time.realtimeSinceStartup;
		ConfigObject configObj = resourceMgr.GetPrefab<ConfigObject>(CONFIG_OBJECT);
		ConfigObject2 configObj2 = resourceMgr.GetPrefab<ConfigObject2>(CONFIG_OBJECT2);
		LoadConfigFromScriptableObject(configObj, configObj2);

		// Both flags change only after the copy. Once IsLoaded is true, every table from a config
		// object that was present has been assigned.
		_isLoading	= false;
		_isLoaded	= true;
		if(Global.LOG)
		{
			Debug.Log("Finish load system config, elapsed: " + (Time.realtimeSinceStartup - startTime));
		}
	}

	/// <summary>
	/// Sends an async request only while the field is null, and the callback fills the field later.
	/// No in-flight flag is kept, so each call made before the callback runs sends another request.
	/// </summary>
	public void LoadRandomNameConfigAsync()
	{
		if(_randomNameConfig == null)
		{
			Singleton<ResourceManager>.Instance.LoadPrefabAsync<RandomNamesConfig>(RANDOM_NAME_OBJECT,
				ResourcePriority.Normal, true,
				OnFinishLoadRandomNameConfig);
		}
	}

	/// <summary>
	/// Callback for the async random names request. The as cast leaves the field null if the
	/// delivered object is not a RandomNamesConfig. The param argument is ignored.
	/// </summary>
	private void OnFinishLoadRandomNameConfig(Object prefab, object param = null)
	{
		_randomNameConfig	= prefab as RandomNamesConfig;
	}

    /// <summary>
    /// Copies table references out of the two config objects. Each object is used only if it is not
    /// null, and the fields a null object would fill keep their previous values, which are null on
    /// a first load. The first object supplies every table except skills and monsters. Some source
    /// field names differ from the target names, so adding a table needs a field on the config
    /// object and a matching line here.
    /// </summary>
    private void LoadConfigFromScriptableObject(
        ConfigObject configObj, 
        ConfigObject2 configObj2)
    {
        // With this check, a missing first object skips every assignment below, while the second
        // object can still fill the skill and monster tables.
        if (configObj != null)
        {
            _characterConfig = configObj.characterConfig;
            _characterStageConfigs = configObj.characterStageConfigs;
            _friendShipConfig = configObj.friendShipConfig;
            _friendShipLevelConfig = configObj.friendShipLevelConfig;

            _sceneConfig = configObj.sceneConfig;
            _levelConfig = configObj.levelConfig;
            _levelSetting = configObj.levelSetting;
            _levelDifficultyConfig = configObj.levelDifficultyConfig;

            _itemConfig = configObj.itemConfig;
            _equipStageConfig = configObj.equipStageConfig;
            _equipBreachConfig = configObj.equipBreachConfig;
            _equipUpgradeConfig = configObj.equipUpgradeConfig;

            _globalSetting = configObj.globalSetting;
            _springSetting = configObj.springSetting;
            _springConfig = configObj.springConfig;
            _springCharacter = configObj.springCharacter;
            _systemBuff = configObj.systemBuff;

            _soulTrial = configObj.soulTrial;
            _soulTrialSetting = configObj.soulTrialSetting;

            _storeSetting = configObj.storeSetting;
            _storeTypecConfig = configObj.storeTypecConfig;
            _storeLevelConfig = configObj.storeLevelConfig;

            _playerLevelConfig = configObj.playerLevelConfig;

            _destinyFight = configObj.destinyFight;
            _destinySetting = configObj.destinySetting;
            _npcConfig = configObj.npcConfig;

            _cookingConfig = configObj.cookingConfig;
            _cookingSetting = configObj.cookingSetting;

            _discoveryConfig = configObj.discoveryConfig;

            _exchangeConfig = configObj.exchangeConfig;
            _exchangeSettings = configObj.exchangeSettings;
            _arenaConfig = configObj.arenaConfig;
            _arenaSetting = configObj.arenaSetting;

            _girlConfig = configObj.girlConfig;
            _girlSetting = configObj.girlSetting;
            _girlFashionConfigs = configObj.girlFashionConfigs;
            _girlMoodConfigs = configObj.girlMoodConfigs;
            _soulAbilityConfigs = configObj.soulAbilityConfigs;

            _butterflySettings = configObj.butterflySettings;

            _signConfigs = configObj.signConfigs;
            _signSettings = configObj.signSettings;
			_lotterySettings = configObj.lotterySettings;
            _iconConfigs = configObj.iconConfigs;
            _achievementConfigs = configObj.achievementConfigs;
            _assistConfigs = configObj.assistConfigs;
			_discoverySetting = configObj.discoverySetting;
			_characterSetting = configObj.characterSetting; //角色养成系统配置
			_tipsConfigs = configObj.tipsConfigs;
			_soulAbilitySetting = configObj.soulAbilitySetting;
			_lotteryCharacterConfigs = configObj.lotteryCharacterConfigs;
			_hitSoundConfigs = configObj.hitSoundConfigs;
			_gangSettings = configObj.gangSettings;
			_gangInstancesConfigs = configObj.gangInstancesConfigs;
			_monsterInLevelConfigs = configObj.monsterInLevelConfigs;
            _dailyConfig = configObj.dailyConfig;
            _dailySetting = configObj.dailySetting;
            _systemGlobalConfig = configObj.systemGlobalConfig;
			_cookingLevelConfig = configObj.cookingLevelConfig;
			_cookingItemConfig = configObj.cookingItemConfig;
			_cookingLive2dConfig = configObj.cookingLive2dConfig;
			_resultConfig = configObj.resultConfig;
            _deathPowerConfig = configObj.deathPowerConfig;
            _deathPowerSetting = configObj.deathPowerSetting;
            _specialTrainingSetting = configObj.specialTrainingSetting;
            _gangBagConfig = configObj.gangBagConfig;
            _announcementConfig = configObj.announcementConfig;
            // The source field is named privilegeConfig, not privilegeTypeConfig.
            _privilegeTypeConfig = configObj.privilegeConfig;
            _vipLevelConfig = configObj.vipLevelConfig;
            _strategyConfig = configObj.strategyConfig;
            _fAQConfig = configObj.fAQConfig;
            _fAQTypeConfig = configObj.fAQTypeConfig;
            _funcOpenNoticeConfig = configObj.funcOpenNoticeConfig;
            _loginRewardConfig = configObj.loginRewardConfig;
            //限时斗技配置表
            _limitArenaConfigs = configObj.limitArenaConfig;
			//限时斗技奖励配置表			
			_limitArenaRewardSettings = configObj.limitArenaRewardSetting;
			//限时斗技系统配置表	
			_limitArenaSettings = configObj.limitArenaSetting;
			//成长卡配置表
			_rechargeGrowthCardConfig = configObj.rechargeGrowthCardConfig;
			//月卡配置表
			_monthCardConfig = configObj.monthCardConfig;
			//充值活动配置表
			_rechargeActivityConfig = configObj.rechargeActivityConfig;
			// 排行榜设置
			_rankingSetting = configObj.rankingSetting;
			// 排行榜奖励
			_rankingAward = configObj.rankingAward;
            //定时演战
            _limitTimeChallengeConfig = configObj.limitTimeChallengeConfig;
			//材料推荐
			_itemChangeSetting = configObj.itemChangeSetting;
			//记忆之路奖励
			_memoryRoadRewardConfig = configObj.memoryRoadRewardConfig;
			//记忆之路系统配置表
			_memoryRoadSetting = configObj.memoryRoadSetting;
			//记忆之路关卡配置表
			_memoryRoadStageConfig = configObj.memoryRoadStageConfig;
			//泡汤组合
			_springCombinationConfig = configObj.springCombinationConfig;
            //视频录制
            _videoRecordingSetting = configObj.videoRecordingSetting;
            //分享
            _shareConfig = configObj.shareConfig;
			//灵魂共鸣
			_soulResonanceConfig = configObj.soulResonanceConfig;
			_soulResonanceGroupConfig = configObj.soulResonanceGroupConfig;
			_soulResonanceLevelConfig = configObj.soulResonanceLevelConfig;
			_soulResonanceSetting = configObj.soulResonanceSetting;
            //无尽模式
			_unlimitFightConfig = configObj.unlimitFightConfig;
			_unlimitFightSetting = configObj.unlimitFightSetting;

            // 帮派建设
            _gangLevelConfig = configObj.gangLevelConfig;
            _gangBuildConfig = configObj.gangBuildConfig;
            _gangBuildLevelConfig = configObj.gangBuildLevelConfig;
            _millionsFortuneSetting = configObj.millionsFortuneSetting;
            _gangLogConfig = configObj.gangLogConfig;
            _itemComposeConfig = configObj.itemComposeConfig;
            _itemDecomposeConfig = configObj.itemDecomposeConfig;
            _gangBattleSetting = configObj.gangBattleSetting;
            _gangBattleAwardConfig = configObj.gangBattleAwardConfig;
            //超越成长
            _exceedGrowthConfig = configObj.exceedGrowthConfig;
            _exceedGrowthSetting = configObj.exceedGrowthSetting;
			//巅峰竞技
			_topArenaConfig = configObj.topArenaConfig;
			_topArenaSetting = configObj.topArenaSetting;

            //高级商店
            _storePremiumConfig = configObj.storePremiumConfig;
            _rechargeCommoditySetting = configObj.rechargeCommoditySetting;

            // 高阶试练
            _advanceTrialLevelConfig = configObj.advanceTrialLevelConfig;
            _advanceTrialBossConfig = configObj.advanceTrialBossConfig;
            _advanceTrialSetting = configObj.advanceTrialSetting;

            _specialStoreSetting = configObj.specialStoreSetting;

            //灵魂净化
            _soulPressConfig =			configObj.soulPressConfig;
            _soulPressSetting =			configObj.soulPressSetting;

            // The source field is examTextConfig, singular, while the target is _examTextsConfig.
            _examTextsConfig =			configObj.examTextConfig;
            _examSetting =				configObj.examSetting;

			_throughBoundedSetting = configObj.throughBoundedSetting;

			_resouceUpdateSetting = configObj.resourceUpdateSetting;

			// 世界BOSS配置
			_worldBossSetting = configObj.worldBossSetting;
			
			_knifeConfig = configObj.knifeConfig;
			_knifeSkinConfig = configObj.knifeSkinConfig;
			
			//魂骨
			_skeletonSkillsConfig = 	configObj.SkeletonSkillsConfig;
			// These three source fields are capitalized on the config object, unlike the other
			// fields read here.
			_skeletonConfig = 			configObj.SkeletonRighteousnessConfig;
			_skeletonSetting =          configObj.SpiritSkeletonSetting;
			
			//勇士大赛
			_warriorsSetting =  configObj.warriorsSetting;
			_warriorsRatioKConfig = configObj.warriorsRatioKConfig;

            _examQuestionConfig =		configObj.examQuestionConfig;
            _examRewardConfig =			configObj.examRewardConfig;

			// 静血回血配置
			_staticBloodConfig =		configObj.staticBloodConfig;

            _ichigoTrialSetting =       configObj.ichigoTrialSetting;
            _ichigoTrialSphereConfig =  configObj.ichigoTrialSphereConfig;

            _spiritCollateralsConfig =  configObj.spiritCollateralsConfig;
        }

        // The second object supplies only these two tables. If it is null, Skill and MonsterConfig
        // keep returning null even though the first object loaded.
        if(configObj2 != null)
        {
            _skillConfig = configObj2.skillConfig;
            _monsterConfig = configObj2.monsterConfig;
        }
    }

    /// <summary>
    /// Null until Preload, PreloadAsync or Load has run.
    /// </summary>
    public LanUtil LanUtil
	{
		get{ return _lanUtil; }
	}

    /// <summary>
    /// Null until Preload, PreloadAsync or Load has run, the same as LanUtil.
    /// </summary>
    public ResourcePathConfig ResourcePath
    {
        get { return _resourcePathConfig; }
    }
    
    /// <summary>
    /// On the first read this loads the table synchronously through LoadRandomNameConfig, so the
    /// read can block. After that it returns the cached table. If the load returned null, every
    /// read tries again.
    /// </summary>
    public RandomNamesConfig RandomNames
	{
		get 
		{ 
			LoadRandomNameConfig();
			return _randomNameConfig; 
		}
	}
	
	/// <summary>
	/// Never null, but its contents exist only after LoadConversationConfig or its async form has
	/// run.
	/// </summary>
	public ConversationConfigs Conversation
	{
		get
		{
			return _conversationConfigs;
		}
	}
	
	/// <summary>
	/// Like the other table properties below, this returns the field filled by
	/// LoadConfigFromScriptableObject, or null before Load or LoadAsync has finished.
	/// </summary>
	public CharacterConfigs Character
	{
		get { return _characterConfig; }
	}
	
	public CharacterRankupConfigs CharacterStage
	{
		get { return _characterStageConfigs; }
	}
	
	public FriendshipConfigs Friendship
	{
		get { return _friendShipConfig; }
	}
	
	public FriendshipLevelConfigs FriendshipLevel
	{
		get { return _friendShipLevelConfig; }
	}
	
	public SceneConfigs Scene
	{
		get { return _sceneConfig; }
	}
	
	/// <summary>
	/// This is the lab level table. LevelConfig, further down, returns the player level table.
	/// </summary>
	public LevelConfigs Level
	{
		get { return _levelConfig; }
	}

	public LevelSettings LevelSetting
	{
		get { return _levelSetting; }
	}

    public LevelDifficultyConfigs LevelDifficulty
    {
        get { return _levelDifficultyConfig; }
    }

    public ItemConfigs Item
	{
		get { return _itemConfig; }
	}
	
	public EquipmentRankupConfigs EquipStage
	{
		get { return _equipStageConfig; }
	}
	
	public EquipmentBreachConfigs EquipBreach
	{
		get { return _equipBreachConfig; }
	}
	
	public EquipmentUpgradeConfigs EquipUpgrade
	{
		get { return _equipUpgradeConfig; }
	}

	public GlobalSettings GlobalSetting
	{
		get { return _globalSetting; }
	}

	public SpringSettings SpringSetting
	{
		get { return _springSetting; }
	}
	
	public SpringConfigs SpringConfig
	{
		get { return _springConfig; }
	}

	public SpringCharacterConfigs SpringCharacter
	{
		get { return _springCharacter; }
	}

	public SystemBuffConfigs SystemBuff
	{
		get { return _systemBuff; }
	}

	public SoulTrialConfigs SoulTrial
	{
		get { return _soulTrial; }
	}

	public SoulTrialSettings SoulTrialSetting
	{
		get { return _soulTrialSetting; }
	}

	public StoreSettings StoreSetting
	{
		get { return _storeSetting; }
	}

	public StoreTypeConfigs StoreTypeConfig
	{
		get { return _storeTypecConfig; }
	}

	public StoreLevelConfigs StoreLevelConfig
	{
		get { return _storeLevelConfig; }
	}

	public CookingConfigs Cooking
	{
		get { return _cookingConfig; }
	}

	public CookingSettings CookSetting
	{
		get { return _cookingSetting; }
	}

	/// <summary>
	/// Despite its name, this returns the player level table. The lab level table is exposed by
	/// Level.
	/// </summary>
	public PlayerLevelConfigs LevelConfig
	{
		get { return _playerLevelConfig; }
	}

	public DestinyFightSettings DestinyFightSettings
	{
		get { return _destinySetting; }
	}

	public DestinyFightConfigs DestinyFightConfigs
	{
		get { return _destinyFight; }
	}

	/// <summary>
	/// Filled from the second config object, so it stays null if only the main object loaded.
	/// </summary>
	public MonsterConfigs MonsterConfig
	{
		get { return _monsterConfig; }
	}

	public DiscoveryConfigs DiscoveryConfigs
	{
		get { return _discoveryConfig; }
	}

	public NpcConfigs NpcConfig
	{
		get { return _npcConfig; }
	}

	public ExchangeConfigs ExchangeConfig
	{
		get { return _exchangeConfig; }
	}

	public ExchangeSettings ExchangeSetting
	{
		get { return _exchangeSettings; }
	}

	public ArenaConfigs ArenaConfig
	{
		get { return _arenaConfig; }
	}

	public ArenaSettings ArenaSetting
	{
		get { return _arenaSetting; }
	}

    /// <summary>
    /// Comes from the second config object, like MonsterConfig.
    /// </summary>
    public SkillConfigs Skill
    {
        get{ return _skillConfig; }
    }
    public GirlConfigs GirlConfig
    {
        get{ return _girlConfig; }
    }
	public GirlSettings GirlSetting
	{
		get { return _girlSetting; }
	}

    public GirlFashionConfigs GirlFashionConfig
    {
        get { return _girlFashionConfigs; }
    }

    public GirlMoodConfigs GirlMoodConfig
    {
        get { return _girlMoodConfigs; }
    }
    public SoulAbilityConfigs SoulAbility
    {
        get{ return _soulAbilityConfigs; }
    }

    public ButterflySettings ButterflySetting
    {
        get { return _butterflySettings; }
    }

    public SignInConfigs SignConfig
    {
        get { return _signConfigs; }
    }

    public SignInSettings SignSetting
    {
        get { return _signSettings; }
    }

    public IconConfigs IconConfig
    {
        get { return _iconConfigs; }
    }

    public AchievementConfigs AchievementConfig
    {
        get { return _achievementConfigs; }
    }
	
	public LotterySettings Lottery
	{
		get { return _lotterySettings; }
	}

	public AssistSkillConfigs AssistSkill
	{
		get { return _assistConfigs; }
	}

    public DiscoverySettings DiscoverySetting
    {
        get { return _discoverySetting; }
    }

	public CharacterSettings CharacterSetting
	{
		get { return _characterSetting; }
	}

    public TipsConfigs TipsConfig
    {
        get { return _tipsConfigs; }
    }

	public SoulAbilitySettings SoulAbilitySetting
	{
		get { return _soulAbilitySetting; }
	}

	public LotteryCharacterConfigs LotteryCharacterConfig
	{
		get { return _lotteryCharacterConfigs; }
	}

	public HitSoundConfigs HitSoundConfig
	{
		get { return _hitSoundConfigs; }
	}

    /// <summary>
    /// Returns the whole gang settings table. The GangSetting property below returns one entry of
    /// it.
    /// </summary>
    public GangSettings GangSettings
    {
        get { return _gangSettings; }
    }
    
    /// <summary>
    /// Reads the entry with id 1 on each access. Before loading, _gangSettings is null, so this
    /// throws a NullReferenceException instead of returning null.
    /// </summary>
    public GangSetting GangSetting
    {
        get { return _gangSettings.GetConfigById(1); }
    }

    public GangInstanceConfigs GangInstancesConfig
    {
        get { return _gangInstancesConfigs; }
    }

    public MonsterInLevelConfigs MonsterInLevelConfig
    {
        get { return _monsterInLevelConfigs; }
    }

    public DailyConfigs DailyConfig
    {
        get { return _dailyConfig; }
    }

    public DailySettings DailySetting
    {
        get { return _dailySetting; }
    }

    public SystemGlobalConfigs SystemGlobalConfig
    {
        get { return _systemGlobalConfig; }
    }

    public CookingLevelConfigs CookingLevelConfig
    {
        get { return _cookingLevelConfig; }
    }

    public CookingItemConfigs CookingItemConfig
    {
        get { return _cookingItemConfig; }
    }
    
    public CookingLive2DConfigs CookingLive2dConfig
    {
        get { return _cookingLive2dConfig; }
    }
    
    public ResultConfigs ResultConfig
    {
        get { return _resultConfig; }
    }
    
    public DeathPowerConfigs DeathPowerConfig
    {
        get { return _deathPowerConfig; }
    }
    
    public DeathPowerSettings DeathPowerSetting
    {
        get { return _deathPowerSetting; }
    }

    public SpecialTrainingSettings SpecialTrainingSetting
    {
        get { return _specialTrainingSetting; }
    }

    public GangBagConfigs GangBagConfig
    {
        get { return _gangBagConfig; }
    }
    
    public AnnouncementConfigs AnnouncementConfig
    {
        get { return _announcementConfig;}
    }
    
    /// <summary>
    /// Exposes _privilegeTypeConfig under the shorter name PrivilegeConfig.
    /// </summary>
    public PrivilegeTypeConfigs PrivilegeConfig
    {
        get { return _privilegeTypeConfig;}
    }
    
    public VipLevelConfigs VipLevelConfig
    {
        get { return _vipLevelConfig;}
    }
    
    public StrategyConfigs StrategyConfig
    {
        get { return _strategyConfig;}
    }

    public FAQConfigs FaqConfig
    {
        get { return _fAQConfig;}
    }

    public FAQTypeConfigs FaqTypeConfig
    {
        get { return _fAQTypeConfig;}
    }
    
    public FuncOpenNoticeConfigs FuncOpenNoticeConfig
    {
        get { return _funcOpenNoticeConfig;}
    }
    
    public LoginRewardConfigs LoginRewardConfig
    {
        get { return _loginRewardConfig;}
    }

    public LimitArenaConfigs LimitArenaConfig
    {
        get { return _limitArenaConfigs; }
    }
	
	public LimitArenaRewardSettings LimitArenaRewardSetting
    {
        get { return _limitArenaRewardSettings; }
    }
	
	public LimitArenaSettings LimitArenaSetting
    {
        get { return _limitArenaSettings; }
    }

    public RechargeGrowthCardConfigs RechargeGrowthCardConfig
    {
        get { return _rechargeGrowthCardConfig; }
    }

    public MonthCardConfigs MonthCardConfig
    {
        get { return _monthCardConfig; }
    }

    public RechargeActivityConfigs RechargeActivityConfig
    {
        get { return _rechargeActivityConfig; }
    }

    public RankingSettings RankingSetting
    {
        get { return _rankingSetting; }
    }

    public RankingAwards RankingAward
    {
        get { return _rankingAward; }
    }

    public LimitTimeChallengeConfigs LimitTimeChallengeConfig
    {
        get { return _limitTimeChallengeConfig; }
    }

    public ItemChangeSettings ItemChangeSetting
    {
        get { return _itemChangeSetting; }
    }

	public MemoryRoadSettings MemoryRoadSetting
	{
		get { return _memoryRoadSetting; }
	}

	public MemoryRoadStageConfigs MemoryRoadStageConfig
	{
		get { return _memoryRoadStageConfig; }
	}

	public MemoryRoadRewardConfigs MemoryRoadRewardConfig
	{
		get { return _memoryRoadRewardConfig; }
	}

	public SpringCombinationConfigs SpringCombinationConfig
	{
		get { return _springCombinationConfig; }
	}

	public VideoRecordingSettings VideoRecordingSetting
	{
		get { return _videoRecordingSetting; }
	}

	public ShareConfigs ShareConfig
	{
		get { return _shareConfig; }
	}

	public SoulResonanceConfigs SoulResonanceConfig
	{
		get { return _soulResonanceConfig; }
	}

	public SoulResonanceGroupConfigs SoulResonanceGroupConfig
	{
		get { return _soulResonanceGroupConfig; }
	}

	public SoulResonanceLevelConfigs SoulResonanceLevelConfig
	{
		get { return _soulResonanceLevelConfig; }
	}

	public SoulResonanceSettings SoulResonanceSetting
	{
		get { return _soulResonanceSetting; }
	}

    public UnlimitFightConfigs UnlimitFightConfig
    {
        get { return _unlimitFightConfig; }
    }
    public UnlimitFightSettings UnlimitFightSetting
    {
        get { return _unlimitFightSetting; }
    }
    public GangLevelConfigs GangLevelConfig
    {
        get { return _gangLevelConfig; }
    }
    
    public GangBuildConfigs GangBuildConfig
    {
        get { return _gangBuildConfig; }
    }
    
    public GangBuildLevelConfigs GangBuildLevelConfig
    {
        get { return _gangBuildLevelConfig; }
    }
    public MillionsFortuneSettings MillionsFortuneSetting
    {
        get { return _millionsFortuneSetting; }
    }

    public GangLogConfigs GangLogConfig
    {
        get { return _gangLogConfig; }
    }
    public ItemComposeConfigs ItemComposeConfig
    {
        get { return _itemComposeConfig; }
    }

    public ItemDecomposeConfigs ItemDecomposeConfig
    {
        get { return _itemDecomposeConfig; }
    }

    public GangBattleAwardConfigs GangBattleAwardConfig
    {
        get { return _gangBattleAwardConfig; }
    }

    public GangBattleSettings GangBattleSetting
    {
        get { return _gangBattleSetting; }
    }

    public ExceedGrowthConfigs ExceedGrowthConfig
    {
        get { return _exceedGrowthConfig; }
    }

    public ExceedGrowthSettings ExceedGrowthSetting
    {
        get { return _exceedGrowthSetting; }
    }

	public TopArenaConfigs TopArenaConfig
	{
		get { return _topArenaConfig; }
	}

	public TopArenaSettings TopArenaSetting
	{
		get { return _topArenaSetting; }
	}

    public StorePremiumConfigs StorePremiumConfig
    {
        get { return _storePremiumConfig; }
    }

    public RechargeCommoditySettings RechargeCommoditySetting
    {
        get { return _rechargeCommoditySetting; }
    }

    public AdvanceTrialLevelConfigs AdvanceTrialLevelConfig
    {
        get { return _advanceTrialLevelConfig; }
    }

    public AdvanceTrialBossConfigs AdvanceTrialBossConfig
    {
        get { return _advanceTrialBossConfig; }
    }

    public AdvanceTrialSettings AdvanceTrialSetting
    {
        get { return _advanceTrialSetting; }
    }

    public SpecialStoreSettings SpecialStoreSetting
    {
        get { return _specialStoreSetting; }
    }

    /// <summary>
    /// These property names say SoulPress, while the table types they return are SoulSuppress.
    /// </summary>
    public SoulSuppressConfigs SoulPressConfig
    {
        get { return _soulPressConfig; }
    }

    public SoulSuppressSettings SoulPressSetting
    {
        get { return _soulPressSetting; }
    }

    public ExamTextConfigs ExamTextsConfig
    {
        get { return _examTextsConfig; }
    }
    public ExamQuestionConfigs ExamQuestionConfig
    {
        get { return _examQuestionConfig; }
    }
    public ExamRewardConfigs ExamRewardConfig
    {
        get { return _examRewardConfig; }
    }
    public ExamSettings ExamSetting
    {
        get { return _examSetting; }
    }

	public ThroughBoundedSettings ThroughBoundedSetting
	{
		get { return _throughBoundedSetting; }
	}

	public ResourceUpdateSettings ResourceUpdateSetting
	{
		get { return _resouceUpdateSetting; }
	}

	public WorldBossSettings WorldBossSetting
	{
		get { return _worldBossSetting; }
	}

	public KnifeConfigs KnifeConfig
	{
		get { return _knifeConfig; }
	}
	public KnifeSkinConfigs KnifeSkinConfig
	{
		get { return _knifeSkinConfig; }
	}

	public SpiritSkeletonSkillsConfigs SkeletonSkillsConfig
	{
		get { return _skeletonSkillsConfig; }
	}

	/// <summary>
	/// Returns the SkeletonRighteousness table under the name SkeletonConfig.
	/// </summary>
	public SkeletonRighteousnessConfigs SkeletonConfig
	{
		get { return _skeletonConfig; }
	}
	
	public SpiritSkeletonSettings SkeletonSetting
	{
		get { return _skeletonSetting; }
	}

	public WarriorsSettings WarriorsSetting
	{
		get { return _warriorsSetting; }
	}
	public WarriorsRatioKConfigs WarriorsRatioKConfig
	{
		get { return _warriorsRatioKConfig; }
	}

	public StaticBloodConfigs StaticBloodConfig
	{
		get { return _staticBloodConfig; }
	}

    /// <summary>
    /// Compact getters that behave like those above: null until Load or LoadAsync has copied the
    /// config object.
    /// </summary>
    public IchigoTrialSettings IchigoTrialSetting { get { return _ichigoTrialSetting; } }
    public IchigoTrialSphereConfigs IchigoTrialSphereConfig { get { return _ichigoTrialSphereConfig; } }

    /// <summary>
    /// The last table property. Adding a table means a name constant, a field, an assignment in
    /// LoadConfigFromScriptableObject and a getter like this one.
    /// </summary>
    public SpiritCollateralsConfigs SpiritCollateralsConfig { get { return _spiritCollateralsConfig; } }
    #region private function
    /// <summary>
    /// Picks which of two folders holds a table's CSV file. It joins path1 and configPath. If
    /// rootPath, that path and CSV_SUFFIX name an existing file, it returns the joined path;
    /// otherwise it returns path2 joined with configPath without checking it. For example, path1
    /// Config, path2 Config2 and configPath ItemConfig check Assets/Raw
    /// Resources/Config/ItemConfig.csv and return Config/ItemConfig or Config2/ItemConfig.
    /// </summary>
    public string CheckTrueConfigPath(string path1 ,string path2, string configPath)
	{
		string strConfigPath = string.Format("{0}/{1}", path1, configPath);
		// File.Exists resolves a relative path against the process working directory. It returns
		// false instead of throwing on an invalid path, so path2 is also the fallback in that
		// case.
		if (System.IO.File.Exists(rootPath + strConfigPath + CSV_SUFFIX))
		{
			return strConfigPath;
		}else{
			return  string.Format("{0}/{1}", path2, configPath);
		}
	}
	#endregion
}
