using System.Collections.Generic;

/// <summary>
/// 世界BOSS：活动状态(开启倒计时、是否已开战)、全服鼓舞 buff、同场的其他玩家，登出时清空。
/// 这些状态都由服务器同步，项目里只有 BOSS 剩余血量的消息(由 WorldBossSyncManager 处理)，
/// 所以在服务器发来之前活动一直未开启。
/// </summary>
public class WorldBossMgr : GameSystem
{
    public enum BattleResult
    {
        Success,
        LevelNotEnough, //等级不足
        NotOpen,        //活动未开启
    }

    private WorldBossInfo _info = new WorldBossInfo();
    private List<int> _buffIds = new List<int>();
    private List<SyncPlayer> _syncPlayerInfo = new List<SyncPlayer>();
    private bool _isFightStart;
    private bool _isInBattle;
    private bool _isBattleConfirmed;
    private float _openLeftTime = float.MaxValue;

    public event Callback FightAboutToStartEvent;        // 战斗即将开始
    public event Callback FightStartStateChangedEvent;   // 战斗开始状态变化
    public event Callback BuffLevelChangedEvent;         // 鼓舞 buff 等级变化

    public WorldBossInfo Info { get { return _info; } }

    /// <summary>鼓舞给的 buff id</summary>
    public List<int> BuffIds { get { return _buffIds; } }

    /// <summary>同场的其他玩家</summary>
    public List<SyncPlayer> SyncPlayerInfo { get { return _syncPlayerInfo; } }

    public bool IsFightStart { get { return _isFightStart; } }
    public bool IsInBattle { get { return _isInBattle; } }

    /// <summary>已确认进入战斗(进场时不再播开场剧情)</summary>
    public bool IsBattleConfirmed { get { return _isBattleConfirmed; } }

    /// <summary>距战斗开始的秒数</summary>
    public float OpenLeftTime { get { return _openLeftTime; } }

    public static WorldBossSetting GetWorldBossSetting()
    {
        return Singleton<ConfigManager>.Instance.WorldBossSetting.GetConfigById(1);
    }

    /// <summary>用某个角色挑战世界BOSS</summary>
    public BattleResult StartBattle(int characterId)
    {
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel < GetWorldBossSetting().NeedLevel)
        {
            return BattleResult.LevelNotEnough;
        }
        // 活动开启由服务器通知，项目里没有这条消息
        return BattleResult.NotOpen;
    }

    public PlayerSyncInfo GetOtherPlayerInfoById(long id)
    {
        for (int i = 0; i < _syncPlayerInfo.Count; i++)
        {
            if (_syncPlayerInfo[i].player.PlayerId == id)
            {
                return _syncPlayerInfo[i].player;
            }
        }
        return null;
    }

    public override void OnLogout()
    {
        _info = new WorldBossInfo();
        _buffIds.Clear();
        _syncPlayerInfo.Clear();
        _isFightStart = false;
        _isInBattle = false;
        _isBattleConfirmed = false;
        _openLeftTime = float.MaxValue;
    }
}
