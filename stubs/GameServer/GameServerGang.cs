// Stand-in for the game server's gangs: the gangs of each server with their members and jobs (1 the captain,
// a smaller number a higher job), their level and exp (the gang level table's), applications, log, the members' worship of the day and their prayers.
// Each change goes to every member online as the whole gang's detail (ResGangDetailMessage) and log.
using System;
using System.Collections.Generic;

public class GameServerGang
{
    public long gangId;
    public int queryId; // the number players search the gang by
    public int serverId;
    public string name;
    public int flag;
    public int level = 1;
    public int exp;
    public int buildPoint;
    public int active; // the gang's active points
    public string notice = string.Empty;
    public List<GameServerGangMember> members = new List<GameServerGangMember>();
    public List<long> applicants = new List<long>();
    public List<GangEventInfo> log = new List<GangEventInfo>();
    public List<GangPrayInfo> prayers = new List<GangPrayInfo>();
    public List<GameServerGangBag> bags = new List<GameServerGangBag>();

    public GameServerGangMember Find(long playerId)
    {
        return members.Find(member => member.playerId == playerId);
    }
}

public class GameServerGangMember
{
    public long playerId;
    public byte job;
    public int todayActive;
    public int totalActive;
    public List<long> worshiped = new List<long>(); // today's
    public int beWorshipedTimes; // not yet rewarded
}

public partial class GameServerState
{
    public const byte GangCaptainJob = 1;
    public const byte GangMemberJob = 10;        // a new member's job, the lowest
    public const byte GangDealApplyerJob = 2;    // this job or higher deals with applications and kicks lower jobs (GangSetting.DealApplyer)
    public const int GangCreateSoul = 1;         // GangSetting.CreateSoul
    public const int GangWorshipTimes = 24;      // GangSetting.Worshiptime
    public const int GangWorshipRewardGold = 100; // gold for each time a member was worshiped
    public const int GangMaxLogCount = 50;       // GangSetting.MaxLogCount
    public const int GangPrayItemCount = 10;     // the items a wish asks for
    private static readonly int[] GangMaxMembers = { 0, 20, 25, 30 }; // by gang level (the gang level table's MaxGangMemberNum)

    // the gang log's types (the gang log table)
    public const int GangLogCreate = 1, GangLogJoin = 2, GangLogQuit = 3, GangLogKick = 4, GangLogRename = 5, GangLogJob = 6;

    private List<GameServerGang> _gangs = new List<GameServerGang>();
    private long _nextGangId = 1;

    private GameServerGang FindGangOf(long playerId)
    {
        return _gangs.Find(gang => gang.Find(playerId) != null);
    }

    /// <summary>The members of the player's gang (him too), none when he is in no gang.</summary>
    public List<long> FindGangMembers(long playerId)
    {
        lock (_lock)
        {
            GameServerGang gang = FindGangOf(playerId);
            return gang == null ? new List<long>() : gang.members.ConvertAll(member => member.playerId);
        }
    }

    /// <summary>The name of the player's gang, empty when he is in no gang.</summary>
    public string GangNameOf(long playerId)
    {
        lock (_lock)
        {
            GameServerGang gang = FindGangOf(playerId);
            return gang == null ? string.Empty : gang.name;
        }
    }

    private GangInfo ToGangInfo(GameServerGang gang, long viewerId)
    {
        GangInfo info = new GangInfo();
        info.GangId = gang.gangId;
        info.QueryId = gang.queryId;
        info.Name = gang.name;
        info.Flag = gang.flag;
        info.GangLevel = gang.level;
        info.CaptainName = FindPlayerById(gang.members.Find(member => member.job == GangCaptainJob).playerId).name;
        info.Num = gang.members.Count;
        info.Notice = gang.notice;
        info.ApplyFlag = (int)GangJoinNeedApplyFlag.Need;
        info.Applyed = gang.applicants.Contains(viewerId) ? 1 : 0;
        info.Active = gang.active;
        return info;
    }

    private GangDetailInfo ToGangDetail(GameServerGang gang, long viewerId)
    {
        GangDetailInfo detail = new GangDetailInfo();
        detail.Info = ToGangInfo(gang, viewerId);
        detail.Level = gang.level;
        detail.GangExp = gang.exp;
        detail.GangBuildPoint = gang.buildPoint;
        foreach (GameServerGangMember member in gang.members)
        {
            GameServerPlayer player = FindPlayerById(member.playerId);
            GangMemberInfo info = new GangMemberInfo();
            info.PlayerId = player.playerId;
            info.Name = player.name;
            info.Level = player.level;
            info.Vip = player.vipLevel;
            info.Job = member.job;
            info.FightPower = MathUtil.RoundToInt(PlayerPower(player));
            info.OfflineTime = FindOnline(player.playerId) != null ? -1 : 0;
            info.TodayActive = member.todayActive;
            info.TotalActive = member.totalActive;
            detail.GetMembers().Add(info);
        }
        return detail;
    }

    private void SendToPlayer(long playerId, Message message)
    {
        GameServerConnection connection = FindOnline(playerId);
        if (connection != null)
        {
            connection.Send(message);
        }
    }

    private void SendGangResult(long playerId, GangOperation operation, GangOperationResult result, long gangId)
    {
        ResGangOperationResultMessage reply = new ResGangOperationResultMessage();
        reply.Operation = (int)operation;
        reply.Result = (int)result;
        reply.GangId = gangId;
        SendToPlayer(playerId, reply);
    }

    // the gang as one player sees it: detail, own worship, log, applications (to those dealing with them)
    private void SendGangState(long playerId)
    {
        GameServerGang gang = FindGangOf(playerId);
        ResGangDetailMessage detail = new ResGangDetailMessage();
        detail.GangDetail = gang == null ? null : ToGangDetail(gang, playerId);
        SendToPlayer(playerId, detail);
        SendGangBagList(playerId, gang);
        SendGangInstances(playerId, gang);
        SendGangSupports(playerId, gang);
        if (gang == null)
        {
            return;
        }
        GameServerGangMember member = gang.Find(playerId);
        ResGangSelfActivityMessage self = new ResGangSelfActivityMessage();
        self.SelfActivityInfo = new GangSelfActivityInfo();
        self.SelfActivityInfo.SetWorshipPlayers(new List<long>(member.worshiped));
        self.SelfActivityInfo.BeWorshipedTimes = member.beWorshipedTimes;
        SendToPlayer(playerId, self);
        ResGangLogMessage log = new ResGangLogMessage();
        log.SetGangEventInfo(new List<GangEventInfo>(gang.log));
        SendToPlayer(playerId, log);
        if (member.job <= GangDealApplyerJob)
        {
            ResGangApplyerListMessage applyers = new ResGangApplyerListMessage();
            foreach (long applicantId in gang.applicants)
            {
                GameServerPlayer player = FindPlayerById(applicantId);
                GangApplyerInfo info = new GangApplyerInfo();
                info.PlayerId = player.playerId;
                info.Name = player.name;
                info.Level = player.level;
                info.VipLevel = player.vipLevel;
                info.FightPower = MathUtil.RoundToInt(PlayerPower(player));
                info.OfflineTime = FindOnline(player.playerId) != null ? -1 : 0;
                applyers.GetApplyerInfo().Add(info);
            }
            SendToPlayer(playerId, applyers);
        }
    }

    private void SendGangStateToMembers(GameServerGang gang)
    {
        foreach (GameServerGangMember member in gang.members)
        {
            SendGangState(member.playerId);
        }
    }

    // the gang's exp: where it reaches its level's exp in the gang level table (none at the highest), the gang rises a level and that exp goes
    private void AddGangExp(GameServerGang gang, int exp)
    {
        gang.exp += exp;
        GangLevelConfig config;
        while ((config = _config.gangLevelConfig.FindConfigById(gang.level)) != null && config.GangLevelExp > 0 && gang.exp >= config.GangLevelExp)
        {
            gang.exp -= config.GangLevelExp;
            gang.level++;
        }
    }

    private void AddGangLog(GameServerGang gang, int type, params string[] args)
    {
        GangEventInfo info = new GangEventInfo();
        info.Type = type;
        info.Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        info.SetArgs(new List<string>(args));
        gang.log.Add(info);
        if (gang.log.Count > GangMaxLogCount)
        {
            gang.log.RemoveAt(0);
        }
    }

    // the gang's wishes, to every member online
    private void SendGangPrayers(GameServerGang gang)
    {
        foreach (GameServerGangMember member in gang.members)
        {
            ResGangPrayListMessage reply = new ResGangPrayListMessage();
            reply.SetPrayInfo(new List<GangPrayInfo>(gang.prayers));
            SendToPlayer(member.playerId, reply);
        }
    }

    private bool IsGangNameUsed(int serverId, string name)
    {
        return _gangs.Exists(gang => gang.serverId == serverId && gang.name == name);
    }

    /// <summary>Answers a gang request of the playing player; false when the message is not the gangs'.</summary>
    public bool HandleGang(GameServerConnection connection, GameServerPlayer player, Message message)
    {
        lock (_lock)
        {
            GameServerGang gang = FindGangOf(player.playerId);
            GameServerGangMember self = gang == null ? null : gang.Find(player.playerId);
            if (message is ReqGangDetailMessage)
            {
                SendGangState(player.playerId);
            }
            else if (message is ReqGangJoinableListMessage)
            {
                ResGangJoinableListMessage reply = new ResGangJoinableListMessage();
                foreach (GameServerGang each in _gangs.FindAll(each => each.serverId == player.serverId))
                {
                    reply.GetGangInfo().Add(ToGangInfo(each, player.playerId));
                }
                connection.Send(reply);
            }
            else if (message is ReqGangSearchMessage)
            {
                long queryId = ((ReqGangSearchMessage)message).QueryId;
                GameServerGang found = _gangs.Find(each => each.serverId == player.serverId && each.queryId == queryId);
                ResGangSearchMessage reply = new ResGangSearchMessage();
                reply.GangInfo = found == null ? null : ToGangInfo(found, player.playerId);
                connection.Send(reply);
            }
            else if (message is ReqGangApplyMessage)
            {
                long gangId = ((ReqGangApplyMessage)message).GangId;
                GameServerGang target = _gangs.Find(each => each.gangId == gangId);
                GangOperationResult result = gang != null ? GangOperationResult.AlreadyHasGang
                    : target == null ? GangOperationResult.GangNotExist
                    : target.applicants.Contains(player.playerId) ? GangOperationResult.AlreadyApplyed
                    : target.members.Count >= GangMaxMembers[target.level] ? GangOperationResult.MemberCountExceeded
                    : GangOperationResult.Success;
                if (result == GangOperationResult.Success)
                {
                    target.applicants.Add(player.playerId);
                }
                SendGangResult(player.playerId, GangOperation.ApplyJoin, result, gangId);
                if (result == GangOperationResult.Success)
                {
                    SendGangStateToMembers(target);
                }
            }
            else if (message is ReqGangVerifyNameMessage)
            {
                string name = ((ReqGangVerifyNameMessage)message).Name;
                GangOperationResult result = string.IsNullOrWhiteSpace(name) || IsGangNameUsed(player.serverId, name) ? GangOperationResult.InvalidGangName : GangOperationResult.Success;
                SendGangResult(player.playerId, GangOperation.VerifyGangName, result, 0);
            }
            else if (message is ReqCreateGangMessage)
            {
                ReqCreateGangMessage create = (ReqCreateGangMessage)message;
                GangOperationResult result = gang != null ? GangOperationResult.AlreadyHasGang
                    : string.IsNullOrWhiteSpace(create.Name) || IsGangNameUsed(player.serverId, create.Name) ? GangOperationResult.InvalidGangName
                    : player.soul < GangCreateSoul ? GangOperationResult.SoulNotEnough
                    : GangOperationResult.Success;
                if (result == GangOperationResult.Success)
                {
                    gang = new GameServerGang();
                    gang.gangId = _nextGangId++;
                    do
                    {
                        gang.queryId = _random.Next(100000, 1000000);
                    } while (_gangs.Exists(each => each.queryId == gang.queryId));
                    gang.serverId = player.serverId;
                    gang.name = create.Name;
                    gang.flag = create.Flag;
                    GameServerGangMember captain = new GameServerGangMember();
                    captain.playerId = player.playerId;
                    captain.job = GangCaptainJob;
                    gang.members.Add(captain);
                    _gangs.Add(gang);
                    foreach (GameServerGang each in _gangs)
                    {
                        each.applicants.Remove(player.playerId);
                    }
                    AddGangLog(gang, GangLogCreate, player.name, gang.name);
                    connection.ChangeAttribute(PlayerAttributeType.Soul, player.soul - GangCreateSoul);
                }
                SendGangResult(player.playerId, GangOperation.CreateGang, result, gang == null ? 0 : gang.gangId);
                if (result == GangOperationResult.Success)
                {
                    SendGangState(player.playerId);
                }
            }
            else if (message is ReqGangDealApplyMessage)
            {
                ReqGangDealApplyMessage deal = (ReqGangDealApplyMessage)message;
                GangOperation operation = deal.PlayerId == -1 ? GangOperation.DealApplyList : deal.Approved == 1 ? GangOperation.AgreeApply : GangOperation.RefuseApply;
                GangOperationResult result = self == null || self.job > GangDealApplyerJob ? GangOperationResult.NoLimit
                    : deal.PlayerId != -1 && !gang.applicants.Contains(deal.PlayerId) ? GangOperationResult.PlayerNotExist
                    : GangOperationResult.Success;
                List<long> joined = new List<long>();
                if (result == GangOperationResult.Success)
                {
                    List<long> dealt = deal.PlayerId == -1 ? new List<long>(gang.applicants) : new List<long> { deal.PlayerId };
                    foreach (long applicantId in dealt)
                    {
                        gang.applicants.Remove(applicantId);
                        if (deal.Approved != 1 || FindGangOf(applicantId) != null)
                        {
                            continue;
                        }
                        if (gang.members.Count >= GangMaxMembers[gang.level])
                        {
                            result = GangOperationResult.MemberCountExceeded;
                            break;
                        }
                        GameServerGangMember member = new GameServerGangMember();
                        member.playerId = applicantId;
                        member.job = GangMemberJob;
                        gang.members.Add(member);
                        joined.Add(applicantId);
                        AddGangLog(gang, GangLogJoin, FindPlayerById(applicantId).name);
                        foreach (GameServerGang each in _gangs)
                        {
                            each.applicants.Remove(applicantId);
                        }
                    }
                }
                SendGangResult(player.playerId, operation, result, gang == null ? 0 : gang.gangId);
                if (gang != null && self.job <= GangDealApplyerJob)
                {
                    SendGangStateToMembers(gang);
                }
            }
            else if (message is ReqGangChangeNameMessage)
            {
                string name = ((ReqGangChangeNameMessage)message).Name;
                ChangeGangNameResult result = self == null || self.job != GangCaptainJob ? ChangeGangNameResult.NoLimit
                    : string.IsNullOrWhiteSpace(name) ? ChangeGangNameResult.NameTooShort
                    : name == gang.name ? ChangeGangNameResult.EqualCurGangName
                    : IsGangNameUsed(player.serverId, name) ? ChangeGangNameResult.IllegalCharacter
                    : !connection.TakeItems(new List<ItemInfo> { NewItemInfo(_config.gangSettings.GetConfigById(1).GangNameChangeItemID, 1) }) ? ChangeGangNameResult.NoChangeItem // it takes the rename item
                    : ChangeGangNameResult.Success;
                if (result == ChangeGangNameResult.Success)
                {
                    AddGangLog(gang, GangLogRename, player.name, gang.name, name);
                    gang.name = name;
                }
                ResGangChangeNameMessage reply = new ResGangChangeNameMessage();
                reply.Result = (int)result;
                reply.Name = gang == null ? string.Empty : gang.name;
                connection.Send(reply);
                if (result == ChangeGangNameResult.Success)
                {
                    SendGangStateToMembers(gang);
                }
            }
            else if (message is ReqGangSetJobMessage)
            {
                ReqGangSetJobMessage setJob = (ReqGangSetJobMessage)message;
                GameServerGangMember target = gang == null ? null : gang.Find(setJob.PlayerId);
                GangOperationResult result = self == null || self.job != GangCaptainJob ? GangOperationResult.NoLimit
                    : target == null ? GangOperationResult.PlayerNotExist
                    : target == self || setJob.Job <= GangCaptainJob || setJob.Job > GangMemberJob ? GangOperationResult.InvalidParam
                    : GangOperationResult.Success;
                if (result == GangOperationResult.Success)
                {
                    target.job = (byte)setJob.Job;
                    AddGangLog(gang, GangLogJob, player.name, FindPlayerById(target.playerId).name, setJob.Job.ToString());
                }
                SendGangResult(player.playerId, GangOperation.CaptainSetting, result, gang == null ? 0 : gang.gangId);
                if (result == GangOperationResult.Success)
                {
                    SendGangStateToMembers(gang);
                }
            }
            else if (message is ReqGangKickMessage)
            {
                long playerId = ((ReqGangKickMessage)message).PlayerId;
                GameServerGangMember target = gang == null ? null : gang.Find(playerId);
                GangOperationResult result = target == null ? GangOperationResult.PlayerNotExist
                    : self.job > GangDealApplyerJob || target.job <= self.job ? GangOperationResult.NoLimit
                    : GangOperationResult.Success;
                if (result == GangOperationResult.Success)
                {
                    gang.members.Remove(target);
                    AddGangLog(gang, GangLogKick, player.name, FindPlayerById(playerId).name);
                }
                SendGangResult(player.playerId, GangOperation.RemoveMember, result, gang == null ? 0 : gang.gangId);
                if (result == GangOperationResult.Success)
                {
                    SendGangState(playerId);
                    SendGangStateToMembers(gang);
                }
            }
            else if (message is ReqGangQuitMessage)
            {
                // the captain leaves last: the gang goes with him
                GangOperationResult result = self == null ? GangOperationResult.GangNotExist
                    : self.job == GangCaptainJob && gang.members.Count > 1 ? GangOperationResult.HighJob
                    : GangOperationResult.Success;
                if (result == GangOperationResult.Success)
                {
                    gang.members.Remove(self);
                    if (gang.members.Count == 0)
                    {
                        _gangs.Remove(gang);
                    }
                    AddGangLog(gang, GangLogQuit, player.name);
                }
                SendGangResult(player.playerId, GangOperation.ExistGang, result, gang == null ? 0 : gang.gangId);
                if (result == GangOperationResult.Success)
                {
                    SendGangState(player.playerId);
                    SendGangStateToMembers(gang);
                }
            }
            else if (message is ReqGangWorshipMessage)
            {
                long playerId = ((ReqGangWorshipMessage)message).PlayerId;
                GameServerGangMember target = gang == null ? null : gang.Find(playerId);
                GangOperationResult result = target == null ? GangOperationResult.PlayerNotExist
                    : self.worshiped.Contains(playerId) ? GangOperationResult.WorshipRepeated
                    : self.worshiped.Count >= GangWorshipTimes ? GangOperationResult.WorshipTimesExceeded
                    : target.job >= self.job && !(target.job == GangCaptainJob && self.job == GangCaptainJob) ? GangOperationResult.HighJob
                    : GangOperationResult.Success;
                if (result == GangOperationResult.Success)
                {
                    self.worshiped.Add(playerId);
                    target.beWorshipedTimes++;
                    self.todayActive++;
                    self.totalActive++;
                    gang.active++;
                }
                SendGangResult(player.playerId, GangOperation.Worship, result, gang == null ? 0 : gang.gangId);
                if (result == GangOperationResult.Success)
                {
                    SendGangStateToMembers(gang);
                }
            }
            else if (message is ReqGangWorshipRewardMessage)
            {
                if (self != null && self.beWorshipedTimes > 0)
                {
                    int gold = self.beWorshipedTimes * GangWorshipRewardGold;
                    self.beWorshipedTimes = 0;
                    connection.ChangeAttribute(PlayerAttributeType.Gold, player.gold + gold);
                    ResGangWorshipRewardMessage reply = new ResGangWorshipRewardMessage();
                    reply.Gold = gold;
                    connection.Send(reply);
                    SendGangState(player.playerId);
                }
            }
            else if (message is ReqGangMemberDetailMessage)
            {
                // the server keeps no characters of a player yet: the member's list is empty
                ResGangMemberCharactersMessage reply = new ResGangMemberCharactersMessage();
                reply.PlayerId = ((ReqGangMemberDetailMessage)message).PlayerId;
                connection.Send(reply);
            }
            else if (message is ReqGangPrayListMessage)
            {
                ResGangPrayListMessage reply = new ResGangPrayListMessage();
                reply.SetPrayInfo(gang == null ? new List<GangPrayInfo>() : new List<GangPrayInfo>(gang.prayers));
                connection.Send(reply);
            }
            else if (message is ReqGangPrayMessage)
            {
                // a member's new wish takes the place of his old one
                if (gang != null)
                {
                    gang.prayers.RemoveAll(each => each.PlayerId == player.playerId);
                    GangPrayInfo prayer = new GangPrayInfo();
                    prayer.PlayerId = player.playerId;
                    prayer.ItemId = ((ReqGangPrayMessage)message).ItemId;
                    prayer.MaxItemCount = GangPrayItemCount;
                    gang.prayers.Add(prayer);
                    SendGangPrayers(gang);
                }
            }
            else if (message is ReqGangGivePrayItemMessage)
            {
                // the giver's item goes to the member who wished for it
                long playerId = ((ReqGangGivePrayItemMessage)message).PlayerId;
                GangPrayInfo prayer = gang == null ? null : gang.prayers.Find(each => each.PlayerId == playerId);
                List<ItemInfo> item = prayer == null ? null : new List<ItemInfo> { NewItemInfo(prayer.ItemId, 1) };
                if (prayer != null && playerId != player.playerId && prayer.ItemCount < prayer.MaxItemCount && connection.TakeItems(item))
                {
                    prayer.ItemCount++;
                    GameServerConnection wisher = FindOnline(playerId);
                    if (wisher != null)
                    {
                        wisher.GiveItems(item);
                    }
                    else
                    {
                        ChangeItems(playerId, item, 1);
                    }
                    SendGangPrayers(gang);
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
    private bool HandleGang(Message message)
    {
        return _state.HandleGang(this, _player, message);
    }
}
