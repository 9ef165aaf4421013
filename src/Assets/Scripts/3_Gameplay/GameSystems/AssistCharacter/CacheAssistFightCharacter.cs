/*
 * A plain data holder: for one player id, the character-id list kept for each battle system.
 */
using System.Collections.Generic;

/// <summary>
/// 本地缓存的一个玩家各战斗系统出战的自身辅助角色(角色 id)
/// </summary>
public class CacheAssistFightCharacter
{
    public long playerId;
    public Dictionary<BattleSystemType, List<int>> assistFightCharacterDic = new Dictionary<BattleSystemType, List<int>>();
}
