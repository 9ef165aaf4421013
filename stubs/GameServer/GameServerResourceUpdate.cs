// Stand-in for the game server's resource update reward: each player may take it once, after the client
// updated its resources; the reward is what the operators set (GameServer.SetResourceUpdateReward). The
// client learns at game start whether it is still to take, and what it is.
using System.Collections.Generic;

public partial class GameServerState
{
    private List<ItemInfo> _resourceUpdateReward = new List<ItemInfo>();
    private HashSet<long> _resourceUpdateRewarded = new HashSet<long>(); // the players who took it

    public void SetResourceUpdateReward(List<ItemInfo> items)
    {
        lock (_lock)
        {
            _resourceUpdateReward = new List<ItemInfo>(items);
        }
    }

    /// <summary>The reward to give; null when the player took it before.</summary>
    public List<ItemInfo> TakeResourceUpdateReward(long playerId)
    {
        lock (_lock)
        {
            if (!_resourceUpdateRewarded.Add(playerId))
            {
                return null;
            }
            return new List<ItemInfo>(_resourceUpdateReward);
        }
    }

    public ResResourceUpdateRewardInitMessage GetResourceUpdateReward(long playerId)
    {
        lock (_lock)
        {
            ResResourceUpdateRewardInitMessage init = new ResResourceUpdateRewardInitMessage();
            init.State = _resourceUpdateRewarded.Contains(playerId) ? (int)Error.GetResourceUpdateReward_AlreadyGet : (int)ResourceUpdateReward.CanReceive;
            init.SetRewardList(new List<ItemInfo>(_resourceUpdateReward));
            return init;
        }
    }
}

public partial class GameServerConnection
{
    private bool HandleResourceUpdate(Message message)
    {
        if (!(message is ReqGetResourceUpdateRewardMessage))
        {
            return false;
        }
        List<ItemInfo> reward = _state.TakeResourceUpdateReward(_player.playerId);
        ResGetResourceUpdateRewardMessage reply = new ResGetResourceUpdateRewardMessage();
        reply.Result = reward != null ? (int)Error.GetResourceUpdateReward_Ok : (int)Error.GetResourceUpdateReward_AlreadyGet;
        if (reward != null)
        {
            GiveItems(reward);
        }
        Send(reply);
        return true;
    }
}
