using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 剧情关卡(实验室)：选中的关卡和难度(PrepareLevel)，开始关卡(StartLevel)，每种难度通关到的最后一关(关卡难度 id)，
/// 出战武将(FightingCharacter，登录时为默认出战武将 CharacterSetting.DefaultFightCharacter)。
/// 关卡的场景名字来自 LevelResourceConfig。
/// </summary>
public class MissionMgr : GameSystem
{
    private int _curLevel = 0;
    private int _preLevel = 0; // 最近一次开始的关卡
    private LevelDifficulty _difficulty = LevelDifficulty.Normal;
    private int _fightingCharacter = 0;
    private Dictionary<LevelDifficulty, int> _lastLevelDifficultIds = new Dictionary<LevelDifficulty, int>();

    public event Callback OnCurLevelChangedEvent;
    public event Callback OnDifficultyChangedEvent;
    public event Callback OnLevelRecordChangedEvent; // 通关记录变化
    public event Callback<int> OnFightingCharacterChangedEvent; // 新的出战武将 id

    public int CurLevel
    {
        get { return _curLevel; }
    }

    public int PreLevel
    {
        get { return _preLevel; }
    }

    public LevelDifficulty Difficulty
    {
        get { return _difficulty; }
    }

    /// <summary>主线出战的武将 id</summary>
    public int FightingCharacter
    {
        get { return _fightingCharacter; }
        set
        {
            if (_fightingCharacter == value)
            {
                return;
            }
            _fightingCharacter = value;
            if (OnFightingCharacterChangedEvent != null)
            {
                OnFightingCharacterChangedEvent(_fightingCharacter);
            }
        }
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        _curLevel = 0;
        _preLevel = 0;
        _difficulty = LevelDifficulty.Normal;
        _lastLevelDifficultIds.Clear();
        _fightingCharacter = Singleton<ConfigManager>.Instance.CharacterSetting.GetConfigById(1).DefaultFightCharacter;
    }

    /// <summary>该难度通关到的最后一关的关卡难度 id，没有通关过返回 0</summary>
    public int GetLastLevelDifficultId(LevelDifficulty difficulty)
    {
        int levelDifficultId = 0;
        _lastLevelDifficultIds.TryGetValue(difficulty, out levelDifficultId);
        return levelDifficultId;
    }

    /// <summary>是否通关了第一个场景的第一关(普通难度)</summary>
    public bool IsCompleteFirstLevel()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        LevelConfig firstLevel = configMgr.Scene.GetFirstScene().GetFirstLevel();
        int firstLevelDifficultId = configMgr.Level.GetLevelDifficultId(firstLevel.Id, LevelDifficulty.Normal);
        int lastLevelDifficultId = GetLastLevelDifficultId(LevelDifficulty.Normal);
        return lastLevelDifficultId != 0 && lastLevelDifficultId >= firstLevelDifficultId;
    }

    /// <summary>选中要开始的关卡和难度</summary>
    public void PrepareLevel(int level, LevelDifficulty difficulty)
    {
        if (_curLevel != level)
        {
            _curLevel = level;
            if (OnCurLevelChangedEvent != null)
            {
                OnCurLevelChangedEvent();
            }
        }

        if (_difficulty != difficulty)
        {
            _difficulty = difficulty;
            if (OnDifficultyChangedEvent != null)
            {
                OnDifficultyChangedEvent();
            }
        }
    }

    /// <summary>开始选中的关卡：加载关卡的场景</summary>
    public StartLevelResult StartLevel()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        int levelDifficultId = configMgr.Level.GetLevelDifficultId(_curLevel, _difficulty);
        if (configMgr.LevelDifficulty.FindConfigById(levelDifficultId) == null)
        {
            return StartLevelResult.InvalidLevel;
        }

        LevelResourceConfig levelResourceConfig = Singleton<ResourceManager>.Instance.LoadPrefab<LevelResourceConfig>("LevelResourceConfig");
        if (levelResourceConfig == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("No LevelResourceConfig loaded, can't find the scene of level " + _curLevel);
            }
            return StartLevelResult.InvalidLevel;
        }

        string levelName = levelResourceConfig.GetLevelResource(_curLevel).levelName;
        if (string.IsNullOrEmpty(levelName))
        {
            return StartLevelResult.InvalidLevel;
        }

        _preLevel = _curLevel;
        Singleton<LevelManager>.Instance.StartLevel(levelName);
        return StartLevelResult.Success;
    }
}
