// Stand-in for the game server's death power: the stars a player has won on the story levels (GameServerBattle's
// record) pay for its levels, one level (DeathPowerConfig, in id order) for its ConsumptionInPower stars. A fast
// upgrade, for a player holding the privilege card, climbs as many levels as his stars pay for. The client gets the
// level and the stars left at game start, after each won level and after each upgrade; refused requests change
// nothing and are logged.
using System;
using System.Collections.Generic;

public partial class GameServerState
{
    private Dictionary<long, int> _deathPowers = new Dictionary<long, int>();     // player id -> death power id (0: none)
    private Dictionary<long, int> _deathPowerStars = new Dictionary<long, int>(); // player id -> stars spent on it

    /// <summary>The player's death power level and the stars he has left for it.</summary>
    public ResDeathPowerInfoMessage GetDeathPower(long playerId)
    {
        lock (_lock)
        {
            ResDeathPowerInfoMessage info = new ResDeathPowerInfoMessage();
            int id, spent;
            _deathPowers.TryGetValue(playerId, out id);
            _deathPowerStars.TryGetValue(playerId, out spent);
            info.DeathPowerId = id;
            info.Star = -spent;
            Dictionary<int, List<int>> levels;
            if (_levelStars.TryGetValue(playerId, out levels))
            {
                foreach (List<int> stars in levels.Values)
                {
                    info.Star += stars.Count;
                }
            }
            return info;
        }
    }

    /// <summary>Climbs one death power level (or, fast, as many as the stars pay for); the answer, or null when refused.</summary>
    public ResDeathPowerInfoMessage UpgradeDeathPower(long playerId, bool isFast)
    {
        lock (_lock)
        {
            if (isFast && !HasPrivilegeCard(playerId))
            {
                return null;
            }
            ResDeathPowerInfoMessage info = GetDeathPower(playerId);
            info.PreDeathPowerId = info.DeathPowerId;
            DeathPowerConfig next;
            while ((next = NextDeathPower(info.DeathPowerId)) != null && info.Star >= next.ConsumptionInPower)
            {
                info.DeathPowerId = next.Id;
                info.Star -= next.ConsumptionInPower;
                info.CostStar += next.ConsumptionInPower;
                if (!isFast)
                {
                    break;
                }
            }
            if (info.CostStar == 0)
            {
                return null;
            }
            _deathPowers[playerId] = info.DeathPowerId;
            int spent;
            _deathPowerStars.TryGetValue(playerId, out spent);
            _deathPowerStars[playerId] = spent + info.CostStar;
            info.UpgradeType = isFast ? 2 : 1;
            return info;
        }
    }

    private DeathPowerConfig NextDeathPower(int id)
    {
        DeathPowerConfig next = null;
        foreach (DeathPowerConfig config in _config.deathPowerConfig.ConfigList)
        {
            if (config.Id > id && (next == null || config.Id < next.Id))
            {
                next = config;
            }
        }
        return next;
    }
}

public partial class GameServerConnection
{
    private void SendDeathPower()
    {
        Send(_state.GetDeathPower(_player.playerId));
    }

    private bool HandleDeathPower(Message message)
    {
        ReqUpgradeDeathPowerMessage req = message as ReqUpgradeDeathPowerMessage;
        if (req == null)
        {
            return false;
        }
        ResDeathPowerInfoMessage info = _state.UpgradeDeathPower(_player.playerId, req.IsFast == 1);
        if (info == null)
        {
            Console.WriteLine("[GameServer] death power upgrade refused for {0}: too few stars{1}", _player.name, req.IsFast == 1 ? " or no privilege card" : "");
            return true;
        }
        Send(info);
        return true;
    }
}
