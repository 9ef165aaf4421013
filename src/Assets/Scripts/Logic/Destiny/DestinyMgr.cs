using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 宿命副本(BattleSystemType.Destiny): 选中的角色(CharacterId, 即出战角色, 改变时发出 OnFightCharacterChangeEvent)和难度(FightDifficult, 从 1 开始)，
/// 开始宿命战斗(StartDestiny)，宿命战斗结束时发出 DestinyFinishedEvent。
/// 一个角色的各难度是宿命副本关卡表(DestinyFightConfig)中该角色的关卡按 Id 排的顺序；关卡 Id 即战斗关卡(LevelResourceConfig)的 id。
/// </summary>
public class DestinyMgr : GameSystem
{
    public static DestinyFightSetting GetDestinyFightSetting()
    {
        return Singleton<ConfigManager>.Instance.DestinyFightSettings.GetConfigById(1);
    }

    #region member
    private int _characterId;
    private int _fightDifficult = 1;
    #endregion

    #region Event
    public event Callback<int> OnFightCharacterChangeEvent; // 新的出战角色 id
    public event Callback<bool> DestinyFinishedEvent; // 宿命战斗结束，是否胜利
    #endregion

    #region property
    /// <summary>
    /// 选中的宿命角色, 也是出战的角色
    /// </summary>
    public int CharacterId
    {
        get { return _characterId; }
        set
        {
            if (_characterId == value)
            {
                return;
            }
            _characterId = value;
            if (OnFightCharacterChangeEvent != null)
            {
                OnFightCharacterChangeEvent(_characterId);
            }
        }
    }

    /// <summary>
    /// 选中的难度(1 为第一个)
    /// </summary>
    public int FightDifficult
    {
        get { return _fightDifficult; }
        set { _fightDifficult = value; }
    }
    #endregion

    public override void Init()
    {
        Singleton<GameManager>.Instance.Battle.OnBattleFinishedEvent += OnBattleFinished;
    }

    public override void Unit()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleFinishedEvent -= OnBattleFinished;
        }
    }

    public override void OnLogout()
    {
        _characterId = 0;
        _fightDifficult = 1;
    }

    /// <summary>
    /// 以选中的角色和难度开始宿命战斗
    /// </summary>
    public void StartDestiny()
    {
        DestinyFightConfig config = GetDestinyFightConfig(_characterId, _fightDifficult);
        Singleton<GameManager>.Instance.Battle.StartBattle(BattleSystemType.Destiny, config.Id, _characterId, 0f, null, 1);
    }

    private void OnBattleFinished(bool isSuccess)
    {
        if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType != BattleSystemType.Destiny)
        {
            return;
        }
        if (DestinyFinishedEvent != null)
        {
            DestinyFinishedEvent(isSuccess);
        }
    }

    /// <summary>
    /// 角色某难度(1 为第一个)的宿命关卡, 没有时为 null
    /// </summary>
    public static DestinyFightConfig GetDestinyFightConfig(int characterId, int difficulty)
    {
        List<DestinyFightConfig> configList = new List<DestinyFightConfig>();
        foreach (DestinyFightConfig config in Singleton<ConfigManager>.Instance.DestinyFightConfigs.Configs.Values)
        {
            if (config.CharacterID == characterId)
            {
                configList.Add(config);
            }
        }
        configList.Sort(delegate (DestinyFightConfig a, DestinyFightConfig b) { return a.Id.CompareTo(b.Id); });

        if (difficulty < 1 || difficulty > configList.Count)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to find DestinyFightConfig of character {0}, difficulty {1}.", characterId, difficulty));
            }
            return null;
        }
        return configList[difficulty - 1];
    }
}
