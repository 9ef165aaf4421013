// Stand-in for the game server's gang support: a member puts one of his characters in support of his gang (the
// gang's members may take it to their fights as an assist character); the server keeps who supports with which
// character since when. The support earns SupportRewardS * SupportRatioS gold an hour, at most MaxSupportMoney; it
// ends, paying what it earned, no sooner than GangSetting.SupportCd seconds after it started. The members online hear
// the gang's supporting characters with their gang, each his own support's time and income.
using System;
using System.Collections.Generic;

public class GameServerGangSupport
{
    public int characterId;
    public DateTime since;
}

public partial class GameServerState
{
    private Dictionary<long, GameServerGangSupport> _gangSupports = new Dictionary<long, GameServerGangSupport>(); // by player id

    private int SupportSeconds(GameServerGangSupport support)
    {
        return (int)(Now - support.since).TotalSeconds;
    }

    private int SupportIncome(GameServerGangSupport support)
    {
        GangSetting setting = _config.gangSettings.GetConfigById(1);
        return (int)Math.Min(setting.MaxSupportMoney, SupportSeconds(support) / 3600.0 * setting.SupportRewardS * setting.SupportRatioS);
    }

    // the gang's supporting characters, and the member's own support
    private void SendGangSupports(long playerId, GameServerGang gang)
    {
        ResGangSupportListMessage list = new ResGangSupportListMessage();
        if (gang != null)
        {
            foreach (GameServerGangMember member in gang.members)
            {
                GameServerGangSupport support;
                if (!_gangSupports.TryGetValue(member.playerId, out support))
                {
                    continue;
                }
                GameServerPlayer player = FindPlayerById(member.playerId);
                CharacterBaseInfo character = GetCharacters(player)[support.characterId];
                GangSupportCharacterInfo info = new GangSupportCharacterInfo();
                info.PlayerId = member.playerId;
                info.BaseInfo = new CharacterSyncInfo();
                info.BaseInfo.CharacterId = support.characterId;
                info.BaseInfo.StageLevel = character.StageLevel;
                info.BaseInfo.GrowthLevel = character.GrowthLevel;
                info.BaseInfo.Fighting = player.level * GangBattleFightingPerLevel;
                list.GetSupports().Add(info);
                if (member.playerId == playerId)
                {
                    list.SelfSupportTime = SupportSeconds(support);
                    list.SelfIncome = SupportIncome(support);
                }
            }
        }
        SendToPlayer(playerId, list);
    }

    /// <summary>Answers a gang support request of the playing player; false when the message is not the support's.</summary>
    public bool HandleGangSupport(GameServerConnection connection, GameServerPlayer player, Message message)
    {
        lock (_lock)
        {
            GameServerGang gang = FindGangOf(player.playerId);
            GameServerGangSupport support;
            _gangSupports.TryGetValue(player.playerId, out support);
            GangOperationResult result;
            if (message is ReqGangStartSupportMessage)
            {
                int characterId = ((ReqGangStartSupportMessage)message).CharacterId;
                result = gang == null ? GangOperationResult.GangNotExist
                    : support != null ? GangOperationResult.AlreadySupport
                    : !GetCharacters(player).ContainsKey(characterId) ? GangOperationResult.CharacterNotExist
                    : GangOperationResult.Success;
                if (result == GangOperationResult.Success)
                {
                    support = new GameServerGangSupport();
                    support.characterId = characterId;
                    support.since = Now;
                    _gangSupports.Add(player.playerId, support);
                }
                SendGangResult(player.playerId, GangOperation.StartSupport, result, gang == null ? 0 : gang.gangId);
            }
            else if (message is ReqGangStopSupportMessage)
            {
                result = support == null ? GangOperationResult.InvalidParam
                    : SupportSeconds(support) < _config.gangSettings.GetConfigById(1).SupportCd ? GangOperationResult.SupportInCD
                    : GangOperationResult.Success;
                if (result == GangOperationResult.Success)
                {
                    connection.ChangeAttribute(PlayerAttributeType.Gold, player.gold + SupportIncome(support));
                    _gangSupports.Remove(player.playerId);
                }
                SendGangResult(player.playerId, GangOperation.FinishSupport, result, gang == null ? 0 : gang.gangId);
            }
            else
            {
                return false;
            }
            if (result == GangOperationResult.Success && gang != null)
            {
                SendGangStateToMembers(gang);
            }
            return true;
        }
    }
}

public partial class GameServerConnection
{
    private bool HandleGangSupport(Message message)
    {
        return _state.HandleGangSupport(this, _player, message);
    }
}
