// Stand-in for the game server's gang activities (the gang instance table): a captain or vice captain opens an activity
// (unlocked at the row's Active gang level) for the row's Open active points of the gang; for the row's Time seconds the
// members challenge its boss (the monster of the row's level), whose HP the server keeps between fights, as it keeps each
// member's damage, challenges and cool-down (GangSetting.ActivityCd). A fight's result pays the row's Reward in gold, its
// reward items and, when the boss falls, its KillReward in gold. The members online hear the activities with their gang.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameServerGangInstance
{
    public int instanceId;
    public int hp;
    public DateTime closeTime;
    public List<GangInstanceDamageInfo> damages = new List<GangInstanceDamageInfo>(); // by damage, the most first
    public Dictionary<long, DateTime> cooldowns = new Dictionary<long, DateTime>(); // by player id: no challenge before
}

public partial class GameServerState
{
    public const byte GangOpenActivityJob = 2; // this job or higher opens activities (GangActivityMgr.OPEN_ACTIVITY_JOB)

    private readonly ConfigObject2 _config2 = Resources.Load<ConfigObject2>(ConfigManager.CONFIG_OBJECT2);
    private Dictionary<long, Dictionary<int, GameServerGangInstance>> _gangInstances = new Dictionary<long, Dictionary<int, GameServerGangInstance>>(); // by gang id, then activity id

    private Dictionary<int, GameServerGangInstance> GangInstancesOf(GameServerGang gang)
    {
        Dictionary<int, GameServerGangInstance> instances;
        if (!_gangInstances.TryGetValue(gang.gangId, out instances))
        {
            instances = new Dictionary<int, GameServerGangInstance>();
            _gangInstances.Add(gang.gangId, instances);
        }
        return instances;
    }

    private int SecondsTo(DateTime time)
    {
        return Math.Max(0, (int)Math.Ceiling((time - Now).TotalSeconds));
    }

    private GangInstanceInfo ToGangInstanceInfo(GameServerGangInstance instance)
    {
        GangInstanceInfo info = new GangInstanceInfo();
        info.InstanceId = instance.instanceId;
        info.Hp = instance.hp;
        info.ResetSec = SecondsTo(instance.closeTime);
        info.SetDamageInfos(new List<GangInstanceDamageInfo>(instance.damages));
        return info;
    }

    // the gang's activities as one member sees them, with his cool-downs
    private void SendGangInstances(long playerId, GameServerGang gang)
    {
        ResGangInstanceListMessage list = new ResGangInstanceListMessage();
        if (gang != null)
        {
            foreach (GameServerGangInstance instance in GangInstancesOf(gang).Values)
            {
                list.GetInstances().Add(ToGangInstanceInfo(instance));
                DateTime cooldown;
                GangInstanceSelfInfo self = new GangInstanceSelfInfo();
                self.InstanceId = instance.instanceId;
                self.ChallengeCD = instance.cooldowns.TryGetValue(playerId, out cooldown) ? SecondsTo(cooldown) : 0;
                list.GetSelfInfos().Add(self);
            }
        }
        SendToPlayer(playerId, list);
    }

    /// <summary>Answers a gang activity request of the playing player; false when the message is not the activities'.</summary>
    public bool HandleGangActivity(GameServerConnection connection, GameServerPlayer player, Message message)
    {
        lock (_lock)
        {
            GameServerGang gang = FindGangOf(player.playerId);
            GameServerGangMember self = gang == null ? null : gang.Find(player.playerId);
            GangSetting setting = _config.gangSettings.GetConfigById(1);
            if (message is ReqGangInstanceOpenMessage)
            {
                int id = ((ReqGangInstanceOpenMessage)message).InstanceId;
                GangInstanceConfig config = _config.gangInstancesConfigs.FindConfigById(id);
                GameServerGangInstance instance = null;
                GangOperationResult result = self == null ? GangOperationResult.GangNotExist
                    : self.job > GangOpenActivityJob ? GangOperationResult.NoLimit
                    : config == null || gang.level < config.Active ? GangOperationResult.InvalidParam
                    : GangInstancesOf(gang).TryGetValue(id, out instance) && instance.hp > 0 && instance.closeTime > Now ? GangOperationResult.ActivityAreadyOpen
                    : gang.active < config.Open ? GangOperationResult.ActiveNotEnough
                    : GangOperationResult.Success;
                if (result == GangOperationResult.Success)
                {
                    gang.active -= config.Open;
                    instance = new GameServerGangInstance();
                    instance.instanceId = id;
                    instance.hp = _config2.monsterConfig.GetConfigById(_config.monsterInLevelConfigs.GetConfigById(config.LevelId).MonsterId[0]).Hp;
                    instance.closeTime = Now.AddSeconds(config.Time);
                    GangInstancesOf(gang)[id] = instance;
                }
                SendGangResult(player.playerId, GangOperation.OpenActivity, result, gang == null ? 0 : gang.gangId);
                if (result == GangOperationResult.Success)
                {
                    SendGangStateToMembers(gang);
                }
            }
            else if (message is ReqGangInstanceFinishMessage)
            {
                ReqGangInstanceFinishMessage finish = (ReqGangInstanceFinishMessage)message;
                GangInstanceConfig config = _config.gangInstancesConfigs.FindConfigById(finish.InstanceId);
                GameServerGangInstance instance = null;
                if (self != null && config != null && GangInstancesOf(gang).TryGetValue(finish.InstanceId, out instance))
                {
                    ResGangInstanceFinishMessage reply = new ResGangInstanceFinishMessage();
                    GangInstanceDamageInfo damage = instance.damages.Find(each => each.PlayerId == player.playerId);
                    DateTime cooldown;
                    bool refused = instance.hp <= 0 || instance.closeTime <= Now
                        || (instance.cooldowns.TryGetValue(player.playerId, out cooldown) && cooldown > Now)
                        || (damage != null && damage.ChallengeNum >= config.DayTimes);
                    if (!refused)
                    {
                        int dealt = Math.Max(0, Math.Min(finish.Damage, instance.hp));
                        instance.hp -= dealt;
                        instance.cooldowns[player.playerId] = Now.AddSeconds(setting.ActivityCd);
                        if (damage == null)
                        {
                            damage = new GangInstanceDamageInfo();
                            damage.PlayerId = player.playerId;
                            instance.damages.Add(damage);
                        }
                        CharacterBaseInfo character;
                        GetCharacters(player).TryGetValue(finish.CharacterId, out character);
                        damage.CharacterId = finish.CharacterId;
                        damage.CharacterStageLevel = character == null ? 0 : character.StageLevel;
                        damage.CharacterGrowthLevel = character == null ? 0 : character.GrowthLevel;
                        damage.CharacterHp = Math.Max(damage.CharacterHp, dealt); // the best fight's damage
                        damage.Hp += dealt;
                        damage.ChallengeNum++;
                        instance.damages = instance.damages.OrderByDescending(each => each.Hp).ToList();
                        reply.GetResourceReward().Add(NewItemInfo((int)PlayerAttributeType.Gold, config.Reward));
                        foreach (int itemId in config.RewardItem)
                        {
                            reply.GetRewardItems().Add(NewItemInfo(itemId, 1));
                        }
                        if (instance.hp == 0)
                        {
                            reply.GetKillReward().Add(NewItemInfo((int)PlayerAttributeType.Gold, config.KillReward));
                        }
                        connection.ChangeAttribute(PlayerAttributeType.Gold, player.gold + config.Reward + (instance.hp == 0 ? config.KillReward : 0));
                        connection.GiveItems(reply.GetRewardItems());
                    }
                    reply.Info = ToGangInstanceInfo(instance);
                    connection.Send(reply);
                    foreach (GameServerGangMember member in gang.members)
                    {
                        SendGangInstances(member.playerId, gang);
                    }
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
    private bool HandleGangActivity(Message message)
    {
        return _state.HandleGangActivity(this, _player, message);
    }
}
