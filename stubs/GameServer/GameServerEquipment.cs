// Stand-in for the game server's equipment: each player's characters (those of the character table) wear three
// pieces, weapon, clothes and jewelry, with ids character id * 10 + 1..3, from level 1 of stage 0. A level up
// costs the equipment upgrade table's gold for the current level and may not pass the player's level; at the
// stage's breach level (equipment breach table) the next one is a breach: it also takes the breach items and
// moves to the next stage (whose rank-up row must exist). With a privilege card a piece goes up at once to its
// breach level (or the player's level). The client learns each character's pieces before game start and a
// character's again after a change (ResEquipInfoMessage).
using System;
using System.Collections.Generic;

public partial class GameServerState
{
    private Dictionary<long, Dictionary<int, List<EquipInfo>>> _equips = new Dictionary<long, Dictionary<int, List<EquipInfo>>>(); // by player id, character id

    /// <summary>The player's characters' equipment (copies), by character id.</summary>
    public Dictionary<int, List<EquipInfo>> GetEquips(long playerId)
    {
        lock (_lock)
        {
            Dictionary<int, List<EquipInfo>> copy = new Dictionary<int, List<EquipInfo>>();
            foreach (KeyValuePair<int, List<EquipInfo>> character in Equips(playerId))
            {
                copy.Add(character.Key, CopyEquips(character.Value));
            }
            return copy;
        }
    }

    /// <summary>A character's piece (the stored one, which only the player's connection changes), or null.</summary>
    public EquipInfo FindEquip(long playerId, int characterId, int equipmentId)
    {
        lock (_lock)
        {
            List<EquipInfo> equips;
            if (!Equips(playerId).TryGetValue(characterId, out equips))
            {
                return null;
            }
            return equips.Find(equip => equip.EquipmentId == equipmentId);
        }
    }

    public List<EquipInfo> GetCharacterEquips(long playerId, int characterId)
    {
        lock (_lock)
        {
            return CopyEquips(Equips(playerId)[characterId]);
        }
    }

    private Dictionary<int, List<EquipInfo>> Equips(long playerId)
    {
        Dictionary<int, List<EquipInfo>> characters;
        if (!_equips.TryGetValue(playerId, out characters))
        {
            characters = new Dictionary<int, List<EquipInfo>>();
            foreach (CharacterConfig config in _config.characterConfig.Configs.Values)
            {
                characters.Add(config.Id, NewEquips(config.Id));
            }
            _equips.Add(playerId, characters);
        }
        return characters;
    }

    /// <summary>A character's first pieces: level 1 of stage 0.</summary>
    public static List<EquipInfo> NewEquips(int characterId)
    {
        List<EquipInfo> equips = new List<EquipInfo>();
        for (int slot = 1; slot <= 3; slot++)
        {
            EquipInfo equip = new EquipInfo();
            equip.EquipmentId = characterId * 10 + slot;
            equip.Level = 1;
            equips.Add(equip);
        }
        return equips;
    }

    private static List<EquipInfo> CopyEquips(List<EquipInfo> equips)
    {
        List<EquipInfo> copy = new List<EquipInfo>();
        foreach (EquipInfo equip in equips)
        {
            EquipInfo info = new EquipInfo();
            info.EquipmentId = equip.EquipmentId;
            info.Level = equip.Level;
            info.Stage = equip.Stage;
            copy.Add(info);
        }
        return copy;
    }
}

public partial class GameServerConnection
{
    private bool HandleEquipment(Message message)
    {
        if (message is ReqEquipLevelUpMessage)
        {
            ReqEquipLevelUpMessage levelUp = (ReqEquipLevelUpMessage)message;
            EquipLevelUp(levelUp.CharacterId, levelUp.EquipmentId);
        }
        else if (message is ReqEquipUpToBreachMessage)
        {
            ReqEquipUpToBreachMessage upToBreach = (ReqEquipUpToBreachMessage)message;
            EquipUpToBreach(upToBreach.CharacterId, upToBreach.EquipmentId);
        }
        else
        {
            return false;
        }
        return true;
    }

    // each character's pieces, before game start
    private void SendEquips()
    {
        foreach (KeyValuePair<int, List<EquipInfo>> character in _state.GetEquips(_player.playerId))
        {
            SendEquips(character.Key, character.Value);
        }
    }

    private void SendEquips(int characterId, List<EquipInfo> equips)
    {
        ResEquipInfoMessage info = new ResEquipInfoMessage();
        info.CharacterId = characterId;
        info.SetEquips(equips);
        Send(info);
    }

    private void EquipLevelUp(int characterId, int equipmentId)
    {
        ConfigObject config = _state.Config;
        EquipInfo equip = _state.FindEquip(_player.playerId, characterId, equipmentId);
        if (equip == null || equip.Level + 1 > _player.level)
        {
            Console.WriteLine("[GameServer] {0} can't level up equipment {1}", _player.name, equipmentId);
            return;
        }
        int money = config.equipUpgradeConfig.GetUpgradeNeededMoney(equip.Level);
        EquipmentBreachConfig breach = config.equipBreachConfig.FindConfigById(EquipmentRankupConfig.GetConfigId(equipmentId, equip.Stage));
        bool isBreach = breach != null && equip.Level >= breach.BreachLevel;
        List<ItemInfo> items = new List<ItemInfo>();
        if (isBreach)
        {
            foreach (ItemNeed need in breach.BreachItem)
            {
                items.Add(GameServerState.NewItemInfo(need.id, need.count));
            }
        }
        if (_player.gold < money
            || (isBreach && config.equipStageConfig.FindConfigById(EquipmentRankupConfig.GetConfigId(equipmentId, equip.Stage + 1)) == null)
            || !TakeItems(items))
        {
            Console.WriteLine("[GameServer] {0} can't pay for equipment {1}'s level up", _player.name, equipmentId);
            return;
        }
        ChangeAttribute(PlayerAttributeType.Gold, _player.gold - money);
        equip.Level++;
        if (isBreach)
        {
            equip.Stage++;
        }
        SendEquips(characterId, _state.GetCharacterEquips(_player.playerId, characterId));
    }

    // with a privilege card: at once to the stage's breach level (or the top level), no higher than the player's level
    private void EquipUpToBreach(int characterId, int equipmentId)
    {
        ConfigObject config = _state.Config;
        EquipInfo equip = _state.FindEquip(_player.playerId, characterId, equipmentId);
        if (equip == null || !_state.HasPrivilegeCard(_player.playerId))
        {
            Console.WriteLine("[GameServer] {0} can't level equipment {1} up to its breach", _player.name, equipmentId);
            return;
        }
        EquipmentBreachConfig breach = config.equipBreachConfig.FindConfigById(EquipmentRankupConfig.GetConfigId(equipmentId, equip.Stage));
        int level = Math.Min(breach != null ? breach.BreachLevel : config.globalSetting.GetConfigById(1).MaxPlayerLevel, _player.level);
        int money = 0;
        for (int i = equip.Level; i < level; i++)
        {
            money += config.equipUpgradeConfig.GetUpgradeNeededMoney(i);
        }
        if (level <= equip.Level || _player.gold < money)
        {
            Console.WriteLine("[GameServer] {0} can't pay for equipment {1}'s level up", _player.name, equipmentId);
            return;
        }
        ChangeAttribute(PlayerAttributeType.Gold, _player.gold - money);
        equip.Level = level;
        SendEquips(characterId, _state.GetCharacterEquips(_player.playerId, characterId));
    }
}
