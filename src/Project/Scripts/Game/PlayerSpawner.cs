/*
 * Decides which character the player enters the level as, resolving playerId in Awake, and then
 * registers with SpawnManager. On the first LevelStartEvent it spawns that character once through
 * Spawner.SpawnActor. Prefab and Stage are recomputed from playerId on each read, so they reflect
 * the resolved id.
 */
using UnityEngine;

/// <summary>
/// 玩家出生点：在 SpawnManager 登记(预加载出战角色)，关卡开始时在自身位置生成出战角色并作为玩家阵营初始化。
/// 出战角色 playerId 为 0 时取关卡难度配置的临时角色(TempCharacter，剧情关卡借给玩家的角色)，没有时取战斗的出战武将
/// (不是战斗的关卡，如一护试炼，取主线出战武将)。
/// </summary>
public class PlayerSpawner : MonoBehaviour
{
    /// <summary>
    /// 0 means "resolve in Awake".
    /// </summary>
    public int playerId;
    public bool isFacingRight = true;
    public ActorAIType aiType;

    private ActorBasicState _actor;

    public string Prefab
    {
        get
        {
            ActorType actorType;
            return SpawnManager.GetCharacterPrefab(playerId, Stage, out actorType);
        }
    }

    public ActorBasicState Actor
    {
        get { return _actor; }
    }

    private int Stage
    {
        get
        {
            Character character = Singleton<GameManager>.Instance.MainPlayer.FindCharacterById(playerId);
            // Stage 0 when the main player has no character with this id.
            return character != null ? character.Stage : 0;
        }
    }

    void Awake()
    {
        if (playerId == 0)
        {
            GameManager gameMgr = Singleton<GameManager>.Instance;
            BattleMgr battle = gameMgr.Battle;
            // The difficulty config is consulted only during a Mission battle.
            LevelDifficultyConfig config = battle.IsInBattle && battle.CurBattleSystemType == BattleSystemType.Mission ? gameMgr.Mission.DifficultyConfig : null;
            // Example: a Mission battle with TempCharacter 12 gives 12. Any other battle gives the
            // current fighter, and outside battle the mission's fighting character is used.
            playerId = config != null && config.TempCharacter != 0 ? config.TempCharacter : (battle.IsInBattle ? battle.CurFightCharacter : gameMgr.Mission.FightingCharacter);
            if (config != null && config.TempCharacter != 0)
            {
                gameMgr.BattlePrepareMgr.SetSelfFighter(playerId); // 结算(伤害统计)里的己方是出战的临时角色
            }
        }
        // Registration comes after resolution, so SpawnManager sees the final id.
        Singleton<SpawnManager>.Instance.RegistPlayerSpawner(this);
        Singleton<LevelManager>.Instance.LevelStartEvent += OnLevelStart;
    }

    void OnDestroy()
    {
        SpawnManager spawnMgr = Singleton<SpawnManager>.Instance;
        if (spawnMgr != null)
        {
            spawnMgr.UnregistPlayerSpawner(this);
        }
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartEvent -= OnLevelStart;
        }
    }

    private void OnLevelStart()
    {
        // Spawns once; a repeated level-start event leaves the existing actor.
        if (_actor != null)
        {
            return;
        }
        _actor = Spawner.SpawnActor(Camp.Player, playerId, Stage, ActorMiscType.None, aiType, isFacingRight, transform.position);
    }
}
