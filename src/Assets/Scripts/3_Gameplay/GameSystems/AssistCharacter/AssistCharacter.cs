/// <summary>
/// 可以辅助出战的角色: 自身的角色(SelfAssistCharacter)或公会成员支援的角色(GangAssistCharacter)
/// 属性和战力在创建和 UpdateAttribute 时记下, 战力未乘支援角色的加成系数
/// </summary>
public abstract class AssistCharacter
{
    #region member
    protected long _playerId;
    protected int _characterId;
    protected AssistFightState _assistState;
    protected CharacterAttributesMin _attribute = new CharacterAttributesMin();
    protected float _fightPower;
    #endregion

    protected AssistCharacter(long playerId, int characterId)
    {
        _playerId = playerId;
        _characterId = characterId;
    }

    #region property
    /// <summary>
    /// 角色所属的玩家
    /// </summary>
    public long PlayerId
    {
        get { return _playerId; }
    }

    public int CharacterId
    {
        get { return _characterId; }
    }

    /// <summary>
    /// 在当前战斗系统中的出战状态, 由 AssistCharacterMgr 排序时设置
    /// </summary>
    public AssistFightState AssistState
    {
        get { return _assistState; }
        set { _assistState = value; }
    }

    /// <summary>
    /// 角色的属性
    /// </summary>
    public CharacterAttributesMin Attribute
    {
        get { return _attribute; }
    }
    #endregion

    public float GetFightPower()
    {
        return _fightPower;
    }

    public abstract int GetStage();

    public abstract int GetGrowthLevel();

    /// <summary>
    /// 角色所属玩家的等级
    /// </summary>
    public abstract int GetLv();

    /// <summary>
    /// 辅助出战需要支付的金钱
    /// </summary>
    public abstract int GetAssistGold();

    /// <summary>
    /// 辅助技能(角色配置的 SupportAbilityId)的魂能信息
    /// </summary>
    public abstract SoulAbilityInfo GetAssistSoulAbilityInfo();

    /// <summary>
    /// 重新记下属性和战力
    /// </summary>
    public abstract void UpdateAttribute();
}
