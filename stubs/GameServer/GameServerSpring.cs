// Stand-in for the game server's hot spring: a bath (ReqSpringMessage: the warm spring or the herbal bath, BuffSystemType)
// gives the player that bath's time-limited global buff (a system buff row) until its end time, kept per player; a bath
// whose buff still runs is refused. The player hears of his running buffs and their time left at game start and after
// each bath (ResSpringInfoMessage). How long a buff lasts is the operators' setting (GameServer.SetSpringBuffTime).
using System;
using System.Collections.Generic;

public partial class GameServerState
{
    public const int SpringNormalBuff = 801;  // the warm spring's buff (system buff row)
    public const int SpringSpecialBuff = 802; // the herbal bath's buff

    private int _springBuffSeconds = 1800;
    private Dictionary<long, Dictionary<int, DateTime>> _springBuffs = new Dictionary<long, Dictionary<int, DateTime>>(); // by player id: bath type -> end time

    public void SetSpringBuffTime(int seconds)
    {
        lock (_lock)
        {
            _springBuffSeconds = seconds;
        }
    }

    /// <summary>Gives the player the bath's buff until its end time; false while that bath's buff still runs.</summary>
    public bool TakeSpring(GameServerPlayer player, int type)
    {
        lock (_lock)
        {
            Dictionary<int, DateTime> buffs = SpringBuffsOf(player);
            if (buffs.ContainsKey(type))
            {
                return false;
            }
            buffs.Add(type, Now.AddSeconds(_springBuffSeconds));
            return true;
        }
    }

    /// <summary>The player's running buffs (bath type -> end time); those that ended are gone.</summary>
    public Dictionary<int, DateTime> GetSpringBuffs(GameServerPlayer player)
    {
        lock (_lock)
        {
            return new Dictionary<int, DateTime>(SpringBuffsOf(player));
        }
    }

    private Dictionary<int, DateTime> SpringBuffsOf(GameServerPlayer player)
    {
        lock (_lock)
        {
            Dictionary<int, DateTime> buffs;
            if (!_springBuffs.TryGetValue(player.playerId, out buffs))
            {
                buffs = new Dictionary<int, DateTime>();
                _springBuffs.Add(player.playerId, buffs);
            }
            DateTime now = Now;
            foreach (int type in new List<int>(buffs.Keys))
            {
                if (buffs[type] <= now)
                {
                    buffs.Remove(type);
                }
            }
            return buffs;
        }
    }
}

public partial class GameServer
{
    /// <summary>The operators' setting: how many seconds a hot spring bath's buff lasts (for the baths after it).</summary>
    public void SetSpringBuffTime(int seconds)
    {
        _state.SetSpringBuffTime(seconds);
    }
}

public partial class GameServerConnection
{
    private bool HandleSpring(Message message)
    {
        ReqSpringMessage spring = message as ReqSpringMessage;
        if (spring == null)
        {
            return false;
        }
        if (spring.Type != (int)BuffSystemType.NormalSpaBuff && spring.Type != (int)BuffSystemType.SpecialSpaBuff || !_state.TakeSpring(_player, spring.Type))
        {
            Console.WriteLine("spring: " + _player.name + " can't take the bath " + spring.Type);
        }
        SendSpringInfo();
        return true;
    }

    private void SendSpringInfo()
    {
        ResSpringInfoMessage res = new ResSpringInfoMessage();
        DateTime now = _state.Now;
        foreach (KeyValuePair<int, DateTime> pair in _state.GetSpringBuffs(_player))
        {
            SpringBuffInfo info = new SpringBuffInfo();
            info.Type = pair.Key;
            info.Buff.Id = pair.Key == (int)BuffSystemType.NormalSpaBuff ? GameServerState.SpringNormalBuff : GameServerState.SpringSpecialBuff;
            info.Buff.Level = 1;
            info.LeftTime = (int)Math.Ceiling((pair.Value - now).TotalSeconds);
            res.GetBuffs().Add(info);
        }
        Send(res);
    }
}
