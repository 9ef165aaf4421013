/// <summary>
/// 选武将列表的一项：一个武将的选中状态，以及它在当前玩法中的情况(Extra：是否用过、剩余血量)。
/// 武将的阶级、成长等级、是否解锁取自 MainPlayer 的武将，碎片进度取自背包。
/// </summary>
public class SelectCharacter
{
    private int _charId;
    private SelectState _state = SelectState.UnSelect;
    /// <summary>
    /// CharacterExtra is a struct (GetExtra fills one without new), so Extra returns a copy and
    /// changes made to that copy are not kept.
    /// </summary>
    private CharacterExtra _extra;

    public SelectCharacter(int charId, CharacterExtra extra)
    {
        _charId = charId;
        _extra = extra;
    }

    public int CharId
    {
        get { return _charId; }
    }

    public SelectState State
    {
        get { return _state; }
        set { _state = value; }
    }

    public CharacterExtra Extra
    {
        get { return _extra; }
    }

    /// <summary>
    /// Looked up on every access, not cached. The properties below expect the id to belong to one
    /// of MainPlayer's characters, as the ids in SelectCharacterMgr.Init do.
    /// </summary>
    private Character Character
    {
        get { return Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_charId); }
    }

    public bool IsUnlock
    {
        get { return Character.IsUnlocked; }
    }

    public int StageLevel
    {
        get { return Character.Stage; }
    }

    public int GrowthLevel
    {
        get { return Character.GrowthLevel; }
    }

    /// <summary>头像的资源 id(武将配置的 ResourceId)</summary>
    public int HeadPotrait
    {
        get { return Singleton<ConfigManager>.Instance.Character.GetConfigById(_charId).ResourceId; }
    }

    /// <summary>解锁所需碎片的收集进度(0~1 以上)</summary>
    public float ChipProgress
    {
        get { return MainPlayer.GetCollectedPiecesPercent(_charId); }
    }

    /// <summary>
    /// Read live, so sorting by fight ability uses current values.
    /// </summary>
    public float FightAbility
    {
        get { return Character.FightAbility; }
    }
}
