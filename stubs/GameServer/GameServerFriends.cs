// Stand-in for the game server's friends: each player's friend list and blacklist of the players stored on
// his server, sent at game start and changed by his requests (add by id or name, remove, view a player's
// info); those who list a player hear when he comes online or goes offline, and one added as a friend is told
// who added him.
using System;
using System.Collections.Generic;

public partial class GameServerConnection
{
    private const int RelationshipOk = 0;
    private const int RelationshipPlayerNotFound = 1; // no such player on the server
    private const int RelationshipInvalid = 2; // oneself, already listed, or not listed

    private bool HandleFriends(Message message)
    {
        if (message is ReqAddRelationshipPlayerByNameMessage)
        {
            ReqAddRelationshipPlayerByNameMessage add = (ReqAddRelationshipPlayerByNameMessage)message;
            AddRelationship((RelationshipType)add.RelationType, _state.FindPlayer(_player.serverId, add.PlayerName));
            return true;
        }
        if (message is ReqAddRelationshipPlayerMessage)
        {
            ReqAddRelationshipPlayerMessage add = (ReqAddRelationshipPlayerMessage)message;
            GameServerPlayer other = _state.FindPlayerById(add.PlayerId);
            AddRelationship((RelationshipType)add.RelationshipType, other != null && other.serverId == _player.serverId ? other : null);
            return true;
        }
        if (message is ReqRemoveRelationshipPlayerMessage)
        {
            ReqRemoveRelationshipPlayerMessage remove = (ReqRemoveRelationshipPlayerMessage)message;
            RelationshipType type = (RelationshipType)remove.RelationshipType;
            bool removed = _state.RemoveRelationships(_player.playerId, type, remove.GetPlayerId());
            SendRelationshipRemoved(type, removed ? RelationshipOk : RelationshipInvalid, remove.GetPlayerId());
            return true;
        }
        if (message is ReqViewPlayerInfoMessage)
        {
            GameServerPlayer other = _state.FindPlayerById(((ReqViewPlayerInfoMessage)message).PlayerId);
            ResViewPlayerInfoMessage reply = new ResViewPlayerInfoMessage();
            reply.Result = other == null ? RelationshipPlayerNotFound : RelationshipOk;
            reply.PlayerSyncInfo = new PlayerSyncInfo();
            if (other != null)
            {
                reply.PlayerSyncInfo = _state.SyncInfoOf(other);
                reply.PlayerSyncInfo.OfflineTime = _state.GetOfflineTime(other);
            }
            Send(reply);
            return true;
        }
        return false;
    }

    private void AddRelationship(RelationshipType type, GameServerPlayer other)
    {
        ResAddRelationshipPlayerMessage reply = new ResAddRelationshipPlayerMessage();
        reply.RelationshipType = (int)type;
        reply.Player = new RelationshipPlayer();
        if (other == null)
        {
            reply.Result = RelationshipPlayerNotFound;
            Send(reply);
            return;
        }
        // a friend put on the blacklist is no longer a friend, and the other way round
        RelationshipType otherType = type == RelationshipType.BlackList ? RelationshipType.FriendsList : RelationshipType.BlackList;
        List<long> ids = new List<long> { other.playerId };
        if (other != _player && _state.RemoveRelationships(_player.playerId, otherType, ids))
        {
            SendRelationshipRemoved(otherType, RelationshipOk, ids);
        }
        long meetTime = other == _player ? 0 : _state.AddRelationship(_player.playerId, type, other.playerId);
        if (meetTime == 0)
        {
            reply.Result = RelationshipInvalid;
            Send(reply);
            return;
        }
        reply.Result = RelationshipOk;
        reply.Player = ToRelationshipPlayer(other, meetTime);
        Send(reply);
        if (type == RelationshipType.FriendsList)
        {
            ResRelationshipPlayerNoticeMessage notice = new ResRelationshipPlayerNoticeMessage();
            notice.RelationType = RelationshipRequestType.ADD_FRIEND;
            notice.RelationControlType = 1; // added
            notice.FromPlayerName = _player.name;
            SendTo(other.playerId, notice);
        }
    }

    private void SendRelationshipRemoved(RelationshipType type, int result, List<long> playerIds)
    {
        ResRemoveRelationshipPlayerMessage reply = new ResRemoveRelationshipPlayerMessage();
        reply.Result = result;
        reply.RelationshipType = (int)type;
        reply.SetPlayerId(playerIds);
        Send(reply);
    }

    private RelationshipPlayer ToRelationshipPlayer(GameServerPlayer other, long meetTime)
    {
        RelationshipPlayer player = new RelationshipPlayer();
        player.PlayerId = other.playerId;
        player.PlayerName = other.name;
        player.Level = other.level;
        player.Vip = other.vipLevel;
        player.OfflineTime = _state.GetOfflineTime(other);
        player.MeetTime = meetTime;
        return player;
    }

    // at game start: the player's lists, and those who list him hear he is online
    private void StartFriends()
    {
        ResRelationshipPlayerListMessage lists = new ResRelationshipPlayerListMessage();
        List<RelationshipPlayer> friends = new List<RelationshipPlayer>();
        List<RelationshipPlayer> blackPlayers = new List<RelationshipPlayer>();
        foreach (KeyValuePair<long, long> entry in _state.GetRelationships(_player.playerId, RelationshipType.FriendsList))
        {
            friends.Add(ToRelationshipPlayer(_state.FindPlayerById(entry.Key), entry.Value));
        }
        foreach (KeyValuePair<long, long> entry in _state.GetRelationships(_player.playerId, RelationshipType.BlackList))
        {
            blackPlayers.Add(ToRelationshipPlayer(_state.FindPlayerById(entry.Key), entry.Value));
        }
        lists.SetFriendList(friends);
        lists.SetBlackPlayerList(blackPlayers);
        Send(lists);
        NoticeOfflineTime(-1);
    }

    // those who list the player and are online hear his offline time (-1: online)
    private void NoticeOfflineTime(long offlineTime)
    {
        ResRelationshipPlayerInfoChangeMessage change = new ResRelationshipPlayerInfoChangeMessage();
        change.PlayerId = _player.playerId;
        change.Type = (int)RelationPlayerInfoChange.OfflineTime;
        change.Value = (int)offlineTime;
        foreach (long listerId in _state.FindListers(_player.playerId))
        {
            SendTo(listerId, change);
        }
    }

    // the player leaves: his offline time is kept and told
    private void StopFriends()
    {
        NoticeOfflineTime(_state.SetOfflineTime(_player));
    }
}

public partial class GameServerState
{
    // by player id: for each relationship type, the listed players' ids and when they were listed (ms since 1970)
    private Dictionary<long, Dictionary<RelationshipType, Dictionary<long, long>>> _relationships = new Dictionary<long, Dictionary<RelationshipType, Dictionary<long, long>>>();
    private Dictionary<long, long> _offlineTimes = new Dictionary<long, long>(); // by player id, s since 1970

    private Dictionary<long, long> Relationships(long playerId, RelationshipType type)
    {
        Dictionary<RelationshipType, Dictionary<long, long>> lists;
        if (!_relationships.TryGetValue(playerId, out lists))
        {
            lists = new Dictionary<RelationshipType, Dictionary<long, long>>();
            lists.Add(RelationshipType.FriendsList, new Dictionary<long, long>());
            lists.Add(RelationshipType.BlackList, new Dictionary<long, long>());
            _relationships.Add(playerId, lists);
        }
        return lists[type];
    }

    /// <summary>The players the player lists, with when they were listed.</summary>
    public Dictionary<long, long> GetRelationships(long playerId, RelationshipType type)
    {
        lock (_lock)
        {
            return new Dictionary<long, long>(Relationships(playerId, type));
        }
    }

    /// <summary>Lists the other player; when (ms since 1970), or 0 when he was already listed.</summary>
    public long AddRelationship(long playerId, RelationshipType type, long otherId)
    {
        lock (_lock)
        {
            Dictionary<long, long> list = Relationships(playerId, type);
            if (list.ContainsKey(otherId))
            {
                return 0;
            }
            long meetTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            list.Add(otherId, meetTime);
            return meetTime;
        }
    }

    /// <summary>Takes the players off the list (all of it when none is named); false when one of them was not on it.</summary>
    public bool RemoveRelationships(long playerId, RelationshipType type, List<long> otherIds)
    {
        lock (_lock)
        {
            Dictionary<long, long> list = Relationships(playerId, type);
            if (otherIds.Count == 0)
            {
                list.Clear();
                return true;
            }
            bool removed = true;
            foreach (long otherId in otherIds)
            {
                removed &= list.Remove(otherId);
            }
            return removed;
        }
    }

    /// <summary>The players who list this one.</summary>
    public List<long> FindListers(long playerId)
    {
        lock (_lock)
        {
            List<long> listers = new List<long>();
            foreach (KeyValuePair<long, Dictionary<RelationshipType, Dictionary<long, long>>> entry in _relationships)
            {
                foreach (Dictionary<long, long> list in entry.Value.Values)
                {
                    if (list.ContainsKey(playerId) && !listers.Contains(entry.Key))
                    {
                        listers.Add(entry.Key);
                    }
                }
            }
            return listers;
        }
    }

    /// <summary>-1 while the player is online, else when he last left (s since 1970; his creation before he ever left).</summary>
    public long GetOfflineTime(GameServerPlayer player)
    {
        lock (_lock)
        {
            if (_online.ContainsKey(player.playerId))
            {
                return -1;
            }
            long offlineTime;
            return _offlineTimes.TryGetValue(player.playerId, out offlineTime) ? offlineTime : player.createTime / 1000;
        }
    }

    public long SetOfflineTime(GameServerPlayer player)
    {
        lock (_lock)
        {
            long offlineTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            _offlineTimes[player.playerId] = offlineTime;
            return offlineTime;
        }
    }
}
