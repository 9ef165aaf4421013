/*
 * Tracks the player's soul press level on the client as an id where id / 100 is the stage and id %
 * 100 is the star, with details read from config tables. Server info and upgrade responses set the
 * id, and the unlock state comes from player level or from the info message; each of these paths
 * recomputes upgrade eligibility and the granted attributes, then raises events for listeners. At
 * stage 1 the effect lasts only for a server-given time, counted down by a one-second timer, and
 * the attributes are cleared when it runs out. A display stage chosen by the player is kept per
 * player id in a JSON text cache that Init loads and Save writes. Init must run before the first
 * info message, because that handler reads the cache dictionary Init creates.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class SoulPressMgr : GameSystem
{
    /// <summary>
    /// Set by the player level reaching the configured open level or by any server info message; it
    /// is reset to false only in OnLogin.
    /// </summary>
    private bool _isSystemOpen;

    /// <summary>
    /// Raw id as last applied; 0 means not initialized, and the CurSoulPressId getter then falls
    /// back to the config's first id.
    /// </summary>
    private int _curSoulPressId;

    /// <summary>
    /// Remaining stage-1 effect time, taken from the server and then recomputed by Tick from
    /// _effectEndTime, the absolute TimeManager system time at which it reaches 0.
    /// </summary>
    private float _effectLeftTime;
    private float _effectEndTime;

    private TimerEvent _timer;
    private bool _canUpgrade;

    /// <summary>
    /// Stage picked for display; the ShowStage setter keeps it within 1..CurStage.
    /// </summary>
    private int _showStage;

    /// <summary>
    /// Maps player id to cached display stage, persisted as JSON; it is null until LoadLocalCache
    /// runs in Init.
    /// </summary>
    private Dictionary<long, int> _cachedShowStageDict;

    /// <summary>
    /// Attributes currently granted: emptied whenever the effect is lost, otherwise copied from the
    /// current config.
    /// </summary>
    private CharacterAttributesMin _attributes = new CharacterAttributesMin();

    /// <summary>
    /// Item ids required by the current config, letting OnItemInfoChanged ignore unrelated items;
    /// rebuilt whenever CurSoulPressId changes.
    /// </summary>
    private List<int> _relationItemList = new List<int>();

    public SoulPressMgr()
    {
        // Network handlers are attached at construction, unlike the game events attached in Init;
        // Destroy detaches both kinds.
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResSoulPressInfoMessage += OnResSoulPressInfoMsg;
        protocol.OnResSoulPressUpgradeMessage += OnResSoulPressUpgradeMsg;
    }

    /// <summary>
    /// 属性改变时触发 bool: 突破失效  SoulPressChangeType 改变原因
    /// </summary>
    public event Callback<bool, SoulPressChangeType> AttributesChangedEvent;

    public event Callback EffectStageEchangedEvent;

    public event Callback OnSoulPressInfoEvent;

    public event Callback<SoulPressChangeType> OnSoulPressChangeEvent;
    public event Callback OnSoulPressCDTimeEvent;

    public event Callback CanUpgradeStateChangedEvent;

    /// <summary>
    /// 突破失效
    /// </summary>
    public bool IsLoseEfficacy
    {
        get
        {
            // 系统未开启直接失效不考虑效果时间
            if (!_isSystemOpen)
            {
                return true;
            }

            // Only stage 1 can expire: at id 103 with 0 time left the effect is lost, while at 203
            // it holds whatever the time.
            return _effectLeftTime == 0 && CurStage == 1;
        }
    }

    public bool IsSystemUnlock
    {
        get { return _isSystemOpen; }
    }

    public int ShowStage
    {
        get { return _showStage; }
        set
        {
            if (_showStage == value)
            {
                return;
            }

            // Values outside 1..CurStage are ignored silently and the previous stage is kept.
            if (!IsValidStage(value))
            {
                return;
            }

            _showStage = value;
            // Updates only the in-memory dictionary; Save writes it to the file.
            CacheShowStage();
        }
    }

    private bool IsValidStage(int stage)
    {
        // With CurStage 3, stages 1, 2 and 3 pass; 0 and 4 do not.
        return stage > 0 && stage <= CurStage;
    }

    /// <summary>
    /// 效果剩余时间
    /// </summary>
    public float EffectLeftTime
    {
        get { return _effectLeftTime; }
    }

    /// <summary>
    /// 是否满足升级条件
    /// </summary>
    public bool CanUpgrade
    {
        get { return _canUpgrade; }
        private set
        {
            // CanUpgradeStateChangedEvent fires only when the value flips, not on every
            // recomputation.
            if (_canUpgrade == value)
            {
                return;
            }

            _canUpgrade = value;
            if (CanUpgradeStateChangedEvent != null)
            {
                CanUpgradeStateChangedEvent();
            }
        }
    }

    public bool IsMaxLevel
    {
        get
        {
            return Singleton<ConfigManager>.Instance.SoulPressConfig.IsLast(CurSoulPressId);
        }
    }

	public int CurSoulPressId
	{
        get 
        {
            // An uninitialized id reads as the first configured id, so stage and star queries
            // still work before server info arrives; the field itself stays 0.
            if (_curSoulPressId == 0)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("_curSoulPressId not init");
                }

                return Singleton<ConfigManager>.Instance.SoulPressConfig.FirstId;                
            }
            return _curSoulPressId; 
        }
        private set
        {
            if (_curSoulPressId == value)
            {
                return;
            }

            // Each id change rebuilds the required-item list from the new config's NeedItem
            // entries.
            _curSoulPressId = value;

            // update relation item
            _relationItemList.Clear();
            SoulSuppressConfig config = GetSoulSuppressConfig(_curSoulPressId);
            ItemNeed[] needArr = config.NeedItem;
            for (int i = 0; i < needArr.Length; i++)
            {
                _relationItemList.Add(needArr[i].id);
            }
        }
	}

    /// <summary>
    /// 当前阶
    /// </summary>
    public int CurStage
    {
        // Stage is the hundreds part of the id, e.g. 305 gives 3.
        get { return GetSoulPressStage(CurSoulPressId); }
    }

    /// <summary>
    /// 当前生效阶数
    /// </summary>
    public int EffectStage
    {
        get
        {
            if (!IsSystemUnlock)
            {
                return 0;
            }

            if (IsLoseEfficacy)
            {
                // 突破失效
                return 0;
            }

            return CurStage;
        }
    }

    /// <summary>
    /// 当前星级
    /// </summary>
    public int CurStar
    {
        // Star is the remainder, e.g. 305 gives 5.
        get { return GetSoulPressStar(CurSoulPressId); }
    }

    public int CurStageMaxStar
    {
        get
        {
            int max = 0;
            int id = CurSoulPressId;
            // Walks ids upward until the table has no entry and returns the star of the last id
            // found; e.g. from 103, with 104 and 105 present and 106 absent, it returns 5.
            while (true)
            {
                ++id;
                SoulSuppressConfig config = FindSoulSuppressConfig(id);
                if (config == null)
                {
                    // 下一阶为空，当前阶的星为最高星
                    max = GetSoulPressStar(id - 1);
                    break;
                }
            }
            return max;
        }
    }

    public bool IsCurMaxStar
    {
        get
        {
            // 下一个属性为空说明已经是最后一个了
            SoulSuppressConfig config = FindSoulSuppressConfig(CurSoulPressId + 1);
            return config == null;
        }
    }

    public CharacterAttributesMin Attributes
    {
        get { return _attributes; }
    }

    // 如果满级获取下一阶的第一个
    public CharacterAttributesMin NextAttributes
    {
        get
        {
            // At the very last level GetNextLevelSoulPressConfig returns the current config, so
            // these are the current attributes.
            SoulSuppressConfig config = GetNextLevelSoulPressConfig(CurSoulPressId);
            return config.Attributes;
        }
    }

    public override void Destroy()
    {
        // Each singleton is null-checked before use, and the countdown timer is stopped so that
        // Tick no longer fires.
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResSoulPressInfoMessage -= OnResSoulPressInfoMsg;
            protocol.OnResSoulPressUpgradeMessage -= OnResSoulPressUpgradeMsg;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
        }

        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    public override void Init()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Handlers attached here are removed in Destroy; the cache loaded right after must exist
        // before any info message is handled.
        gameMgr.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;

        LoadLocalCache();
    }

    public override void OnStart(bool isInit)
    {
        // Only the initial start checks the open level; after that the PlayerLevel attribute
        // handler takes over.
        if (!isInit)
        {
            return;
        }

        UpdateSystemOpen();
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // Returns to the pre-server state on a fresh login; _canUpgrade is written directly, so
        // CanUpgradeStateChangedEvent does not fire here.
        _isSystemOpen = false;
        _canUpgrade = false;
        _curSoulPressId = 0;
        _attributes.Clear();
    }

    private void OnItemInfoChanged(ItemInfo itemInfo, int count)
    {
        // Only items required by the current config can change upgrade eligibility.
        if (!_relationItemList.Contains(itemInfo.ItemId))
        {
            return;
        }

        UpdateUpgadeNotice();
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Once open, level changes no longer matter, since only OnLogin sets the flag back to
        // false.
        if (_isSystemOpen)
        {
            return;
        }

        if (type == PlayerAttributeType.PlayerLevel)
        {
            UpdateSystemOpen();
        }
    }

    private void UpdateSystemOpen()
    {
        if (IsMeetOpenLevel())
        {
            UpdateUnlockState();
        }
    }

    private void UpdateUnlockState()
    {
        _isSystemOpen = true;
        // Reports the unlock to the shared unlock manager as well as the local flag, then
        // recomputes eligibility, which now passes the NotOpen check.
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.SoulPress, true);
        UpdateUpgadeNotice();
    }

    /// <summary>
    /// 当前角色的升级数达到开放等级
    /// </summary>
    /// <returns></returns>
    private bool IsMeetOpenLevel()
    {
        // The open level comes from the setting row with id 1.
        int needLv = Singleton<ConfigManager>.Instance.SoulPressSetting.GetConfigById(1).NeedLevel;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        return gameMgr.MainPlayer.PlayerInfo.PlayerLevel >= needLv;
    }

    private void OnCharacterInfoChanged(Character character, CharacterChangedType changeType)
    {
        if (!_isSystemOpen)
        {
            return;
        }

        // Stage-ups and unlocks can change the total character stage that is compared with
        // UpLevelNum.
        if (changeType == CharacterChangedType.StageUp || changeType == CharacterChangedType.Unlock)
        {
            UpdateUpgadeNotice();
        }
    }

    private void UpdateUpgadeNotice()
    {
        CanUpgrade = CanUpgradeSoulPress() == SoulPressUpResult.Success;
    }

    private SoulSuppressConfig GetNextLevelSoulPressConfig(int soulPressId)
    {
        // Uses the same id at the very last level, otherwise id + 1; if id + 1 has no config, the
        // star has run past the stage's end and the next stage's star-0 id is used, e.g. 105 with
        // no 106 gives 200. The stage for that fallback comes from CurSoulPressId, not from the
        // argument.
        bool isLast = Singleton<ConfigManager>.Instance.SoulPressConfig.IsLast(soulPressId);
        int nextLevelId = isLast ? soulPressId : soulPressId + 1;
        SoulSuppressConfig config = FindSoulSuppressConfig(nextLevelId);
        if (config == null)
        {
            int nextStage = GetSoulPressStage(CurSoulPressId) + 1;
            int nextSoulPressId = GetSoulPressId(nextStage, 0);
            config = GetSoulSuppressConfig(nextSoulPressId);
        }
        return config;
    }

    private void OnResSoulPressInfoMsg(Message message)
    {
        ResSoulPressInfoMessage msg = message as ResSoulPressInfoMessage;

        // Any info message marks the system unlocked before the id is applied.
        UpdateUnlockState();

        int soulPressId = msg.SoulPressId;
        // A 0 id from the server falls back to the first configured id.
        if (soulPressId == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("server init soulPressId is 0");
            }
            soulPressId = Singleton<ConfigManager>.Instance.SoulPressConfig.FirstId;
        }

        CurSoulPressId = soulPressId;
        _effectLeftTime = msg.EffectLeftTime;

        // 重置timer
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }

        int stage = CurStage;
        // A countdown starts only at stage 1 with time left; higher stages never expire, and zero
        // time leaves the effect lost at once.
        if (_effectLeftTime > 0 && stage == 1)
        {
            // An absolute end time lets Tick recompute the remaining time each tick, e.g. 30 left
            // at system time 1000 gives an end of 1030.
            _effectEndTime = _effectLeftTime + Singleton<TimeManager>.Instance.SystemTime;
            _timer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 
                                                          max:0, 
                                                          interval: 1.0f, 
                                                          type: TimeType.Unscaled);
        }

        // update upgrade notice
        UpdateUpgadeNotice();

        // 生成一个Attributes
        UpdateEffect(SoulPressChangeType.Breach);

        // default show curLevel stage
        int cachedShowStage = GetCachedShowStage();
        // A cached stage of 0 means nothing is stored for this player, so the current stage is
        // shown; a cached stage above CurStage is rejected by the setter.
        ShowStage = (cachedShowStage == 0) ? CurStage : cachedShowStage;

        // Runs again once ShowStage is set, repeating the unlock report and the eligibility check
        // on the final state.
        UpdateUnlockState();

        if (OnSoulPressInfoEvent != null)
        {
            OnSoulPressInfoEvent();
        }
    }

    private void OnResSoulPressUpgradeMsg(Message message)
    {
        ResSoulPressUpgradeMessage msg = message as ResSoulPressUpgradeMessage;
        // Result 0 means success; any other value leaves local state unchanged.
        bool success = msg.Result == 0;
        if (!success)
        {
            // server计算失败客户端发送时的配置错了。
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("upgrade soul press failed:{0}", msg.Result));
            }
            return;
        }

        // The new id is derived locally from config, not read from the message.
        int oldStage = GetSoulPressStage(CurSoulPressId);
        SoulSuppressConfig newConfig = GetNextLevelSoulPressConfig(CurSoulPressId);
        CurSoulPressId = newConfig.Id;

        int newStage = CurStage;
        // At stage 2 or higher the effect no longer expires, so the stage-1 countdown is stopped.
        if (newStage > 1)
        {
            // 突破情况下取消判断时间
            if (_timer != null)
            {
                _timer.Cancel();
                _timer = null;
            }
        }

        // update upgrade notice
        UpdateUpgadeNotice();

        // The same stage before and after means only the star rose, e.g. 103 to 104; 105 to 200
        // counts as a stage upgrade.
        SoulPressChangeType changeType = (oldStage == newStage) 
                            ? SoulPressChangeType.StarUpgrade 
                            : SoulPressChangeType.StageUpgrade;
       
        UpdateEffect(changeType);

        if (OnSoulPressChangeEvent != null)
        {
            OnSoulPressChangeEvent(changeType);
        }
    }

    private void ReqUpgradeSoulPress()
    {
        ReqSoulPressUpgradeMessage msg = new ReqSoulPressUpgradeMessage();
        // The request carries no fields.
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    public SoulPressUpResult UpgradeSoulPress()
    {
        // The local check gates the request, so nothing is sent unless every condition passes; the
        // result is returned either way.
        SoulPressUpResult result = CanUpgradeSoulPress();
        if (result == SoulPressUpResult.Success)
        {
            ReqUpgradeSoulPress();
        }
        return result;
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure is returned: not open, already at max
    /// level, missing config, total character stage below UpLevelNum, then each required item's
    /// count.
    /// </summary>
    public SoulPressUpResult CanUpgradeSoulPress()
    {
        if (!_isSystemOpen)
        {
            return SoulPressUpResult.NotOpen;
        }

        if (IsMaxLevel)
          {
            return SoulPressUpResult.MaxLevel;
        }

        SoulSuppressConfig config = Singleton<ConfigManager>.Instance.SoulPressConfig.GetConfigById(CurSoulPressId);
        if (config == null)
        {
            return SoulPressUpResult.InvalidSoulPress;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;

        int allCharactersStage = gameMgr.MainPlayer.GetAllCharactersStage();
        if (allCharactersStage < config.UpLevelNum)
        {
            return SoulPressUpResult.StageNotEnough;
        }

        ItemNeed[] needItemArr = config.NeedItem;
        foreach (ItemNeed item in needItemArr)
        {
            // Any one item short of its count fails the whole check; an empty NeedItem array
            // passes.
            if (gameMgr.ItemMgr.GetItemCount(item.id) < item.count)
            {
                return SoulPressUpResult.ItemNotEnough;
            }
        }

        return SoulPressUpResult.Success;
    }

    private void Tick()
    {
        if (!_isSystemOpen)
        {
            return;
        }

        // Clamped at 0, so a tick that lands after the end time still reads zero.
        _effectLeftTime = Mathf.Max(0, _effectEndTime - Singleton<TimeManager>.Instance.SystemTime);

        // At zero the timer stops and UpdateEffect runs; at stage 1 IsLoseEfficacy now reads true,
        // so the attributes are cleared and listeners receive Breach.
        if (_effectLeftTime == 0)
        {
            _timer.Cancel();
            _timer = null;
            UpdateEffect(SoulPressChangeType.Breach);
        }
        // Fires on every tick, the final one included.
        if (OnSoulPressCDTimeEvent != null)
        {
            OnSoulPressCDTimeEvent();
        }
    }

    private void UpdateEffect(SoulPressChangeType changeType)
    {
        // Cleared first so that a lost effect leaves no attributes; otherwise the current config's
        // attributes are copied in.
        _attributes.Clear();
        bool isLoseEfficacy = IsLoseEfficacy;
        if (!isLoseEfficacy)
        {
            CharacterAttributesMin attributes = GetSoulSuppressConfig(CurSoulPressId).Attributes;
            _attributes.Set(attributes);
        }

        if (AttributesChangedEvent != null)
        {
            AttributesChangedEvent(isLoseEfficacy, changeType);
        }
    }

    private void LoadLocalCache()
    {
        string data = ResourceManager.LoadTextFile("Cache/SoulPressCache");
        // A missing or empty cache file starts an empty dictionary.
        if (string.IsNullOrEmpty(data))
        {
            _cachedShowStageDict = new Dictionary<long, int>();
        }
        else
        {
            _cachedShowStageDict = JsonConvert.DeserializeObject<Dictionary<long, int>>(data);
        }
    }

    private void CacheShowStage()
    {
        PlayerBaseInfo info = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        // Skipped when no player info is loaded yet.
        if (info == null)
        {
            return;
        }

        long playerID = info.PlayerId;
        if (_cachedShowStageDict.ContainsKey(playerID))
        {
            _cachedShowStageDict[playerID] = ShowStage;
        }
        else
        {
            _cachedShowStageDict.Add(playerID, ShowStage);
        }
    }

    public override void Save()
    {
        // 使用_cachedShowStageDict表示未初始化，因为角色加载完毕后才会有playerId
        if (_cachedShowStageDict == null)
        {
            return;
        }

        // Writes the whole dictionary, so the entries of every player id stored in it are kept.
        string obj = JsonConvert.SerializeObject(_cachedShowStageDict);
        ResourceManager.SaveTextFile("Cache/SoulPressCache", obj);
    }

    private int GetCachedShowStage()
    {
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        // Stays 0 when the player has no entry, which the info handler reads as nothing stored.
        int cachedStage = 0;
        _cachedShowStageDict.TryGetValue(playerId, out cachedStage);
        return cachedStage;
    }

    public static int GetSoulPressStage(int soulPressId)
    {
        return soulPressId / 100;
    }

    public static int GetSoulPressStar(int soulPressId)
    {
        return soulPressId % 100;
    }

    public static int GetSoulPressId(int stage, int id)
    {
        // Ids pack stage and star as stage * 100 + star, so stars must stay below 100; e.g.
        // GetSoulPressId(3, 5) is 305.
        return stage * 100 + id;
    }

    public static bool EnableSkill(int stage)
    {
        SoulSuppressSetting setting = GetSoulSuppressSetting();
        // True once the stage reaches any condition's threshold; an empty condition list yields
        // false.
        foreach (SoulSuppressSetting.SuppressSkill item in setting.SkillCondition)
        {
            if (stage >= item.soulPressStage)
            {
                return true;
            }
        }

        return false;
    }

    public static float GetSoulPressFightPower(CharacterAttributesMin attributes)
	{
        GlobalSetting settings = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        AttributeFightAbilityFactor factor = settings.FightAbilityFactor;

        // Crit scales only the atk term, as atk * factor.atk * (1 + crit * factor.crit); def, hp
        // and sta are each multiplied by their factor, and the whole sum by 0.02.
        return (attributes.atk * factor.atk * (1 + (float)attributes.crit * factor.crit) + attributes.def * factor.def + attributes.hp * factor.hp + attributes.sta * factor.sta) * 0.02f;
	}

    public static SoulSuppressConfig GetSoulSuppressConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.SoulPressConfig.GetConfigById(id);
    }

    public static SoulSuppressConfig FindSoulSuppressConfig(int id)
    {
        // Used where a missing id has to read as null, as the upward scans test for it.
        return Singleton<ConfigManager>.Instance.SoulPressConfig.FindConfigById(id);
    }

    public static SoulSuppressSetting GetSoulSuppressSetting()
    {
        return Singleton<ConfigManager>.Instance.SoulPressSetting.GetConfigById(1);
    }

    public static int GetSkinId(int stage)
    {
        int defaultId = 0;

        // Stage 0 returns 0; any other stage returns the texture of its star-0 config, e.g. stage
        // 3 reads id 300.
        if (stage == 0)
        {
            return defaultId;
        }

        int soulPressId = GetSoulPressId(stage, 0);
        SoulSuppressConfig config = GetSoulSuppressConfig(soulPressId);
        return config.Texture;
    }
}
