/*
 * Tracks the player's progress in a staged, starred upgrade system whose state comes from server
 * messages, and exposes it to the UI through properties and events. Init subscribes to protocol
 * and game events and loads a per-player display-stage cache from a local JSON file. The info
 * message sets the current id, unlocks the system, starts the timers and fires InitEvent. Search
 * and upgrade requests are sent only after local checks pass, and their replies update the
 * cooldown, rewards and id. Save writes the cache back to disk, and the preview methods spawn and
 * stop two effects for a chosen stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// A GameSystem whose Init, OnLogin, Save and Destroy overrides subscribe, reset, persist and
/// unsubscribe its state.
/// </summary>
public class ShuluolingMgr : GameSystem
{
    /// <summary>
    /// Only UpdateUnlockState sets this to true and OnLogin resets it; Tick, TickOne, CanSerch,
    /// CanUpgradeSoulPress and IsLoseEfficacy are all gated on it.
    /// </summary>
    bool _isSystemOpen = false;
    /// <summary>
    /// The same instance is kept and refilled by UpdateEffect, so a reference taken from Attributes
    /// sees later changes.
    /// </summary>
    private CharacterAttributesMin _attributes = new CharacterAttributesMin();
    /// <summary>
    /// The search reply clears the old list before swapping in a new one, so anyone still holding
    /// the old reference sees it empty.
    /// </summary>
    public List<ItemInfo> _rewardsList = new List<ItemInfo>();
    bool _isCanSerach = false;
    /// <summary>
    /// A value of 0 means no server id has arrived yet, and the CurSoulPressId getter then falls
    /// back to the config's FirstId.
    /// </summary>
    private int _curSoulPressId = 0;
    private ShuluolingType typeShuLuo;
    private int _leftTimes;
    private int _totalTimes;
    /// <summary>
    /// _effectLeftTime is the remaining cooldown, and _effectEndTime is its end expressed on the
    /// TimeManager.SystemTime clock.
    /// </summary>
    private float _effectLeftTime = 0;
    private float _effectEndTime = 0;
    /// <summary>
    /// _timer drives Tick only while a cooldown is running, and _timeOne drives TickOne from the
    /// first info message onward.
    /// </summary>
    private TimerEvent _timer = null;
    private TimerEvent _timeOne = null;
    bool _canUpgrade = false;

    /// <summary>
    /// Handles returned by PlayEffect for the two preview effects, which RemovePreviewShuLuo stops.
    /// </summary>
    private Transform knifePrew;
    private Transform knifeEffectPrew;

    public event Callback AttributesChangedEvent;
    public event Callback InitEvent;
    public event Callback<ShuluolingChangeType> OnShuluolingChangeEvent;
    public event Callback CanUpgradeShuLuoStateChangedEvent;
    public event Callback CanShuLuoSerachEvent;
    public event Callback ShuLuoLingNumChageEvent;
    public event Callback OnShuLuoCDTimeEvent;
    public event Callback OnRewardShowEvent;
    public event Callback<ShuluolingType> OnShowSearchEvent;


    /// <summary>
    /// Ids of the items required by the current config's NeedItem, rebuilt whenever CurSoulPressId
    /// changes, and used by OnItemInfoChanged to ignore unrelated items.
    /// </summary>
    private List<int> _relationItemList = new List<int>();

    public List<int> RelationItemList
    {
        get { return _relationItemList; }
    }

    public List<ItemInfo> RewardsList
    {
        get { return _rewardsList; }
        set { _rewardsList = value; }
    }

    public ShuluolingType TypeShuLuo
    {
        get { return typeShuLuo; }
        set
        {
            typeShuLuo = value;
        }
    }

    public float EffectLeftTime
    {
        get { return _effectLeftTime; }
        set
        { _effectLeftTime = value; }
    }
    public int LeftTimes
    {
        get { return _leftTimes; }
        set
        {
            _leftTimes = value;
        }
    }
    public int TotalTimes
    {
        get { return _totalTimes; }
        set { _totalTimes = value; }
    }
    public bool IsSystemUnlock
    {
        get
        {
            return _isSystemOpen;
        }
    }

    /// <summary>
    /// The stage chosen for display, and its persisted copy keyed by player id; the dictionary
    /// stays null until LoadLocalCache runs in Init.
    /// </summary>
    private int _showStage = 0;
    private Dictionary<long, int> _cachedShowStageDict;

    public int ShowStage
    {
        get
        {
            return _showStage;
        }
        set
        {
            // A write is ignored when the value is unchanged or outside 1..CurStage. For example,
            // with CurSoulPressId 305 (stage 3), setting 4 leaves the value as it was. An accepted
            // value is written into the in-memory cache, and Save persists it.
            if (_showStage == value) return;
            if (!IsValidStage(value)) return;
            _showStage = value;

            CacheShowStage();
        }
    }

    private bool IsValidStage(int stage)
    {
        if (stage <= 0)
        {
            return false;
        }
        if (stage > CurStage)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// TickOne recomputes this each tick, and the event fires only when the value actually flips.
    /// </summary>
    public bool IsCanSerach
    {
        get
        {
            return _isCanSerach;
        }
        set
        {
            if (_isCanSerach == value)
            {
                return;
            }
            _isCanSerach = value;
            if (CanShuLuoSerachEvent != null)
            {
                CanShuLuoSerachEvent();
            }
        }
    }

    /// <summary>
    /// Only UpdateUpgadeNotice writes this, and listeners are notified only when the value changes.
    /// </summary>
    public bool CanUpgrade
    {
        get { return _canUpgrade; }
        private set
        {
            if (_canUpgrade == value)
            {
                return;
            }
            _canUpgrade = value;
            if (CanUpgradeShuLuoStateChangedEvent != null)
            {
                CanUpgradeShuLuoStateChangedEvent();
            }
        }
    }

    public bool IsMaxLevel
    {
        get
        {
            return Singleton<ConfigManager>.Instance.SpiritCollateralsConfig.IsLast(CurSoulPressId);
        }
    }

    /// <summary>
    /// The getter never returns 0, because before initialisation it returns FirstId and logs a
    /// warning in debug builds. The setter rebuilds _relationItemList from the new id's config.
    /// </summary>
    public int CurSoulPressId
    {
        get
        {
            if (_curSoulPressId == 0)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("_curSoulPressId not init");
                }
                return Singleton<ConfigManager>.Instance.SpiritCollateralsConfig.FirstId;
            }
            return _curSoulPressId;
        }
        private set
        {
            if (_curSoulPressId == value)
            {
                return;
            }

            _curSoulPressId = value;

            // The list is cleared first so that ids needed by the previous level do not remain
            // after the change.
            _relationItemList.Clear();
            SpiritCollateralsConfig conf = GetSoulSuppressConfig(_curSoulPressId);
            ItemNeed[] itemNeedArray = conf.NeedItem;
            for (int i = 0; i < itemNeedArray.Length; i++)
            {
                _relationItemList.Add(itemNeedArray[i].id);
            }
        }
    }

    /// <summary>
    /// The stage is the hundreds part of the id, so id 305 gives stage 3.
    /// </summary>
    public int CurStage
    {
        get
        {
            return GetSoulPressStage(CurSoulPressId);
        }
    }

    /// <summary>
    /// Returns 0 while the system is locked, and otherwise returns the real stage.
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
                return 0;
            }
            return CurStage;
        }
    }

    public int CurStar
    {
        get
        {
            return GetSoulPressStar(CurSoulPressId);
        }
    }

    /// <summary>
    /// Walks upward from the current id until FindSoulSuppressConfig returns null, then takes the
    /// star of the last id that exists. For example, from 302 with 303 and 304 present and 305
    /// missing, the result is 4. The walk stops at the first gap, so it relies on star ids being
    /// consecutive.
    /// </summary>
    public int CurStageMaxStar
    {
        get
        {
            int result = 0;
            int curSoulPressId = CurSoulPressId;
            while (true)
            {
                curSoulPressId++;
                if (FindSoulSuppressConfig(curSoulPressId) == null)
                {
                    result = GetSoulPressStar(curSoulPressId - 1);
                    break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// True when no config exists at the id directly after the current one.
    /// </summary>
    public bool IsCurMaxStar
    {
        get
        {
            return FindSoulSuppressConfig(CurSoulPressId + 1) == null;
        }
    }

    public CharacterAttributesMin Attributes
    {
        get { return _attributes; }
    }

    /// <summary>
    /// At the last id, GetNextLevelSoulPressConfig returns the current config, so at that point
    /// these are the current attributes.
    /// </summary>
    public CharacterAttributesMin NextAttributes
    {
        get
        {
            SpiritCollateralsConfig conf = GetNextLevelSoulPressConfig(CurSoulPressId);
            return conf.Attributes;
        }
    }

    /// <summary>
    /// Undoes each subscription made in Init, and skips a group when its singleton instance is
    /// null.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResSoulCollateralsInfoMessage -= OnResSoulCollateralsInfoMsg;
            protocol.OnResSoulCollateralsSearchMessage -= OnResSoulCollateralsSearchMsg;
            protocol.OnResSoulCollateralsUpMessage -= OnResSoulCollateralsUpMsg;
            protocol.OnResSoulCollaterNumMessage -= OnResSoulCollaterNumMsg;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gm.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gm.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
        }
    }

    /// <summary>
    /// LoadLocalCache must run here, because the info handler reads _cachedShowStageDict and it is
    /// null until this call.
    /// </summary>
    public override void Init()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        gm.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gm.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gm.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;

        protocol.OnResSoulCollateralsInfoMessage += OnResSoulCollateralsInfoMsg;
        protocol.OnResSoulCollateralsSearchMessage += OnResSoulCollateralsSearchMsg;
        protocol.OnResSoulCollateralsUpMessage += OnResSoulCollateralsUpMsg;
        protocol.OnResSoulCollaterNumMessage += OnResSoulCollaterNumMsg;

        LoadLocalCache();
    }

    /// <summary>
    /// Handles the server's full state: the current id, unlock, the cooldown timers, and the
    /// upgrade flag and attributes, then resolves ShowStage and notifies listeners.
    /// </summary>
    private void OnResSoulCollateralsInfoMsg(Message message)
    {
        ResSoulCollateralsInfoMessage msg = message as ResSoulCollateralsInfoMessage;
        // The server sends 0 when no id exists yet, and that is mapped to the first config id.
        CurSoulPressId = msg.CollateralsId == 0 ? Singleton<ConfigManager>.Instance.SpiritCollateralsConfig.FirstId : msg.CollateralsId;

        // 设置为开启
        UpdateUnlockState();

        if (msg.CollateralsId == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("server init lingluoId is 0");
            }
            _curSoulPressId = Singleton<ConfigManager>.Instance.SpiritCollateralsConfig.FirstId;
        }

        // CdTime is added to SystemTime below, so it is treated as using the same units as that
        // clock.
        _effectLeftTime = msg.CdTime;

        if (_timeOne != null)
        {
            _timeOne.Cancel();
            _timeOne = null;
        }
        // Any earlier TickOne timer is cancelled before a new one is created, so repeated info
        // messages never leave two running.
        _timeOne = Singleton<TimerEventMgr>.Instance.Add(0, TickOne, 0, 1f, TimeType.Unscaled);

        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
        if (_effectLeftTime > 0)
        {
            // For example, CdTime 30 with SystemTime 1000 gives an end time of 1030, and Tick
            // counts down against that.
            _effectEndTime = _effectLeftTime + Singleton<TimeManager>.Instance.SystemTime;
            _timer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
        }

        int oldStage = CurStage;

        // UpdateUnlockState has already set _isSystemOpen at this point, which the upgrade check
        // and UpdateEffect both require.
        UpdateUpgadeNotice();
        UpdateEffect();

        // A cached value of 0 means this player has no entry, so the current stage is used
        // instead. A cached stage above CurStage is rejected by the setter. After OnLogin's reset,
        // that rejection leaves ShowStage at 0.
        int cachedShowStage = GetCachedShowStage();
        ShowStage = cachedShowStage == 0 ? CurStage : cachedShowStage;

        // Fired last so that handlers see fully updated state.
        if (InitEvent != null)
        {
            InitEvent();
        }

    }
    /// <summary>
    /// 剩余时间
    /// </summary>
    private void Tick()
    {
        if (!_isSystemOpen)
        {
            return;
        }

        _effectLeftTime = Mathf.Max(0, _effectEndTime - Singleton<TimeManager>.Instance.SystemTime);

        // The timer stops itself on reaching zero, and the event still fires once with the value
        // 0.
        if (_effectLeftTime == 0)
        {
            _timer.Cancel();
            _timer = null;
        }

        if (OnShuLuoCDTimeEvent != null)
        {
            OnShuLuoCDTimeEvent();
        }
    }

    /// <summary>
    /// Search becomes available only when the cooldown is over, attempts remain, and the max level
    /// has not been reached.
    /// </summary>
    private void TickOne()
    {
        if (!_isSystemOpen)
        {
            return;
        }
        if (_effectLeftTime <= 0 && LeftTimes > 0 && !IsMaxLevel)
        {
            IsCanSerach = true;
        }
        else
        {
            IsCanSerach = false;
        }
    }

    /// <summary>
    /// Handles the search reply; a non-zero Result leaves all state untouched.
    /// </summary>
    private void OnResSoulCollateralsSearchMsg(Message message)
    {
        ResSoulCollateralsSearchMessage msg = message as ResSoulCollateralsSearchMessage;

        int result = msg.Result;
        if (result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ResSoulCollateralsSearchMessage fail");
            }
            return;
        }

        _effectLeftTime = msg.CdTime;
        typeShuLuo = (ShuluolingType)msg.Type;

        // Fires before the reward list is replaced, so these handlers still see the previous
        // rewards; OnRewardShowEvent comes after the swap.
        if (OnShowSearchEvent != null)
        {
            OnShowSearchEvent(typeShuLuo);
        }

        // The cooldown timer is restarted in the same way as in the info handler.
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
        if (_effectLeftTime > 0)
        {
            _effectEndTime = _effectLeftTime + Singleton<TimeManager>.Instance.SystemTime;
            _timer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
        }

        _rewardsList.Clear();
        _rewardsList = msg.GetRewardList();

        if (OnRewardShowEvent != null)
        {
            OnRewardShowEvent();
        }

    }

    /// <summary>
    /// Handles a successful upgrade reply by advancing to the next config id, then reports whether
    /// the stage or only the star changed.
    /// </summary>
    private void OnResSoulCollateralsUpMsg(Message message)
    {
        ResSoulCollateralsUpMessage msg = message as ResSoulCollateralsUpMessage;
        int result = msg.Result;
        if (result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ResSoulCollateralsUpMessage faild" + result);
            }
            return;
        }

        // The stage is read before the id changes, so that it can be compared with the new stage
        // afterwards.
        int oldStage = GetSoulPressStage(CurSoulPressId);
        SpiritCollateralsConfig config = GetNextLevelSoulPressConfig(CurSoulPressId);
        CurSoulPressId = config.Id;
        int curStage = CurStage;
        UpdateUpgadeNotice();
        UpdateEffect();

        if (OnShuluolingChangeEvent != null)
        {
            // For example, 305 to 306 reports StarUp, and 305 to 400 (when 306 is missing) reports
            // StageUp.
            OnShuluolingChangeEvent(oldStage != curStage ? ShuluolingChangeType.StageUp : ShuluolingChangeType.StarUp);
        }
    }

    /// <summary>
    /// Writes the fields directly, so the single event here is the only notification for both
    /// counts.
    /// </summary>
    private void OnResSoulCollaterNumMsg(Message message)
    {
        ResSoulCollaterNumMessage msg = message as ResSoulCollaterNumMessage;
        _leftTimes = msg.LeftTimes;
        _totalTimes = msg.TotalTimes;

        if (ShuLuoLingNumChageEvent != null)
        {
            ShuLuoLingNumChageEvent();
        }

    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
    }

    /// <summary>
    /// On an initial login, the fields are reset directly, bypassing the property setters, so no
    /// change events fire. The per-player show-stage cache is kept.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        _isSystemOpen = false;
        _canUpgrade = false;
        _isCanSerach = false;
        _curSoulPressId = 0;
        _attributes.Clear();
        _rewardsList.Clear();
        _showStage = 0;
        _leftTimes = 0;
        _totalTimes = 0;
    }

    /// <summary>
    /// Rechecks the upgrade flag only for items required by the current level.
    /// </summary>
    private void OnItemInfoChanged(ItemInfo itemInfo, int count)
    {
        if (!_relationItemList.Contains(itemInfo.ItemId))
        {
            return;
        }

        UpdateUpgadeNotice();
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (_isSystemOpen)
        {
            return;
        }
    }

    /// <summary>
    /// Marks the system open, reports the unlock to SystemUnLockMgr, and then refreshes the upgrade
    /// flag, which needs the open state.
    /// </summary>
    private void UpdateUnlockState()
    {
        _isSystemOpen = true;
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.ShuLuoLing, true, 0);
        UpdateUpgadeNotice();
    }

    /// <summary>
    /// Only StageUp and Unlock character changes trigger a recheck.
    /// </summary>
    private void OnCharacterInfoChanged(Character character, CharacterChangedType changeType)
    {
        if (!_isSystemOpen)
        {
            return;
        }

        if (changeType == CharacterChangedType.StageUp || changeType == CharacterChangedType.Unlock)
        {
            UpdateUpgadeNotice();
        }
    }

    private void UpdateUpgadeNotice()
    {
        CanUpgrade = CanUpgradeSoulPress() == ShuluolingUpResult.Success;
    }

    /// <summary>
    /// At the last id, this returns that id's own config. Otherwise it tries id + 1, and if that is
    /// missing it moves to star 0 of the next stage. For example, 305 with no 306 gives 400. The
    /// fallback stage is taken from CurSoulPressId rather than from the parameter.
    /// </summary>
    private SpiritCollateralsConfig GetNextLevelSoulPressConfig(int soulPressId)
    {
        bool isLast = Singleton<ConfigManager>.Instance.SpiritCollateralsConfig.IsLast(soulPressId);
        int targetId = isLast ? soulPressId : soulPressId + 1;
        SpiritCollateralsConfig conf = FindSoulSuppressConfig(targetId);
        if (conf == null)
        {
            int newStage = GetSoulPressStage(CurSoulPressId) + 1;
            int soulPressInNewStageId = GetSoulPressId(newStage, 0);
            conf = GetSoulSuppressConfig(soulPressInNewStageId);
        }
        return conf;
    }

    /// <summary>
    /// Both requests carry no payload, and their results arrive through the reply handlers above.
    /// </summary>
    private void ReqUpgradeSoulPress()
    {
        ReqSoulCollateralsLevelUpMessage msg = new ReqSoulCollateralsLevelUpMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }
    private void ReqSoulCollateralsSearch()
    {
        ReqSoulCollateralsSearchMessage msg = new ReqSoulCollateralsSearchMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// 升级
    /// </summary>
    /// <returns></returns>
    public ShuluolingUpResult UpgradeSoulPress()
    {
        ShuluolingUpResult result = CanUpgradeSoulPress();
        if (result == ShuluolingUpResult.Success)
        {
            ReqUpgradeSoulPress();
        }
        return result;

    }
    /// <summary>
    /// Besides checking, this sends the search request when it returns Success. The checks run in
    /// order: open, attempts left, then cooldown.
    /// </summary>
    public ShuluoSerchResult CanSerch()
    {
        if (!_isSystemOpen)
        {
            return ShuluoSerchResult.NotOpen;
        }
        if (LeftTimes <= 0)
        {
            return ShuluoSerchResult.NumNotEnough;
        }
        if (_effectLeftTime > 0)
        {
            return ShuluoSerchResult.TimeNotEnough;
        }
        ReqSoulCollateralsSearch();
        return ShuluoSerchResult.Success;

    }
    /// <summary>
    /// The checks run in order: open, max level, config present, then each NeedItem count against
    /// ItemUtil.GetItemCount. The first failure is returned.
    /// </summary>
    public ShuluolingUpResult CanUpgradeSoulPress()
    {
        if (!_isSystemOpen)
        {
            return ShuluolingUpResult.NotOpen;
        }
        if (IsMaxLevel)
        {
            return ShuluolingUpResult.MaxLevel;
        }

        SpiritCollateralsConfig conf = Singleton<ConfigManager>.Instance.SpiritCollateralsConfig.GetConfigById(CurSoulPressId);
        if (conf == null)
        {
            return ShuluolingUpResult.InvalidSoulPress;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        ItemNeed[] items = conf.NeedItem;
        for (int i = 0; i < items.Length; i++)
        {
            ItemNeed item = items[i];
            if (ItemUtil.GetItemCount(item.id) < item.count)
            {
                return ShuluolingUpResult.ItemNotEnough;
            }
        }
        return ShuluolingUpResult.Success;
    }


    /// <summary>
    /// This depends only on the open flag.
    /// </summary>
    public bool IsLoseEfficacy
    {
        get
        {
            if (!_isSystemOpen)
            {
                return true;
            }
            return false;
        }
    }



    /// <summary>
    /// Clears the attributes, then copies in the current config's attributes when effective. The
    /// event fires even when the attributes are left cleared.
    /// </summary>
    private void UpdateEffect()
    {
        _attributes.Clear();

        bool loseEfficacy = IsLoseEfficacy;

        if (!loseEfficacy)
        {
            CharacterAttributesMin attr = GetSoulSuppressConfig(CurSoulPressId).Attributes;
            _attributes.Set(attr);
        }

        if (AttributesChangedEvent != null)
        {
            AttributesChangedEvent();
        }
    }

    /// <summary>
    /// The file holds a JSON map from player id to show stage. An empty or missing result starts an
    /// empty map.
    /// </summary>
    private void LoadLocalCache()
    {
        string data = ResourceManager.LoadTextFile("Cache/SoulPressCache", ".txt", true);
        if (string.IsNullOrEmpty(data))
        {
            _cachedShowStageDict = new Dictionary<long, int>();
        }
        else
        {
            _cachedShowStageDict = JsonConvert.DeserializeObject<Dictionary<long, int>>(data);
        }
    }

    /// <summary>
    /// Updates or inserts this player's entry in memory only, and returns without doing anything
    /// while PlayerInfo is null.
    /// </summary>
    private void CacheShowStage()
    {
        PlayerBaseInfo info = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        if (info == null)
        {
            return;
        }
        long playerId = info.PlayerId;
        if (_cachedShowStageDict.ContainsKey(playerId))
        {
            _cachedShowStageDict[playerId] = ShowStage;
        }
        else
        {
            _cachedShowStageDict.Add(playerId, ShowStage);
        }
    }

    /// <summary>
    /// Writes the map as compact JSON, and does nothing if Init never loaded it.
    /// </summary>
    public override void Save()
    {
        if (_cachedShowStageDict == null)
        {
            return;
        }
        string data = JsonConvert.SerializeObject(_cachedShowStageDict, Newtonsoft.Json.Formatting.None);
        ResourceManager.SaveTextFile("Cache/SoulPressCache", data, ".txt");
    }

    /// <summary>
    /// TryGetValue leaves the result at 0 when the player has no entry, and callers treat 0 as "not
    /// cached".
    /// </summary>
    private int GetCachedShowStage()
    {
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        int result = 0;
        _cachedShowStageDict.TryGetValue(playerId, out result);
        return result;
    }

    /// <summary>
    /// Ids encode stage * 100 + star. For example, stage 3 star 5 is 305, with 305 / 100 = 3 and
    /// 305 % 100 = 5. The split only holds for stars below 100.
    /// </summary>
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
        return stage * 100 + id;
    }

    /// <summary>
    /// Attack is scaled by a crit term, weighted defence, HP and sta are added, and the sum is
    /// multiplied by 0.02. For example, atk 100 with factor.atk 1, crit 0 and the other terms 0
    /// gives 2.
    /// </summary>
    public static float GetSoulPressFightPower(CharacterAttributesMin attributes)
    {
        GlobalSetting gs = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        AttributeFightAbilityFactor factor = gs.FightAbilityFactor;
        return (attributes.atk * factor.atk * (1 + attributes.crit * factor.crit) + attributes.def * factor.def + attributes.hp * factor.hp + attributes.sta * factor.sta) * 0.02f;
    }

    public static SpiritCollateralsConfig GetSoulSuppressConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.SpiritCollateralsConfig.GetConfigById(id);
    }

    /// <summary>
    /// Unlike GetSoulSuppressConfig, callers here test the result for null to detect a missing id.
    /// </summary>
    public static SpiritCollateralsConfig FindSoulSuppressConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.SpiritCollateralsConfig.FindConfigById(id);
    }

    public static SpiritCollateralsConfig ReturnBuffIdConfig()
    {
        return Singleton<ConfigManager>.Instance.SpiritCollateralsConfig.FindConfigById(Singleton<ConfigManager>.Instance.SpiritCollateralsConfig.FirstId);

    }
    public static int MaxStage
    {
        get
        {
            return Singleton<ConfigManager>.Instance.SpiritCollateralsConfig.MaxStage;

        }
    }
    /// <summary>
    /// 苏鲁岭阶飘带
    /// </summary>
    public static int GetPiaoDaiSkinId(int stage)
    {
        if (stage == 0) return 0;
        int id = GetSoulPressId(stage, 0);
        var config = GetSoulSuppressConfig(id);
        return config.Texture;
    }
    /// <summary>
    /// 苏鲁岭阶圆盘
    /// </summary>
    public static int GetYuanPanSkinId(int stage)
    {
        if (stage == 0)
            return 0;
        int id = GetSoulPressId(stage, 0);
        var config = GetSoulSuppressConfig(id);
        return config.ResourceId;

    }
    /// <summary>
    /// 移除苏鲁岭
    /// </summary>
    public void RemovePreviewShuLuo()
    {
        ActorResourceManager mgr = Singleton<ActorResourceManager>.Instance;

        if (knifePrew == null || knifeEffectPrew == null)
            return;
        Singleton<EffectManager>.Instance.StopEffect(knifePrew);
        Singleton<EffectManager>.Instance.StopEffect(knifeEffectPrew);
    }
    /// <summary>
    /// 生成苏鲁岭苏鲁飘带
    /// </summary>
    public void SpawanPreviewShuLuo(int ShuLuoStage, Vector3 pos, Vector3 pos1, Transform tran1, Transform tran2)
    {
        RemovePreviewShuLuo();
        ActorAttachEffectConfig shopEffects = Singleton<ActorAttachEffectConfig>.Instance;
        int skinId = ShuluolingMgr.GetPiaoDaiSkinId(ShuLuoStage);
        ActorAttachEffectConfig.Config effCfg = shopEffects.GetConfig(skinId);
        knifePrew = Singleton<EffectManager>.Instance.PlayEffect(effCfg.fxPrefab, pos, tran1.rotation, null);

        int pandId = ShuluolingMgr.GetYuanPanSkinId(ShuLuoStage);
        ActorAttachEffectConfig.Config effectCfg = shopEffects.GetConfig(pandId);
        knifeEffectPrew = Singleton<EffectManager>.Instance.PlayEffect(effectCfg.fxPrefab, pos1, tran2.rotation, null);

    }


}
