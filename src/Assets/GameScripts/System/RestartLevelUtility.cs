/*
 * Restarts the current battle content. Any running battle is ended with EndBattle(false); then, by
 * battle system type, a mission level is prepared and started again or a destiny fight is
 * restarted.
 */
using System;

public class RestartLevelUtility
{
    /// <summary>
    /// Other battle system types only end the battle. The level argument is used only for missions.
    /// </summary>
    public static void Restart(int level = 0)
    {
        var battle = Singleton<GameManager>.Instance.Battle;

        if (battle.IsInBattle)
        {
            battle.EndBattle(false);
        }

        var battleSystemType = battle.CurBattleSystemType;
        if (battleSystemType == BattleSystemType.Mission)
        {
            RestartLevel(level);
        }
        else if (battleSystemType == BattleSystemType.Destiny)
        {
            RestartDestiny();
        }
    }

    private static void RestartDestiny()
    {
        var destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
        destinyMgr.StartDestiny();
    }

    private static void RestartLevel(int level)
    {
        // Start level
        var missionMgr = Singleton<GameManager>.Instance.Mission;
        missionMgr.PrepareLevel(level, missionMgr.Difficulty);
        var result = missionMgr.StartLevel();
        // A failed start is only logged, and only in debug builds.
        if (result != StartLevelResult.Success && Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning(
                String.Format("Start level ({0}) failed: {1}.", missionMgr.CurLevel, result));
        }
    }
}
