/// <summary>
/// 自身已激活辅助技能的角色, 辅助出战不用支付金钱
/// </summary>
public class SelfAssistCharacter : AssistCharacter
{
    public SelfAssistCharacter(int characterId)
        : base(Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId, characterId)
    {
        UpdateAttribute();
    }

    Character GetCharacter()
    {
        // Looked up again on every call, so stage and growth level are live, while attributes and
        // power are snapshots taken by UpdateAttribute.
        return Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_characterId);
    }

    public override int GetStage()
    {
        return GetCharacter().Stage;
    }

    public override int GetGrowthLevel()
    {
        return GetCharacter().GrowthLevel;
    }

    public override int GetLv()
    {
        return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
    }

    public override int GetAssistGold()
    {
        return 0;
    }

    public override SoulAbilityInfo GetAssistSoulAbilityInfo()
    {
        CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(_characterId);
        // Unlike the guild version, the real soul-ability level comes from SoulAbilityMgr.
        return Singleton<GameManager>.Instance.SoulAbilityMgr.GetSoulAbilityInfo(_characterId, characterConfig.SupportAbilityId);
    }

    public override void UpdateAttribute()
    {
        // Copies six fields of the final attributes into the compact record. Call this again after
        // the character changes to refresh both them and the fight power.
        Character character = GetCharacter();
        CharacterAttributes attributes = character.FinalAttributes;
        _attribute.hp = attributes.hp;
        _attribute.mp = attributes.mp;
        _attribute.atk = attributes.atk;
        _attribute.def = attributes.def;
        _attribute.sta = attributes.sta;
        _attribute.crit = attributes.crit;
        _fightPower = character.FightAbility;
    }
}
