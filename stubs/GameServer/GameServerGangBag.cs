// Stand-in for the game server's gang bags: a member gives a bag of a type of the gang bag table (once a type a day,
// for its soul cost, at its VIP level); the gang gains the row's exp and build points, the giver its contribution.
// Each other member receives a bag once while copies are left and its time lasts: a random share of the bag's gold
// (the last copy takes the rest). When all copies are taken the giver takes the row's extra energy once.
// The bags go to every member online with the gang's state (ResGangBagListMessage).
using System;
using System.Collections.Generic;

public class GameServerGangBag
{
    public long bagId;
    public int type;
    public long ownerId;
    public DateTime created; // the stand-in's clock
    public int goldLeft;
    public List<long> receiverIds = new List<long>();
    public List<GangBagReceiveInfo> received = new List<GangBagReceiveInfo>();
    public bool healthTaken;
}

public partial class GameServerState
{
    public const int GangBagGoldPerSoul = 100; // the gold a bag holds for each soul it cost

    private long _nextGangBagId = 1;

    private int GangBagRemainTime(GameServerGangBag bag, GangBagConfig config)
    {
        return Math.Max(0, (int)(config.ExistTime * 3600 - (Now - bag.created).TotalSeconds));
    }

    private GangBagTimeInfo ToGangBagTimeInfo(GameServerGangBag bag, GangBagConfig config)
    {
        GangBagTimeInfo info = new GangBagTimeInfo();
        info.BagId = bag.bagId;
        info.BagRemainTime = GangBagRemainTime(bag, config);
        info.BagInfo = new GangBagInfo();
        info.BagInfo.BagId = bag.bagId;
        info.BagInfo.Type = bag.type;
        info.BagInfo.OwnerName = FindPlayerById(bag.ownerId).name;
        info.BagInfo.ReceivedCopy = bag.received.Count;
        return info;
    }

    // the gang's bags that last as one member sees them, and how many of each type he may still give today
    private void SendGangBagList(long playerId, GameServerGang gang)
    {
        ResGangBagListMessage reply = new ResGangBagListMessage();
        foreach (GangBagConfig config in _config.gangBagConfig.ConfigList)
        {
            GangBagGiveInfo give = new GangBagGiveInfo();
            give.Type = config.Id;
            give.LastNum = gang != null && gang.bags.Exists(bag => bag.ownerId == playerId && bag.type == config.Id && bag.created.Date == Now.Date) ? 0 : 1;
            reply.GetGiveInfos().Add(give);
        }
        if (gang != null)
        {
            foreach (GameServerGangBag bag in gang.bags)
            {
                GangBagConfig config = _config.gangBagConfig.GetConfigById(bag.type);
                if (GangBagRemainTime(bag, config) <= 0)
                {
                    continue;
                }
                (bag.ownerId == playerId ? reply.GetSelfBags() : reply.GetOthersBags()).Add(ToGangBagTimeInfo(bag, config));
                if (bag.receiverIds.Contains(playerId))
                {
                    reply.GetReceivedBags().Add(bag.bagId);
                }
                if (bag.ownerId == playerId && !bag.healthTaken && bag.received.Count >= config.BagCopy)
                {
                    reply.GetHealthBags().Add(bag.bagId);
                }
            }
        }
        SendToPlayer(playerId, reply);
    }

    /// <summary>The gang's bags as the player sees them, sent again at a new day (the bags he may give today).</summary>
    public void SendGangBagsOf(long playerId)
    {
        lock (_lock)
        {
            SendGangBagList(playerId, FindGangOf(playerId));
        }
    }

    private void SendGangBagError(GameServerConnection connection, GangBagOperation operation, GangBagErrorId errorId)
    {
        ResErrorMessage error = new ResErrorMessage();
        error.SystemType = (int)SystemType.GangBag;
        error.ErrorType = (int)operation;
        error.ErrorId = (int)errorId;
        connection.Send(error);
    }

    /// <summary>Answers a gang bag request of the playing player; false when the message is not the bags'.</summary>
    public bool HandleGangBag(GameServerConnection connection, GameServerPlayer player, Message message)
    {
        lock (_lock)
        {
            GameServerGang gang = FindGangOf(player.playerId);
            if (message is ReqGangGiveBagMessage)
            {
                GangBagConfig config = _config.gangBagConfig.GetConfigById(((ReqGangGiveBagMessage)message).Type);
                if (gang == null || config == null || gang.bags.Exists(bag => bag.ownerId == player.playerId && bag.type == config.Id && bag.created.Date == Now.Date))
                {
                    SendGangBagList(player.playerId, gang);
                }
                else if (player.vipLevel < config.VipLevel)
                {
                    SendGangBagError(connection, GangBagOperation.CreateBag, GangBagErrorId.CreateBag_VipCondition);
                }
                else if (player.soul < config.SoulCost)
                {
                    SendGangBagError(connection, GangBagOperation.CreateBag, GangBagErrorId.CreateBag_NotEnoghtSoul);
                }
                else
                {
                    GameServerGangBag bag = new GameServerGangBag();
                    bag.bagId = _nextGangBagId++;
                    bag.type = config.Id;
                    bag.ownerId = player.playerId;
                    bag.created = Now;
                    bag.goldLeft = config.SoulCost * GangBagGoldPerSoul;
                    gang.bags.Add(bag);
                    AddGangExp(gang, config.GangExp);
                    gang.buildPoint += config.GangPoint;
                    connection.ChangeAttribute(PlayerAttributeType.Soul, player.soul - config.SoulCost);
                    connection.ChangeAttribute(PlayerAttributeType.Contribution, player.contribution + config.ContributionReward);
                    SendGangStateToMembers(gang);
                }
            }
            else if (message is ReqGangReceiveBagMessage)
            {
                long bagId = ((ReqGangReceiveBagMessage)message).BagId;
                GameServerGangBag bag = gang == null ? null : gang.bags.Find(each => each.bagId == bagId);
                GangBagConfig config = bag == null ? null : _config.gangBagConfig.GetConfigById(bag.type);
                if (bag == null || bag.ownerId == player.playerId || GangBagRemainTime(bag, config) <= 0)
                {
                    SendGangBagError(connection, GangBagOperation.GetBag, GangBagErrorId.GetBag_GangBagNotExists);
                }
                else if (bag.receiverIds.Contains(player.playerId))
                {
                    SendGangBagError(connection, GangBagOperation.GetBag, GangBagErrorId.GetBag_OtherGetCompleted);
                }
                else if (bag.received.Count >= config.BagCopy)
                {
                    SendGangBagError(connection, GangBagOperation.GetBag, GangBagErrorId.GetBag_SenderGetCompleted);
                }
                else
                {
                    int copiesLeft = config.BagCopy - bag.received.Count;
                    int gold = copiesLeft == 1 ? bag.goldLeft : _random.Next(1, Math.Max(2, 2 * bag.goldLeft / copiesLeft));
                    bag.goldLeft -= gold;
                    bag.receiverIds.Add(player.playerId);
                    GangBagReceiveInfo info = new GangBagReceiveInfo();
                    info.MemberName = player.name;
                    info.Gold = gold;
                    bag.received.Add(info);
                    connection.ChangeAttribute(PlayerAttributeType.Gold, player.gold + gold);
                    SendGangStateToMembers(gang);
                }
            }
            else if (message is ReqGangBagHealthMessage)
            {
                long bagId = ((ReqGangBagHealthMessage)message).BagId;
                GameServerGangBag bag = gang == null ? null : gang.bags.Find(each => each.bagId == bagId && each.ownerId == player.playerId);
                GangBagConfig config = bag == null ? null : _config.gangBagConfig.GetConfigById(bag.type);
                if (bag != null && !bag.healthTaken && bag.received.Count >= config.BagCopy)
                {
                    bag.healthTaken = true;
                    connection.ChangeAttribute(PlayerAttributeType.Health, player.health + config.ExtraEnergy);
                }
                SendGangBagList(player.playerId, gang);
            }
            else if (message is ReqGangBagGetInfoMessage)
            {
                long bagId = ((ReqGangBagGetInfoMessage)message).BagId;
                GameServerGangBag bag = gang == null ? null : gang.bags.Find(each => each.bagId == bagId);
                if (bag == null)
                {
                    SendGangBagError(connection, GangBagOperation.GetBag, GangBagErrorId.GetBag_GangBagNotExists);
                }
                else
                {
                    ResGangBagGetInfoMessage reply = new ResGangBagGetInfoMessage();
                    reply.GetInfo = new GangBagGetInfo();
                    reply.GetInfo.BagId = bag.bagId;
                    reply.GetInfo.BagType = bag.type;
                    reply.GetInfo.InfoList = new List<GangBagReceiveInfo>(bag.received);
                    connection.Send(reply);
                }
            }
            else
            {
                return false;
            }
            return true;
        }
    }
}

public partial class GameServerConnection
{
    private bool HandleGangBag(Message message)
    {
        return _state.HandleGangBag(this, _player, message);
    }
}
