/*
 * Shows a post-battle damage summary for both teams: up to three characters per side plus one
 * soul-press row each. When the battle finishes and the current battle system's config has
 * ShowDamage set to 1, it reads each side's fighters and their battle statistics into fixed
 * three-slot lists. It then separates soul-press damage from each actor's total, compares the two
 * sides' soul-press stages and sums the team totals. The gathered data reaches the UI items only
 * when the attached OpenClosePanel starts opening, so the display shows whatever was last
 * gathered.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (OpenClosePanel))]
public class DamageStatisticsPanel : MonoBehaviour
{
    /// <summary>
    /// Slots per team. The damage lists, both item arrays and each group's fighter count must fit
    /// in this, because UpdateDamageList indexes damageInfos by fighter index.
    /// </summary>
    private const int MAX_CHARACTER_COUNT = 3;
    public UILabel labelPlayerName;
    public UILabel labelEnemyName;
    public GameObject playerWin;
    public GameObject enemyWin;
    public DamageStatisticsItem[] playerList;
    public DamageStatisticsItem[] enemyList;
    public DamageStatisticsItem playerSoulPressDamage;
    public DamageStatisticsItem enemySoulPressDamage;

    /// <summary>
    /// After Awake each list holds exactly MAX_CHARACTER_COUNT entries, reordered by damage after
    /// every update.
    /// </summary>
    private List<DamageInfo> _playerDamageList = new List<DamageInfo>();
    private List<DamageInfo> _enemyDamageList = new List<DamageInfo>();
    /// <summary>
    /// These are struct fields, so Clear and field writes change the stored values directly. They
    /// keep their defaults until a battle with ShowDamage finishes.
    /// </summary>
    private SoulPressDamageInfo _playerSoulPressDamageInfo;
    private SoulPressDamageInfo _enemySoulPressDamageInfo;
    /// <summary>
    /// Team total: the sum of per-character damage plus that team's soul-press damage, passed to
    /// every item of the team.
    /// </summary>
    private float _playerGroupDamage;
    private float _enemyGroupDamage;

    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        // Missing bindings are only logged, and only when Global.DEBUG is set; setup goes on
        // regardless.
        if ( labelPlayerName == null
            || labelEnemyName == null
            || playerWin == null
            || enemyWin == null
            || playerList.Length != MAX_CHARACTER_COUNT
            || enemyList.Length != MAX_CHARACTER_COUNT 
            || playerSoulPressDamage == null
            || enemySoulPressDamage == null)
        {
            if ( Global.DEBUG )
            {
                Debug.LogError( "DamageStatisticsPanel component not bind!" );
            }
        }
        _openClosePanel = GetComponent< OpenClosePanel >();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        // OnBattleFinished gathers the data and OnPanelOpenStart displays it, so the panel must
        // open after the battle ends to show current numbers.
        GameManager.Instance.Battle.OnBattleFinishedEvent += OnBattleFinished;

        InitDamageList();
    }

    private void OnDestroy()
    {
        if ( _openClosePanel != null )
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
        GameManager gameManager = GameManager.Instance;
        // The manager may already be gone during teardown, so unsubscribing is guarded.
        if ( gameManager != null )
        {
            gameManager.Battle.OnBattleFinishedEvent -= OnBattleFinished;
        }
    }

    private void InitDamageList()
    {
        for ( int i = 0; i < MAX_CHARACTER_COUNT; i++ )
        {
            // DamageInfo is a struct, so each Add stores its own copy even though the same local
            // goes into both lists.
            DamageInfo damageInfo = new DamageInfo();
            _playerDamageList.Add( damageInfo );
            _enemyDamageList.Add( damageInfo );
        }
    }

    private void OnPanelOpenStart( object param )
    {
        UpdateActorInfo();
    }

    private void UpdateActorInfo()
    {
        bool isBattleSuccess = GameManager.Instance.Battle.IsBattleSuccess;
        playerWin.SetActive( isBattleSuccess );
        enemyWin.SetActive( !isBattleSuccess );

        // Indexing the damage list by item index assumes the item arrays have no more than
        // MAX_CHARACTER_COUNT entries.
        for ( int i = 0; i < playerList.Length; i++ )
        {
            // The last argument is true for the winning side: player items get the success flag
            // and enemy items get its negation.
            playerList[ i ].SetCharacterInfo( _playerDamageList[ i ], _playerGroupDamage, isBattleSuccess );
        }

        for ( int i = 0; i < enemyList.Length; i++ )
        {
            enemyList[ i ].SetCharacterInfo( _enemyDamageList[ i ], _enemyGroupDamage, !isBattleSuccess );
        }
        playerSoulPressDamage.SetCharacterInfo( _playerSoulPressDamageInfo, _playerGroupDamage );
        enemySoulPressDamage.SetCharacterInfo( _enemySoulPressDamageInfo, _enemyGroupDamage );
        UpdateTeamName();
    }

    private void OnBattleFinished( bool isSuccess )
    {
        BattleSystemType battleSystemType = GameManager.Instance.Battle.CurBattleSystemType;
        SystemGlobalConfig systemGlobalConfig = ConfigManager.Instance.SystemGlobalConfig.GetConfigById( ( int ) battleSystemType );
        // With any other ShowDamage value nothing is gathered, and the panel shows earlier values
        // or empty slots.
        if ( systemGlobalConfig.ShowDamage == 1 )
        {
            InitDamageData();
        }
    }

    private void InitDamageData()
    {
        // Soul-press damage is accumulated with += across both UpdateDamageList calls, so it must
        // be reset first.
        _playerSoulPressDamageInfo.Clear();
        _enemySoulPressDamageInfo.Clear();

        // Each call credits soul-press damage in both directions: what a camp dealt goes to its
        // own info and what it received goes to the opponent's. Both calls must finish before
        // stages and totals are computed.
        UpdateDamageList( Camp.Player );
        UpdateDamageList( Camp.Enemy );

        if ( Global.LOG )
        {
            Debug.Log( string.Format( "自身灵压阶级{0} 输出灵压伤害:{1} ", _playerSoulPressDamageInfo.soulPressStage, _playerSoulPressDamageInfo.damage ) );
        }

        if ( Global.LOG )
        {
            Debug.Log( string.Format( "敌人灵压阶级:{0} 输出灵压伤害 :{1}", _enemySoulPressDamageInfo.soulPressStage, _enemySoulPressDamageInfo.damage ) );
        }

        // Example: player stage 2 and enemy stage 3 give player Repressed and enemy Suppress.
        // Devour is never assigned here.
        if ( _playerSoulPressDamageInfo.soulPressStage == _enemySoulPressDamageInfo.soulPressStage )
        {
            _playerSoulPressDamageInfo.state = SoulPressDamageInfo.SoulPressState.Equally;
            _enemySoulPressDamageInfo.state = SoulPressDamageInfo.SoulPressState.Equally;
        }
        else if ( _playerSoulPressDamageInfo.soulPressStage < _enemySoulPressDamageInfo.soulPressStage )
        {
            _playerSoulPressDamageInfo.state = SoulPressDamageInfo.SoulPressState.Repressed;
            _enemySoulPressDamageInfo.state = SoulPressDamageInfo.SoulPressState.Suppress;
        }
        else
        {
            _playerSoulPressDamageInfo.state = SoulPressDamageInfo.SoulPressState.Suppress;
            _enemySoulPressDamageInfo.state = SoulPressDamageInfo.SoulPressState.Repressed;
        }

        // Example: player slots of 100, 50 and 0 plus 30 soul-press damage give a group damage of
        // 180.
        _playerGroupDamage = CalculateGroupDamage( _playerDamageList ) + _playerSoulPressDamageInfo.damage;
        _enemyGroupDamage = CalculateGroupDamage( _enemyDamageList ) + _enemySoulPressDamageInfo.damage;
    }

    private void UpdateDamageList( Camp camp )
    {
        BattlePrepareMgr battlePrepareMgr = GameManager.Instance.BattlePrepareMgr;
        FighterGroup fighterGroup;
        List< DamageInfo > damageInfos;
        if ( camp == Camp.Player )
        {
            fighterGroup = battlePrepareMgr.SelfGroup;
            damageInfos = _playerDamageList;
        }
        else
        {
            fighterGroup = battlePrepareMgr.EnemyGroup;
            damageInfos = _enemyDamageList;
        }
        float soulPressDamageToOpponentSum = 0f;
        float soulPressDamageToSelfSum = 0f;
        int soulPressStage = 0;

        List< FighterMin > fighters = fighterGroup.FighterList;

        for ( int i = 0; i < fighters.Count; i++ )
        {
            FighterMin fighter = fighters[ i ];
            // damageInfos has MAX_CHARACTER_COUNT slots, so a group with more fighters would index
            // past its end.
            DamageInfo damageInfo = damageInfos[ i ];

            damageInfo.charId = fighter.Id;
            damageInfo.charLevel = fighterGroup.GroupLevel;
            damageInfo.charStage = fighter.Stage;
            damageInfo.charGrowthLevel = fighter.GrowthLevel;

            ActorStatistics actorStatistics = GetActorStatistics( camp, fighter.Id );
            // This runs before the null check because GetInjuryDescription maps null statistics to
            // the Dead description.
            damageInfo.injuryDescription = GetInjuryDescription( actorStatistics );
            if ( actorStatistics == null )
            {
                damageInfo.damage = 0;
                damageInfo.liveTime = 0;
                damageInfo.isLive = false;
                // soulPressStage is overwritten for each fighter, so the camp's stage is the last
                // fighter's; if that fighter has no statistics, it stays 0.
                soulPressStage = 0;
            }
            else
            {
                // Both soul-press amounts are removed, so per-character damage excludes what the
                // soul-press rows report. Example: TotalDamage 1000, 100 to self and 200 to
                // opponent gives 700.
                damageInfo.damage = actorStatistics.TotalDamage - actorStatistics.SoulPressDamageToSelf - actorStatistics.SoulPressDamageToOpponent;
                damageInfo.liveTime = actorStatistics.LiveTime;
                damageInfo.isLive = actorStatistics.Actor.IsAlive;
                soulPressStage = actorStatistics.Actor.SoulPressStage;
                soulPressDamageToOpponentSum += actorStatistics.SoulPressDamageToOpponent;
                soulPressDamageToSelfSum += actorStatistics.SoulPressDamageToSelf;
            }

            // damageInfo is a copy of the struct, so it must be written back.
            damageInfos[ i ] = damageInfo;
        }

        if ( camp == Camp.Player )
        {
            _playerSoulPressDamageInfo.damage += soulPressDamageToOpponentSum;
            _enemySoulPressDamageInfo.damage += soulPressDamageToSelfSum;
            _playerSoulPressDamageInfo.soulPressStage = soulPressStage;
        }
        else
        {
            _enemySoulPressDamageInfo.damage += soulPressDamageToOpponentSum;
            _playerSoulPressDamageInfo.damage += soulPressDamageToSelfSum;
            _enemySoulPressDamageInfo.soulPressStage = soulPressStage;
        }

        // Slots past the fighter count are reset so entries from an earlier battle don't remain.
        for ( int i = fighters.Count; i < damageInfos.Count; i++ )
        {
            damageInfos[ i ] = new DamageInfo();
        }

        // Highest damage comes first, so slot order no longer follows FighterList; that is why
        // every field is rewritten on the next update. List.Sort is unstable, so ties may swap
        // places.
        damageInfos.Sort( SortDamage );
    }

    private static int SortDamage( DamageInfo a, DamageInfo b )
    {
        // Comparing b against a gives descending order.
        return b.damage.CompareTo(a.damage);
    }


    private static float CalculateGroupDamage( List< DamageInfo > damageList )
    {
        float damage = 0f;
        for ( int i = 0; i < damageList.Count; i++ )
        {
            damage += damageList[ i ].damage;
        }

        return damage;
    }

    private static int GetInjuryDescription( ActorStatistics actorStatistics )
    {
        // The injury table is indexed by DamageType value, so it needs at least four entries in
        // enum order.
        ArenaSetting.InjuryDescription[] injury = ConfigManager.Instance.ArenaSetting.GetConfigById( 1 ).Injury;
        if ( actorStatistics == null )
        {
            return injury[ ( int ) DamageType.Dead ].descriptionId;
        }

        // Fraction of health left; for example, 300 of 1000 gives 0.3.
        float injuryRatio = actorStatistics.Actor.Health / actorStatistics.Actor.MaxHealth;
        int description = 0;
        // Thresholds are config values scaled by Global.TEN_THOUSAND_RATIO. With scaled thresholds
        // of 0.8, 0.3 and 0, a ratio of 0.9 maps to NoInjury, 0.5 to Injury, 0.1 to SeriousInjury
        // and 0 to Dead.
        if ( injuryRatio >= injury[ ( int ) DamageType.NoInjury ].value * Global.TEN_THOUSAND_RATIO )
        {
            description = injury[ ( int ) DamageType.NoInjury ].descriptionId;
        }
        else if ( injuryRatio < injury[ ( int ) DamageType.NoInjury ].value * Global.TEN_THOUSAND_RATIO 
            && injuryRatio >= injury[ ( int ) DamageType.Injury ].value * Global.TEN_THOUSAND_RATIO )
        {
            description = injury[ ( int ) DamageType.Injury ].descriptionId;
        }
        else if ( injuryRatio < injury[ ( int )DamageType.Injury ].value * Global.TEN_THOUSAND_RATIO 
            &&  injuryRatio > injury[ ( int )DamageType.Dead ].value * Global.TEN_THOUSAND_RATIO )
        {
            description = injury[ ( int ) DamageType.SeriousInjury ].descriptionId;
        }
        else
        {
            // Also reached when the ratio equals the Dead threshold, because the SeriousInjury
            // test is strict.
            description = injury[ ( int ) DamageType.Dead ].descriptionId;
        }

        return description;
    }

    private static ActorStatistics GetActorStatistics( Camp camp, int charId )
    {
        BattleStatisticsManager statisticsManager = BattleStatisticsManager.Instance;
        ActorStatistics actorStatistics = null;
        if ( camp == Camp.Player )
        {
            actorStatistics = statisticsManager.GetPlayerStatistics( charId );
        }
        else if ( camp == Camp.Enemy )
        {
            // Enemy statistics come from the boss lookup. A camp other than Player or Enemy gets
            // null, which callers treat as dead with zero damage.
            actorStatistics = statisticsManager.GetBossStatistics( charId );
        }

        return actorStatistics;
    }

    private void UpdateTeamName()
    {
        BattlePrepareMgr battlePrepareMgr = GameManager.Instance.BattlePrepareMgr;

        // Both labels use the same localized format string, each filled with its group's name.
        labelPlayerName.text = string.Format( LanUtil.GetLanStr( 3823 ), battlePrepareMgr.SelfGroup.GroupName );
        labelEnemyName.text = string.Format( LanUtil.GetLanStr( 3823 ), battlePrepareMgr.EnemyGroup.GroupName );
    }

    //伤害描述 ListID
    public enum DamageType
    {
        /// <summary>
        /// The values double as indexes into the ArenaSetting Injury array, so renumbering them
        /// changes which entry is read.
        /// </summary>
        NoInjury  = 0, //未受伤
        Injury = 1, //受伤
        SeriousInjury = 2, //重伤
        Dead  = 3, //死亡 
    }

    //灵压伤害
    public struct SoulPressDamageInfo
    {
        public int soulPressStage;
        public SoulPressState state;
        public float damage;

        public enum SoulPressState
        {
            Repressed = 0, //被压制
            Equally = 1, //持平
            Suppress = 2, //压制
            Devour = 3, //吞噬
        }

        /// <summary>
        /// Resets all three fields; state returns to Repressed, the zero value.
        /// </summary>
        public void Clear()
        {
            soulPressStage = 0;
            state = SoulPressState.Repressed;
            damage = 0;
        }
    }

    //队员伤害
    public struct DamageInfo
    {
        /// <summary>
        /// Filled from FighterMin and the group level; a default instance marks an empty slot.
        /// </summary>
        public int charId;
        public int charStage;
        public int charGrowthLevel;
        public int charLevel;
        public float damage;
        public float liveTime;
        public int injuryDescription;
        public bool isLive;
    }
}
