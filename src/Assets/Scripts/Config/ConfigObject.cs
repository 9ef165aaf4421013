/*
 * Bundles the game's config tables into one Unity ScriptableObject asset, so loading that asset
 * brings all of the declared tables in together. Unity writes the public table fields into the
 * asset. Through ISerializationCallbackReceiver it calls OnBeforeSerialize before writing and
 * OnAfterDeserialize after reading. Each callback passes the event on to the tables one call at a
 * time, in a fixed order that largely follows the field declarations. The tables share no state
 * here. The only coupling is characterConfig: when it is null, the load callback skips the whole
 * pass, while the save callback has no such check and needs every table it calls to be assigned.
 */
using UnityEngine;

/// <summary>
/// As a ScriptableObject this lives as a project asset rather than on a GameObject. Implementing
/// ISerializationCallbackReceiver is what makes Unity invoke the two methods below around its own
/// serialization of these fields.
/// </summary>
public class ConfigObject : ScriptableObject, ISerializationCallbackReceiver
{
    /// <summary>
    /// Besides holding its own table, characterConfig is the sentinel that OnAfterDeserialize
    /// checks. A null value there skips the whole forwarding pass, so it must be assigned whenever
    /// any other table is expected to receive the load callback.
    /// </summary>
    public CharacterConfigs characterConfig;
    /// <summary>
    /// Unity stores these public fields under their field names. Renaming one drops its saved data
    /// from existing assets unless the old name is carried over, for example with
    /// FormerlySerializedAs.
    /// </summary>
    public CharacterRankupConfigs characterStageConfigs;
    public FriendshipConfigs friendShipConfig;
    public FriendshipLevelConfigs friendShipLevelConfig;
    /// <summary>
    /// Any field type called in the methods below must expose public parameterless
    /// OnAfterDeserialize and OnBeforeSerialize methods, since both callbacks call them directly on
    /// the field.
    /// </summary>
    public SceneConfigs sceneConfig;
    public LevelConfigs levelConfig;
    /// <summary>
    /// A table is only kept in the asset if its type is one Unity can serialize, such as a class
    /// marked Serializable. Otherwise Unity skips the field without an error, and because these
    /// fields have no initializer it would reach the callbacks as null.
    /// </summary>
    public LevelSettings levelSetting;
    public LevelDifficultyConfigs levelDifficultyConfig;
    public ItemConfigs itemConfig;
    public EquipmentRankupConfigs equipStageConfig;
    public EquipmentBreachConfigs equipBreachConfig;
    public EquipmentUpgradeConfigs equipUpgradeConfig;
    public GlobalSettings globalSetting;
    public SpringSettings springSetting;
    public SpringConfigs springConfig;
    public SpringCharacterConfigs springCharacter;
    public SystemBuffConfigs systemBuff;
    public SoulTrialConfigs soulTrial;
    public SoulTrialSettings soulTrialSetting;
    public StoreSettings storeSetting;
    public StoreTypeConfigs storeTypecConfig;
    public StoreLevelConfigs storeLevelConfig;
    public PlayerLevelConfigs playerLevelConfig;
    public DestinyFightConfigs destinyFight;
    public DestinyFightSettings destinySetting;
    public CookingConfigs cookingConfig;
    public CookingSettings cookingSetting;
    public DiscoveryConfigs discoveryConfig;
    public NpcConfigs npcConfig;
    public ArenaConfigs arenaConfig;
    public ArenaSettings arenaSetting;
    public ExchangeConfigs exchangeConfig;
    public ExchangeSettings exchangeSettings;
    public GirlConfigs girlConfig;
    public GirlSettings girlSetting;
    public GirlFashionConfigs girlFashionConfigs;
    public GirlMoodConfigs girlMoodConfigs;
    public SoulAbilityConfigs soulAbilityConfigs;
    public IconConfigs iconConfigs;
    public ButterflySettings butterflySettings;
    public SignInConfigs signConfigs;
    public SignInSettings signSettings;
    public AchievementConfigs achievementConfigs;
    public LotterySettings lotterySettings;
    public AssistSkillConfigs assistConfigs;
    public DiscoverySettings discoverySetting;
    public CharacterSettings characterSetting;
    public TipsConfigs tipsConfigs;
    public SoulAbilitySettings soulAbilitySetting;
    public LotteryCharacterConfigs lotteryCharacterConfigs;
    public HitSoundConfigs hitSoundConfigs;
    public GangSettings gangSettings;
    public GangInstanceConfigs gangInstancesConfigs;
    public MonsterInLevelConfigs monsterInLevelConfigs;
    public DailyConfigs dailyConfig;
    public DailySettings dailySetting;
    public SystemGlobalConfigs systemGlobalConfig;
    public CookingLevelConfigs cookingLevelConfig;
    public CookingItemConfigs cookingItemConfig;
    public CookingLive2DConfigs cookingLive2dConfig;
    public ResultConfigs resultConfig;
    public DeathPowerConfigs deathPowerConfig;
    public DeathPowerSettings deathPowerSetting;
    public SpecialTrainingSettings specialTrainingSetting;
    public GangBagConfigs gangBagConfig;
    public AnnouncementConfigs announcementConfig;
    public PrivilegeTypeConfigs privilegeConfig;
    public VipLevelConfigs vipLevelConfig;
    public StrategyConfigs strategyConfig;
    public FAQConfigs fAQConfig;
    public FAQTypeConfigs fAQTypeConfig;
    public FuncOpenNoticeConfigs funcOpenNoticeConfig;
    public LoginRewardConfigs loginRewardConfig;
    public LimitArenaConfigs limitArenaConfig;
    public LimitArenaRewardSettings limitArenaRewardSetting;
    public LimitArenaSettings limitArenaSetting;
    public RechargeGrowthCardConfigs rechargeGrowthCardConfig;
    public MonthCardConfigs monthCardConfig;
    public RechargeActivityConfigs rechargeActivityConfig;
    public RankingSettings rankingSetting;
    public RankingAwards rankingAward;
    public LimitTimeChallengeConfigs limitTimeChallengeConfig;
    public ItemChangeSettings itemChangeSetting;
    public MemoryRoadRewardConfigs memoryRoadRewardConfig;
    public MemoryRoadSettings memoryRoadSetting;
    public MemoryRoadStageConfigs memoryRoadStageConfig;
    public SpringCombinationConfigs springCombinationConfig;
    public VideoRecordingSettings videoRecordingSetting;
    public ShareConfigs shareConfig;
    public SoulResonanceConfigs soulResonanceConfig;
    public SoulResonanceGroupConfigs soulResonanceGroupConfig;
    public SoulResonanceLevelConfigs soulResonanceLevelConfig;
    public SoulResonanceSettings soulResonanceSetting;
    public UnlimitFightConfigs unlimitFightConfig;
    public UnlimitFightSettings unlimitFightSetting;
    public GangLevelConfigs gangLevelConfig;
    public GangBuildConfigs gangBuildConfig;
    public GangBuildLevelConfigs gangBuildLevelConfig;
    public MillionsFortuneSettings millionsFortuneSetting;
    public GangLogConfigs gangLogConfig;
    public ItemComposeConfigs itemComposeConfig;
    public ItemDecomposeConfigs itemDecomposeConfig;
    public GangBattleSettings gangBattleSetting;
    public GangBattleAwardConfigs gangBattleAwardConfig;
    public ExceedGrowthConfigs exceedGrowthConfig;
    public ExceedGrowthSettings exceedGrowthSetting;
    public TopArenaConfigs topArenaConfig;
    public TopArenaSettings topArenaSetting;
    public StorePremiumConfigs storePremiumConfig;
    public RechargeCommoditySettings rechargeCommoditySetting;
    public AdvanceTrialLevelConfigs advanceTrialLevelConfig;
    public AdvanceTrialBossConfigs advanceTrialBossConfig;
    public AdvanceTrialSettings advanceTrialSetting;
    public SpecialStoreSettings specialStoreSetting;
    public SoulSuppressConfigs soulPressConfig;
    public SoulSuppressSettings soulPressSetting;
    public ExamTextConfigs examTextConfig;
    public ExamSettings examSetting;
    public ThroughBoundedSettings throughBoundedSetting;
    public ResourceUpdateSettings resourceUpdateSetting;
    public WorldBossSettings worldBossSetting;
    public KnifeConfigs knifeConfig;
    public KnifeSkinConfigs knifeSkinConfig;
    public SpiritSkeletonSkillsConfigs SkeletonSkillsConfig;
    public SkeletonRighteousnessConfigs SkeletonRighteousnessConfig;
    public SpiritSkeletonSettings SpiritSkeletonSetting;
    public WarriorsSettings warriorsSetting;
    public WarriorsRatioKConfigs warriorsRatioKConfig;
    public ExamQuestionConfigs examQuestionConfig;
    public ExamRewardConfigs examRewardConfig;
    public StaticBloodConfigs staticBloodConfig;
    public IchigoTrialSettings ichigoTrialSetting;
    public IchigoTrialSphereConfigs ichigoTrialSphereConfig;
    /// <summary>
    /// A table added after this line only takes part in serialization events if matching calls are
    /// also added to both methods below. Nothing here walks the fields automatically.
    /// </summary>
    public SpiritCollateralsConfigs spiritCollateralsConfig;

    /// <summary>
    /// Unity calls this after it has filled the fields from the asset data, so each table's
    /// serialized contents are in place before its own OnAfterDeserialize runs. Unity may run this
    /// callback off the main thread during loading, so code reached from here should not depend on
    /// main-thread-only Unity APIs.
    /// </summary>
    public void OnAfterDeserialize()
    {
        // characterConfig is the only null check. If it is null, the method leaves before touching
        // any table. If it is set, every call below dereferences its field without checking, so a
        // null in any of those fields throws NullReferenceException.
        if (characterConfig == null)
            return;

        // Calls run strictly top to bottom and stop at the first exception. If, say, sceneConfig
        // were null, levelConfig and all the tables after it would keep whatever state the
        // serializer left and never run their own post-load step.
        characterConfig.OnAfterDeserialize();
        characterStageConfigs.OnAfterDeserialize();
        friendShipConfig.OnAfterDeserialize();
        friendShipLevelConfig.OnAfterDeserialize();
        sceneConfig.OnAfterDeserialize();
        levelConfig.OnAfterDeserialize();
        levelSetting.OnAfterDeserialize();
        levelDifficultyConfig.OnAfterDeserialize();
        itemConfig.OnAfterDeserialize();
        equipStageConfig.OnAfterDeserialize();
        equipBreachConfig.OnAfterDeserialize();     
        equipUpgradeConfig.OnAfterDeserialize();

        // The blank lines only group related tables. There is no separate check per group, so the
        // stop-at-first-failure behaviour described above covers the whole list.
        globalSetting.OnAfterDeserialize();
        springSetting.OnAfterDeserialize();
        springConfig.OnAfterDeserialize();
        springCharacter.OnAfterDeserialize();
        systemBuff.OnAfterDeserialize();
        soulTrial.OnAfterDeserialize();
        soulTrialSetting.OnAfterDeserialize();
        storeSetting.OnAfterDeserialize();
        storeTypecConfig.OnAfterDeserialize();
        storeLevelConfig.OnAfterDeserialize();
        playerLevelConfig.OnAfterDeserialize();
        destinyFight.OnAfterDeserialize();
        destinySetting.OnAfterDeserialize();
        cookingConfig.OnAfterDeserialize();
		cookingSetting.OnAfterDeserialize();
        discoveryConfig.OnAfterDeserialize();
        npcConfig.OnAfterDeserialize();      
        arenaConfig.OnAfterDeserialize();
        arenaSetting.OnAfterDeserialize();
        exchangeConfig.OnAfterDeserialize();
        exchangeSettings.OnAfterDeserialize();
        girlConfig.OnAfterDeserialize();
        girlSetting.OnAfterDeserialize();
        girlFashionConfigs.OnAfterDeserialize();
        girlMoodConfigs.OnAfterDeserialize();
        soulAbilityConfigs.OnAfterDeserialize();
        iconConfigs.OnAfterDeserialize();
        butterflySettings.OnAfterDeserialize();
        signConfigs.OnAfterDeserialize();
        signSettings.OnAfterDeserialize();
        achievementConfigs.OnAfterDeserialize();
        lotterySettings.OnAfterDeserialize();
        assistConfigs.OnAfterDeserialize();
        discoverySetting.OnAfterDeserialize();
        characterSetting.OnAfterDeserialize();
        tipsConfigs.OnAfterDeserialize();
        soulAbilitySetting.OnAfterDeserialize();

        lotteryCharacterConfigs.OnAfterDeserialize();
        hitSoundConfigs.OnAfterDeserialize();

        gangSettings.OnAfterDeserialize();
        gangInstancesConfigs.OnAfterDeserialize();
        monsterInLevelConfigs.OnAfterDeserialize();
        dailyConfig.OnAfterDeserialize();
        dailySetting.OnAfterDeserialize();

        // Like every call here, this one runs only if each call above it returned normally. A
        // failure in an earlier group therefore also leaves these tables without their post-load
        // step.
        systemGlobalConfig.OnAfterDeserialize();
        cookingLevelConfig.OnAfterDeserialize();
        cookingItemConfig.OnAfterDeserialize();
        cookingLive2dConfig.OnAfterDeserialize();
        resultConfig.OnAfterDeserialize();

        deathPowerConfig.OnAfterDeserialize();
        deathPowerSetting.OnAfterDeserialize();
        specialTrainingSetting.OnAfterDeserialize();

        gangBagConfig.OnAfterDeserialize();
        announcementConfig.OnAfterDeserialize();
        privilegeConfig.OnAfterDeserialize();
        vipLevelConfig.OnAfterDeserialize();
        strategyConfig.OnAfterDeserialize();
        fAQConfig.OnAfterDeserialize();
        fAQTypeConfig.OnAfterDeserialize();
        funcOpenNoticeConfig.OnAfterDeserialize();

        loginRewardConfig.OnAfterDeserialize();
        limitArenaConfig.OnAfterDeserialize();
        limitArenaRewardSetting.OnAfterDeserialize();
        limitArenaSetting.OnAfterDeserialize();
        rechargeGrowthCardConfig.OnAfterDeserialize();
        monthCardConfig.OnAfterDeserialize();
        rechargeActivityConfig.OnAfterDeserialize();

        rankingSetting.OnAfterDeserialize();
        rankingAward.OnAfterDeserialize();
        limitTimeChallengeConfig.OnAfterDeserialize();
        itemChangeSetting.OnAfterDeserialize();

        memoryRoadRewardConfig.OnAfterDeserialize();
        memoryRoadSetting.OnAfterDeserialize();
        memoryRoadStageConfig.OnAfterDeserialize();

        springCombinationConfig.OnAfterDeserialize();

        videoRecordingSetting.OnAfterDeserialize();
        shareConfig.OnAfterDeserialize();

        soulResonanceConfig.OnAfterDeserialize();
        soulResonanceGroupConfig.OnAfterDeserialize();
        soulResonanceLevelConfig.OnAfterDeserialize();
        soulResonanceSetting.OnAfterDeserialize();
        unlimitFightConfig.OnAfterDeserialize();
        unlimitFightSetting.OnAfterDeserialize();

        gangLevelConfig.OnAfterDeserialize();
        gangBuildConfig.OnAfterDeserialize();
        gangBuildLevelConfig.OnAfterDeserialize();

        millionsFortuneSetting.OnAfterDeserialize();
        gangLogConfig.OnAfterDeserialize();
        itemComposeConfig.OnAfterDeserialize();
        itemDecomposeConfig.OnAfterDeserialize();

        gangBattleSetting.OnAfterDeserialize();
        gangBattleAwardConfig.OnAfterDeserialize();

        exceedGrowthConfig.OnAfterDeserialize();
        exceedGrowthSetting.OnAfterDeserialize();

        topArenaConfig.OnAfterDeserialize();
        topArenaSetting.OnAfterDeserialize();

        storePremiumConfig.OnAfterDeserialize();
        rechargeCommoditySetting.OnAfterDeserialize();

        advanceTrialLevelConfig.OnAfterDeserialize();
        advanceTrialBossConfig.OnAfterDeserialize();
        advanceTrialSetting.OnAfterDeserialize();
        specialStoreSetting.OnAfterDeserialize();

        soulPressConfig.OnAfterDeserialize();
        soulPressSetting.OnAfterDeserialize();

        examTextConfig.OnAfterDeserialize();
        examSetting.OnAfterDeserialize();

        throughBoundedSetting.OnAfterDeserialize();

        resourceUpdateSetting.OnAfterDeserialize();

        worldBossSetting.OnAfterDeserialize();
        knifeConfig.OnAfterDeserialize();
        knifeSkinConfig.OnAfterDeserialize();

        SkeletonSkillsConfig.OnAfterDeserialize();
        SkeletonRighteousnessConfig.OnAfterDeserialize();
        SpiritSkeletonSetting.OnAfterDeserialize();

        warriorsSetting.OnAfterDeserialize();
        examQuestionConfig.OnAfterDeserialize();
        examRewardConfig.OnAfterDeserialize();

        staticBloodConfig.OnAfterDeserialize();

        ichigoTrialSetting.OnAfterDeserialize();
        ichigoTrialSphereConfig.OnAfterDeserialize();

        // spiritCollateralsConfig comes last, so it only receives the callback after every call
        // above has returned without throwing.
        spiritCollateralsConfig.OnAfterDeserialize();
    }

    /// <summary>
    /// Unity calls this before writing the fields out. In the editor it can run often, for instance
    /// while the asset is shown in the Inspector, so the forwarded calls happen repeatedly rather
    /// than once per save. Unlike OnAfterDeserialize, there is no sentinel check here.
    /// </summary>
    public void OnBeforeSerialize()
    {
        // characterConfig is dereferenced without a check. A ConfigObject whose characterConfig is
        // null, which OnAfterDeserialize tolerates, throws on this first line instead. Every field
        // called below must be assigned before Unity serializes the asset.
        characterConfig.OnBeforeSerialize();
        characterStageConfigs.OnBeforeSerialize();
        friendShipConfig.OnBeforeSerialize();
        friendShipLevelConfig.OnBeforeSerialize();
        sceneConfig.OnBeforeSerialize();
        levelConfig.OnBeforeSerialize();
        levelSetting.OnBeforeSerialize();
        levelDifficultyConfig.OnBeforeSerialize();
        itemConfig.OnBeforeSerialize();
        equipStageConfig.OnBeforeSerialize();
        equipBreachConfig.OnBeforeSerialize();
        equipUpgradeConfig.OnBeforeSerialize();

        globalSetting.OnBeforeSerialize();
        springSetting.OnBeforeSerialize();
        springConfig.OnBeforeSerialize();
        springCharacter.OnBeforeSerialize();
        systemBuff.OnBeforeSerialize();
        soulTrial.OnBeforeSerialize();
        soulTrialSetting.OnBeforeSerialize();
        storeSetting.OnBeforeSerialize();
        storeTypecConfig.OnBeforeSerialize();
        storeLevelConfig.OnBeforeSerialize();
        playerLevelConfig.OnBeforeSerialize();
        destinyFight.OnBeforeSerialize();
        destinySetting.OnBeforeSerialize();

        // The calls follow the same order as in OnAfterDeserialize. A table that throws here
        // therefore blocks the save-side step of every table listed after it, just as on load.
        cookingConfig.OnBeforeSerialize();
        cookingSetting.OnBeforeSerialize();
        discoveryConfig.OnBeforeSerialize();
        npcConfig.OnBeforeSerialize();
        arenaConfig.OnBeforeSerialize();
        arenaSetting.OnBeforeSerialize();
        exchangeConfig.OnBeforeSerialize();
        exchangeSettings.OnBeforeSerialize();
        girlConfig.OnBeforeSerialize();
        girlSetting.OnBeforeSerialize();
        girlFashionConfigs.OnBeforeSerialize();
        girlMoodConfigs.OnBeforeSerialize();
        soulAbilityConfigs.OnBeforeSerialize();
        iconConfigs.OnBeforeSerialize();
        butterflySettings.OnBeforeSerialize();
        signConfigs.OnBeforeSerialize();
        signSettings.OnBeforeSerialize();
        achievementConfigs.OnBeforeSerialize();
        lotterySettings.OnBeforeSerialize();
        assistConfigs.OnBeforeSerialize();
        discoverySetting.OnBeforeSerialize();
        characterSetting.OnBeforeSerialize();
        tipsConfigs.OnBeforeSerialize();
        soulAbilitySetting.OnBeforeSerialize();
      
        lotteryCharacterConfigs.OnBeforeSerialize();
        hitSoundConfigs.OnBeforeSerialize();

        gangSettings.OnBeforeSerialize();
        gangInstancesConfigs.OnBeforeSerialize();
        monsterInLevelConfigs.OnBeforeSerialize();
        dailyConfig.OnBeforeSerialize();
        dailySetting.OnBeforeSerialize();
        
        systemGlobalConfig.OnBeforeSerialize();
        cookingLevelConfig.OnBeforeSerialize();
        cookingItemConfig.OnBeforeSerialize();
        cookingLive2dConfig.OnBeforeSerialize();
        resultConfig.OnBeforeSerialize();

        deathPowerConfig.OnBeforeSerialize();
        deathPowerSetting.OnBeforeSerialize();
        specialTrainingSetting.OnBeforeSerialize();

        gangBagConfig.OnBeforeSerialize();
        announcementConfig.OnBeforeSerialize();
        privilegeConfig.OnBeforeSerialize();
        vipLevelConfig.OnBeforeSerialize();
        strategyConfig.OnBeforeSerialize();
        fAQConfig.OnBeforeSerialize();
        fAQTypeConfig.OnBeforeSerialize();
        funcOpenNoticeConfig.OnBeforeSerialize();

        loginRewardConfig.OnBeforeSerialize();
        limitArenaConfig.OnBeforeSerialize();
        limitArenaRewardSetting.OnBeforeSerialize();
        limitArenaSetting.OnBeforeSerialize();
        rechargeGrowthCardConfig.OnBeforeSerialize();
        monthCardConfig.OnBeforeSerialize();
        rechargeActivityConfig.OnBeforeSerialize();

        rankingSetting.OnBeforeSerialize();
        rankingAward.OnBeforeSerialize();
        limitTimeChallengeConfig.OnBeforeSerialize();
        itemChangeSetting.OnBeforeSerialize();

        memoryRoadRewardConfig.OnBeforeSerialize();
        memoryRoadSetting.OnBeforeSerialize();
        memoryRoadStageConfig.OnBeforeSerialize();

        springCombinationConfig.OnBeforeSerialize();

        videoRecordingSetting.OnBeforeSerialize();
        shareConfig.OnBeforeSerialize();

        soulResonanceConfig.OnBeforeSerialize();
        soulResonanceGroupConfig.OnBeforeSerialize();
        soulResonanceLevelConfig.OnBeforeSerialize();
        soulResonanceSetting.OnBeforeSerialize();
        unlimitFightConfig.OnBeforeSerialize();
        unlimitFightSetting.OnBeforeSerialize();

        gangLevelConfig.OnBeforeSerialize();
        gangBuildConfig.OnBeforeSerialize();
        gangBuildLevelConfig.OnBeforeSerialize();

        millionsFortuneSetting.OnBeforeSerialize();
        gangLogConfig.OnBeforeSerialize();
        itemComposeConfig.OnBeforeSerialize();
        itemDecomposeConfig.OnBeforeSerialize();

        gangBattleSetting.OnBeforeSerialize();
        gangBattleAwardConfig.OnBeforeSerialize();

        exceedGrowthConfig.OnBeforeSerialize();
        exceedGrowthSetting.OnBeforeSerialize();

        topArenaConfig.OnBeforeSerialize();
        topArenaSetting.OnBeforeSerialize();

        storePremiumConfig.OnBeforeSerialize();
        rechargeCommoditySetting.OnBeforeSerialize();

        advanceTrialLevelConfig.OnBeforeSerialize();
        advanceTrialBossConfig.OnBeforeSerialize();
        advanceTrialSetting.OnBeforeSerialize();
        specialStoreSetting.OnBeforeSerialize();

        soulPressConfig.OnBeforeSerialize();
        soulPressSetting.OnBeforeSerialize();

        examTextConfig.OnBeforeSerialize();
        examSetting.OnBeforeSerialize();

        throughBoundedSetting.OnBeforeSerialize();
        resourceUpdateSetting.OnBeforeSerialize();

        worldBossSetting.OnBeforeSerialize();
        knifeConfig.OnBeforeSerialize();
        knifeSkinConfig.OnBeforeSerialize();

        SkeletonSkillsConfig.OnBeforeSerialize();
        SkeletonRighteousnessConfig.OnBeforeSerialize();
        SpiritSkeletonSetting.OnBeforeSerialize();

        warriorsSetting.OnBeforeSerialize();

        examQuestionConfig.OnBeforeSerialize();
        examRewardConfig.OnBeforeSerialize();

        staticBloodConfig.OnBeforeSerialize();

        ichigoTrialSetting.OnBeforeSerialize();
        ichigoTrialSphereConfig.OnBeforeSerialize();

        // This is the last call of the save pass, and it runs only if every call above returned
        // normally.
        spiritCollateralsConfig.OnBeforeSerialize();
    }
}
