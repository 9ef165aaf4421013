/*
 * Settings row for destiny fights: a ConfigId, a BossStage array indexed by difficulty and a
 * player level requirement, plus a bounds-checked BossStage lookup.
 */
using System;
using UnityEngine;

[Serializable]
public class DestinyFightSetting
{
    [SerializeField]
    private int _configId;
    [SerializeField]
    private int[] _bossStage;
    [SerializeField]
    private int _needPlayerLevel; // 开启的玩家等级

    public int ConfigId
    {
        get
        {
            return _configId;
        }
        set
        {
            _configId = value;
        }
    }

    /// <summary>
    /// Read-only: unlike the other properties it has no setter, so outside code cannot change it
    /// through the property.
    /// </summary>
    public int NeedPlayerLevel
    {
        get
        {
            return _needPlayerLevel;
        }
    }

    public int[] BossStage
    {
        get
        {
            return _bossStage;
        }
        set
        {
            _bossStage = value;
        }
    }

    /// <summary>The boss's stage for a difficulty (1 = the first).</summary>
    public int GetBossStage(int difficulty)
    {
        if (_bossStage == null || difficulty < 1 || difficulty > _bossStage.Length)
        {
            return 0;
        }
        // Example: with _bossStage {101, 102, 103}, difficulty 2 reads index 1 and gives 102,
        // while difficulty 0 or 4 gives 0.
        return _bossStage[difficulty - 1];
    }
}
