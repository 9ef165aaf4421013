/*
 * Tracks each character's activated soul abilities and the player's skill points, and decides
 * locally whether an upgrade, a skill point purchase or a one-key upgrade of all abilities may be
 * sent to the server. Server messages update this state: ResSoulAbilityMessage adds or re-levels
 * an ability, and ResSkillPointMessage sets the points and the recovery countdown. A repeating
 * timer started on the initial login drives Tick, which reports the countdown and asks the server
 * for the recovered points once it runs out. The system's unlock state follows the player level,
 * checked at start and on every level change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 魂能(灵魂共鸣)系统: 各角色已激活的魂能(SoulAbilityInfo)
/// 服务器发来魂能的激活和升级(ResSoulAbilityMessage), 登录时清空; 开始游戏时初始化完成(SoulAbilityInitFinishEvent)
/// 升级一个魂能花一个技能点和金币(魂能配置的 Cost * 当前等级), 武器等级要达到升级后的等级上限;
/// 技能点由服务器发来(ResSkillPointMessage, 带距下次恢复的秒数), 倒计时到时向服务器取恢复后的技能点,
/// 技能点不满时可用魂钻购买(魂能设置: 每次购买的数量和花费);
/// 有特权卡时可一键升级全部魂能(武器等级允许的各升一级, 技能点不够时用魂钻补足)
/// 玩家等级到了 CharacterSetting.SoulAbilityNeedLevel 魂能系统开启
/// </summary>
public class SoulAbilityMgr : GameSystem
{
    #region member
    /// <summary>
    /// 角色 id -> 已激活的魂能
    /// </summary>
    private Dictionary<int, List<SoulAbilityInfo>> _soulAbilityDic = new Dictionary<int, List<SoulAbilityInfo>>();
    /// <summary>
    /// Last skill point count the server sent; only OnResSkillPoint writes it, apart from the reset
    /// to 0 in OnLogout.
    /// </summary>
    private int _skillPoint;
    private float _nextRecoverTime;     // 下次恢复技能点的时刻(Time.realtimeSinceStartup), 技能点满时为 0
    private bool _isReqSkillPoint;      // 已向服务器取恢复后的技能点, 还没有回复
    /// <summary>
    /// Repeating timer that calls Tick; StopTimer cancels it and sets it to null so it is not
    /// cancelled twice.
    /// </summary>
    private TimerEvent _timer;
    #endregion

    #region Event
    public event Callback SoulAbilityInitFinishEvent;
    /// <summary>
    /// 角色 id, 魂能 id, 改变类型
    /// </summary>
    public event Callback<int, int, SoulAbilityChange> OnSoulAbilityChangeEvent;
    public event Callback OnSkillPointChangeEvent;
    /// <summary>
    /// 技能点恢复倒计时变化(每秒)
    /// </summary>
    public event Callback OnSkillPointTimeChangeEvent;
    #endregion

    public int SkillPoint
    {
        get { return _skillPoint; }
    }

    /// <summary>
    /// 距下次恢复技能点的秒数
    /// </summary>
    public float RefreshSkillPointCD
    {
        // Clamped at 0, so it reads 0 both when the countdown has run out and when no countdown is
        // set (_nextRecoverTime is 0); e.g. _nextRecoverTime 130 at realtime 100 gives 30.
        get { return Mathf.Max(0f, _nextRecoverTime - Time.realtimeSinceStartup); }
    }

    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResSoulAbilityMessage += OnResSoulAbility;
        protocol.OnResSkillPointMessage += OnResSkillPoint;
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    /// <summary>
    /// Both singletons are null-checked before unsubscribing; the timer is stopped either way.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResSoulAbilityMessage -= OnResSoulAbility;
            net.Protocol.OnResSkillPointMessage -= OnResSkillPoint;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
        StopTimer();
    }

    /// <summary>
    /// Resets only the skill point state; the ability dictionary is cleared on the next initial
    /// OnLogin instead.
    /// </summary>
    public override void OnLogout()
    {
        StopTimer();
        _skillPoint = 0;
        _nextRecoverTime = 0f;
        _isReqSkillPoint = false;
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        _soulAbilityDic.Clear();
        // The old timer is stopped first so a repeated initial login does not leave two timers
        // calling Tick.
        StopTimer();
        _timer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // The unlock state is already set when SoulAbilityInitFinishEvent fires.
        UpdateOpenState();
        if (SoulAbilityInitFinishEvent != null)
        {
            SoulAbilityInitFinishEvent();
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (type == PlayerAttributeType.Level)
        {
            UpdateOpenState();
        }
    }

    private void UpdateOpenState()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        int needLevel = Singleton<ConfigManager>.Instance.CharacterSetting.GetConfigById(1).SoulAbilityNeedLevel;
        gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.SoulAbility, gameMgr.MainPlayer.PlayerInfo.PlayerLevel >= needLevel);
    }

    /// <summary>
    /// 角色已激活的魂能, 没有时为 null
    /// </summary>
    public SoulAbilityInfo FindSoulAbilityInfo(int characterId, int soulAbilityId)
    {
        List<SoulAbilityInfo> infoList;
        if (!_soulAbilityDic.TryGetValue(characterId, out infoList))
        {
            return null;
        }
        for (int i = 0; i < infoList.Count; i++)
        {
            if (infoList[i].Id == soulAbilityId)
            {
                return infoList[i];
            }
        }
        return null;
    }

    public SoulAbilityInfo GetSoulAbilityInfo(int characterId, int soulAbilityId)
    {
        SoulAbilityInfo info = FindSoulAbilityInfo(characterId, soulAbilityId);
        if (info == null && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find soul ability {0} of character {1}.", soulAbilityId, characterId));
        }
        return info;
    }

    private void OnResSoulAbility(Message message)
    {
        ResSoulAbilityMessage msg = (ResSoulAbilityMessage)message;
        // An unknown ability is appended to the character's list, which is created on first use; a
        // known one only takes the new level and keeps the rest of its stored info.
        SoulAbilityInfo info = FindSoulAbilityInfo(msg.CharId, msg.Info.Id);
        if (info == null)
        {
            List<SoulAbilityInfo> infoList;
            if (!_soulAbilityDic.TryGetValue(msg.CharId, out infoList))
            {
                infoList = new List<SoulAbilityInfo>();
                _soulAbilityDic.Add(msg.CharId, infoList);
            }
            infoList.Add(msg.Info);
        }
        else
        {
            info.SoulAbilityLevel = msg.Info.SoulAbilityLevel;
        }
        // Fires for both new and re-levelled abilities; the message's ChangeType is passed on cast
        // to SoulAbilityChange.
        if (OnSoulAbilityChangeEvent != null)
        {
            OnSoulAbilityChangeEvent(msg.CharId, msg.Info.Id, (SoulAbilityChange)msg.ChangeType);
        }
    }

    private void OnResSkillPoint(Message message)
    {
        ResSkillPointMessage msg = (ResSkillPointMessage)message;
        // Clearing the request flag lets Tick ask again when the new countdown ends.
        _isReqSkillPoint = false;
        _skillPoint = msg.SkillPoint;
        // A positive RecoverLeftTime becomes an absolute realtime, e.g. 30 s received at realtime
        // 100 gives 130; zero or less means no countdown, and Tick then does nothing.
        _nextRecoverTime = msg.RecoverLeftTime > 0 ? Time.realtimeSinceStartup + msg.RecoverLeftTime : 0f;
        if (OnSkillPointChangeEvent != null)
        {
            OnSkillPointChangeEvent();
        }
    }

    // 技能点恢复倒计时: 每秒通知一次, 到时向服务器取恢复后的技能点
    private void Tick()
    {
        if (_nextRecoverTime <= 0f)
        {
            return;
        }
        if (OnSkillPointTimeChangeEvent != null)
        {
            OnSkillPointTimeChangeEvent();
        }
        // The flag allows one request per countdown end; until the reply clears it, Tick keeps
        // firing the time event with a zero CD but sends nothing.
        if (RefreshSkillPointCD <= 0f && !_isReqSkillPoint)
        {
            _isReqSkillPoint = true;
            Singleton<UnityNetWork>.Instance.SendMessage(new ReqSkillPointMessage(), false);
        }
    }

    private void StopTimer()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    /// <summary>
    /// 升级魂能后的等级上限, 武器等级要达到它
    /// </summary>
    private static int GetLevelLimit(SoulAbilityConfig config, int level)
    {
        // With MaxLevel 1 the limit is one above the current level, otherwise it is the level
        // times MaxLevel: level 3 with MaxLevel 1 gives 4, with MaxLevel 5 gives 15.
        return config.MaxLevel == 1 ? level + 1 : level * config.MaxLevel;
    }

    public UpgradeSoulAbilityResult CanUpgradeSoulAbility(int charId, int soulAbilityId)
    {
        // Checks run in this order and the first failure is returned: not activated, weapon level,
        // gold, skill points.
        SoulAbilityInfo info = FindSoulAbilityInfo(charId, soulAbilityId);
        if (info == null)
        {
            return UpgradeSoulAbilityResult.NotActive;
        }
        SoulAbilityConfig config = Singleton<ConfigManager>.Instance.SoulAbility.GetConfigById(soulAbilityId);
        Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(charId);
        // The weapon level is the level of the character's first equipment entry, or 0 when it has
        // none; the character must exist, since it is not null-checked here.
        int equipLevel = character.EquipmentList.Count > 0 ? character.EquipmentList[0].Level : 0;
        if (GetLevelLimit(config, info.SoulAbilityLevel) > equipLevel)
        {
            return UpgradeSoulAbilityResult.WeaponNotEnough;
        }
        // Gold cost grows with the current level: Cost 100 at level 3 needs 300 gold.
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold < config.Cost * info.SoulAbilityLevel)
        {
            return UpgradeSoulAbilityResult.GoldNotEnough;
        }
        if (_skillPoint <= 0)
        {
            return UpgradeSoulAbilityResult.SkillPointNotEngough;
        }
        return UpgradeSoulAbilityResult.Valid;
    }

    public void ReqUpgradeSoulAbility(int charId, int soulAbilityId)
    {
        // No checks here; CanUpgradeSoulAbility is the separate local check.
        ReqUpgradeSoulAbilityMessage req = new ReqUpgradeSoulAbilityMessage();
        req.CharId = charId;
        req.SoulAbilityId = soulAbilityId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    public BuySkillPointResult CanBuySkillPoint()
    {
        SoulAbilitySetting setting = Singleton<ConfigManager>.Instance.SoulAbilitySetting.GetConfigById(1);
        // Buying is refused at or above the recovery cap RecoverMaxSkillpoint, before the soul
        // diamond cost is looked at.
        if (_skillPoint >= setting.RecoverMaxSkillpoint)
        {
            return BuySkillPointResult.ExceedMaxSkillPoint;
        }
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < setting.RechargeSkillpointCost)
        {
            return BuySkillPointResult.NoEnoughSoul;
        }
        return BuySkillPointResult.Valid;
    }

    public BuySkillPointResult BuySkillPoint()
    {
        // The check result is returned whether or not a request was sent, so the caller can tell
        // why nothing was bought.
        BuySkillPointResult result = CanBuySkillPoint();
        if (result == BuySkillPointResult.Valid)
        {
            Singleton<UnityNetWork>.Instance.SendMessage(new ReqBuySkillPointMessage(), false);
        }
        return result;
    }

    /// <summary>
    /// 能否一键升级全部魂能: 要有特权卡
    /// </summary>
    public bool CanOneKeyUpAll
    {
        get { return Singleton<GameManager>.Instance.MonthCardMgr.HasMonthCard(MonthCard.MonthCardType.Privilege); }
    }

    /// <summary>
    /// 一键升级全部魂能(各角色武器等级允许的魂能各升一级)要花的金币; requireSkillPoint 为要花的技能点,
    /// 有魂能因武器等级不够不能升级时 isWeaponEnough 为 false
    /// </summary>
    public int GetAllSoulAllSoulAbilityUpMoney(ref int requireSkillPoint, ref bool isWeaponEnough)
    {
        // Adds onto the ref arguments instead of setting them, so requireSkillPoint must start at
        // 0 and isWeaponEnough at true, as UpAllSoulAbility passes them.
        int gold = 0;
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        foreach (KeyValuePair<int, List<SoulAbilityInfo>> pair in _soulAbilityDic)
        {
            Character character = mainPlayer.GetCharacterById(pair.Key);
            // A character that is not found counts as weapon level 0 instead of throwing.
            int equipLevel = character != null && character.EquipmentList.Count > 0 ? character.EquipmentList[0].Level : 0;
            for (int i = 0; i < pair.Value.Count; i++)
            {
                SoulAbilityInfo info = pair.Value[i];
                SoulAbilityConfig config = Singleton<ConfigManager>.Instance.SoulAbility.GetConfigById(info.Id);
                // A blocked ability only clears isWeaponEnough; each allowed one adds one skill
                // point and Cost times its level in gold, e.g. allowed abilities of Cost 100 at
                // levels 2 and 3 give 500 gold and 2 points.
                if (GetLevelLimit(config, info.SoulAbilityLevel) > equipLevel)
                {
                    isWeaponEnough = false;
                    continue;
                }
                gold += config.Cost * info.SoulAbilityLevel;
                requireSkillPoint++;
            }
        }
        return gold;
    }

    /// <summary>
    /// 一键升级要花 requireSkillPoint 个技能点时, 补足不够的技能点要花的魂钻(按魂能设置每次购买的数量和花费)
    /// </summary>
    public int GetAllSoulAllSoulAbilityUpSoul(int requireSkillPoint)
    {
        int insufficient = requireSkillPoint - _skillPoint;
        if (insufficient <= 0)
        {
            return 0;
        }
        SoulAbilitySetting setting = Singleton<ConfigManager>.Instance.SoulAbilitySetting.GetConfigById(1);
        // Rounds up to whole purchases: 5 points short with RechargeSkillpoint 2 gives (5 + 1) / 2
        // = 3 purchases, each costing RechargeSkillpointCost.
        int times = (insufficient + setting.RechargeSkillpoint - 1) / setting.RechargeSkillpoint;
        return times * setting.RechargeSkillpointCost;
    }

    /// <summary>
    /// 一键升级全部魂能: 金币和补技能点的魂钻够时向服务器请求
    /// </summary>
    public UpgradeSoulAbilityResult UpAllSoulAbility()
    {
        if (!CanOneKeyUpAll)
        {
            return UpgradeSoulAbilityResult.NoPriviligeCard;
        }
        int requireSkillPoint = 0;
        bool isWeaponEnough = true;
        int gold = GetAllSoulAllSoulAbilityUpMoney(ref requireSkillPoint, ref isWeaponEnough);
        PlayerBaseInfo playerInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        // Zero required points means no ability passed the weapon check, including when none is
        // activated, so this is reported as WeaponNotEnough.
        if (requireSkillPoint == 0)
        {
            return UpgradeSoulAbilityResult.WeaponNotEnough;
        }
        if (playerInfo.Gold < gold)
        {
            return UpgradeSoulAbilityResult.GoldNotEnough;
        }
        // A shortage of soul diamonds for the missing skill points is reported as
        // SkillPointNotEngough.
        if (playerInfo.Soul < GetAllSoulAllSoulAbilityUpSoul(requireSkillPoint))
        {
            return UpgradeSoulAbilityResult.SkillPointNotEngough;
        }
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqUpAllSoulAbilityMessage(), false);
        return UpgradeSoulAbilityResult.Valid;
    }

    /// <summary>
    /// 魂能在某等级的描述
    /// </summary>
    public static string GetSoulAbilityDesc(int charId, int soulAbilityId, int level)
    {
        SoulAbilityConfig config = Singleton<ConfigManager>.Instance.SoulAbility.GetConfigById(soulAbilityId);
        // The level fills the {0} placeholder of the localized description text.
        return string.Format(LanUtil.GetLanStr(config.Desc), level);
    }
}
