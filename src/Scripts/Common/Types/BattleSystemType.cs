/// <summary>
/// 战斗所属的玩法，值即 SystemGlobalConfig 的 Id
/// </summary>
public enum BattleSystemType {
    /// <summary>
    /// Invalid is 0, and the rest count up from 1, so Mission is 1 and Warriors is 15.
    /// </summary>
    Invalid = 0,
    Mission,
    Destiny,
    AdvanceTrial,
    SoulTrial,
    Unlimit,
    MemoryRoad,
    GangActivity,
    WorldBoos,
    TopArena,
    GangBattle,
    Escort,
    Butterfly,
    Arena,
    LimitArena,
    Warriors,
}
