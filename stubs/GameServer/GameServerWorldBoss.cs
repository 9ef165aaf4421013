// Stand-in for the game server's world boss: the event the operators open (GameServer.OpenWorldBoss: the boss's HP and
// the countdown to the fight), the players in the fight with the character each fights with, and each one's damage.
// Every player hears the event's state at game start and when it changes (ResWorldBossStateMessage). An entrance
// (ReqWorldBossEnterMessage) is refused while the event is closed or below the setting's NeedLevel (WorldBossSetting row 1),
// an accepted one hears the boss's HP and HP left;
// those in the fight hear who is in it (ResWorldBossSyncPlayerMessage) whenever one enters or leaves. Once the fight has
// started, each damage report (ReqCharatorDamageMessage) takes its hurt off the boss's HP, and everyone in the fight hears
// the HP left (ResWorldBossHPLeftMessage); at 0 each hears his damage and reward (ResWorldBossFinishMessage: gold,
// WorldBossKillGold and one for every WorldBossDamagePerGold of his damage, paid at once) and the event closes.
using System;
using System.Collections.Generic;
using System.Threading;

public partial class GameServer
{
    /// <summary>The operators open the world boss event: the boss has that HP, the fight starts after the countdown (seconds).</summary>
    public void OpenWorldBoss(int bossHp, int countdownSeconds)
    {
        _state.OpenWorldBoss(bossHp, countdownSeconds);
    }
}

public partial class GameServerState
{
    public const int WorldBossKillGold = 500;
    public const int WorldBossDamagePerGold = 10;

    private int _worldBossState; // 0 closed, 1 counting down, 2 fighting
    private DateTime _worldBossFightTime;
    private int _worldBossHp;
    private int _worldBossMaxHp;
    private Timer _worldBossTimer;
    private Dictionary<long, GameServerWorldBossFighter> _worldBossFighters = new Dictionary<long, GameServerWorldBossFighter>(); // by player id

    /// <summary>The operators open the event: the boss has that HP, the fight starts after the countdown; every player online hears it.</summary>
    public void OpenWorldBoss(int bossHp, int countdownSeconds)
    {
        lock (_lock)
        {
            _worldBossState = 1;
            _worldBossHp = _worldBossMaxHp = bossHp;
            _worldBossFightTime = Now.AddSeconds(countdownSeconds);
            _worldBossFighters.Clear();
            _worldBossTimer = new Timer(state => StartWorldBossFight(), null, countdownSeconds * 1000, Timeout.Infinite);
        }
        SendToAllOnline(GetWorldBossState());
    }

    // the countdown's end, on the timer's thread: a connection the stopping server closes fails to hear it
    private void StartWorldBossFight()
    {
        lock (_lock)
        {
            if (_worldBossState != 1)
            {
                return;
            }
            _worldBossState = 2;
        }
        try
        {
            SendToAllOnline(GetWorldBossState());
        }
        catch (Exception e)
        {
            Console.WriteLine("[GameServer] world boss fight start not sent: " + e.Message);
        }
    }

    public ResWorldBossStateMessage GetWorldBossState()
    {
        lock (_lock)
        {
            ResWorldBossStateMessage message = new ResWorldBossStateMessage();
            message.State = _worldBossState;
            message.LeftTime = _worldBossState == 1 ? Math.Max(0, (int)Math.Ceiling((_worldBossFightTime - Now).TotalSeconds)) : 0;
            return message;
        }
    }

    /// <summary>The player enters the fight with a character: 0 (with the boss's HP and HP left), or 1 while the event is closed,
    /// 2 below the level it needs.</summary>
    public int EnterWorldBoss(GameServerPlayer player, int characterId, int stage, ResWorldBossEnterMessage res)
    {
        lock (_lock)
        {
            if (_worldBossState == 0)
            {
                return 1;
            }
            if (player.level < Config.worldBossSetting.GetConfigById(1).NeedLevel)
            {
                return 2;
            }
            res.BossHp = _worldBossMaxHp;
            res.HpLeft = _worldBossHp;
            GameServerWorldBossFighter fighter;
            if (!_worldBossFighters.TryGetValue(player.playerId, out fighter))
            {
                fighter = new GameServerWorldBossFighter();
                _worldBossFighters.Add(player.playerId, fighter);
            }
            fighter.character = new CharacterSyncInfo { CharacterId = characterId, StageLevel = stage };
            return 0;
        }
    }

    public void LeaveWorldBoss(GameServerPlayer player)
    {
        lock (_lock)
        {
            _worldBossFighters.Remove(player.playerId);
        }
    }

    /// <summary>Everyone in the fight hears who is in it, each with the character he fights with.</summary>
    public void SyncWorldBossPlayers()
    {
        ResWorldBossSyncPlayerMessage message = new ResWorldBossSyncPlayerMessage();
        List<long> ids;
        lock (_lock)
        {
            ids = new List<long>(_worldBossFighters.Keys);
            foreach (KeyValuePair<long, GameServerWorldBossFighter> fighter in _worldBossFighters)
            {
                PlayerSyncInfo info = FindPlayerById(fighter.Key).ToSyncInfo();
                info.GetCharacterSyncInfo().Add(fighter.Value.character);
                message.GetPlayerSyncInfo().Add(info);
            }
        }
        SendToPlayers(ids, message);
    }

    /// <summary>A damage report of a player in the started fight: the boss's HP left goes to everyone in the fight; at 0 the
    /// fight ends with each one's reward. Reports of others or outside the fight are ignored.</summary>
    public void HurtWorldBoss(GameServerPlayer player, int hurt)
    {
        Dictionary<long, GameServerWorldBossFighter> killers = null;
        ResWorldBossHPLeftMessage hpLeft = new ResWorldBossHPLeftMessage();
        List<long> ids;
        lock (_lock)
        {
            GameServerWorldBossFighter fighter;
            if (_worldBossState != 2 || !_worldBossFighters.TryGetValue(player.playerId, out fighter))
            {
                return;
            }
            hurt = Math.Min(Math.Max(hurt, 0), _worldBossHp);
            fighter.damage += hurt;
            _worldBossHp -= hurt;
            hpLeft.HpLeft = _worldBossHp;
            ids = new List<long>(_worldBossFighters.Keys);
            if (_worldBossHp == 0)
            {
                killers = _worldBossFighters;
                _worldBossFighters = new Dictionary<long, GameServerWorldBossFighter>();
                _worldBossState = 0;
            }
        }
        SendToPlayers(ids, hpLeft);
        if (killers == null)
        {
            return;
        }
        foreach (KeyValuePair<long, GameServerWorldBossFighter> killer in killers)
        {
            GameServerConnection connection = FindOnline(killer.Key);
            if (connection != null)
            {
                connection.FinishWorldBoss(killer.Value.damage);
            }
        }
        SendToAllOnline(GetWorldBossState());
    }

    private void SendToPlayers(List<long> ids, Message message)
    {
        foreach (long id in ids)
        {
            GameServerConnection connection = FindOnline(id);
            if (connection != null)
            {
                connection.Send(message);
            }
        }
    }
}

/// <summary>A player in the world boss fight on the stand-in.</summary>
public class GameServerWorldBossFighter
{
    public CharacterSyncInfo character;
    public int damage;
}

public partial class GameServerConnection
{
    private bool HandleWorldBoss(Message message)
    {
        ReqWorldBossEnterMessage enter = message as ReqWorldBossEnterMessage;
        if (enter != null)
        {
            CharacterBaseInfo character;
            _state.GetCharacters(_player).TryGetValue(enter.CharacterId, out character);
            ResWorldBossEnterMessage res = new ResWorldBossEnterMessage();
            res.Result = _state.EnterWorldBoss(_player, enter.CharacterId, character != null ? character.StageLevel : 0, res);
            res.CharacterId = enter.CharacterId;
            Send(res);
            if (res.Result == 0)
            {
                _state.SyncWorldBossPlayers();
            }
            return true;
        }
        if (message is ReqWorldBossLeaveMessage)
        {
            _state.LeaveWorldBoss(_player);
            _state.SyncWorldBossPlayers();
            Send(_state.GetWorldBossState()); // the answer the client waits for
            return true;
        }
        ReqCharatorDamageMessage damage = message as ReqCharatorDamageMessage;
        if (damage != null)
        {
            _state.HurtWorldBoss(_player, damage.BossHurt);
            return true;
        }
        return false;
    }

    /// <summary>The boss fell: the player's damage and reward, paid at once.</summary>
    public void FinishWorldBoss(int damage)
    {
        int gold = GameServerState.WorldBossKillGold + damage / GameServerState.WorldBossDamagePerGold;
        ResWorldBossFinishMessage res = new ResWorldBossFinishMessage();
        res.Damage = damage;
        res.GetReward().Add(new ItemInfo { ItemId = (int)PlayerAttributeType.Gold, ItemCount = gold });
        GiveReward((int)PlayerAttributeType.Gold, gold);
        Send(res);
    }
}
