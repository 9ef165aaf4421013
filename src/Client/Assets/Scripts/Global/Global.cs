/*
 * Holds process-wide settings as static members: time spans in seconds, fixed-point scale factors,
 * CSV row indices, numbered config IDs, cache keys, file and bundle names, and audio and animator
 * names. It also holds public static flags and strings such as DEBUG, LANGUAGE_VERSION and device.
 * Every caller shares these, and any code can overwrite them at run time, as it can the one
 * defaultStringBuilder instance. IsX86 classifies the running device from SystemInfo strings each
 * time it is called.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// 全局配置
/// </summary>
public static class Global
{
	public const string SIGN_KEY = "YOUR_SIGN_KEY";
	public  const string FB_FIRST_LOGIN_PLAYER_PREFS_KEY = "FB_FIRST_LOGIN_PLAYER_PREFS_KEY";
    public const string GOOGLE_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";



	/// <summary>
	/// 任务开关
	/// </summary>
	public const bool TASK_LOG = true;

	/// <summary>
	/// 一分钟的秒数
	/// </summary>
	public const int ONE_MINUTE = 60;
	/// <summary>
	/// This is an alias of ONE_MINUTE. The hour and day spans below build on it: 60 * 60 = 3600 and
	/// 3600 * 24 = 86400 seconds, so changing ONE_MINUTE rescales both.
	/// </summary>
	public const int SECOND_PER_MIN = ONE_MINUTE; // 每分钟的秒数

	/// <summary>
	/// 一小时的秒数
	/// </summary>
	public const int ONE_HOUR = ONE_MINUTE * 60;

	/// <summary>
	/// 一天的秒数
	/// </summary>
	public const int ONE_DAY = ONE_HOUR * 24;

	static bool _is64bit = false;
	static bool _isCached = false;


	/// <summary>
	/// Returns true in two cases. The first is when the processor string lacks "ARM" and contains
	/// one of three x86-family markers. The second is when the device model contains one of three
	/// listed model markers. Every test is ordinal and case-sensitive, so a lowercase "arm64"
	/// passes the ARM guard. For "ARMv7 VFPv3 NEON", the result depends only on deviceModel.
	/// </summary>
	public static bool IsX86()
	{
		// The ARM guard runs first, so a processor string that names both an ARM core and an x86
		// marker fails the vendor test. Such a device can still return true through the model
		// check.
		string va = SystemInfo.processorType;
		if (!va.Contains("ARM"))
		{
			if (va.Contains("Intel") || va.Contains("AMD") || va.Contains("x86"))
			{
				return true;
			}
		}
		// Nothing is cached; SystemInfo is read again on every call.
		string ma = SystemInfo.deviceModel;
		if (ma.Contains("Droid4X") || ma.Contains("iToolsAVM") || ma.Contains("SYD"))
		{
			return true;
		}
		return false;
	}

	public static bool Is64Bit()
	{
		return false;
	}

	/// <summary>
	/// These flags are public, static and not readonly, so they keep the values shown here until
	/// some caller assigns them, and every reader then sees the latest value.
	/// </summary>
	public static bool DEBUG = true;
	public static bool LOG = true;
	public static bool DATA_LOG = true;
	public static bool AUTO_GAME = true;
	
	/// <summary>
	/// One shared instance that starts holding "0123456789". Content left by one user is seen by
	/// the next unless it is cleared, and StringBuilder is not thread-safe.
	/// </summary>
	public static System.Text.StringBuilder defaultStringBuilder = new StringBuilder("0123456789");

	public static bool OPEN_ASYNC_LOAD = false;
	public static string LANGUAGE_VERSION = string.Empty;
	public static string CHANNEL_FLAG = string.Empty;
	public static string device = string.Empty;
	public static string os = string.Empty;
	public static bool isEnableAtlasUnloader = false;
	public static bool AllowDebugging = false;

	
	/// <summary>
	/// 标记值（浮点型转整形）扩大倍数
	/// </summary>
	public const float INT_TO_FLOAT_FACTOR = 0.0001f; // 1/10000
	/// <summary>
	/// This is an alias of INT_TO_FLOAT_FACTOR. Scaled values use FLOAT_TO_INT_FACTOR: 0.25f *
	/// 10000 = 2500, and 2500 * 0.0001f gives back about 0.25f. Because 0.0001f has no exact binary
	/// form, the round trip is only approximate.
	/// </summary>
	public const float TEN_THOUSAND_RATIO = INT_TO_FLOAT_FACTOR; // 万分比


	/// <summary>
	/// 标记值（整形转浮点型）乘以的倍数
	/// </summary>
	public const int FLOAT_TO_INT_FACTOR = 10000;
	/// <summary>
	/// CSV文本中必须存在的标签数目
	/// 第一遍历的行数（属性名称列）
	/// </summary>
	public const int CSV_PROPERTY_NAME_ROW = 1;

	/// <summary>
	/// 第二遍历的行数（类型描述）
	/// </summary>
	public const int CSV_PROPERTY_TYPE_ROW = 2;

	/// <summary>
	/// 第三遍历的行数（非int类型）
	/// </summary>
	public const int CSV_PROPERTY_TYPE1_ROW = 3;

	/// <summary>
	/// 忽略的起始行数
	/// </summary>
	public const int CSV_IGNORED_ROW_COUNT = 5;


	/// <summary>
	/// The json config IDs below run from 1 to 23 with no gaps or repeats, so a new table would
	/// take 24. ITEM_MIN_ID and MAX_NORMAL_BUFF_ID are outside that sequence.
	/// </summary>
	public const int ITEM_MIN_ID = 1000;
	public const int MAX_NORMAL_BUFF_ID = 100;

	/// <summary>
	/// 道具类型json ID
	/// </summary>
	public const int ITEM_TYPE_CONFIG_ID = 1;

	/// <summary>
	/// 道具json ID
	/// </summary>
	public const int ITEM_CONFIG_ID = 2;

	/// <summary>
	/// icon json ID
	/// </summary>
	public const int ICON_CONFIG_ID = 3;

	/// <summary>
	/// 食物小json ID
	/// </summary>
	public const int FOOD_CONFIG_ID_SMALL = 4;

	/// <summary>
	/// 食物大json ID
	/// </summary>
	public const int FOOD_CONFIG_ID_BIG = 5;

	/// <summary>
	/// 被动技json ID
	/// </summary>
	public const int PASSIVE_SKILL_CONFIG_ID = 6;

	/// <summary>
	/// 助战json ID
	/// </summary>
	public const int ASSIST_SKILL_CONFIG_ID = 7;

	/// <summary>
	/// 位阶json ID
	/// </summary>
	public const int CHARACTER_STAGE_ID = 8;

	/// <summary>
	/// 道具星级json ID
	/// </summary>
	public const int ITEM_RANK_CONFIG_ID = 9;

	/// <summary>
	/// 碎片道具星级json ID
	/// </summary>
	public const int FRAGMENT_RANK_CONFIG_ID = 10;

	/// <summary>
	/// 女孩json ID
	/// </summary>
	public const int GIRL_CONFIG_ID = 11;

	/// <summary>
	/// 女孩2 json ID
	/// </summary>
	public const int GIRL2_CONFIG_ID = 12;

	/// <summary>
	/// 温泉体型json ID
	/// </summary>
	public const int HOTSPRING_CONFIG_ID_1 = 13;

	/// <summary>
	/// 温泉表情json ID
	/// </summary>
	public const int HOTSPRING_CONFIG_ID_2 = 14;

	/// <summary>
	/// 温泉表情图json ID
	/// </summary>
	public const int HOTSPRING_FACE_CONFIG_ID = 15;
	
	/// <summary>
	/// 温泉表情图battle上头像json ID
	/// </summary>
	public const int GIRL_HEAD_CONFIG_ID = 16;


	/// <summary>
	/// BUFF效果配置json ID
	/// </summary>
	public const int BUFF_CONFIG_ID = 17;

	/// <summary>
	/// 帮会icon ID
	/// </summary>
	public const int GANGICON_CONFIG_ID = 18;
	
	/// <summary>
	/// 款待技能配置表
	/// </summary>
	public const int SOUL_SKILL_CONFIG_ID = 19;

	/// <summary>
	/// 批量道具配置表
	/// </summary>
	public const int ITEM_CONFIG2_ID = 20;

	/// <summary>
	/// 批量道具配置表
	/// </summary>
	public const int ITEM_CONFIG3_ID = 21;

	/// <summary>
	/// 羁绊json ID
	/// </summary>
	public const int SOUL_RESONANCE_CONFIG_ID = 22;

	/// <summary>
	/// Emoji配置表
	/// </summary>
	public const int EMOJI_CONFIG_ID = 23;



    /// <summary>
    /// The main UI sub IDs run from 1 to 9 with no repeats. They overlap the json config numbers
    /// but form a separate set, so a value from one set does not identify anything in the other.
    /// </summary>
    public const int MAINUI_SUB_ID_EXP = 1;
    public const int MAINUI_SUB_ID_GOLD = 2;
    public const int MAINUI_SUB_ID_LINGZI = 3;
    public const int MAINUI_SUB_ID_SOUL = 4;
    public const int MAINUI_SUB_ID_ARENAPOINT = 5;
    public const int MAINUI_SUB_ID_STAR = 6;
    public const int MAINUI_SUB_ID_ENERGY = 7;
    public const int MAINUI_SUB_ID_CONTRIBUTION = 8;
    public const int MAINUI_SUB_ID_SOULTRIAL = 9;

	/// <summary>
	/// 锁状态surface coin的颜色值
	/// </summary>
	public static readonly Color LOCKED_COLOR = new Color(1, 0, 0);

	/// <summary>
	/// 解锁状态surface coin的颜色值
	/// </summary>
	public static readonly Color UNLOCKED_COLOR = new Color(0, 1, 0);



	#region  玩家状态机

	public const string ACTOR_BASE_FSM = "CharacterBaseFSM";
	public const string PLAYER_CONTROLL_FSM = "PlayerControllFsm";
    public const string AUTO_ATTACK_FSM = "AutoAttackFSM";
    public const string AUTO_ATTACK_BASIC_FSM = "AutoAttackBasicFSM";
    public const string AUTO_ATTACK_NORMAL_FSM = "AutoAttackNormalFSM";
    public const string AUTO_ATTACK_ADVANCED_FSM = "AutoAttackAdvancedFSM";
	public const string AI_MANUAL_MODE = "enableManualMode";
	public const string PLAYER_COMMAND_FSM = "PlayerCommandFSM";
	public const string PLAYER_SIMULATE_FSM = "PlayerBehaviorSimulateFSM";

	#endregion

	#region 资源

	public const string TEXT_SUFFIX = ".txt";
	public const string ASSET_BUNDLE_SUFFIX = ".assetbundle";
	public const string LZHAM_SUFFIX = ".lzham";
	public const string DLL_SUFFIX = ".dll";

	/// <summary>
	/// MONO_LOAD_FAIL is declared further down, but const references do not depend on declaration
	/// order, so this field starts as "fail" and stays that way until it is assigned.
	/// </summary>
	public static string mono_load_dll_path = MONO_LOAD_FAIL;

	public const string GAME_DATA_PATH = "/GameData/";
	/// <summary>
	/// DATA_PATH and DISPOSITION_DATA_PATH hold the same value. Like GAME_DATA_PATH, they begin and
	/// end with a slash, so they sit between a root folder and a file name.
	/// </summary>
	public const string DATA_PATH = "/AssetBundles/";
	public const string DEPENDENCY = "dependency";
	public const string ABCONFIG = "abconfig";
	public const string DLL_VERSION = "Config/DllVersion";
	public const string DISPOSITION_DATA_PATH = "/AssetBundles/";

	public const string ASSETS_RES_FILE = "rcjassetsresfiles";
	
	/// <summary>
	/// assetbundle大于这个值将分化分片 300kb
	/// </summary>
	public const int ASSETS_THRESHOLD_SIZE = 300;

	/// <summary>
	/// BUFF_TEMPLATE and PASSIVE_SKILL_TEMPLATE share their values with GamePath.RESOUCES_OUT_BUFF
	/// and RESOUCES_OUT_PASSIVESKILL.
	/// </summary>
	public const string CONVERSATION_CONFIG = "ConversationConfig";
	public const string PASSIVE_SKILL_TEMPLATE = "PassiveSkillConfig";
	public const string BUFF_TEMPLATE = "BuffConfig";
	public const string TASK_TEMPLATE = "GuideConfig";
	public const string GAME_VERSION = "gameversion";
	public const string GAME_VERSION_SERVER = "GameVersionServer";
	public const string ASSET_BUNDLE_STATES = "AssetBundleStates";
	public const string ASSET_BUNDLE_STATES_SERVER = "AssetBundleStatesServer";
	public const string DEFAULT_ASSET_BUNDLE_STATES = "DefaultABStates";
	public const string APK_URLS = "ApkUrls";
	public const string ASSEMBLY_DLL = "Assembly-CSharp";
	/// <summary>
	/// Equals ASSEMBLY_DLL followed by DLL_SUFFIX, so the three values must stay in step.
	/// </summary>
	public const string ASSEMBLY_DLL_FULL_NAME = "Assembly-CSharp.dll";
    public const string MONO_LOAD_FAIL = "fail";

    /// <summary>
    /// The cache keys below are all distinct strings that start with "Cache/". A new key must not
    /// reuse an existing one.
    /// </summary>
    public const string HTTP_LOG_CACHE = "Cache/HttpLogCache";
	public const string DEBUG_MODE = "Cache/DebugMode";
	public const string COOK_CACHE = "Cache/CookCache";
	public const string BUTTERFLY_CACHE = "Cache/ButterflyCache";
	public const string ARENA_CACHE = "Cache/ArenaCache";
    public const string MISSION_CACHE = "Cache/MissionCache";
    public const string SOULTRIAL_CACHE = "Cache/SoulTrialCache";
    public const string ASSISTCHARACTER_CACHE = "Cache/AssistCharacterCache";
    public const string GANGACTIVITY_CACHE = "Cache/GangActivityCache";
    public const string FRIEND_SHIP_CACHE = "Cache/FriendShipCache";
    public const string ACCOUNTS_CACHE = "Cache/AccountsCache";
	public const string LAST_ACCOUNT_CACHE = "Cache/LastAccountCache";
	public const string TASK_FINISH_INFO = "Cache/TaskFinishInfo";
	public const string LIMIT_ARENA_CACHE = "Cache/LimitArenaCache";
	public const string GAME_SETTING_CACHE = "Cache/GameSettingCache";
	public const string MEMORY_ROAD_CACHE = "Cache/MemoryRoadCache";
	public const string SERVER_LIST_CACHE = "Cache/ServerListCache";
	public const string ACTIVITY_CACHE = "Cache/ActivityCache";
	public const string UNLIMIT_CACHE = "Cache/UnlimitCache";
	public const string ADVANCE_TRIAL_CACHE = "Cache/AdvanceTrialCache";
	public const string AUTO_BATTLE_SETTING_CACHE = "Cache/AutoBattleSetting";
	public const string TOP_ARENA_CACHE = "Cache/TopArenaCache";
	public const string WARRIORS_CACHE = "Cache/WarriorsCache";
	public const string GANG_NOTICE_CACHE = "Cache/GangNoticeCache";
	public const string SOUL_PRESS_CACHE = "Cache/SoulPressCache";
	public const string WORLDBOSS_CACHE = "Cache/WorldBossCache";
	public const string NO_BUNDLE_SETTING = "Cache/NoBundlePath";
	public const string CS_SHADER_PATH = "Cache/CsAndShaderPath";
	public const string CACHE_UPDATE_AB = "Cache/UpdateAB";
    public const string CACHE_LOGOUT = "Cache/LogOut";
    public const string OBB_VERSION = "Cache/ObbVersion";
    
	/// <summary>
	/// These three keys lack the "Cache/" prefix that the surrounding keys use.
	/// </summary>
	public const string LOGIN_ANNOUNCEMENT = "announcement";
	public const string SERVER_LIST = "ServerList";
	public const string LAST_SERVER = "AreaInfo";
	public const string APPLE_UNFINISHED_PURCHASE_RECEIPT_CACHE = "Cache/AppleUnfinishedPurchaseReceipt";
	public const string LOGIN_LOG_CACHE = "Cache/LoginLogCache";
	public const string SUB_LEVEL_CACHE = "Cache/SubLevelCache";
	public const string KNIFE_CACHE = "Cache/KnifeCache";

	#endregion

	#region 打击声效的特殊处理

	public const string DEFAULT_AUDIO_BUS = "Default";
	public const string BATTLE_AUDIO_GROUP = "BattleFx";

	public const string BACKGROUND_MUSIC_CONTROLLER = "BackgroundMusicPlaylistController";
	public const string VOICE_PLAYLIST_CONTROLLER = "VoicePlaylistController";
	public const string DIALOG_VOICE_PLAYLIST_CONTROLLER = "DialogVoicePlaylistController";
	public const string GUIDE_VOICE_PLAYLIST_CONTROLLER = "GuideVoicePlaylistController";


	public const string BACKGROUND_MUSIC_PLAYLIST = "Background playlist";
	public const string VOICE_PLAYLIST = "Voice playlist";
	public const string GUIDE_VOICE_PLAYLIST = "Guide voice playlist";
	public const string DIALOG_VOICE_PLAYLIST = "Dialog voice playlist";

	#endregion

	#region 动作


	/// <summary>
	/// Full animator state paths in "Layer.State" form, the form Animator.StringToHash needs to
	/// compare against a state's fullPathHash. Renaming a layer or state in the controller means
	/// changing the string here too.
	/// </summary>
	public const string ATTACK_PHASE_1 = "Attack.attack1";
	public const string ATTACK_PHASE_2 = "Attack.attack2";
	public const string ATTACK_PHASE_3 = "Attack.attack3";
	public const string ATTACK_PHASE_4 = "Attack.attack4";

	public const string ANIMATOR_STATE_STAND = "Base Layer.stand";

	#endregion

	#region 动画变量

	/// <summary>
	/// Animator parameter names must match parameters defined in the controller exactly. Otherwise
	/// setting them changes nothing and Unity logs a warning.
	/// </summary>
	public const string ANIMATOR_SKILL_ATTACK_PARAM = "skillAttack";
	public const string ANIMATOR_SKILL_ATTACK_P2_PARAM = "skillAttackP2";

	public const string ANIMATOR_ATTACK_ID_PARAM = "attackId";

	#endregion

	#region 流程控制

	/// <summary>
	/// Being a const, this value is compiled into every place that reads it, so changing it needs a
	/// rebuild of each referencing assembly. The mutable LANGUAGE_VERSION string does not have this
	/// constraint.
	/// </summary>
	public const LanguageType LANGUAGE_TYPE = LanguageType.SimpleChinese;

	#endregion

	#region 厨房Live2D路径
	/// <summary>
	/// These relative paths end with a slash and have no "Assets/" prefix, so a file name can be
	/// appended directly.
	/// </summary>
	public const string COOK_LIVE2D_PATH_LUQIYA = "Live2d/Cooking/luqiya/";
	public const string COOK_LIVE2D_PATH_ZHIJI = "Live2d/Cooking/zhiji/";
	#endregion
}
