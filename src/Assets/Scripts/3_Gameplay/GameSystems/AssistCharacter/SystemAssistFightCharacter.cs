/*
 * Keeps the ordered assist list for one battle system. AddCharacter appends and, when the list is
 * full, drops the oldest entry, so list order is also eviction order. Two clean-up passes prune
 * the list. FilterGangAssistFightCharacter removes other players' characters that
 * AssistCharacterMgr no longer accepts. RefreshCurFighters runs only after IsFightCharacterChange
 * is set and removes any assist that matches the system's current fighter.
 */
using System.Collections.Generic;

/// <summary>
/// 一个战斗系统当前辅助出战的角色(最多 AssistCharacterMgr.MAX_ASSIST_NUM 个)
/// 该系统的出战角色改变后(IsFightCharacterChange), 刷新时去掉与出战角色相同的辅助角色
/// </summary>
public class SystemAssistFightCharacter
{
    #region member
    private BattleSystemType _systemType;
    private List<AssistCharacter> _fighterList = new List<AssistCharacter>();
    private bool _isFightCharacterChange;
    #endregion

    public SystemAssistFightCharacter(BattleSystemType systemType)
    {
        _systemType = systemType;
    }

    #region property
    public List<AssistCharacter> FighterList
    {
        get { return _fighterList; }
    }

    /// <summary>
    /// 该系统的出战角色是否改变过(还没有刷新辅助角色)
    /// </summary>
    public bool IsFightCharacterChange
    {
        get { return _isFightCharacterChange; }
        set { _isFightCharacterChange = value; }
    }
    #endregion

    public void ClearFighterList()
    {
        _fighterList.Clear();
    }

    /// <summary>
    /// 添加辅助出战的角色, 已满时替换最早出战的
    /// </summary>
    public void AddCharacter(AssistCharacter character)
    {
        // Contains compares with Equals, so a separate object for the same character is not
        // treated as a duplicate unless AssistCharacter's equality says so.
        if (_fighterList.Contains(character))
        {
            return;
        }
        if (_fighterList.Count >= AssistCharacterMgr.MAX_ASSIST_NUM)
        {
            // Example: with MAX_ASSIST_NUM of 2 and list [A, B], adding C removes A and gives [B,
            // C].
            _fighterList.RemoveAt(0);
        }
        _fighterList.Add(character);
    }

    public void DelCharacter(AssistCharacter character)
    {
        _fighterList.Remove(character);
    }

    /// <summary>
    /// 去掉已不能辅助的公会角色(公会支援列表刷新或退出公会后), 返回是否有改变
    /// </summary>
    public bool FilterGangAssistFightCharacter()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        long playerId = gameManager.MainPlayer.PlayerInfo.PlayerId;
        AssistCharacterMgr assistMgr = gameManager.AssistCharacterMgr;
        int removeCount = _fighterList.RemoveAll(delegate (AssistCharacter character)
        {
            // The main player's own characters are never removed here, only those of other
            // players.
            return character.PlayerId != playerId && !assistMgr.IsValidAssistCharacter(character);
        });
        return removeCount > 0;
    }

    /// <summary>
    /// 出战角色改变后, 去掉与当前出战角色相同的辅助角色
    /// </summary>
    public void RefreshCurFighters()
    {
        if (!_isFightCharacterChange)
        {
            return;
        }
        // The flag is cleared before pruning, so repeat calls do nothing until it is set again.
        _isFightCharacterChange = false;

        int curFightId = BattleMgr.GetCurFightCharacterId(_systemType);
        _fighterList.RemoveAll(delegate (AssistCharacter character)
        {
            return character.CharacterId == curFightId;
        });
    }
}
