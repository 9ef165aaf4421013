/// <summary>
/// 公会成员设置为支援的角色, 辅助出战按战力支付金钱
/// 支援角色只同步了阶级、成长等级和战力(CharacterSyncInfo), 没有属性和魂能的信息
/// </summary>
public class GangAssistCharacter : AssistCharacter
{
    /// <summary>
    /// Last synced stage, growth level and fighting power. It is refreshed only by UpdateAttribute,
    /// which the constructor calls.
    /// </summary>
    private CharacterSyncInfo _baseInfo;

    public GangAssistCharacter(long playerId, int characterId)
        : base(playerId, characterId)
    {
        UpdateAttribute();
    }

    public override int GetStage()
    {
        return _baseInfo.StageLevel;
    }

    public override int GetGrowthLevel()
    {
        return _baseInfo.GrowthLevel;
    }

    public override int GetLv()
    {
        // Read live from the guild member list on each call, unlike the stored sync info.
        return Singleton<GameManager>.Instance.GangMgr.GetGangMemberInfoByPlayerID(_playerId).Level;
    }

    public override int GetAssistGold()
    {
        // The cost is derived from the stored fighting power, so it follows the last
        // UpdateAttribute.
        return AssistCharacterMgr.CalcuAssitGoldCost(_fightPower);
    }

    public override SoulAbilityInfo GetAssistSoulAbilityInfo()
    {
        // 没有同步魂能等级, 设置为支援的角色按已激活(1 级)的辅助技能
        CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(_characterId);
        SoulAbilityInfo info = new SoulAbilityInfo();
        info.Id = characterConfig.SupportAbilityId;
        info.SoulAbilityLevel = 1;
        return info;
    }

    public override void UpdateAttribute()
    {
        _baseInfo = Singleton<GameManager>.Instance.GangMgr.GetGangSupportCharacterInfo(_playerId).BaseInfo;
        // Power comes straight from the synced value. The inherited attribute record is not filled
        // here and keeps its defaults.
        _fightPower = _baseInfo.Fighting;
    }
}
