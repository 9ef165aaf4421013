// Stand-in for the game server's VIP welfare: a VIP player takes his VIP level's welfare (VipLevelConfig.VipGift)
// once a day (the stand-in's day); the client learns before game start whether he took today's, after a take and on a new day.
using System;
using System.Collections.Generic;

public partial class GameServerState
{
    private Dictionary<long, DateTime> _vipWelfareDays = new Dictionary<long, DateTime>(); // by player id: the day he last took it

    public bool TookVipWelfareToday(long playerId)
    {
        lock (_lock)
        {
            DateTime day;
            return _vipWelfareDays.TryGetValue(playerId, out day) && day == Now.Date;
        }
    }

    /// <summary>Records today's welfare taken; false when he took it today.</summary>
    public bool TakeVipWelfare(long playerId)
    {
        lock (_lock)
        {
            if (TookVipWelfareToday(playerId))
            {
                return false;
            }
            _vipWelfareDays[playerId] = Now.Date;
            return true;
        }
    }
}

public partial class GameServerConnection
{
    private bool HandleVipWelfare(Message message)
    {
        if (!(message is ReqVipWelfareRewardMessage))
        {
            return false;
        }
        VipLevelConfig config = _state.Config.vipLevelConfig.GetConfigById(_player.vipLevel);
        bool taken = _player.vipLevel > 0 && config != null && _state.TakeVipWelfare(_player.playerId);
        if (taken)
        {
            List<ItemInfo> items = new List<ItemInfo>();
            foreach (RewardItem reward in config.VipGift)
            {
                items.Add(GameServerState.NewItemInfo(reward.itemId, reward.itemCount));
            }
            GiveItems(items);
        }
        else
        {
            Console.WriteLine("[GameServer] {0} can't take the VIP welfare", _player.name);
        }
        SendVipWelfareInfo(taken);
        return true;
    }

    private void SendVipWelfareInfo(bool newGot)
    {
        ResVipWelfareInfoMessage info = new ResVipWelfareInfoMessage();
        info.IsGot = _state.TookVipWelfareToday(_player.playerId) ? 1 : 0;
        info.IsNewGot = newGot ? 1 : 0;
        Send(info);
    }
}
