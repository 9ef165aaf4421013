/*
 * Unlocking is handed to LevelUnlockSystem through UnlockSystemType and OpenLevel, which reads the
 * setting row SETTING_ID. Once the unlock manager reports the system open, SoulResonanceIds
 * returns every config id; before that it returns an empty list. HasUnlockedSoulResonance is
 * therefore true only when the system is open and the table has rows. The id list is rebuilt on
 * every get.
 */
using System.Collections.Generic;

/// <summary>
/// 灵魂共鸣：玩家等级达到开放等级(灵魂共鸣设置表)时开放，开放后灵魂共鸣表里的共鸣都可以带进战斗。
/// 支持灵魂共鸣的战斗(IsSupport)在准备时选择要带的共鸣(SoulResonanceSelectUtility)。
/// </summary>
public class SoulResonanceMgr : LevelUnlockSystem
{
    public const int SETTING_ID = 1;

    public static SoulResonanceSetting GetSoulResonanceSetting()
    {
        return Singleton<ConfigManager>.Instance.SoulResonanceSetting.GetConfigById(SETTING_ID);
    }

    /// <summary>这种战斗能否带灵魂共鸣：对阵别的玩家的队伍的战斗和宿命</summary>
    public static bool IsSupport(BattleSystemType systemType)
    {
        // Exactly five battle types return true; any other type returns false.
        return systemType == BattleSystemType.Destiny || systemType == BattleSystemType.TopArena || systemType == BattleSystemType.GangBattle
            || systemType == BattleSystemType.Escort || systemType == BattleSystemType.Arena;
    }

    public bool IsSystemOpen
    {
        get { return Singleton<GameManager>.Instance.SystemUnLockMgr.IsSystemUnlock(SystemType.SoulResonance); }
    }

    /// <summary>玩家已解锁的灵魂共鸣，系统未开放时为空</summary>
    public List<int> SoulResonanceIds
    {
        get
        {
            // A new list is built per call, so a caller can change it without affecting other
            // callers.
            List<int> ids = new List<int>();
            if (IsSystemOpen)
            {
                List<SoulResonanceConfig> configs = Singleton<ConfigManager>.Instance.SoulResonanceConfig.ConfigList;
                for (int i = 0; i < configs.Count; i++)
                {
                    ids.Add(configs[i].Id);
                }
            }
            return ids;
        }
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.SoulResonance; }
    }

    protected override int OpenLevel
    {
        get { return GetSoulResonanceSetting().OpenLevel; }
    }

    public bool HasUnlockedSoulResonance()
    {
        return SoulResonanceIds.Count > 0;
    }
}
