// Stand-in for the game server's characters: each player's unlocked characters (stage, growth level; their
// equipment is the equipment store's, GameServerEquipment.cs), kept from character creation (the default fighting
// character of CharacterSetting) and sent before game start (ResCharacterListMessage); a stage up takes the cost of the character's current
// stage row (CharacterRankupConfig.RankupItem: attribute items below 10 from the player's record) and tells the
// new stage (ResCharacterInfoMessage). Refused requests (a locked character, the highest stage, a cost not
// met) change nothing and are logged. A locked character is unlocked from its pieces (CharacterConfig PiecesId, PiecesCount
// taken from the bag) and told (ResCharacterInfoMessage). A stage up or an unlock may activate soul abilities (GameServerSoulAbility.cs).
// The other players online on the server, with their characters, are sent at game start and to ReqPlayerSync (the Main scene shows them).
// The assist skills that the player takes into his battles (ids of the assist skill table) are kept, enabled and disabled on request.
using System;
using System.Collections.Generic;

public partial class GameServerState
{
    private Dictionary<long, Dictionary<int, CharacterBaseInfo>> _characters = new Dictionary<long, Dictionary<int, CharacterBaseInfo>>(); // by player id, then character id
    private Dictionary<long, List<int>> _assistSkills = new Dictionary<long, List<int>>(); // by player id: the assist skills he takes into battle

    /// <summary>The player's assist skills taken into battle (each connection locks it while it works on it).</summary>
    public List<int> GetAssistSkills(long playerId)
    {
        lock (_lock)
        {
            List<int> skills;
            if (!_assistSkills.TryGetValue(playerId, out skills))
            {
                skills = new List<int>();
                _assistSkills.Add(playerId, skills);
            }
            return skills;
        }
    }

    /// <summary>The player's unlocked characters by id (each connection locks it while it works on it); a new player has the default fighting character.</summary>
    public Dictionary<int, CharacterBaseInfo> GetCharacters(GameServerPlayer player)
    {
        lock (_lock)
        {
            Dictionary<int, CharacterBaseInfo> characters;
            if (!_characters.TryGetValue(player.playerId, out characters))
            {
                characters = new Dictionary<int, CharacterBaseInfo>();
                int charId = _config.characterSetting.GetConfigById(1).DefaultFightCharacter;
                characters.Add(charId, NewCharacter(charId));
                _characters.Add(player.playerId, characters);
            }
            return characters;
        }
    }

    /// <summary>The player as the other players' clients see him (ResPlayerSyncMessage): his record, fight power and characters.</summary>
    public PlayerSyncInfo SyncInfoOf(GameServerPlayer player)
    {
        PlayerSyncInfo info = player.ToSyncInfo();
        info.VipLevel = player.vipLevel;
        info.Fighting = MathUtil.RoundToInt(PlayerPower(player));
        lock (_lock)
        {
            foreach (CharacterBaseInfo character in GetCharacters(player).Values)
            {
                CharacterSyncInfo sync = new CharacterSyncInfo();
                sync.CharacterId = character.CharId;
                sync.StageLevel = character.StageLevel;
                sync.GrowthLevel = character.GrowthLevel;
                sync.Fighting = MathUtil.RoundToInt(CharacterPower(player.playerId, character));
                info.GetCharacterSyncInfo().Add(sync);
            }
        }
        return info;
    }

    public CharacterBaseInfo NewCharacter(int charId)
    {
        CharacterBaseInfo info = new CharacterBaseInfo();
        info.CharId = charId;
        info.GrowthLevel = _config.characterConfig.GetConfigById(charId).GrowthLevel;
        return info;
    }
}

public partial class GameServerConnection
{
    private void StartCharacter()
    {
        ResCharacterListMessage list = new ResCharacterListMessage();
        lock (_player)
        {
            foreach (CharacterBaseInfo character in _state.GetCharacters(_player).Values)
            {
                list.GetCharacterList().Add(WithEquips(character));
            }
        }
        Send(list);
    }

    private void SendAssistSkills()
    {
        ResSkillAssistSkillMessage skills = new ResSkillAssistSkillMessage();
        skills.Info = new AssistSkillInfo();
        lock (_player)
        {
            skills.Info.GetId().AddRange(_state.GetAssistSkills(_player.playerId));
        }
        Send(skills);
    }

    // an assist skill of the table taken into battle, or left out
    private void ChangeAssistSkill(int skillId, bool isEnabled)
    {
        lock (_player)
        {
            List<int> skills = _state.GetAssistSkills(_player.playerId);
            skills.Remove(skillId);
            if (isEnabled && _state.Config.assistConfigs.FindConfigById(skillId) != null)
            {
                skills.Add(skillId);
            }
        }
        SendAssistSkills();
    }

    // the character as the client gets it: with its equipment as the equipment store keeps it
    private CharacterBaseInfo WithEquips(CharacterBaseInfo character)
    {
        character.GetEquips().Clear();
        character.GetEquips().AddRange(_state.GetCharacterEquips(_player.playerId, character.CharId));
        return character;
    }

    // the other players online on the server, whose characters walk in the Main scene
    private void SendPlayerSync()
    {
        ResPlayerSyncMessage sync = new ResPlayerSyncMessage();
        foreach (GameServerPlayer other in _state.FindOnlinePlayers(_player.serverId))
        {
            if (other != _player)
            {
                sync.GetPlayerSyncInfo().Add(_state.SyncInfoOf(other));
            }
        }
        Send(sync);
    }

    private bool HandleCharacter(Message message)
    {
        if (message is ReqPlayerSyncMessage)
        {
            SendPlayerSync();
            return true;
        }
        if (message is ReqGirlEnableAssistSkillMessage || message is ReqGirlDisableAssistSkillMessage)
        {
            bool isEnabled = message is ReqGirlEnableAssistSkillMessage;
            ChangeAssistSkill(isEnabled ? ((ReqGirlEnableAssistSkillMessage)message).AssistSkill : ((ReqGirlDisableAssistSkillMessage)message).AssistSkill, isEnabled);
            return true;
        }
        if (message is ReqCharacterStageUpMessage)
        {
            StageUp(((ReqCharacterStageUpMessage)message).CharId);
            return true;
        }
        if (message is ReqCharacterUnlockMessage)
        {
            Unlock(((ReqCharacterUnlockMessage)message).CharId);
            return true;
        }
        return false;
    }

    private void Unlock(int charId)
    {
        lock (_player)
        {
            CharacterConfig config = _state.Config.characterConfig.FindConfigById(charId);
            Dictionary<int, CharacterBaseInfo> characters = _state.GetCharacters(_player);
            if (config == null || characters.ContainsKey(charId)
                || !TakeItems(new List<ItemInfo> { GameServerState.NewItemInfo(config.PiecesId, config.PiecesCount) }))
            {
                Console.WriteLine("[GameServer] unlock of character {0} refused: unknown, unlocked or its pieces short", charId);
                return;
            }
            CharacterBaseInfo character = _state.NewCharacter(charId);
            characters.Add(charId, character);
            ResCharacterInfoMessage info = new ResCharacterInfoMessage();
            info.ChangeType = (int)CharacterChangedType.Unlock;
            info.Character = WithEquips(character);
            Send(info);
            ActivateSoulAbilities(charId, false);
        }
    }

    private void StageUp(int charId)
    {
        lock (_player)
        {
            CharacterBaseInfo character;
            CharacterRankupConfigs stages = _state.Config.characterStageConfigs;
            if (!_state.GetCharacters(_player).TryGetValue(charId, out character)
                || stages.FindConfigById(CharacterRankupConfig.GetConfigId(charId, character.StageLevel + 1)) == null)
            {
                Console.WriteLine("[GameServer] stage up of character {0} refused: locked or at the highest stage", charId);
                return;
            }
            if (!TakeAttributeItems(stages.GetConfigById(CharacterRankupConfig.GetConfigId(charId, character.StageLevel)).RankupItem))
            {
                Console.WriteLine("[GameServer] stage up of character {0} refused: the cost is not met", charId);
                return;
            }
            character.StageLevel++;
            ResCharacterInfoMessage info = new ResCharacterInfoMessage();
            info.ChangeType = (int)CharacterChangedType.StageUp;
            info.Character = WithEquips(character);
            Send(info);
            ActivateSoulAbilities(charId, false);
        }
    }

    /// <summary>Takes a cost of attribute items (ids below 10 are the PlayerAttributeType of the value) from the
    /// player's record and tells the client; false, taking nothing, when one is short or not an attribute.</summary>
    private bool TakeAttributeItems(ItemNeed[] needs)
    {
        foreach (ItemNeed need in needs)
        {
            if (need.id >= 10 || _player.GetAttribute((PlayerAttributeType)need.id) < need.count)
            {
                return false;
            }
        }
        foreach (ItemNeed need in needs)
        {
            PlayerAttributeType type = (PlayerAttributeType)need.id;
            ChangeAttribute(type, _player.GetAttribute(type) - need.count);
        }
        return true;
    }
}
