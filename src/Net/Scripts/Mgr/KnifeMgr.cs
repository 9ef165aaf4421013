/*
 * Tracks the main player's knife: its current id, which packs stage and star as stage * 100 +
 * star, the attributes read from its config, whether an upgrade is affordable, and the skin list
 * with activation states and countdowns. Init subscribes to protocol responses and game events and
 * loads the per-player show-stage cache from disk. The knife info message then seeds the id,
 * rebuilds skins from config, overlays the server's states, starts the one-second tick and raises
 * InitEvent. Upgrade and skin requests are checked locally before sending. The upgrade response
 * moves to the next config and raises OnKnifeChangeEvent. Save writes the show-stage cache back as
 * JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 劲刃管理类
/// </summary>
public class KnifeMgr : GameSystem
{
    /// <summary>
    /// 系统是否开启
    /// </summary>
    private bool _isSystemOpen;

    /// <summary>
    /// 当前劲刃Id
    /// </summary>
    private int _curKnifeId;

    /// <summary>
    /// 当前劲刃皮肤Id
    /// </summary>
    private int _curKnifeSkinId;

    /// <summary>
    /// 上一关Bs因子
    /// </summary>
    private int _percentValue;

    /// <summary>
    /// Created in OnResKnifeInfoMsg. Any earlier timer is cancelled first, and Destroy cancels it,
    /// so one tick timer runs at a time.
    /// </summary>
    private TimerEvent _timer;     //定时器

    /// <summary>
    /// 劲刃属性
    /// </summary>
    private CharacterAttributesMin _attributes = new CharacterAttributesMin();

    /// <summary>
    /// 劲刃皮肤属性
    /// </summary>
    private List<KnifeSkinConfigInfo> knifeSkinConfigList = new List<KnifeSkinConfigInfo>();

    /// <summary>
    /// 劲刃预览
    /// </summary>
    private Transform knifePrew;

    /// <summary>
    /// 劲刃特效预览
    /// </summary>
    private Transform knifeEffectPrew;
    /// <summary>
    /// 是否可升级
    /// </summary>
    private bool _canUpgrade;
    /// <summary>
    /// 劲刃升阶检查列表
    /// </summary>
    List<int>       _relationItemList = new List<int>();
    /// <summary>
    /// 皮肤列表
    /// </summary>
    private List<PlayerKnifeSkinInfo> _skinList = new List<PlayerKnifeSkinInfo>(); 
    /// <summary>
    /// UpdateSkinList casts the server's integer state straight to this enum, so the member order
    /// sets the mapping: 0 Activated, 1 Using, 2 DeActivated.
    /// </summary>
    public enum SkinState
    {
        Activated, // 已激活
        Using, // 使用中
        DeActivated // 未激活
    }

    /// <summary>
    /// PlayerKnifeSkinInfo.UpdateInfo chooses this: a left time of -1 gives Permanent, and any
    /// other value gives TimeBond.
    /// </summary>
    public enum TimeMode
    {
        TimeBond,
        Permanent
    }

    /// <summary>
    /// Raised by UpdateEffect once _attributes has been rebuilt from the current knife config.
    /// </summary>
    public event Callback AttributesChangedEvent;

    /// <summary>
    /// 初始化事件
    /// </summary>
    public event Callback InitEvent;

    /// <summary>
    /// 劲刃发生变化
    /// </summary>
    public event Callback<KnifeChangeType> OnKnifeChangeEvent;

    /// <summary>
    /// Raised on each Tick after every skin countdown has been refreshed, and only while the system
    /// is open.
    /// </summary>
    public event Callback TickEvent;

    /// <summary>
    /// 是否可升级状态发生了变化
    /// </summary>
    public event Callback CanKnifeUpgradeStateChangedEvent;
    /// <summary>
    /// 皮肤列表
    /// </summary>
    public List<PlayerKnifeSkinInfo> SkinList
    {
        get { return _skinList; }
        set { _skinList = value; }
    }

    /// <summary>
    /// 皮肤时间状态阶段发生变化
    /// </summary>
    public event Callback KnifeSkinStagechangeEvent;

    public event Callback KnifeSkinOver;

    /// <summary>
    /// 更新时间状态阶段
    /// </summary>
    private void UpdateKnifeSkinStage()
    {
        if (KnifeSkinStagechangeEvent != null)
        {
            KnifeSkinStagechangeEvent();
        }
    }
    /// <summary>
    /// Becomes true when a knife info message arrives. OnLogin with isInit resets it to false.
    /// </summary>
    public bool IsSystemUnlock
    {
        get { return _isSystemOpen; }
    }

    /// <summary>
    /// 展示阶级，仅用于展示
    /// </summary>
    private int _showStage;

    /// <summary>
    /// 本地缓存的每个角色展示阶级
    /// </summary>
    private Dictionary<long, int> _cachedShowKnifeStageDict;

    /// <summary>
    /// The setter ignores an unchanged value and any stage outside 1..CurStage, and stores an
    /// accepted value in the per-player cache. With CurStage 3, setting 5 is dropped and setting 2
    /// is cached.
    /// </summary>
    public int ShowStage
    {
        get
        {
            return _showStage;
        }
        set
        {
            if (_showStage == value)
            {
                return;
            }
            if (!IsValidStage(value))
            {
                return;
            }
            _showStage = value;
            CacheShowStage();
        }
    }

    /// <summary>
    /// The upper bound follows CurStage, so the valid range grows as the knife is upgraded.
    /// </summary>
    private bool IsValidStage(int stage)
    {
        return stage > 0 && stage <= CurStage;
    }

    /// <summary>
    /// 上一关Bs因子
    /// </summary>
    public int PercentValue
    {
        get { return _percentValue; }
        private set { _percentValue = value; }
    }

    /// <summary>
    /// 当前劲刃等级
    /// </summary>
    public int CurStage
    {
        // Decoded from the packed id, so knife 305 gives stage 3.
        get { return GetSoulPressStage(CurKnifeId); }
    }

    /// <summary>
    /// 根据劲刃Id获取劲刃等级
    /// </summary>
    /// <param name="soulPressId"></param>
    /// <returns></returns>
    public static int GetSoulPressStage(int soulPressId)
    {
        // Integer division drops the star part: 305 / 100 = 3. This relies on the star staying
        // below 100.
        return soulPressId / 100;
    }

    /// <summary>
    /// 劲刃皮肤属性
    /// </summary>
    public List<KnifeSkinConfigInfo> KnifeSkinConfigList
    {
        get { return knifeSkinConfigList; }
    }
    /// <summary>
    /// 当前劲刃星级
    /// </summary>
    public int CurStar
    {
        get { return GetSoulPressStar(CurKnifeId); }
    }

    /// <summary>
    /// 根据劲刃Id获取劲刃星级
    /// </summary>
    /// <param name="soulPressId"></param>
    /// <returns></returns>
    public static int GetSoulPressStar(int soulPressId)
    {
        // The remainder keeps only the star part: 305 % 100 = 5.
        return soulPressId % 100;
    }

    /// <summary>
    /// 根据劲刃阶级、星级获取对应的Id
    /// </summary>
    /// <param name="stage"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public static int GetSoulPressId(int stage, int id)
    {
        // Inverse of the two decoders; the id parameter is the star. Stage 3 and id 5 give 305,
        // and stage 4 and id 0 give 400.
        return stage * 100 + id;
    }

    /// <summary>
    /// Updates only the in-memory dictionary; Save writes it to disk. It needs the dictionary that
    /// LoadLocalCache creates during Init.
    /// </summary>
    private void CacheShowStage()
    {
        var player = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        if (player == null) //player可能还没加载
        {
            return;
        }

        var playerId = player.PlayerId;
        // Overwrites an existing entry or adds a new one, so each player id keeps a single show
        // stage.
        if (_cachedShowKnifeStageDict.ContainsKey(playerId))
        {
            _cachedShowKnifeStageDict[playerId] = ShowStage;
        }
        else
        {
            _cachedShowKnifeStageDict.Add(playerId, ShowStage);
        }
    }
    /// <summary>
    /// 是否可以升级劲刃
    /// </summary>
    public bool CanUpgrade
    {
        get { return _canUpgrade; }
        // The event fires only when the value actually flips, so repeated checks that give the
        // same result stay silent.
        private set
        {
            if (_canUpgrade == value)
            {
                return;
            }
            _canUpgrade = value;
            if(CanKnifeUpgradeStateChangedEvent != null)
            {
                CanKnifeUpgradeStateChangedEvent();
            }
        }
    }
    /// <summary>
    /// 是否已经满级了
    /// </summary>
    public bool IsMaxLevel
    {
            get
            {
                // Delegates to the knife config table, which decides whether the current id is its
                // last entry.
                return Singleton<ConfigManager>.Instance.KnifeConfig.IsLast(CurKnifeId);
            }
    }
    /// <summary>
    /// 当前劲刃皮肤Id
    /// </summary>
    public int CurKnifeSkinId
    {
        get 
        {
            // Zero is what GetCurentKnifeSkinId returns when no skin is in the Using state, and it
            // is also the value before the first info message.
            if (_curKnifeSkinId == 0 && Global.DEBUG)
            {
                Debug.LogWarning("_curKnifeSkinId not init");
            }
            return _curKnifeSkinId;
        }
        set
        {
            if (_curKnifeSkinId == value)
            {
                return;
            }
            _curKnifeSkinId = value;
        }
    }
    /// <summary>
    /// 当前劲刃ID
    /// </summary>
    public int CurKnifeId
    {
        get 
        {
            // A zero id, seen before the first info message or after OnLogin, falls back to the
            // config's FirstId, so CurStage and CurStar are computed from a real config id.
            if (_curKnifeId == 0)
            {
                return Singleton<ConfigManager>.Instance.SoulPressConfig.FirstId;
            }
            return _curKnifeId; 
        }
        // On change, rebuilds _relationItemList from the new config's NeedItem ids.
        // OnItemInfoChanged uses that list to decide which item changes trigger a new upgrade
        // check.
        private set 
        {
            if (_curKnifeId == value)
            {
                return;
            }
            _curKnifeId      = value;
            _relationItemList.Clear();
            KnifeConfig config = GetknifeConfig(_curKnifeId);
            ItemNeed[] need = config.NeedItem;
            for (int i = 0; i < need.Length; i++)
            {
                _relationItemList.Add(need[i].id);
            }

        }
    }

    /// <summary>
    /// 本阶级下的最大星级。如果下一个等级不是本阶级的，那么当前就是
    /// </summary>
    public int CurStageMaxStar
    {
        // Walks upward from the current id until FindSoulSuppressConfig returns null, then returns
        // the star of the last id that exists. At 302, with 303 and 304 present and 305 missing,
        // this gives 4.
        get
        {
            var maxStar = 0;
            var id = CurKnifeId;
            while (true)
            {
                id++;
                var tempConfig = FindSoulSuppressConfig(id);
                if (tempConfig == null)
                {
                    maxStar = GetSoulPressStar(id - 1);
                    break;
                }
            }
            return maxStar;
        }
    }

    /// <summary>
    /// 当前阶级是否已是最大星级
    /// </summary>
    public bool IsCurMaxStar
    {
        get
        {
            // True when no config exists for the next id. At 304 with 305 missing, this is true.
            var tempConfig = FindSoulSuppressConfig(CurKnifeId + 1);
            return tempConfig == null;
        }
    }

    /// <summary>
    /// 劲刃属性
    /// </summary>
    public CharacterAttributesMin Attributes
    {
        get { return _attributes; }
    }

    /// <summary>
    /// Reads the attributes of whichever config GetNextLevelSoulPressConfig picks. At the last
    /// config that is the current one.
    /// </summary>
    public CharacterAttributesMin NextAttributes
    {
        get
        {
            KnifeConfig config = GetNextLevelSoulPressConfig(CurKnifeId);
            return config.Attributes;
        }
    }

    /// <summary>
    /// At the table's last id this returns that same config. Otherwise it probes id + 1, and if
    /// that is missing (end of a stage) it loads star 0 of the stage after CurKnifeId. For example,
    /// 304 with no 305 gives 400.
    /// </summary>
    private KnifeConfig GetNextLevelSoulPressConfig(int soulPressId)
    {
        var isMaxStage = Singleton<ConfigManager>.Instance.KnifeConfig.IsLast(soulPressId);
        var nextConfigId = isMaxStage ? soulPressId : soulPressId + 1;
        var nextConfig = FindSoulSuppressConfig(nextConfigId);
        if (nextConfig == null)
        {
            var nextStage = GetSoulPressStage(CurKnifeId) + 1;
            var firstId = GetSoulPressId(nextStage, 0);
            nextConfig = GetknifeConfig(firstId);
        }
        return nextConfig;
    }

    /// <summary>
    /// Same choice as GetNextLevelSoulPressConfig, but it returns the id instead of the config. 302
    /// gives 303 when 303 exists, and 304 gives 400 when 305 does not.
    /// </summary>
    public int GetNextLevelId(int soulPressId)
    {
        var isMaxStage = Singleton<ConfigManager>.Instance.KnifeConfig.IsLast(soulPressId);
        var nextConfigId = isMaxStage ? soulPressId : soulPressId + 1;
        var nextConfig = FindSoulSuppressConfig(nextConfigId);
        if (nextConfig == null)
        {
            var nextStage = GetSoulPressStage(CurKnifeId) + 1;
            var firstId = GetSoulPressId(nextStage, 0);
            return firstId;
        }
        return nextConfigId;
    }

    /// <summary>
    /// Detaches protocol and game event handlers, cancels the tick timer, empties both skin lists
    /// and drops the preview references.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            Protocol proto = net.Protocol;
            proto.OnResKnifeSkinMessage -= OnResKnifeSkinMsg;
            proto.OnResKnifeUpgradeMessage -= OnResKnifeUpgradeMsg;
            proto.OnResKnifeInfoMessage -= OnResKnifeInfoMsg;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gameMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
            gameMgr.Battle.OnBattleEndEvent -= ClearList;
        }
        ClearList();

        _skinList.Clear();
        knifeSkinConfigList.Clear();

        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }

        knifePrew               = null;
        knifeEffectPrew         = null;
    }

    /// <summary>
    /// Must run before any ShowStage write or GetCachedShowStage call, because LoadLocalCache at
    /// its end creates the cache dictionary those use.
    /// </summary>
    public override void Init()
    {
        
        Protocol proto = Singleton<UnityNetWork>.Instance.Protocol;
        proto.OnResKnifeInfoMessage   += OnResKnifeInfoMsg;
        proto.OnResKnifeUpgradeMessage += OnResKnifeUpgradeMsg;
        proto.OnResKnifeSkinMessage      += OnResKnifeSkinMsg;
        // The skin config response fills knifeSkinConfigList and PercentValue, which
        // ShowRewardItem and PercentValue read.
        proto.OnResKnifeSkinConfigMessage += OnResKnifeSkinConfig;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
            gameMgr.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
            gameMgr.Battle.OnBattleEndEvent += ClearList;
        }
        LoadLocalCache();
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
    }

    /// <summary>
    /// On an initial login this clears the unlock flag, upgrade flag, id and attributes. Skins, the
    /// timer and the show-stage cache are left as they are until the next info message.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        _isSystemOpen = false;
        // The field is set directly, so no CanKnifeUpgradeStateChangedEvent fires during the
        // reset.
        _canUpgrade   = false;
        _curKnifeId = 0;
        _attributes.Clear();
    }

    /// <summary>
    /// 当物品发生变化 更新状态
    /// </summary>
    /// <param name="itemInfo"></param>
    /// <param name="count"></param>
    private void OnItemInfoChanged(ItemInfo itemInfo, int count)
    {
        // Only items needed by the current config's upgrade cost can change the result, so other
        // items are skipped.
        if (!_relationItemList.Contains(itemInfo.ItemId))
        {
            return;
        }
        UpdateUpgadeNotice();
    }

    /// <summary>
    /// 更新解锁状态
    /// </summary>
    private void UpdateUnlockState()
    {
        // Runs on every knife info message. It marks the system open and reports the Knife system
        // as unlocked to SystemUnLockMgr.
        _isSystemOpen = true;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Knife, true, 0);
        UpdateUpgadeNotice();
    }

    private void OnCharacterInfoChanged(Character character, CharacterChangedType changeType)
    {
        if (!_isSystemOpen)
        {
            return;
        }
        // Only a stage-up or an unlock recomputes the upgrade flag; other character changes are
        // ignored while the system is open.
        if (CharacterChangedType.StageUp == changeType || changeType == CharacterChangedType.Unlock)
        {
            UpdateUpgadeNotice();
        }
    }

    private void UpdateUpgadeNotice()
    {
        // Any result other than Success, whatever the reason, sets the flag to false.
        CanUpgrade = CanUpgradeKnife() == KnifeUpResult.Success;
    }
    /// <summary>
    /// 收到劲刃信息
    /// </summary>
    /// <param name="message">消息</param>
    private void OnResKnifeInfoMsg(Message message)
    {
        // The order matters. The unlock flag is set first so later checks pass. The id is set
        // before the skins, attributes and show stage that depend on it. InitEvent fires last,
        // once all state is in place.
        ResKnifeInfoMessage msg = message as ResKnifeInfoMessage;

        var soulPressStageId = msg.KnifeStageId;
        // A zero stage id from the server is replaced with the knife config's FirstId.
        if (soulPressStageId == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("server init KnifeStageId is 0");
            }
            soulPressStageId = Singleton<ConfigManager>.Instance.KnifeConfig.FirstId;
        }
        // The upgrade check inside UpdateUnlockState still sees the old id. UpdateUpgadeNotice
        // below runs again with the new one.
        UpdateUnlockState();         
        CurKnifeId = soulPressStageId;
        // Every skin is reset to DeActivated before the server's states are applied, so a skin the
        // message leaves out ends up DeActivated.
        InitSkinList();
        UpdateSkinList(msg.GetSkinList());
        // Taken from the first skin in the Using state, or 0 when none is in use.
        CurKnifeSkinId = GetCurentKnifeSkinId();
        if (_skinList.Count == 0 || _skinList == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("_skinList is null");
            }
        }

        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
        // Schedules Tick with a 1f interval on unscaled time, so skin countdowns keep running
        // while game time is scaled.
        _timer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
        UpdateUpgadeNotice();
        UpdateEffect();
        UpdateKnifeSkinStage();
        // A zero from the cache means no entry, so the current stage is used. A cached stage above
        // CurStage is rejected by the ShowStage setter, and the previous value stays.
        var showStage = GetCachedShowStage();
        ShowStage = showStage == 0 ? CurStage : showStage;

        if (InitEvent != null)
        {
            InitEvent();
        }
    }

    /// <summary>
    /// Replaces the whole skin config list with the message's list. A zero PercentValue is only
    /// logged, then stored as it is.
    /// </summary>
    private void OnResKnifeSkinConfig(Message message)
    {
        ResKnifeSkinConfigMessage msg = message as ResKnifeSkinConfigMessage;

        knifeSkinConfigList = msg.GetKnifeSkinConfigList();
        if(msg.PercentValue == 0 && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find PercentValue:{0}", msg.PercentValue));
        }
        _percentValue = msg.PercentValue;
    }

    /// <summary>
    /// Reuses existing entries by position, rewriting each with the config id, DeActivated and a 0
    /// left time, and appends entries past the current count. With 3 entries and 5 configs, 3 are
    /// rewritten and 2 are added. Entries past the config count are left as they are.
    /// </summary>
    private void InitSkinList()
    {
        List<KnifeSkinConfig> Configlist = Singleton<ConfigManager>.Instance.KnifeSkinConfig.ConfigList;
        for (int i = 0; i < Configlist.Count; i++)
        {
            KnifeSkinConfig config = Configlist[i];
            PlayerKnifeSkinInfo info = null;
            if (i < _skinList.Count)
            {
                info = _skinList[i];
                info.UpdateInfo(config.Id, SkinState.DeActivated, 0);
            }
            else
            {
                PlayerKnifeSkinInfo tempinfo = new PlayerKnifeSkinInfo(config.Id, SkinState.DeActivated, 0);
                _skinList.Add(tempinfo);
            }
        }
    }

    /// <summary>
    /// 根据劲刃皮肤的Id获取劲刃皮肤
    /// </summary>
    /// <returns></returns>
    public PlayerKnifeSkinInfo GetSkin(int id)
    {
        // Linear search by id. It returns null, with a debug warning, when the id is absent.
        for (int i = 0; i < _skinList.Count; i++)
        {
            PlayerKnifeSkinInfo knifeSkin = _skinList[i];
            if (knifeSkin.Id == id)
            {
                return knifeSkin;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find PlayerKnifeSkinInfo:{0} in _skinList", id));
        }
        return null;
    }


    /// <summary>
    /// 更新皮肤状态
    /// </summary>
    /// <param name="infoList"></param>
    private void UpdateSkinList(List<KnifeSkinInfo> infoList)
    {
        // Server entries whose skin id is not in _skinList are skipped. Matches keep their id and
        // take the server's state and left time.
        for (int i = 0; i < infoList.Count; i++)
        {
            KnifeSkinInfo skinInfo = infoList[i];
            PlayerKnifeSkinInfo oldSkin = GetSkin(skinInfo.SkinId);
            if (null != oldSkin)
            {
                oldSkin.UpdateInfo(oldSkin.Id, (SkinState)skinInfo.SkinState, skinInfo.LeftTime);
            }
        }
    }
    /// <summary>
    /// 请求使用劲刃皮肤返回结果
    /// </summary>
    /// <param name="msg"></param>
    private void OnResKnifeSkinMsg(Message msg)
    {
        ResKnifeSkinMessage message = msg as ResKnifeSkinMessage;

        // A nonzero RsultSkin means failure and is only logged. On success this handler changes no
        // local state, CurKnifeSkinId included.
        if (0 != message.RsultSkin)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("use knifeSkin failed:{0}", message.RsultSkin));
            }
            return;
        }
    }

    /// <summary>
    /// 升级结果
    /// </summary>
    /// <param name="message"></param>
    private void OnResKnifeUpgradeMsg(Message message)
    {
        // On Result 0 the id advances to the config GetNextLevelSoulPressConfig picks. Attributes
        // and the upgrade flag are refreshed, and the stages before and after choose the change
        // type. 304 to 400 reports Stage, and 302 to 303 reports Level.
        ResKnifeUpgradeMessage msg = message as ResKnifeUpgradeMessage;
        bool result = msg.Result == 0;
        if (!result)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("upgrade soul press failed:{0}", msg.Result));
            }
            return;
        }
        var oldSoulPressStage = GetSoulPressStage(CurKnifeId);
        KnifeConfig nextConfig = GetNextLevelSoulPressConfig(CurKnifeId);
        CurKnifeId = nextConfig.Id;
        var newSoulPressStage = CurStage;
        UpdateUpgadeNotice();
        UpdateEffect();
        if (OnKnifeChangeEvent != null)
        {
            OnKnifeChangeEvent(oldSoulPressStage != newSoulPressStage ? KnifeChangeType.Stage : KnifeChangeType.Level);
        }
    }

    /// <summary>
    /// 获取当前正在使用的劲刃皮肤
    /// </summary>
    /// <returns></returns>
    private int GetCurentKnifeSkinId()
    {
        // The first Using skin in list order wins. 0 means none is in use.
        for (int i = 0; i < _skinList.Count; i++)
        {
            PlayerKnifeSkinInfo tempSkin = _skinList[i];
            if (SkinState.Using == tempSkin.State)
            {
                return tempSkin.Id;
            }
        }
        return 0;
    }

    /// <summary>
    /// 请求劲刃皮肤时间
    /// </summary>
    /// <param name="skinId"></param>
    public void ReqKnifeTimeOut(int skinId)
    {
        // Sends only the skin id, without checking it against _skinList.
        ReqKnifeTimeOutMessage msg = new ReqKnifeTimeOutMessage();
        msg.SkinId = skinId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// 请求升级劲刃
    /// </summary>
    private void ReqUpgradeKnife()
    {
        ReqKnifeUpgradeMessage req = new ReqKnifeUpgradeMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    /// <summary>
    /// 请求购买或使用劲刃皮肤
    /// </summary>
    /// <param name="skinId"></param>
    /// <param name="dateNum"></param>
    /// <param name="type"></param>
    private void ReqKnifeSkin(int skinId, int dateNum, KnifeSkinType type)
    {
        // The enum is sent as its integer value. ChangeKnifeSkin passes 0 for dateNum when using a
        // skin.
        ReqKnifeSkinMessage msg = new ReqKnifeSkinMessage();
        msg.Skinid = skinId;
        msg.DateNum = dateNum;
        msg.Type = (int)type;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// 尝试升级劲刃，并返回是否可操作
    /// </summary>
    /// <returns></returns>
    public KnifeUpResult UpgradeKnife()
    {
        // The request is sent only on Success, but the result is always returned so callers can
        // show the reason.
        KnifeUpResult ret = CanUpgradeKnife();
        if (ret == KnifeUpResult.Success)
        {
            ReqUpgradeKnife();
        }
        return ret;
    }

    /// <summary>
    /// 能否升级劲刃
    /// </summary>
    /// <returns></returns>
    public KnifeUpResult CanUpgradeKnife()
    {
        // Checks run in order (system open, not max level, config present, items enough), and the
        // first one that fails gives the result.
        if (!_isSystemOpen)
        {
            return KnifeUpResult.NotOpen;
        }

        if (IsMaxLevel)
        {
            return KnifeUpResult.MaxLevel;
        }
        KnifeConfig config = GetknifeConfig(CurKnifeId);
        if (config == null)
        {
            return KnifeUpResult.InvalidConfig;
        }
        ItemNeed[] need = config.NeedItem;
        // Each required item is compared with its owned count. Needing 10 while holding 9 gives
        // ItemNotEnough, even if the other items are enough.
        foreach (var item in need)
        {
            if (ItemUtil.GetItemCount(item.id) < item.count)
            {
                return KnifeUpResult.ItemNotEnough;
            }
        }

        return KnifeUpResult.Success;
    }

    /// <summary>
    /// 尝试购买皮肤，并反应是否可操作
    /// </summary>
    /// <param name="skinId"></param>
    /// <returns></returns>
    public KnifeSkinBuyResult BuyKnifeSkin(int skinId, ItemInfo info)
    {
        // The skin's Level is compared with CurStage, then info.ItemCount with the player's Soul.
        // info.ItemId is sent as dateNum. With config.Level 3 and CurStage 2, the result is
        // NotEnoughStage and nothing is sent.
        KnifeSkinConfig config = GetKnifeSkinConfig(skinId);

        if (CurStage < config.Level)
        {
            return KnifeSkinBuyResult.NotEnoughStage;
        }

        if (info.ItemCount > Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul)
        {
            return KnifeSkinBuyResult.NotEnoughMoney;
        }

        var dateNum = info.ItemId;
        ReqKnifeSkin(skinId, dateNum, KnifeSkinType.Buy);
        return KnifeSkinBuyResult.Success;
    }


    /// <summary>
    /// 尝试使用皮肤，并反应是否可操作
    /// </summary>
    /// <param name="skinId"></param>
    /// <returns></returns>
    public KnifeSkinChangeResult ChangeKnifeSkin(int skinId)
    {
        // A skin that is already current returns Using. Only a skin in the Activated state passes
        // IsSkinActive, and a Use request is then sent with dateNum 0.
        if (skinId == CurKnifeSkinId)
        {
            return KnifeSkinChangeResult.Using;
        }
        bool isActive = IsSkinActive(skinId);
        if (!isActive)
        {
            return KnifeSkinChangeResult.NotActivated;
        }
        ReqKnifeSkin(skinId, 0, KnifeSkinType.Use);
        return KnifeSkinChangeResult.Success;
    }

    /// <summary>
    /// 是否已经激活
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsSkinActive(int id)
    {
        for (int i = 0; i < _skinList.Count; i++)
        {
            PlayerKnifeSkinInfo skin = _skinList[i];
            // Only the Activated state counts, so a skin whose state is Using returns false here.
            if (skin.Id == id && skin.State == SkinState.Activated)
            {
                return true;
            }
        }
        return false;
    }

    private void Tick()
    {
        // Countdowns and TickEvent stay idle until a knife info message has opened the system.
        if (!_isSystemOpen)
        {
            return;
        }
        UpdateSkinTime();
        if (TickEvent != null)
        {
            TickEvent.Invoke();
        }
    }

    private void UpdateSkinTime()
    {
        if (_skinList.Count == 0)
        {
            return;
        }
        // Each skin recomputes its own remaining time from the system clock, so a missed tick does
        // not make the countdown drift.
        for (int i = 0; i < _skinList.Count; i++)
        {
            PlayerKnifeSkinInfo info = _skinList[i];
            info.UpdateLeftTime();
        }
    }


    /// <summary>
    /// 更新自己的属性效果
    /// </summary>
    private void UpdateEffect()
    {
        // Clearing first means the attributes hold only the current config's values and never add
        // up across upgrades.
        _attributes.Clear();
        var config = GetknifeConfig(CurKnifeId);
        var attr = config.Attributes;
        _attributes.Set(attr);
        if (AttributesChangedEvent != null)
        {
            AttributesChangedEvent();
        }
    }

    /// <summary>
    /// 获取劲刃Id，用于渲染
    /// </summary>
    public int KnifeId 
    {
        get 
        {
            // Packs the skin id and stage as skinId * 10000 + stage: skin 2 at stage 3 gives
            // 20003, and 0 while locked. FightKnifeSkinInfo.FixData and SpawanPreviewKnife split
            // it again with / 10000 and % 10000.
            return IsSystemUnlock ? CurKnifeSkinId * 10000 + CurStage : 0; 
        } 
    }

    /// <summary>
    /// 加载本地缓存
    /// </summary>
    private void LoadLocalCache()
    {
        // Missing or empty text gives an empty dictionary. Otherwise the JSON is parsed as player
        // id to show stage.
        var data = ResourceManager.LoadTextFile("Cache/KnifeCache", ".txt", true);
        if (string.IsNullOrEmpty(data))
        {
            _cachedShowKnifeStageDict = new Dictionary<long, int>();
        }
        else
        {
            _cachedShowKnifeStageDict = JsonConvert.DeserializeObject<Dictionary<long, int>>(data);
        }
    }

    /// <summary>
    /// 保存本地缓存
    /// </summary>
    public override void Save()
    {
        // Skipped when Init has not loaded the cache yet, so no null dictionary is serialized.
        if (_cachedShowKnifeStageDict == null)
        {
            return;
        }
        var json = JsonConvert.SerializeObject(_cachedShowKnifeStageDict);
        ResourceManager.SaveTextFile("Cache/KnifeCache", json, ".txt");
    }

    private int GetCachedShowStage()
    {
        // TryGetValue leaves 0 when the player has no entry, and callers treat 0 as no cached
        // stage.
        var playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        var stage = 0;
        _cachedShowKnifeStageDict.TryGetValue(playerId, out stage);
        return stage;
    }


    /// <summary>
    /// 劲刃的战斗力
    /// </summary>
    public static float GetSoulPressFightPower(CharacterAttributesMin attributes)
    {
        // The weights come from global setting 1. Attack is multiplied by (1 + crit *
        // factor.crit), defence, hp and sta are added with their own factors, and the sum is
        // scaled by 0.02f. With atk 100, def 50, every factor 1 and the rest 0, this gives (100 +
        // 50) * 0.02 = 3.
        GlobalSetting globalSet = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        AttributeFightAbilityFactor factor = globalSet.FightAbilityFactor;
        return (attributes.atk * factor.atk * (1f + attributes.crit * factor.crit) + attributes.def * factor.def + attributes.hp * factor.hp + attributes.sta * factor.sta) * 0.02f;
    }
    public static KnifeConfig GetknifeConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.KnifeConfig.GetConfigById(id);
    }

    /// <summary>
    /// This is the lookup the class null-checks to test whether an id exists, as in CurStageMaxStar
    /// and IsCurMaxStar.
    /// </summary>
    public static KnifeConfig FindSoulSuppressConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.KnifeConfig.FindConfigById(id);
    }

    public static int MaxStage
    {
        get
        {
            return Singleton<ConfigManager>.Instance.KnifeConfig.MaxStage;
        }
    }
    public static KnifeSkinConfig GetKnifeSkinConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.KnifeSkinConfig.GetConfigById(id);
    }

    /// <summary>
    /// Holds one fighter's knife id, scene transforms and actor. The constructor resolves the
    /// prefab path from the packed knife id through FixData.
    /// </summary>
    public class FightKnifeSkinInfo
    {
        private int _index;
        private int _characterId;              // 角色id
        private int _knifeId;                  // 皮肤Id
        private Transform _knifeT;             // 劲刃Transform
        private Transform _knifeEffectT;       // 劲刃特效Transform
        private ActorBasicState _actor;        // Actor
        private string _knifePrefabs;          // 劲刃Prefabs

        /// <summary>
        /// KnifeSkinInfo
        /// </summary>
        /// <param name="index">索引</param>
        /// <param name="characterId">角色Id</param>
        /// <param name="knifeId">劲刃Id</param>
        public FightKnifeSkinInfo(int index, int characterId, int knifeId)
        {
            _index = index;
            _characterId = characterId;
            _knifeId = knifeId;
            _actor = null;
            _knifeT = null;
            _knifeEffectT = null;
            _knifePrefabs = string.Empty;
            FixData();
        }

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// 劲刃Transform
        /// </summary>
        public Transform KnifeT
        {
            get { return _knifeT; }
            set { _knifeT = value; }
        }

        /// <summary>
        /// 劲刃Effect
        /// </summary>
        public Transform KnifeEffectT
        {
            get { return _knifeEffectT; }
            set { _knifeEffectT = value; }
        }

        /// <summary>
        /// Actor
        /// </summary>
        public ActorBasicState Actor
        {
            get { return _actor; }
            set { _actor = value; }
        }

        /// <summary>
        /// 角色Id
        /// </summary>
        public int CharacterId
        {
            get { return _characterId; }
            set { _characterId = value; }
        }

        /// <summary>
        /// 劲刃皮肤Id
        /// </summary>
        public int KnifeId
        {
            get { return _knifeId; }
            set { _knifeId = value; }
        }

        /// <summary>
        /// 劲刃预制体路径
        /// </summary>
        public string KnifePrefabs
        {
            get { return _knifePrefabs; }
        }

        /// <summary>
        /// Drops the scene references but keeps the ids and prefab path, so the same instance can
        /// be filled again.
        /// </summary>
        internal void die()
        {
            _knifeT        = null;
            _knifeEffectT = null;
            _actor        = null;
        }

        /// <summary>
        /// Decodes the skin id as _knifeId / 10000 (20003 gives 2) and stores the resource's prefab
        /// path. A zero knife id, a zero skin id or an empty prefab leaves KnifePrefabs as the
        /// empty string.
        /// </summary>
        private void FixData()
        {
            if (_knifeId == 0)
                return;
            int skinId = _knifeId / 10000;

            if (skinId == 0)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("knifeSkinId is 0");
                }
                return;
            }
            KnifeSkinConfig config = KnifeMgr.GetKnifeSkinConfig(skinId);                                                                                                 
            var resourceId = config.ResourceId;
            ActorSpecialConfig.Config resInfo = ActorSpecialConfig.GetResource(ActorSpecialConfig.ResourceType.Knife, resourceId);
            if (string.IsNullOrEmpty(resInfo.actorPrefab))
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(
                        string.Format("resource by knifeId -> {0} not exists!",
                                      resourceId));
                }
                return;
            }

            _knifePrefabs = resInfo.actorPrefab;
        }
    }

    /// <summary>
    /// 劲刃皮肤ID集合
    /// </summary>
    public class PlayerKnifeSkinInfo
    {

        /// <summary>
        /// 劲刃皮肤Id
        /// </summary>
        private int _id;

        /// <summary>
        /// 劲刃皮肤是否激活
        /// </summary>
        private SkinState _state;

        /// <summary>
        /// 结束时间
        /// </summary>
        private float _overTime;

        /// <summary>
        /// 结束倒计时
        /// </summary>
        private float _overTimeLeft;

        /// <summary>
        /// 皮肤的时间状态
        /// </summary>
        private TimeMode _knifeTimeMode;

        /// <summary>
        /// Delegates to UpdateInfo, so new and reused entries follow the same permanent and
        /// time-bound rules.
        /// </summary>
        public PlayerKnifeSkinInfo(int skinId, SkinState skinState, float leftTime)
        {
            UpdateInfo(skinId, skinState, leftTime);
        }

        public int Id
        {
            get { return _id; }
        }

        public SkinState State
        {
            get { return _state; }
        }

        /// <summary>
        /// 更新剩余时间
        /// </summary>
        public void UpdateLeftTime()
        {
            // Inactive and permanent skins keep their stored times, so only active time-bound
            // skins count down.
            if (State == SkinState.DeActivated || TimeMode == TimeMode.Permanent)
            {
                return;
            }
            // Clamped at 0 so an expired skin shows zero and never a negative time.
            _overTimeLeft = Mathf.Max(0, _overTime - Singleton<TimeManager>.Instance.SystemTime);

        }

        /// <summary>
        /// 更新皮肤状态
        /// </summary>
        /// <param name="skinId">皮肤id</param>
        /// <param name="skinState">皮肤状态</param>
        /// <param name="leftTime">剩余时间</param>
        public void UpdateInfo(int skinId, SkinState skinState, float leftTime)
        {
            _id = skinId;
            _state = skinState;
            // A left time of -1 marks a permanent skin. Any other value is seconds from now: 3600
            // at SystemTime 1000 ends at 4600.
            _knifeTimeMode = (leftTime == -1) ? TimeMode.Permanent : TimeMode.TimeBond;
            // A permanent skin keeps whatever end time and left time the entry already held.
            if (TimeMode == TimeMode.TimeBond)
            {
                _overTime = leftTime + Singleton<TimeManager>.Instance.SystemTime;
                _overTimeLeft = leftTime;
            }
        }

        /// <summary>
        /// 剩余时长，单位秒
        /// </summary>
        public float OverTimeLeft
        {
            get { return _overTimeLeft; }
            set { _overTimeLeft = value; }
        }

        /// <summary>
        /// 皮肤时间状态
        /// </summary>
        public TimeMode TimeMode
        {
            get
            {
                return _knifeTimeMode;
            }
        }

    }

    /// <summary>
    /// Returns unless both the knife and its effect are present, then stops the effect, despawns
    /// the knife and clears both fields.
    /// </summary>
    public void RemovePreviewKnife()
    {

        ActorResourceManager resourceManager = Singleton<ActorResourceManager>.Instance;

        if (knifePrew == null || knifeEffectPrew == null)
        {
            return;
        }

        Singleton<EffectManager>.Instance.StopEffect(knifeEffectPrew);
                
        resourceManager.DespawnEx(knifePrew, 1);
        knifePrew = null;
        knifeEffectPrew = null;



    }

    /// <summary>
    /// Clears any existing preview first, so only one is kept. Decodes the packed KnifeId, spawns
    /// the skin's prefab, marks its ActorFollow as a knife preview and plays the stage's attach
    /// effect parented under knifepos.
    /// </summary>
    public void SpawanPreviewKnife(int KnifeId, Vector3 pos)
    {
        RemovePreviewKnife();


        ActorResourceManager resourceManager = Singleton<ActorResourceManager>.Instance;
        int knifeSkinId = KnifeId / 10000;
        // % 10000 gives the stage, and * 100 makes star 0 of that stage: 20003 gives 3, then 300,
        // the config whose Texture picks the effect.
        int knifeId = KnifeId % 10000 * 100;
        int resourceId = KnifeMgr.GetKnifeSkinConfig(knifeSkinId).ResourceId;

        ActorSpecialConfig.Config resInfo = ActorSpecialConfig.GetResource(ActorSpecialConfig.ResourceType.Knife,
                                                                             resourceId);
        knifePrew = resourceManager.SpawnEx(resInfo.actorPrefab, pos);

        ActorFollow follow = knifePrew.GetComponent<ActorFollow>();
        follow.IsPreview = true;
        follow.KnifeId = KnifeId;
        follow.type = ActorFollowType.Knife;
        follow.ResetSpriteRender();

        ActorAttachEffectConfig config = Singleton<ActorAttachEffectConfig>.Instance;
        ActorAttachEffectConfig.Config effectConfig = config.GetConfig(KnifeMgr.GetknifeConfig(knifeId).Texture);

        knifeEffectPrew = Singleton<EffectManager>.Instance.PlayEffect(effectConfig.fxPrefab, follow.knifepos.position, follow.knifepos.rotation,
                                                           follow.knifepos);
        // Zeroing the local position places the effect exactly on its knifepos parent.
        knifeEffectPrew.localPosition = Vector3.zero;

    }

    private void ClearList()
    {
    }

    /// <summary>
    /// Returns the position in _skinList of the skin with the given id. It returns 0 when either
    /// list is empty or the id is not found, so a miss looks the same as the first entry.
    /// </summary>
    public int ShowRewardItem(int knifeSkinId)
    {
        if (knifeSkinConfigList.Count == 0 || _skinList.Count == 0)
        {
            return 0;
        }
        for(int i =0;i<_skinList.Count;i++)
        {
            if(knifeSkinId == _skinList[i].Id)
            {
                return i;
            }
        }
        return 0;
    }
}
