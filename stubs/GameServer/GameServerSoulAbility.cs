// Stand-in for the game server's soul abilities and skill points. A character's soul abilities (CharacterConfig
// SoulAbilityId, and its support ability SupportAbilityId where it has one) are active, at level 1, once its stage and weapon level meet their ActivateCondition (at game
// start and after a stage up). Upgrading one takes a skill point and Cost * level gold, and needs the weapon at the
// level limit after it (MaxLevel 1: level + 1, else level * MaxLevel). Skill points start full
// (SoulAbilitySetting.RecoverMaxSkillpoint), recover one every SkillPointRecoverSeconds on the stand-in's clock up
// to that, and can be bought for soul (RechargeSkillpoint for RechargeSkillpointCost) while not full. With the
// privilege card, every active ability that its weapon allows goes up a level at once (points short bought). Refused
// requests change nothing and are logged.
using System;
using System.Collections.Generic;

/// <summary>A player's skill points and soul abilities as the stand-in keeps them.</summary>
public class GameServerSoul
{
    public int skillPoint;
    public DateTime recoverFrom;      // when the point being recovered started
    public Dictionary<int, Dictionary<int, int>> abilities = new Dictionary<int, Dictionary<int, int>>(); // character id -> soul ability id -> level
}

public partial class GameServerState
{
    public const int SkillPointRecoverSeconds = 60;

    private Dictionary<long, GameServerSoul> _souls = new Dictionary<long, GameServerSoul>(); // by player id

    /// <summary>The player's skill points and soul abilities (each connection locks the player while it works on them).</summary>
    public GameServerSoul GetSoul(GameServerPlayer player)
    {
        lock (_lock)
        {
            GameServerSoul soul;
            if (!_souls.TryGetValue(player.playerId, out soul))
            {
                soul = new GameServerSoul();
                soul.skillPoint = _config.soulAbilitySetting.GetConfigById(1).RecoverMaxSkillpoint;
                _souls.Add(player.playerId, soul);
            }
            return soul;
        }
    }
}

public partial class GameServerConnection
{
    private void StartSoulAbility()
    {
        lock (_player)
        {
            SendSkillPoint();
            foreach (int charId in _state.GetCharacters(_player).Keys)
            {
                ActivateSoulAbilities(charId, true);
            }
        }
    }

    private bool HandleSoulAbility(Message message)
    {
        if (message is ReqUpgradeSoulAbilityMessage)
        {
            ReqUpgradeSoulAbilityMessage req = (ReqUpgradeSoulAbilityMessage)message;
            UpgradeSoulAbility(req.CharId, req.SoulAbilityId);
        }
        else if (message is ReqBuySkillPointMessage)
        {
            BuySkillPoint();
        }
        else if (message is ReqUpAllSoulAbilityMessage)
        {
            UpAllSoulAbility();
        }
        else if (message is ReqSkillPointMessage)
        {
            lock (_player)
            {
                SendSkillPoint();
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>Activates the character's soul abilities whose condition its stage and weapon now meet; all
    /// active ones are told at game start (isStart, as they are: no change), only the new ones after (activated).</summary>
    private void ActivateSoulAbilities(int charId, bool isStart)
    {
        CharacterBaseInfo character = _state.GetCharacters(_player)[charId];
        GameServerSoul soul = _state.GetSoul(_player);
        Dictionary<int, int> abilities;
        if (!soul.abilities.TryGetValue(charId, out abilities))
        {
            abilities = new Dictionary<int, int>();
            soul.abilities.Add(charId, abilities);
        }
        CharacterConfig characterConfig = _state.Config.characterConfig.GetConfigById(charId);
        List<int> ids = new List<int>(characterConfig.SoulAbilityId);
        if (characterConfig.SupportAbilityId != 0)
        {
            ids.Add(characterConfig.SupportAbilityId);
        }
        foreach (int id in ids)
        {
            SoulAbilityConfig.ActiveCondition condition = _state.Config.soulAbilityConfigs.GetConfigById(id).ActivateCondition;
            bool isNew = !abilities.ContainsKey(id);
            if (isNew && (character.StageLevel < condition.stage || _state.GetCharacterEquips(_player.playerId, charId)[0].Level < condition.equipLevel))
            {
                continue;
            }
            if (isNew)
            {
                abilities.Add(id, 1);
            }
            if (isNew || isStart)
            {
                SendSoulAbility(charId, id, abilities[id], isStart ? SoulAbilityChange.None : SoulAbilityChange.Active);
            }
        }
    }

    private void UpgradeSoulAbility(int charId, int soulAbilityId)
    {
        lock (_player)
        {
            GameServerSoul soul = _state.GetSoul(_player);
            Recover(soul);
            Dictionary<int, int> abilities;
            int level;
            if (!soul.abilities.TryGetValue(charId, out abilities) || !abilities.TryGetValue(soulAbilityId, out level))
            {
                Console.WriteLine("[GameServer] soul ability {0} of character {1} refused: not active", soulAbilityId, charId);
                return;
            }
            SoulAbilityConfig config = _state.Config.soulAbilityConfigs.GetConfigById(soulAbilityId);
            int levelLimit = config.MaxLevel == 1 ? level + 1 : level * config.MaxLevel;
            int gold = config.Cost * level;
            if (levelLimit > _state.GetCharacterEquips(_player.playerId, charId)[0].Level || _player.gold < gold || soul.skillPoint <= 0)
            {
                Console.WriteLine("[GameServer] soul ability {0} of character {1} refused: weapon level, gold or skill point short", soulAbilityId, charId);
                return;
            }
            if (soul.skillPoint >= _state.Config.soulAbilitySetting.GetConfigById(1).RecoverMaxSkillpoint)
            {
                soul.recoverFrom = _state.Now; // recovering starts when the points fall below full
            }
            soul.skillPoint--;
            ChangeAttribute(PlayerAttributeType.Gold, _player.gold - gold);
            abilities[soulAbilityId] = level + 1;
            SendSoulAbility(charId, soulAbilityId, level + 1, SoulAbilityChange.LevelUp);
            SendSkillPoint();
        }
    }

    /// <summary>With the privilege card: every active soul ability that the weapon allows goes up a level, for their
    /// gold and a skill point each; the points short are bought for soul first.</summary>
    private void UpAllSoulAbility()
    {
        lock (_player)
        {
            GameServerSoul soul = _state.GetSoul(_player);
            Recover(soul);
            List<KeyValuePair<int, int>> ups = new List<KeyValuePair<int, int>>(); // character id, soul ability id
            int gold = 0;
            foreach (KeyValuePair<int, Dictionary<int, int>> character in soul.abilities)
            {
                int weaponLevel = _state.GetCharacterEquips(_player.playerId, character.Key)[0].Level;
                foreach (KeyValuePair<int, int> ability in character.Value)
                {
                    SoulAbilityConfig config = _state.Config.soulAbilityConfigs.GetConfigById(ability.Key);
                    if ((config.MaxLevel == 1 ? ability.Value + 1 : ability.Value * config.MaxLevel) <= weaponLevel)
                    {
                        ups.Add(new KeyValuePair<int, int>(character.Key, ability.Key));
                        gold += config.Cost * ability.Value;
                    }
                }
            }
            SoulAbilitySetting setting = _state.Config.soulAbilitySetting.GetConfigById(1);
            int buyTimes = Math.Max(0, (ups.Count - soul.skillPoint + setting.RechargeSkillpoint - 1) / setting.RechargeSkillpoint);
            if (!_state.HasPrivilegeCard(_player.playerId) || ups.Count == 0 || _player.gold < gold || _player.soul < buyTimes * setting.RechargeSkillpointCost)
            {
                Console.WriteLine("[GameServer] upgrading all soul abilities refused: no privilege card, none to upgrade, gold or soul short");
                return;
            }
            if (soul.skillPoint >= setting.RecoverMaxSkillpoint)
            {
                soul.recoverFrom = _state.Now;
            }
            if (buyTimes > 0)
            {
                ChangeAttribute(PlayerAttributeType.Soul, _player.soul - buyTimes * setting.RechargeSkillpointCost);
            }
            soul.skillPoint += buyTimes * setting.RechargeSkillpoint - ups.Count;
            ChangeAttribute(PlayerAttributeType.Gold, _player.gold - gold);
            foreach (KeyValuePair<int, int> up in ups)
            {
                int level = soul.abilities[up.Key][up.Value] + 1;
                soul.abilities[up.Key][up.Value] = level;
                SendSoulAbility(up.Key, up.Value, level, SoulAbilityChange.LevelUp);
            }
            SendSkillPoint();
        }
    }

    private void BuySkillPoint()
    {
        lock (_player)
        {
            GameServerSoul soul = _state.GetSoul(_player);
            Recover(soul);
            SoulAbilitySetting setting = _state.Config.soulAbilitySetting.GetConfigById(1);
            if (soul.skillPoint >= setting.RecoverMaxSkillpoint || _player.soul < setting.RechargeSkillpointCost)
            {
                Console.WriteLine("[GameServer] buying skill points refused: full or soul short");
                return;
            }
            ChangeAttribute(PlayerAttributeType.Soul, _player.soul - setting.RechargeSkillpointCost);
            soul.skillPoint += setting.RechargeSkillpoint;
            SendSkillPoint();
        }
    }

    // the points recovered since recoverFrom, up to full
    private void Recover(GameServerSoul soul)
    {
        int max = _state.Config.soulAbilitySetting.GetConfigById(1).RecoverMaxSkillpoint;
        DateTime now = _state.Now;
        if (soul.skillPoint >= max)
        {
            return;
        }
        int recovered = (int)((now - soul.recoverFrom).TotalSeconds / GameServerState.SkillPointRecoverSeconds);
        soul.skillPoint = Math.Min(max, soul.skillPoint + recovered);
        soul.recoverFrom = soul.recoverFrom.AddSeconds(recovered * GameServerState.SkillPointRecoverSeconds);
    }

    private void SendSkillPoint()
    {
        GameServerSoul soul = _state.GetSoul(_player);
        Recover(soul);
        ResSkillPointMessage message = new ResSkillPointMessage();
        message.SkillPoint = soul.skillPoint;
        if (soul.skillPoint < _state.Config.soulAbilitySetting.GetConfigById(1).RecoverMaxSkillpoint)
        {
            message.RecoverLeftTime = Math.Max(1, GameServerState.SkillPointRecoverSeconds - (int)(_state.Now - soul.recoverFrom).TotalSeconds);
        }
        Send(message);
    }

    private void SendSoulAbility(int charId, int soulAbilityId, int level, SoulAbilityChange change)
    {
        ResSoulAbilityMessage message = new ResSoulAbilityMessage();
        message.CharId = charId;
        message.ChangeType = (int)change;
        message.Info = new SoulAbilityInfo();
        message.Info.Id = soulAbilityId;
        message.Info.SoulAbilityLevel = level;
        Send(message);
    }
}
