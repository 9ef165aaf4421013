/*
 * Gathers the asset path templates, file suffixes, texture and shader name pieces and bundle name
 * pieces as string constants, plus two substring checks on asset paths. The templates with `{0}`
 * take a language suffix, so string.Format(UI_PREFAB_PATH_TEMP, EN) gives
 * "Assets/Resources/Prefabs_EN/UI/". ContainsLanguageSign reads the static LanguageVersion array,
 * which adds a trailing slash to each suffix, so a match must end a folder name. LanguageVersion
 * is the only member that is not a const or method, so code that changes it changes what the
 * language check accepts.
 */
using System;
using System.Linq;
using UnityEngine;

public class GamePath
{
	public const string Reset = "";

	/// <summary>
	/// Each suffix is joined straight onto a folder name, as in "Prefabs_EN", rather than forming a
	/// folder of its own.
	/// </summary>
	public const string EN = "_EN";
	public const string French = "_French";
	public const string Deutschlan = "_Deutschlan";

	public const string Russian = "_Russian";

	public const string TaiWan = "_TaiWan";
	public const string Thai = "_Thai";
	public const string Korean = "_Korean";


	/// <summary>
	/// Returns true at the first LanguageVersion entry found in assetPath as an ordinal,
	/// case-sensitive substring. "Assets/Resources/Prefabs_Thai/UI/a.prefab" matches on "_Thai/",
	/// but "Prefabs_thai/" and a file named "x_EN.prefab" do not. An empty path returns false, and
	/// a null path throws at the Contains call.
	/// </summary>
	public static bool ContainsLanguageSign(string assetPath)
	{
		// The array reference and its length are read once, so the loop works on the array that
		// was current when the call began.
		var v = LanguageVersion;
		for (int i = 0, max = v.Length; i < max; i++)
		{
			if (assetPath.Contains(v[i]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Matches "Assets/Resources/" anywhere in the path and is case-sensitive.
	/// "Foo/Assets/Resources/x" counts, but "Assets/resources/x" does not, and neither does the
	/// bare folder "Assets/Resources" without its trailing slash.
	/// </summary>
	public static bool IsResourcesAsset(string assetPath)
	{
		return assetPath.Contains("Assets/Resources/");
	}

	/// <summary>
	/// The static initializer sets this before it is first read, even though it is declared below
	/// the method that uses it. It is public and not readonly, so other code can replace the array
	/// or its elements.
	/// </summary>
	public static string[] LanguageVersion = new string[] {EN + "/",  French + "/", Deutschlan + "/", Russian + "/", TaiWan + "/", Thai + "/", Korean + "/"};

	/// <summary>
	/// config & prefabs 
	/// </summary>
	public const string RESOUCES_ROOT = "Assets/Resources/{0}/";
	public const string RESOUCES_CONFIG_BUNLDS_ROOT = "ConfigBunlds/";
	public const string RESOUCES_OUT_CONFIG = "ConfigObj";    // 流程0生成的ConfigObject文件路径，用于导出为asset，导出后的asset文件和bytes输出到Ab的configbunlds目录下
    public const string RESOUCES_OUT_CONFIG2 = "ConfigObj2";
	public const string RESOUCES_OUT_GLOBALSTRING = "GlobalStringObj";

    public const string RESOUCES_OUT_BUFF = "BuffConfig";// Buff预置体名
    public const string RESOUCES_OUT_PASSIVESKILL = "PassiveSkillConfig";// 被动技预置体
	public const string RESOUCES_OUT_RANDOM_NAME = "RandomNamesObj";//随机名预置体
	public const string RESOUCES_CONFIG = "Config/ConfigObj";	// asset文件的资源相对路径，异步加载，asset中的bytes为映射后的config类
	public const string RESOUCES_CONFIG2 = "Config2/ConfigObj2";
	public const string RESOUCES_GLOBALSTRING = "GlobalString/GlobalStringObj";
    public const string RESOUCES_BUFF = "Json/Skill/BuffConfig";    // Buff预置体
    public const string RESOUCES_PASSIVESKILL = "Json/Skill/PassiveSkillConfig";    // 被动技预置体
	public const string RESOUCES_RANDOM_NAME = "Other/RandomNamesObj";//随机名预置体
	public const string RESOUCES_ASSET_SUFFIX = ".asset";
	public const string RESOUCES_TEXT_SUFFIX = ".txt";
	public const string RESOUCES_LZMA_ANDROID_SUFFIX = ".lzma";
	public const string RESOUCES_LZMA_IOS_SUFFIX = ".lzham";


	/// <summary>
	/// Each fixed path has a `_TEMP` form with `{0}` placed right after "Prefabs". Formatting it
	/// with French gives "Assets/Resources/Prefabs_French/Character/".
	/// </summary>
	public const string CHARACTER_PREFAB_ROOT = "Assets/Resources/Prefabs/Character/";
	public const string CHARACTER_PREFAB_ROOT_TEMP = "Assets/Resources/Prefabs{0}/Character/";
	public const string CHARACTER_ANIMATIONS_TEMPLATE_ROOT = "Assets/Animations/Character/Template/";
	public const string UI_PREFAB_PATH = "Assets/Resources/Prefabs/UI/";
	public const string UI_PREFAB_PATH_TEMP = "Assets/Resources/Prefabs{0}/UI/";
    public const string UI_PREFAB_MAIN_PATH_TEMP = "Assets/Resources/Prefabs{0}/UI/Main/Panel/";
	public const string UI_PANEL_PREFABS_RAW = "Assets/UI/PanelPrefabs/";
    public const string UI_PANEL_PREFABS_RAW_TEMP = "Assets/UI/PanelPrefabs{0}/";
	public const string UI_UPDATE_PREFAB = "Assets/Resources/Prefabs{0}/UI/GameUpdate/Root/";
	public const string PREFAB_SHARE_PATH_TEMP = "Assets/Resources/SharePrefab/ResourceList/";
	public const string PREFABS_SHARE_PATH = "Assets/Resources/SharePrefab/";
    /// <summary>
    /// Built at compile time from PREFABS_SHARE_PATH and ends without a slash:
    /// "Assets/Resources/SharePrefab/Character". CHARACTER_PREFAB_PATH holds the same folder with a
    /// trailing slash.
    /// </summary>
    public const string PREFABS_SHARE_CHARACTER_PATH = PREFABS_SHARE_PATH + "Character";

	public const string PREFABS_UI_PATH_TEMP = "Assets/Resources/Prefabs{0}/";

	public const string ATLAS_PATH = "Assets/UI/Atlas/";
	public const string ATLAS_PATH_TEMP = "Assets/UI/Atlas{0}/";
	public const string ATLAS_RAW_PATH_TEMP = "Assets/UI/Raw{0}/";
	public const string SCENES_PATH = "Assets/Scenes/";
    public const string RESOURCE_PATH_OBJECT_PATH = "ResourcePathConfigObj.asset";
	
	/// <summary>
	/// SAFE_ACTOR_TEXTURES_POSTFIX is this value followed by ACTOR_TEXURES_POSTFIX, and
	/// RESOURCE_SHARE repeats SHARE_PREFAB_POSTFIX, so each pair must change together.
	/// </summary>
	public const string SAFE_PREFAB_POSTFIX = "_Safe";
	public const string SHARE_PREFAB_POSTFIX = "_Share";

	public const string CHARACTER_SPRITE_ROOT = "Assets/Sprites/Character/";
	public const string CHARACTER_ANIMATIONS_ROOT = "Assets/Animations/Character/";
	public const string ATLAS_SPRITE_PREFAB_PATH = "Assets/Resources/Prefabs/UI/Atlas/";
	public const string SPRITE_ROOT = "Assets/Sprites/";

	public const string CHARACTER_STAND = "Safe";
	public const string CHARACTER_EFFECT = "Normal";

	public const string ANIMATIONS_RUN = "Run";
	public const string ANIMATIONS_STAND = "Stand";

	public const string ANIM_POSTFIX = ".anim";
	public const string META_POSTFIX = ".meta";
	public const string MATERIAL_POSTFIX = ".mat";	
	public const string TEXTURE_FILE_POSTFIX = ".png";
	public const string PREFAB_FILE_POSTFIX = ".prefab";
	/// <summary>
	/// PREFABS_ROOT_PATH is a project-relative path, but PREFABS_ROOT_RAW_PATH starts with a slash,
	/// so it reads as a tail for another root. Formatting it with PREFABS_ROOT_RAW_PATH_SHARE gives
	/// "/Backup/SharePrefab/".
	/// </summary>
	public const string PREFABS_ROOT_PATH = "Assets/Resources/{0}/";
	public const string PREFABS_ROOT_RAW_PATH = "/Backup/{0}/";
    public const string PREFABS_ROOT_RAW_PATH_SHARE = "SharePrefab";
	
	public const string TK2D_SPRITE_COLLECTION_ROOT_PATH = "Assets/Sprite Collection/";
	public const string MATERIAL_PATH = "Assets/Materials/";
	public const string SPRITE_ROOT_PATH = "Assets/Sprites/";

	/// <summary>
	/// _MainTex is Unity's default main texture property name. PALETTE_INDEX_TEXTURE and
	/// PALETTE_COLOR_TEXTURE have the same values as pI and pC below, and SHARED_TEXTURE_PI and
	/// SHARED_TEXTURE_PC append "_0" to them.
	/// </summary>
	public const string ETC_SHADER_POSTFIX = "_ETC";
	public const string ETC_RGB_TEXTURE = "_etcC";
	public const string PALETTE_INDEX_TEXTURE = "_pI";
    public const string PALETTE_COLOR_TEXTURE = "_pC";
	public const string ALPHA_TEXTURE = "_AlphaTex";
	public const string MAINTEX_TEXTURE = "_MainTex";

	public const string SET_TEXTURE_FUNCTION = "set_TextureId";
	public const string TEXTURE_INDEX_PROPERTY = "textureId";
    /// <summary>
    /// m_Sprite is the serialized property name of a SpriteRenderer's sprite, the name used for
    /// sprite animation curve bindings.
    /// </summary>
    public const string SPRITE_CURVE_PROPERTY = "m_Sprite";

	public const string ACTOR_TEXURES_POSTFIX = "-Texture";
	public const string SAFE_ACTOR_TEXTURES_POSTFIX = "_Safe-Texture";
	public const string SHARED_TEXTURE_PC = "_pC_0";
	public const string SHARED_TEXTURE_PI = "_pI_0";
	public const string ACTOR_SPRITE_ROOT_PATH = "Assets/Sprites/Character/";
    /// <summary>
    /// A regex pattern whose alternatives are each anchored at the start, so it matches names that
    /// begin with a listed prefix. "BuffFire" and "BattleExtraX" match; "MyBuff" does not. Matching
    /// is case-sensitive unless the caller passes RegexOptions.IgnoreCase.
    /// </summary>
    public const string SPECIAL_ACTOR_PREFAB = @"(^AssistSkill|^Battle|^BattleExtra|^Buff|^GuideFX)";
    public const string ASSIST_SKILL = "AssistSkill";       // 助战预置体

	public const string FOLDER_POSTFIX = "/";
	public const string PREFAB_ROOT_PATH = "Assets/Resources/Prefabs";

	public const string ANIMATOR_CONTROLLER_SUFFIX = ".controller";

	public const string SCENE_SUFFIX = ".unity";

	public const string OPEN_VIDEO_PATH = "/Raw Resources/OpenVideo/Bleach.mp4";

    public const string ASSETBUNDLE_OVERRIDE_CONFIG = "Assets/Editor/Config/AssetBundleOverrideConfig.asset";

    public const string UN_OPEN_ASSET = "Assets/BundleManager/UnOpenAsset.txt";
    public const string MINI_ASSET = "Assets/BundleManager/MiniAsset.txt";
	public const string ETC_A_TEXTURE = "_etcA";

    public const string DEFAULT_PATH = "DefaultPath";
    public const string PATH = "Path";
    public const string LZMA = "Lzma";
    public const string LZ4 = "Lz4";
    public const string BK = "BK";
    /// <summary>
    /// FOLD_TEMP wraps two segments in slashes, and FOLD_TEMP1 joins them with one slash. "Lzma"
    /// and "Path" give "/Lzma/Path/" and "Lzma/Path". FINAL_DEFAULT_PATH and FINAL_PATH are the
    /// slash-wrapped forms of FINAL_DEFAULT_NAME and FINAL_PATH_NAME.
    /// </summary>
    public const string FOLD_TEMP = "/{0}/{1}/";
    public const string FOLD_TEMP1 = "{0}/{1}";
    public const string FINAL_DEFAULT_PATH = "/FinalDefaultPath/";
    public const string FINAL_DEFAULT_NAME = "FinalDefaultPath";
    public const string FINAL_DEFAULT_PATH_BK = "/FinalDefaultPath(BK)/";
    public const string FINAL_PATH = "/FinalPath/";
    public const string FINAL_PATH_NAME = "FinalPath";
    public const string OBB_ROOT = "/ObbFile/";

    public const string DEFAULT_PATH_AB_MAP = "Assets/BundleManager/DefaultPathABMap.txt";
    public const string PATH_AB_MAP = "Assets/BundleManager/PathABMap.txt";
    public const string AB_CONFIG_NAME = "abconfig";

    public const string AB_CONFIG_PATH = "Assets/BundleManager/ABConfig.asset";
    public const string SHORTENBUNDLENAME_CONFIG_PATH = "Assets/BundleManager/ShortenBundleNameConfig.asset";

    public const string CHARACTER_AVATAR = "Assets/UI/Atlas/Global/Avatar";
    public const string GIRL_AVATAR = "Assets/UI/Atlas/Main/GirlsAvatar"; 
    public const string UNLIMIT_AVATAR = "Assets/UI/Atlas/Main/UnlimitedFightBack";

    public const string pI = "_pI";
	public const string pC = "_pC";

	public const string etcA = "etcA";



	#region Character Res Path Config

	public const string CHARACTER_PREFAB_PATH = "Assets/Resources/SharePrefab/Character/";
	
	public const string CHARACTER_ANIMATION_PATH = "Assets/Animations/Character/";

	public const string NEW_ACTOR_SHARED_RESOURCE_CONFIG_PATH = "Assets/Editor/Config/ActorSharedResourceConfig1.asset";
    public const string ACTOR_SHARED_RESOURCE_CONFIG_PATH = "Assets/Editor/Config/ActorSharedResourceConfig.asset";

    public const string CHARACTER_BUNDLE_PREFIX = "Character.";

	public const string RESOURCE_BATTLE = "Battle";
	public const string RESOURCE_BATTLE_EXTRA = "BattleExtra";
	public const string RESOURCE_SHARE = "_Share";
	public const string PLAY_EFFECT = "PlayEffect";
	public const string PLAY_EFFECT_FOLLOWED = "PlayEffectFollowed";
	public const string PLAY_SCREEN_EFFECT = "PlayScreenEffect";
	public const string FIRE = "Fire";

    public const string SCENE_PREFAB_PATH = "Assets/Resources/Prefabs/Scenes";
    public const string ASSET_BUNDLE_OVERRIDE_CONFIG_PATH = "Assets/Editor/Config/AssetBundleOverrideConfig.asset";

    #endregion

    #region リソース設定

    public const string PATH_PATH_CONFIG = "Assets/Resources/{0}/";

	public const string PATH_CONFIG1_TEMP = "Assets/Resources/{0}/Config/";

	public const string PATH_CONFIG2_TEMP = "Assets/Resources/{0}/Config2/";

	public const string PATH_GLOBALSTRING_TEMP = "Assets/Resources/{0}/GlobalString/";

	public const string PATH_OTHER_TEMP = "Assets/Resources/{0}/Other/";

	public const string PATH_OBJECT_PATH_TEMP = "Assets/Resources/{0}/ResourcePath/";

	public const string CONFIG_OBJECT_FILE = "ConfigObj.asset";

	public const string CONFIG_OBJECT_FILE2 = "ConfigObj2.asset";

	public const string CONFIG_OBJECT_GLOBALSTRING = "GlobalStringObj.asset";

	public const string CONFIG_OBJECT_RANDOMNAME = "RandomNamesObj.asset";

	public const string SCENES = "Scenes";

	public const string SPRITES_ENVIRONMENT = "Sprites/Environment";

	public const string ENVIRONMENT = "Environment";

	public const string SCENE_POSTFIX = ".unity";

    public const string PASSIVE_SKILL_CHECK_CONFIG_PATH = "Config/PassiveSkillCheckConfig";
    public const string BUFF_CONFIG_PATH = "Prefabs/Config/Json/Skill/BuffConfig";

    #endregion

    #region config char

    public const string MAIN_KEY = "ID";

	#endregion

	/// <summary>
	/// 除以10000
	/// </summary>
	public const int PERCENT = 10000;
	
	/// <summary>
	/// 如果超过此值不进行atlas加载
	/// </summary>
	public const int MAX_TEXTURE_SIZE = 2048;

	public const string ETC_RGB_NO_ALPHA_TEXTURE = "_etcC(RGB)";
	public const string LIVE_2D_TEXTURE = "_live2D";
	
	public const string SUB_PACKAGE_CONFIG_PATH = "Assets/Resources/Config/SubPackageConfig.txt";

    #region Checker Bundle Name 
    public const string GLOBAL_BATTLE_RESOURCE = RESOURCE_BATTLE;
    public const string GLOBAL_BATTLE_EXTRA_RESOURCE = RESOURCE_BATTLE_EXTRA;
    public const string BUFF_EFFECT_RESOURCE = "Buff";

    /// <summary>
    /// TEXTURE_POSTFIX is declared below these lines, but const references do not depend on
    /// declaration order, so this value is "Battle-Texture".
    /// </summary>
    public const string GLOBAL_BATTLE_RESOURCE_TEXTURE = RESOURCE_BATTLE + TEXTURE_POSTFIX;
    public const string GLOBAL_BATTLE_EXTRA_RESOURCE_TEXTURE = RESOURCE_BATTLE_EXTRA + TEXTURE_POSTFIX;
    public const string BUFF_EFFECT_RESOURCE_TEXTURE = BUFF_EFFECT_RESOURCE + TEXTURE_POSTFIX;

    /// <summary>
    /// This separator is the first character of ANIMATION_POSTFIX, TEXTURE_POSTFIX and
    /// SOUND_OP_POSTFIX. Splitting "Battle-Texture" on it gives "Battle" and "Texture".
    /// </summary>
    public const char POSTFIX_SEPARATOR = '-';
    public const string ANIMATION_POSTFIX = "-Anim";
    public const string TEXTURE_POSTFIX = "-Texture";

    public const string SOUND_OP_POSTFIX = "-Op";

    /// <summary>
    /// Unity appends "(Clone)" to the name of an object made by Instantiate, so stripping this tail
    /// gives back the source name.
    /// </summary>
    public const string INSTANCE_POSTFIX = "(Clone)";

    public const string TEXTURE_NORMAL_POSTFIX = "normal";
    public const string TEXTURE_SAFE_POSTFIX = "safe";

    /// <summary>
    /// JOINT_TEMP concatenates its two values, and JOINT_TEMP1 puts an underscore between them:
    /// "Battle" and "safe" give "Battlesafe" and "Battle_safe".
    /// </summary>
    public const string JOINT_TEMP = "{0}{1}";

    public const string JOINT_TEMP1 = "{0}_{1}";
    #endregion

    public const string MAIN_SCENE_PANEL_PATH = "Assets/Resources/Prefabs{0}/UI/Main/Panel";

    public const string BATTLE_SCENE_PANEL_PATH = "Assets/Resources/Prefabs{0}/UI/Battle/Panel";

    public const string ACTOR_TEXTURE_AB_SUFFIX = "a.s.c";

    public const string ACTOR_ANIM_AB_SUFFIX = "a.a.c";

    public const string ACTOR_PREFAB_AB_SUFFIX = "a.r.s.c";
}
