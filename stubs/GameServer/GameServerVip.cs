// Stand-in for the game server's VIP: the charge (soul) each VIP level needs, the level a player's charge reaches,
// and the VIP gifts each player took: a level's gift (VipLevelConfig.GiftItem) once, when he has reached the level.
// The VIP levels' privileges (the privilege and VIP tables hold only ids) are the stand-in's own rows, sent with the
// levels: a privilege's value from that VIP level on.
using System;
using System.Collections.Generic;

public partial class GameServerState
{
    // the charge (soul) that reaches each VIP level (index)
    public static readonly List<int> VipLevelCharges = new List<int> { 0, 100, 500, 1000 };

    // the privileges: VIP level, privilege, value from that level on
    public static readonly int[][] VipPrivileges =
    {
        new[] { 1, (int)PrivilegeID.AutoBattle, 1 }, new[] { 1, (int)PrivilegeID.FreeWorldSpeak, 1 },
        new[] { 2, (int)PrivilegeID.HundredSweep, 1 }, new[] { 2, (int)PrivilegeID.FillSign, 1 },
        new[] { 2, (int)PrivilegeID.MopDestiny, 1 }, new[] { 2, (int)PrivilegeID.MaxMopSoulTrialLevel, 3 },
        new[] { 1, (int)PrivilegeID.FastDailyMission, 1 }, new[] { 1, (int)PrivilegeID.PuyuanShopRefresh, 1 },
        new[] { 1, (int)PrivilegeID.ArenaShopRefresh, 1 }, new[] { 1, (int)PrivilegeID.SoulTrialShopRefresh, 1 },
        new[] { 1, (int)PrivilegeID.GangShopRefresh, 1 }, new[] { 1, (int)PrivilegeID.RankingShopRefresh, 1 },
        new[] { 1, (int)PrivilegeID.WorldBossRefresh, 1 }, new[] { 2, (int)PrivilegeID.FastMopUnlimitFight, 1 },
        new[] { 2, (int)PrivilegeID.DetinyRefreshTimes, 1 }, new[] { 3, (int)PrivilegeID.DetinyRefreshTimes, 2 },
        new[] { 2, (int)PrivilegeID.SoulTrialResetTimes, 1 }, new[] { 3, (int)PrivilegeID.SoulTrialResetTimes, 2 },
    };

    /// <summary>A privilege's value at a VIP level: its row of the highest level not above it, 0 when none grants it.</summary>
    public static int VipPrivilegeValue(int vipLevel, PrivilegeID id)
    {
        int value = 0;
        int valueLv = -1;
        foreach (int[] row in VipPrivileges)
        {
            if (row[1] == (int)id && row[0] <= vipLevel && row[0] > valueLv)
            {
                value = row[2];
                valueLv = row[0];
            }
        }
        return value;
    }

    private Dictionary<long, List<int>> _vipGifts = new Dictionary<long, List<int>>(); // by player id: the VIP levels whose gift he took

    public static int VipLevelOf(int charge)
    {
        int level = 0;
        while (level + 1 < VipLevelCharges.Count && charge >= VipLevelCharges[level + 1])
        {
            level++;
        }
        return level;
    }

    public ResVipInfoMessage GetVipInfo(long playerId)
    {
        lock (_lock)
        {
            ResVipInfoMessage info = new ResVipInfoMessage();
            info.SetLevelCharges(new List<int>(VipLevelCharges));
            info.SetGotGifts(new List<int>(VipGifts(playerId)));
            List<VipPrivilegeInfo> privileges = new List<VipPrivilegeInfo>();
            foreach (int[] row in VipPrivileges)
            {
                VipPrivilegeInfo privilege = new VipPrivilegeInfo();
                privilege.VipLv = row[0];
                privilege.PrivilegeId = row[1];
                privilege.Value = row[2];
                privileges.Add(privilege);
            }
            info.SetPrivileges(privileges);
            return info;
        }
    }

    /// <summary>Records the gift of the VIP level taken; false when he took it before.</summary>
    public bool TakeVipGift(long playerId, int vipLv)
    {
        lock (_lock)
        {
            List<int> gifts = VipGifts(playerId);
            if (gifts.Contains(vipLv))
            {
                return false;
            }
            gifts.Add(vipLv);
            return true;
        }
    }

    private List<int> VipGifts(long playerId)
    {
        List<int> gifts;
        if (!_vipGifts.TryGetValue(playerId, out gifts))
        {
            gifts = new List<int>();
            _vipGifts.Add(playerId, gifts);
        }
        return gifts;
    }
}

public partial class GameServerConnection
{
    private bool HandleVip(Message message)
    {
        if (!(message is ReqReceiveVipGiftMessage))
        {
            return false;
        }
        int vipLv = ((ReqReceiveVipGiftMessage)message).VipLv;
        VipLevelConfig config = _state.Config.vipLevelConfig.GetConfigById(vipLv);
        if (config == null || config.GiftItem.Length == 0 || _player.vipLevel < vipLv || !_state.TakeVipGift(_player.playerId, vipLv))
        {
            Console.WriteLine("[GameServer] {0} can't take the gift of VIP {1}", _player.name, vipLv);
            return true;
        }
        List<ItemInfo> items = new List<ItemInfo>();
        foreach (Gift gift in config.GiftItem)
        {
            items.Add(GameServerState.NewItemInfo(gift.id, gift.count));
        }
        GiveItems(items);
        ResReceiveVipGiftMessage reply = new ResReceiveVipGiftMessage();
        reply.VipLv = vipLv;
        Send(reply);
        return true;
    }

    private void SendVipInfo()
    {
        Send(_state.GetVipInfo(_player.playerId));
    }
}
