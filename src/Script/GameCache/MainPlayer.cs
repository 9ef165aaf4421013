/*
 * Keeps the logged-in player's state and character roster in step with server messages and turns
 * each change into events for the UI. Init attaches four protocol handlers and the item manager's
 * change handler, and Destroy detaches them. OnLogin builds one Character per visible config
 * entry, but only when isInit is true; the list and the dictionary hold the same objects, so both
 * views stay consistent. The character handlers and a player-level change all end in
 * UpdateFightAbility, which re-sums the unlocked characters and records the delta before raising
 * OnFightAbilityChangedEvent. CharacterStageUp and ReqUnlockCharacter only send requests and
 * change nothing locally.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 当前登录的玩家：基础信息(PlayerInfo，开始游戏前由服务器发来，之后按属性变化更新并发出事件)和武将列表。登出时清空。
/// 登录时按武将配置表建出全部武将，默认出战武将(CharacterSetting.DefaultFightCharacter)已解锁；
/// 玩家战力为已解锁武将的战力之和。
/// 服务器在开始游戏前发来已解锁的武将(ResCharacterListMessage)，之后发来武将的变化(解锁、升阶：ResCharacterInfoMessage)。
/// 碎片收集满的武将可请求解锁(ReqCharacterUnlockMessage)，服务器收走碎片后发来解锁的武将。
/// 升阶的花费是当前阶级的升阶道具(武将进阶表)，其中的金币不足为 MoneyNotEnough，其余道具不足为 ItemNotEnough。
/// </summary>
public class MainPlayer : GameSystem
{
    private PlayerBaseInfo _playerInfo = new PlayerBaseInfo();
    private List<Character> _characterList = new List<Character>();
    /// <summary>
    /// Lookup by character id over the same objects as _characterList. It is filled and cleared
    /// together with the list, and Dictionary.Add throws if a config id appears twice.
    /// </summary>
    private Dictionary<int, Character> _characterDic = new Dictionary<int, Character>();
    /// <summary>
    /// Cached sum of the unlocked characters' FightAbility. Only UpdateFightAbility changes it, so
    /// reading it after a character changes but before that call gives the old total.
    /// </summary>
    private float _fightAbility;
    /// <summary>
    /// New total minus the previous one at the last recompute. For example, 1200 rising to 1350
    /// gives 150. After logout resets the total to 0, the next recompute's delta equals the whole
    /// new total.
    /// </summary>
    private float _fightAbilityDelta;
    private float _nextRecoverHealthTime; // 下次恢复体力的时刻(Time.realtimeSinceStartup)
    private CharacterAttributes _preStageUpAttributes = new CharacterAttributes(); // 最近一次请求升阶的武将升阶前的属性

    public event Callback<PlayerAttributeType, int> OnPlayerAttributeChangedEvent;
    public event Callback<Character, CharacterChangedType> OnCharacterInfoChangedEvent;
    public event Callback<Character, int> OnCharacterAttributeChangedEvent; // int：AttributionChangeReason 的组合
    public event Callback<int> OnFightAbilityChangedEvent; // int：变化原因的组合
    public event Callback<string, string> OnCharacterNameChangedEvent; // 新名字，旧名字
    public event Callback<int> OnCharacterPieceCountChangedEvent; // 武将 id

    public PlayerBaseInfo PlayerInfo
    {
        get { return _playerInfo; }
    }

    public List<Character> CharacterList
    {
        get { return _characterList; }
    }

    /// <summary>最近一次升阶的武将升阶前的属性</summary>
    public CharacterAttributes PreStageUpAttributes
    {
        get { return _preStageUpAttributes; }
    }

    public float FightAbility
    {
        get { return _fightAbility; }
    }

    /// <summary>距下次恢复体力的秒数</summary>
    public float NextRecoverHealthLeftTime
    {
        // Clamped at 0 so a deadline already passed reads as 0, not a negative number. For
        // example, a deadline of 100.0 with the current time at 103.5 gives 0.
        get { return Mathf.Max(0f, _nextRecoverHealthTime - Time.realtimeSinceStartup); }
    }

    /// <summary>最近一次战力变化的差值</summary>
    public float FightAbilityDelta
    {
        get { return _fightAbilityDelta; }
    }

    public override void Init()
    {
        // Handlers are attached to the protocol instance here. Destroy must detach the same four,
        // or this system would keep receiving messages after it is destroyed.
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResPlayerBaseInfoMessage += ResPlayerBaseInfo;
        protocol.OnResPlayerAttributeChangeMessage += ResPlayerAttributeChange;
        protocol.OnResCharacterListMessage += ResCharacterList;
        protocol.OnResCharacterInfoMessage += ResCharacterInfo;
        Singleton<GameManager>.Instance.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        // Each singleton is null-checked before unsubscribing, so Destroy still runs when either
        // one is already gone.
        if (net != null)
        {
            net.Protocol.OnResPlayerBaseInfoMessage -= ResPlayerBaseInfo;
            net.Protocol.OnResPlayerAttributeChangeMessage -= ResPlayerAttributeChange;
            net.Protocol.OnResCharacterListMessage -= ResCharacterList;
            net.Protocol.OnResCharacterInfoMessage -= ResCharacterInfo;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
        }
    }

    private void ResPlayerBaseInfo(Message message)
    {
        ResPlayerBaseInfoMessage msg = (ResPlayerBaseInfoMessage)message;
        // Replaces the whole info object, so values set earlier by attribute-change messages are
        // dropped.
        _playerInfo = msg.PlayerBaseInfo;
        // The server gives the seconds remaining. Turning them into a realtime deadline lets
        // NextRecoverHealthLeftTime count down without further messages.
        _nextRecoverHealthTime = Time.realtimeSinceStartup + msg.RecoverHealthLeftTime;
    }

    private void ResPlayerAttributeChange(Message message)
    {
        ResPlayerAttributeChangeMessage msg = (ResPlayerAttributeChangeMessage)message;
        // The raw int is cast without checking it. A value with no case below updates no field,
        // but the event is still raised with that type.
        PlayerAttributeType type = (PlayerAttributeType)msg.AttributeType;
        int value = msg.Value;
        switch (type)
        {
            case PlayerAttributeType.Level:
                _playerInfo.PlayerLevel = value;
                break;
            case PlayerAttributeType.Exp:
                _playerInfo.Exp = value;
                break;
            case PlayerAttributeType.Gold:
                _playerInfo.Gold = value;
                break;
            case PlayerAttributeType.Soul:
                _playerInfo.Soul = value;
                break;
            case PlayerAttributeType.Health:
                _playerInfo.Health = value;
                // Only a Health change carries a new recovery timer, so this is the one place in
                // this method where the countdown restarts.
                _nextRecoverHealthTime = Time.realtimeSinceStartup + msg.RecoverHealthLeftTime;
                break;
            case PlayerAttributeType.Butterfly:
                _playerInfo.ButterflyCount = value;
                break;
            case PlayerAttributeType.VipLevel:
                _playerInfo.VipLevel = value;
                break;
            case PlayerAttributeType.ChargeSoul:
                _playerInfo.Charge = value;
                break;
            case PlayerAttributeType.IchigoCurrency:
                _playerInfo.IchigoCurrency = value;
                break;
            case PlayerAttributeType.Contribution:
                _playerInfo.Contribution = value;
                break;
            case PlayerAttributeType.RankPoint:
                _playerInfo.RankPoint = value;
                break;
        }

        // Raised after the field is stored, so listeners that read PlayerInfo or
        // GetPlayerAttribute already see the new value.
        if (OnPlayerAttributeChangedEvent != null)
        {
            OnPlayerAttributeChangedEvent(type, value);
        }
        // Only a level change triggers a fight-ability recompute, and it runs after the attribute
        // event. Other attributes leave the total as it is.
        if (type == PlayerAttributeType.Level)
        {
            UpdateFightAbility((int)FightAbilityChangeType.Level);
        }
    }

    private void ResCharacterList(Message message)
    {
        List<CharacterBaseInfo> infoList = ((ResCharacterListMessage)message).GetCharacterList();
        for (int i = 0; i < infoList.Count; i++)
        {
            // Ids with no character, such as hidden configs skipped at login, are ignored without
            // a warning because FindCharacterById does not log.
            Character character = FindCharacterById(infoList[i].CharId);
            if (character != null)
            {
                character.UpdateInfo(infoList[i], true);
            }
        }
        // No per-character events are raised here. There is just one recompute, with reason 0,
        // after the whole list has been applied.
        UpdateFightAbility(0);
    }

    private void ResCharacterInfo(Message message)
    {
        ResCharacterInfoMessage msg = (ResCharacterInfoMessage)message;
        // GetCharacterById logs a warning in debug builds for an unknown id. The message is then
        // dropped and no events are raised.
        Character character = GetCharacterById(msg.Character.CharId);
        if (character == null)
        {
            return;
        }
        character.UpdateInfo(msg.Character, true);
        // Cast directly by enum order: 0 is Unlock, 1 is StageUp and 2 is ExceedGrowth.
        CharacterChangedType type = (CharacterChangedType)msg.ChangeType;
        if (OnCharacterInfoChangedEvent != null)
        {
            OnCharacterInfoChangedEvent(character, type);
        }
        if (OnCharacterAttributeChangedEvent != null)
        {
            // The attribute event and the recompute both pass the stage-upgrade reason, whatever
            // the change type, including unlocks.
            OnCharacterAttributeChangedEvent(character, (int)AttributionChangeReason.ATTRIBUTION_CHANGE_REASON_STAGE_UPGRADE);
        }
        UpdateFightAbility((int)AttributionChangeReason.ATTRIBUTION_CHANGE_REASON_STAGE_UPGRADE);
    }

    // 武将碎片数量变化：通知该武将(解锁信息刷新碎片进度)
    private void OnItemInfoChanged(ItemInfo item, int oldCount)
    {
        // Scans every character config on each item change. If several configs share one piece
        // item, the event is raised once for each matching config.
        foreach (CharacterConfig config in Singleton<ConfigManager>.Instance.Character.Configs.Values)
        {
            if (config.PiecesId == item.ItemId && OnCharacterPieceCountChangedEvent != null)
            {
                OnCharacterPieceCountChangedEvent(config.Id);
            }
        }
    }

    /// <summary>
    /// 武将升阶：检查是否已到最高阶、当前阶级的升阶道具(金币另算)是否足够，足够时记下升阶前的属性并请求升阶
    /// </summary>
    public CharacterStageUpResult CharacterStageUp(Character character)
    {
        CharacterRankupConfigs stageConfigs = Singleton<ConfigManager>.Instance.CharacterStage;
        // The maximum stage is detected by the absence of a config row for Stage + 1. For example,
        // at stage 5 with no row for stage 6, this returns ExceedMaxStageLevel before any cost is
        // checked.
        if (stageConfigs.FindConfigById(CharacterRankupConfig.GetConfigId(character.CharId, character.Stage + 1)) == null)
        {
            return CharacterStageUpResult.ExceedMaxStageLevel;
        }
        // The cost is read from the current stage's row, not the target stage's row.
        CharacterRankupConfig config = stageConfigs.GetConfigById(CharacterRankupConfig.GetConfigId(character.CharId, character.Stage));
        ItemNeed[] needs = config.RankupItem;
        for (int i = 0; i < needs.Length; i++)
        {
            // Needs are checked in table order and the loop stops at the first shortfall. If both
            // gold and an item are short, the result depends on which of them is listed first.
            if (ItemUtil.GetItemCount(needs[i].id) < needs[i].count)
            {
                // A need counts as money when its item id equals the numeric value of
                // PlayerAttributeType.Gold.
                return needs[i].id == (int)PlayerAttributeType.Gold ? CharacterStageUpResult.MoneyNotEnough : CharacterStageUpResult.ItemNotEnough;
            }
        }

        // The snapshot is taken before sending, so PreStageUpAttributes still holds the old values
        // after the server's reply updates the character. Each check that passes overwrites it.
        _preStageUpAttributes.Set(character.FinalAttributes);
        ReqCharacterStageUpMessage req = new ReqCharacterStageUpMessage();
        req.CharId = character.CharId;
        // Nothing is deducted or changed locally. The character changes only when a
        // ResCharacterInfo message arrives.
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return CharacterStageUpResult.Success;
    }

    /// <summary>请求用碎片解锁武将</summary>
    public void ReqUnlockCharacter(int charId)
    {
        ReqCharacterUnlockMessage req = new ReqCharacterUnlockMessage();
        req.CharId = charId;
        // Sent without checking the piece count or whether the character is already unlocked.
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    /// <summary>武将解锁所需碎片的收集进度：背包里的碎片数 / 解锁所需的碎片数</summary>
    public static float GetCollectedPiecesPercent(int charId)
    {
        CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(charId);
        // A missing config or a non-positive piece count returns 0 instead of dividing by zero.
        if (config == null || config.PiecesCount <= 0)
        {
            return 0f;
        }
        // Not clamped: holding 30 pieces for a 20-piece unlock gives 1.5.
        return (float)ItemUtil.GetItemCount(config.PiecesId) / config.PiecesCount;
    }

    public override void OnLogin(bool isInit)
    {
        // The roster is rebuilt only when isInit is true. Otherwise the existing characters and
        // their state are kept.
        if (!isInit)
        {
            return;
        }

        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        // Setting row 1 supplies the only character built with true as its unlock flag below.
        int defaultCharId = configMgr.CharacterSetting.GetConfigById(1).DefaultFightCharacter;
        // Both collections are cleared before filling, so a repeated initial login does not hit
        // duplicate keys in Dictionary.Add.
        _characterList.Clear();
        _characterDic.Clear();
        foreach (CharacterConfig config in configMgr.Character.Configs.Values)
        {
            if (config.IsHide1)
            {
                continue; // 剧情关卡借给玩家的临时角色不是他的武将
            }
            CharacterBaseInfo info = new CharacterBaseInfo();
            info.CharId = config.Id;
            // Every character starts at stage 0 with the config's growth level. ResCharacterList
            // later overwrites the characters it names.
            info.StageLevel = 0;
            info.GrowthLevel = config.GrowthLevel;
            Character character = new Character(info, config.Id == defaultCharId);
            _characterList.Add(character);
            _characterDic.Add(config.Id, character);
        }
        // Sets the baseline total from the characters unlocked at construction, with reason 0.
        UpdateFightAbility(0);
    }

    public override void OnLogout()
    {
        // PlayerInfo is replaced rather than cleared, so references taken earlier keep the old
        // values.
        _playerInfo = new PlayerBaseInfo();
        // No events are raised on logout, so listeners are not told that the roster and the total
        // were cleared.
        _characterList.Clear();
        _characterDic.Clear();
        _fightAbility = 0f;
        _fightAbilityDelta = 0f;
        _nextRecoverHealthTime = 0f;
    }

    /// <summary>玩家属性值，取自 PlayerInfo；PlayerInfo 不带的属性为 0</summary>
    public int GetPlayerAttribute(PlayerAttributeType type)
    {
        switch (type)
        {
            case PlayerAttributeType.Level:
                return _playerInfo.PlayerLevel;
            case PlayerAttributeType.Exp:
                return _playerInfo.Exp;
            case PlayerAttributeType.Gold:
                return _playerInfo.Gold;
            case PlayerAttributeType.Soul:
                return _playerInfo.Soul;
            case PlayerAttributeType.Health:
                return _playerInfo.Health;
            case PlayerAttributeType.Butterfly:
                return _playerInfo.ButterflyCount;
            case PlayerAttributeType.VipLevel:
                return _playerInfo.VipLevel;
            case PlayerAttributeType.ChargeSoul:
                return _playerInfo.Charge;
            case PlayerAttributeType.IchigoCurrency:
                return _playerInfo.IchigoCurrency;
            case PlayerAttributeType.Contribution:
                return _playerInfo.Contribution;
            case PlayerAttributeType.RankPoint:
                return _playerInfo.RankPoint;
            default:
                return 0;
        }
    }

    /// <summary>货币数量：商店价格的货币，取自玩家属性</summary>
    public float GetCurrency(CurrencyType type)
    {
        // Maps shop currency types to player attribute types; for example, GangContributePoint
        // reads Contribution. The int value is widened to float.
        switch (type)
        {
            case CurrencyType.Soul:
                return GetPlayerAttribute(PlayerAttributeType.Soul);
            case CurrencyType.Gold:
                return GetPlayerAttribute(PlayerAttributeType.Gold);
            case CurrencyType.ArenaPoint:
                return GetPlayerAttribute(PlayerAttributeType.ArenaPoint);
            case CurrencyType.SoulTrialPoint:
                return GetPlayerAttribute(PlayerAttributeType.TrialPoint);
            case CurrencyType.GangContributePoint:
                return GetPlayerAttribute(PlayerAttributeType.Contribution);
            case CurrencyType.RankPoint:
                return GetPlayerAttribute(PlayerAttributeType.RankPoint);
            case CurrencyType.WorldBossPoint:
                return GetPlayerAttribute(PlayerAttributeType.WorldBossPoint);
            default:
                return 0;
        }
    }

    public Character GetCharacterById(int id)
    {
        Character character;
        _characterDic.TryGetValue(id, out character);

        // This is the same lookup as FindCharacterById but warns when Global.DEBUG is set. Both
        // return null for an unknown id.
        if (Global.DEBUG && character == null)
        {
            Debug.LogWarning("Failed to find character: " + id);
        }
        return character;
    }

    public Character FindCharacterById(int id)
    {
        Character character;
        _characterDic.TryGetValue(id, out character);
        return character;
    }

    public bool IsCharacterUnlocked(int id)
    {
        Character character = FindCharacterById(id);
        // An unknown id counts as locked.
        return character != null && character.IsUnlocked;
    }

    /// <summary>武将的装备变了：重算武将属性和玩家战力，reason 为变化原因(AttributionChangeReason 的组合，0 为同步来的)</summary>
    public void UpdateCharacterEquips(Character character, List<EquipInfo> equips, int reason)
    {
        // The equipment is updated first, so the attribute event and the recompute both see the
        // new equipment.
        character.UpdateEquips(equips);
        if (OnCharacterAttributeChangedEvent != null)
        {
            OnCharacterAttributeChangedEvent(character, reason);
        }
        UpdateFightAbility(reason);
    }

    /// <summary>战力最高的已解锁武将，没有时为 null</summary>
    public Character GetMaxFightAbilityCharacter()
    {
        Character maxCharacter = null;
        for (int i = 0; i < _characterList.Count; i++)
        {
            Character character = _characterList[i];
            // Strict greater-than keeps the earlier character when two have equal power.
            if (character.IsUnlocked && (maxCharacter == null || character.FightAbility > maxCharacter.FightAbility))
            {
                maxCharacter = character;
            }
        }
        return maxCharacter;
    }

    /// <summary>已解锁武将的阶级之和</summary>
    public int GetAllCharactersStage()
    {
        int stage = 0;
        for (int i = 0; i < _characterList.Count; i++)
        {
            Character character = _characterList[i];
            if (character.IsUnlocked)
            {
                stage += character.Stage;
            }
        }
        return stage;
    }

    /// <summary>
    /// Recomputes from scratch on each call instead of applying a change. For example, unlocked
    /// powers of 500 and 800 give 1300; if the previous total was 1000, the delta becomes 300.
    /// </summary>
    private void UpdateFightAbility(int changeType)
    {
        float fightAbility = 0f;
        for (int i = 0; i < _characterList.Count; i++)
        {
            Character character = _characterList[i];
            if (character.IsUnlocked)
            {
                fightAbility += character.FightAbility;
            }
        }
        // The delta is set even when it is 0, and the event fires on every call, so listeners can
        // receive events where the total did not change.
        _fightAbilityDelta = fightAbility - _fightAbility;
        _fightAbility = fightAbility;

        if (OnFightAbilityChangedEvent != null)
        {
            OnFightAbilityChangedEvent(changeType);
        }
    }
}
