/*
 * Keeps client-side copies of the ranking boards (character win rate, character power, player
 * power, player level and gang battle), the rank award points and cached details of ranked
 * players. It fills them from server response messages and raises a callback after each update so
 * views can redraw. The constructor hooks the protocol handlers, Init reads the ranking config and
 * hooks the player-level and gang-quit events, and Destroy unhooks both groups. Once the main
 * player reaches the configured level, the manager unlocks the ranking systems and requests three
 * boards. After that, SetCurRankType drives a repeating timer that re-requests the board currently
 * shown, spacing requests at least one refresh interval apart.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 角色排名管理器(包括Boss数据)
/// </summary>
public class CharacterRankMgr : GameSystem
{
    /// <summary>
    /// Cleared and refilled in place on each response, so a reference taken from CharacterWinList
    /// stays valid. Only characters with a config entry and IsHide1 false are kept.
    /// </summary>
    private List<CharacterRankingBean> _characterWinList = new List<CharacterRankingBean>();
    /// <summary>
    /// Also cleared and refilled in place, unlike the player and gang lists below, which are
    /// replaced by the list taken from each response message.
    /// </summary>
    private List<CharacterFightingRankBean> _characterPowerList = new List<CharacterFightingRankBean>();
    private List<PlayerFightingRankBean> _playerPowerList = new List<PlayerFightingRankBean>();
    private List<PlayerLevelRankBean> _playerLevelList = new List<PlayerLevelRankBean>();
    private List<GangBattleRankBean> _gangBattleList = new List<GangBattleRankBean>();
    /// <summary>
    /// Cache of detailed player data keyed by player id, filled by OnResRankPlayerInfo and emptied
    /// only on an initial login.
    /// </summary>
    private Dictionary<long, PlayerSyncInfo> _playerInfoDic = new Dictionary<long, PlayerSyncInfo>();
    private GangBattleRankBean _luckyGangBattle = null;

    private String _characterWinComment = String.Empty;
    private List<int> _characterListSortByPower = new List<int>();
    /// <summary>
    /// Holds the realtimeSinceStartup of the last request for each board, indexed by (int)RankType.
    /// A value of 0 means the board has not been requested since login. It is allocated in Init, so
    /// Init must run before OnLogin or SetCurRankType touch it.
    /// </summary>
    private float[] _lastReqRankTime = null;
    /// <summary>
    /// Repeating refresh timer for _curRankType. It is null whenever the current type is
    /// CharacterWinRate, GangBattle or None.
    /// </summary>
    private TimerEvent _timer;
    private int _rankRefreshInterval;
    private RankType _curRankType;

    private int _characterPowerAwardPoint = 0;
    private int _curRankAwardPoint = 0;
    private int _selfCountInCharacterPowerRankList = 0;
    private int _curSelfPlayerPowerRank = 0;
    private PlayerFightingRankBean _selfPlayerPowerRankInfo = null;
    private int _curSelfPlayerLevelRank = 0;
    private PlayerLevelRankBean _selfPlayerLevelRankInfo = null;
    private int _curSelfGangBattleRank = 0;
    private GangBattleRankBean _selfGangBattleRankInfo = null;
    private bool _hasLuckyGangBattle = false;
    private int _luckyGangContributionPoint = 0;
    private int _luckyGangBuildPoint = 0;
    public event Callback OnCharacterWinRankUpdateEvent;
    public event Callback OnCharacterPowerRankUpdateEvent;
    public event Callback OnPlayerPowerRankUpdateEvent;
    public event Callback OnPlayerLevelRankUpdateEvent;
    public event Callback OnGangBattleRankUpdateEvent;
    public event Callback OnRankAwardPointChangedEvent;
    public event Callback OnHasRankAwardPointChangedEvent;
    public event Callback OnReceiveRankAwardPointEvent;
    public event Callback OnSelfGangBattleRankChangeEvent;
    public event Callback<long> OnRankPlayerInfoEvent;

    private bool _hasNewRankAwardPoint = false;
    /// <summary>
    /// Becomes true once the player level reaches the configured requirement. While true, level
    /// changes no longer re-check the requirement.
    /// </summary>
    private bool _isOpen = false;

    public List<CharacterRankingBean> CharacterWinList
    {
        get
        {
            return _characterWinList;
        }
    }
    public List<CharacterFightingRankBean> CharacterPowerList
    {
        get
        {
            return _characterPowerList;
        }
    }
    public List<PlayerFightingRankBean> PlayerPowerList
    {
        get
        {
            return _playerPowerList;
        }
    }

    public List<PlayerLevelRankBean> PlayerLevelList
    {
        get
        {
            return _playerLevelList;
        }
    }

    public List<GangBattleRankBean> GangBattleList
    {
        get
        {
            return _gangBattleList;
        }
    }

    public List<int> CharacterListSortByPower
    {
        get
        {
            return _characterListSortByPower;
        }
    }

    public int CharacterPowerAwardPoint
    {
        get
        {
            return _characterPowerAwardPoint;
        }
    }

    public int CurRankAwardPoint
    {
        get
        {
            return _curRankAwardPoint;
        }
    }

    public int SelfCountInCharacterPowerRankList
    {
        get
        {
            return _selfCountInCharacterPowerRankList;
        }
    }

    public int CurSelfPlayerPowerRank
    {
        get
        {
            return _curSelfPlayerPowerRank;
        }
    }

    public int CurSelfPlayerLevelRank
    {
        get
        {
            return _curSelfPlayerLevelRank;
        }
    }

    public int CurSelfGangBattleRank
    {
        get
        {
            return _curSelfGangBattleRank;
        }
    }

    public bool HasNewRankAwardPoint
    {
        get
        {
            return _hasNewRankAwardPoint;
        }
    }

    public RankType CurRankType
    {
        get
        {
            return _curRankType;
        }
    }

    public bool HasLuckyGangBattle
    {
        get
        {
            return _hasLuckyGangBattle;
        }
    }

    public GangBattleRankBean LuckyGangBattle
    {
        get
        {
            return _luckyGangBattle;
        }
    }

    public int LuckyGangContributionPoint
    {
        get
        {
            return _luckyGangContributionPoint;
        }
    }

    public int LuckyGangBuildPoint
    {
        get
        {
            return _luckyGangBuildPoint;
        }
    }

    public String CharacterWinComment
    {
        get
        {
            return _characterWinComment;
        }
    }

    public CharacterRankMgr()
    {
        // Protocol handlers are attached here rather than in Init, so responses are handled from
        // construction on. Destroy detaches the same nine handlers.
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResCharacterRankingDataMessage += ResCharacterRankingData;
        protocol.OnResCharacterFightingRankDataMessage += ResCharacterFightingRankData;
        protocol.OnResPlayerFightingRankDataMessage += ResPlayerFightingRankData;
        protocol.OnResPlayerLevelRankDataMessage += ResPlayerLevelRankData;
        protocol.OnResGangBattleRankDataMessage += ResGangBattleRankData;
        protocol.OnResPlayerRankPointMessage += ResPlayerRankPoint;
        protocol.OnResRankRewardMessage += ResRankReward;
        protocol.OnResGangBattleScoreAndRankMessage += ResGangBattleScoreAndRank;
        protocol.OnResRankPlayerInfoMessage += OnResRankPlayerInfo;
    }

    public override void Destroy()
    {
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        // The network singleton may already be gone during shutdown, so unhooking is skipped in
        // that case rather than dereferencing it.
        if (unityNetWork != null)
        {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResCharacterRankingDataMessage -= ResCharacterRankingData;
            protocol.OnResCharacterFightingRankDataMessage -= ResCharacterFightingRankData;
            protocol.OnResPlayerFightingRankDataMessage -= ResPlayerFightingRankData;
            protocol.OnResPlayerLevelRankDataMessage -= ResPlayerLevelRankData;
            protocol.OnResGangBattleRankDataMessage -= ResGangBattleRankData;
            protocol.OnResPlayerRankPointMessage -= ResPlayerRankPoint;
            protocol.OnResRankRewardMessage -= ResRankReward;
            protocol.OnResGangBattleScoreAndRankMessage -= ResGangBattleScoreAndRank;
            protocol.OnResRankPlayerInfoMessage -= OnResRankPlayerInfo;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameManager.GangMgr.OnQuitGangEvent -= OnQuitGang;
        }

        // Switching to None cancels the refresh timer, so no tick fires after Destroy.
        SetCurRankType(RankType.None);
    }

    public override void Init()
    {
        InitCharacterRankList();
        InitLuckyGangBattleReward();

        _selfPlayerPowerRankInfo = new PlayerFightingRankBean();
        _selfPlayerLevelRankInfo = new PlayerLevelRankBean();
        _selfGangBattleRankInfo = new GangBattleRankBean();
        // One slot per RankType value that ReqRankDataMsg and SetCurRankType index with (int)type.
        _lastReqRankTime = new float[5];

        RankingSetting characterPowerRankingSetting = Singleton<ConfigManager>.Instance.RankingSetting.GetConfigById(1);
        // The ranking setting with id 1 supplies the award point value and the refresh interval in
        // seconds, which is used both as the timer period and as the minimum gap between requests.
        _characterPowerAwardPoint = characterPowerRankingSetting.CharacterRankingAward;
        _rankRefreshInterval = characterPowerRankingSetting.RequestTimeInterval;

        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameManager.GangMgr.OnQuitGangEvent += OnQuitGang;
    }

    public override void OnLogin(bool isInit)
    {
        // A non-initial login keeps the cached boards and request times.
        if (!isInit)
        {
            return;
        }

        // Zeroing the times makes the next SetCurRankType request its board with no delay.
        for (int i = 0; i < _lastReqRankTime.Length; ++i)
        {
            _lastReqRankTime[i] = 0;
        }

        // Resetting to None cancels any running timer. It also ensures that the first
        // SetCurRankType after login is not skipped by the same-type early return.
        SetCurRankType(RankType.None);

        _characterWinList.Clear();
        _characterPowerList.Clear();
        _playerPowerList.Clear();
        _playerLevelList.Clear();
        _gangBattleList.Clear();
        _playerInfoDic.Clear();
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // Forcing the flag to false makes UpdateOpenState re-check the level and, if the
        // requirement is met, request data and unlock the systems again.
        _isOpen = false;
        UpdateOpenState();
    }

    private void InitCharacterRankList()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        RankingSetting rankSetting = configMgr.RankingSetting.GetConfigById(1);
        // Seeds the display order from config, so the character list has entries before any power
        // ranking arrives. SortCharaterByPower later rebuilds it.
        for (int i = 0; i < rankSetting.CharacterOrder.Length; ++i)
        {
            int characterId = rankSetting.CharacterOrder[i];
            _characterListSortByPower.Add(characterId);
        }
    }

    private void InitLuckyGangBattleReward()
    {
        GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;
        GangBattleSetting setting = Singleton<ConfigManager>.Instance.GangBattleSetting.GetConfigById(1);
        // Scans the lucky-gang reward list. An entry with item id 8 sets the contribution point,
        // and an entry matching the gang point item id from GangSetting sets the build point.
        // Other items are ignored, and if an id repeats, the last entry wins.
        foreach (RewardItem item in setting.LuckyGangRanking)
        {
            if (item.itemId == 8)
            {
                _luckyGangContributionPoint = item.itemCount;
            }
            else if (item.itemId == gangSetting.GangPointItemID)
            {
                _luckyGangBuildPoint = item.itemCount;
            }
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Only level changes matter, and only until the ranking opens.
        if (type != PlayerAttributeType.PlayerLevel || _isOpen)
        {
            return;
        }

        UpdateOpenState();
    }

    private void UpdateOpenState()
    {
        RankingSetting rankSetting = Singleton<ConfigManager>.Instance.RankingSetting.GetConfigById(1);
        GameManager gameManager = Singleton<GameManager>.Instance;

        // Example: with a required level of 20, a player at level 19 stays closed, and the
        // level-up to 20 opens the ranking through OnPlayerAttributeChanged.
        if (rankSetting.RoleRankingNeedLevel <= gameManager.MainPlayer.PlayerInfo.PlayerLevel)
        {
            _isOpen = true;
            // Requests the character power, player power and player level boards right away; the
            // other boards are not requested by this manager.
            RefreshRankData();
            gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Ranking, true, 0);
            gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.RankingShop, true, 0);
        }
    }

    private void OnQuitGang(long gangId)
    {
        // Leaving a gang zeroes the stored gang score and own gang rank, then notifies listeners
        // the same way a server update would.
        _selfGangBattleRankInfo.GangScore = 0;
        _curSelfGangBattleRank = 0;
        if (OnSelfGangBattleRankChangeEvent != null)
        {
            OnSelfGangBattleRankChangeEvent();
        }
    }

    private void ResCharacterRankingData(Message message)
    {
        ResCharacterRankingDataMessage responseMessage = (ResCharacterRankingDataMessage)message;

        List<CharacterRankingBean> rankingList = responseMessage.GetCharacterRankingData();
        _characterWinList.Clear();

        CharacterConfigs characterConfigs = Singleton<ConfigManager>.Instance.Character;
        // Entries whose character has no config or has IsHide1 set are dropped before sorting.
        for (int i = 0; i < rankingList.Count; ++i )
        {
            CharacterRankingBean rankingBean = rankingList[i];
            CharacterConfig characterConfig = characterConfigs.GetConfigById(rankingBean.CharacterId);
            if (characterConfig != null && characterConfig.IsHide1 == false)
            {
                _characterWinList.Add(rankingBean);
            }
        }

        _characterWinList.Sort(SortCharacerWinRateRank);

        // The week comment from the same message is stored alongside the list, for
        // CharacterWinComment.
        _characterWinComment = responseMessage.WeekComment;

        if (OnCharacterWinRankUpdateEvent != null)
        {
            OnCharacterWinRankUpdateEvent();
        }
    }

    private void ResCharacterFightingRankData(Message message)
    {
        ResCharacterFightingRankDataMessage responseMessage = (ResCharacterFightingRankDataMessage)message;
        List<CharacterFightingRankBean> rankList = responseMessage.GetCharacterFightingRankBean();
        // In debug builds this warns when the server sends more entries than the configured
        // character order holds. The data is still used in full.
        if (Global.DEBUG)
        {
            RankingSetting rankSetting = Singleton<ConfigManager>.Instance.RankingSetting.GetConfigById(1);
            int[] charListOrderByRank = rankSetting.CharacterOrder;
            if (rankList.Count > charListOrderByRank.Length)
            {
                UnityEngine.Debug.LogWarning(string.Format("Character fighting rank count {0} is greater than ranking setting {1}!",
                    rankList.Count, charListOrderByRank.Length));
            }
        }
        _characterPowerList.Clear();
        _characterPowerList.AddRange(rankList);

        // The display order must be rebuilt after the list is refilled, because it looks each
        // configured character up in _characterPowerList.
        SortCharaterByPower();

        // Recounts the main player's entries against the new list before listeners read
        // SelfCountInCharacterPowerRankList.
        UpdateSelfCountInCharacterPowerRankList();

        if (OnCharacterPowerRankUpdateEvent != null)
        {
            OnCharacterPowerRankUpdateEvent();
        }
    }

    private void ResPlayerFightingRankData(Message message)
    {
        ResPlayerFightingRankDataMessage responseMessage = (ResPlayerFightingRankDataMessage)message;
        _playerPowerList = responseMessage.GetPlayerFightingRankBean();
        _curSelfPlayerPowerRank = responseMessage.Rank;

        if (OnPlayerPowerRankUpdateEvent != null)
        {
           OnPlayerPowerRankUpdateEvent();
        }
    }

    private void ResPlayerLevelRankData(Message message)
    {
        ResPlayerLevelRankDataMessage responseMessage = (ResPlayerLevelRankDataMessage)message;
        _playerLevelList = responseMessage.GetPlayerLevelRankBean();
        _curSelfPlayerLevelRank = responseMessage.Rank;
        // The own rank is also copied onto the reused self bean returned by
        // GetSelfPlayerLevelRankingInfo.
        _selfPlayerLevelRankInfo.Rank = responseMessage.Rank;

        if (OnPlayerLevelRankUpdateEvent != null)
        {
            OnPlayerLevelRankUpdateEvent();
        }
    }

    private void ResGangBattleRankData(Message message)
    {
        ResGangBattleRankDataMessage responseMessage = (ResGangBattleRankDataMessage)message;
        _gangBattleList = responseMessage.GetGangBattleRankBean();
        _luckyGangBattle = responseMessage.LuckyGang;
        // A LuckyGang entry whose GangId is 0 means there is no lucky gang this time.
        _hasLuckyGangBattle = _luckyGangBattle.GangId != 0;
        // The own gang's score and rank come with the board, so the self bean stays in step with
        // the list.
        _selfGangBattleRankInfo.GangScore = responseMessage.Score;
        _curSelfGangBattleRank = responseMessage.Rank;

        if (OnGangBattleRankUpdateEvent != null)
        {
            OnGangBattleRankUpdateEvent();
        }
    }

    private void ResPlayerRankPoint(Message message)
    {
        ResPlayerRankPointMessage responseMessage = (ResPlayerRankPointMessage)message;
        _curRankAwardPoint = responseMessage.Point;

        // Runs before the point-changed event, so handlers of that event already see the updated
        // HasNewRankAwardPoint.
        UpdateHasNewRankAwardPoint();

        if (OnRankAwardPointChangedEvent != null)
        {
            OnRankAwardPointChangedEvent();
        }
    }

    private void ResRankReward(Message message)
    {
        // Only relays the server's reward response to listeners; the point value itself is updated
        // by ResPlayerRankPoint.
        if (OnReceiveRankAwardPointEvent != null)
        {
            OnReceiveRankAwardPointEvent();
        }
    }

    private void ResGangBattleScoreAndRank(Message message)
    {
        // A lighter update that changes only the own gang score and rank, not the gang board list.
        ResGangBattleScoreAndRankMessage responseMessage = (ResGangBattleScoreAndRankMessage)message;
        _selfGangBattleRankInfo.GangScore = responseMessage.Score;
        _curSelfGangBattleRank = responseMessage.Rank;

        if (OnSelfGangBattleRankChangeEvent != null)
        {
            OnSelfGangBattleRankChangeEvent();
        }
    }

    private void OnResRankPlayerInfo(Message message)
    {
        ResRankPlayerInfoMessage responseMessage = (ResRankPlayerInfoMessage)message;
        PlayerSyncInfo playerSyncInfo = responseMessage.PlayerSyncInfo;
        // The player's character list is sorted by descending Fighting before caching, so viewers
        // can read it strongest first.
        playerSyncInfo.GetCharacterSyncInfo().Sort(SortCharacter);
        // Dictionary.Add throws if the id is already cached. ReqRankPlayerInfo skips ids already
        // present before sending a request.
        _playerInfoDic.Add(playerSyncInfo.PlayerId, playerSyncInfo);

        if (OnRankPlayerInfoEvent != null)
        {
            OnRankPlayerInfoEvent(playerSyncInfo.PlayerId);
        }
    }

    private static int SortCharacter(CharacterSyncInfo left, CharacterSyncInfo right)
    {
        // Arguments are swapped so the higher Fighting value sorts first.
        return right.Fighting.CompareTo(left.Fighting);
    }

    public void ReqGetRankAwardPoint()
    {
        ReqRankRewardMessage requestMessage = new ReqRankRewardMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(requestMessage);
    }

    private void ReqRankDataMsg(RankType type)
    {
        // These types are never requested here, so their lists change only when the matching
        // response arrives. Returning early also leaves their request time untouched.
        if (type == RankType.CharacterWinRate || type == RankType.GangBattle || type == RankType.None)
        {
            return;
        }
        // The time is stored before sending, so SetCurRankType can measure the gap since the last
        // request even if no answer arrives.
        _lastReqRankTime[(int)type] = UnityEngine.Time.realtimeSinceStartup;

        ReqRankingDataMessage requestMessage = new ReqRankingDataMessage();
        requestMessage.Type = (int)type;

        Singleton<UnityNetWork>.Instance.SendMessage(requestMessage);
    }

    public void ReqRankPlayerInfo(long playerId)
    {
        // Player details can only be requested from the player level or player power board that is
        // currently selected.
        if ((_curRankType != RankType.PlayerLevel && _curRankType != RankType.PlayerPower))
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("No playerInfo _curRankType:{0}", _curRankType));
            }
            return;
        }

        // The id must appear on the currently selected board; otherwise nothing is sent.
        bool existPlayerRankInfo = false;
        if (_curRankType == RankType.PlayerLevel)
        {
            existPlayerRankInfo = FindPlayerLevelRankInfo(playerId) != null;
        }
        else
        {
            existPlayerRankInfo = FindPlayerPowerRankInfo(playerId) != null;
        }

        if (!existPlayerRankInfo)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("Can't find rankInfo playerId:{0} rankType:{1}", playerId, _curRankType));
            }
            return;
        }

        // A cached player is not requested again until the cache is cleared on login.
        if (IsExistPlayerInfo(playerId))
        {
            return;
        }

        ReqRankPlayerInfoMessage requestMessage = new ReqRankPlayerInfoMessage();
        requestMessage.PlayerId = playerId;
        Singleton<UnityNetWork>.Instance.SendMessage(requestMessage);
    }

    private PlayerLevelRankBean FindPlayerLevelRankInfo(long playerId)
    {
        for (int i = 0; i < _playerLevelList.Count; ++i)
        {
            PlayerLevelRankBean playerLevelRank = _playerLevelList[i];
            if (playerLevelRank.PlayerId == playerId)
            {
                return playerLevelRank;
            }
        }
        return null;
    }

    private PlayerFightingRankBean FindPlayerPowerRankInfo(long playerId)
    {
        for (int i = 0; i < _playerPowerList.Count; ++i)
        {
            PlayerFightingRankBean playerPowerRank = _playerPowerList[i];
            if (playerPowerRank.PlayerId == playerId)
            {
                return playerPowerRank;
            }
        }
        return null;
    }

    static private int SortCharacerWinRateRank(CharacterRankingBean a, CharacterRankingBean b)
    {
        // Orders by win ratio descending, then fight count descending, then character id
        // ascending. For example, A and B both at 0.6 with 10 and 20 fights put B first; equal
        // ratio and fights fall back to the lower id first.
        if (a.WinRatio == b.WinRatio)
        {
            if (a.FightTime == b.FightTime)
            {
                return a.CharacterId.CompareTo(b.CharacterId);
            }
            else
            {
                return b.FightTime.CompareTo(a.FightTime);
            }
        }
        else
        {
            return b.WinRatio.CompareTo(a.WinRatio);
        }
    }

    public CharacterFightingRankBean GetCharacterPowerRankingInfo(int characterId)
    {
        // Linear search by character id; returns null when that character has no power ranking
        // entry.
        for (int i = 0; i < _characterPowerList.Count; ++i)
        {
            if (_characterPowerList[i].CharacterId == characterId)
            {
                return _characterPowerList[i];
            }
        }

        return null;
    }

    public PlayerSyncInfo GetPlayerInfo(long playerId)
    {
        PlayerSyncInfo playerSyncInfo = null;
        // Returns null when the player's details have not been received yet.
        _playerInfoDic.TryGetValue(playerId, out playerSyncInfo);
        return playerSyncInfo;
    }

    public bool IsExistPlayerInfo(long playerId)
    {
        return _playerInfoDic.ContainsKey(playerId);
    }

    public int GetPlayerPowerRankingAward(int rankId)
    {
        // Returns the point of the first config whose inclusive [MinRank, MaxRank] range holds
        // rankId, or 0 if none does. For example, with ranges 1-10 and 11-50, rank 11 takes the
        // second entry and rank 60 gets 0.
        List<RankingAward> configList = Singleton<ConfigManager>.Instance.RankingAward.ConfigList;
        for (int i = 0; i < configList.Count; ++i)
        {
            RankingAward config = configList[i];
            if (rankId >= config.MinRank && rankId <= config.MaxRank)
            {
                return config.FightingRankingPoint;
            }
        }

        return 0;
    }

    public int GetPlayerLevelRankingAward(int rankId)
    {
        // Same range lookup as GetPlayerPowerRankingAward, but reads LevelRankingPoint.
        List<RankingAward> configList = Singleton<ConfigManager>.Instance.RankingAward.ConfigList;
        for (int i = 0; i < configList.Count; ++i)
        {
            RankingAward config = configList[i];
            if (rankId >= config.MinRank && rankId <= config.MaxRank)
            {
                return config.LevelRankingPoint;
            }
        }

        return 0;
    }

    static public GangBattleAwardConfig GetGangBattleRankingAward(int rankId)
    {
        List<GangBattleAwardConfig> configList = Singleton<ConfigManager>.Instance.GangBattleAwardConfig.ConfigList();
        int count = configList.Count;
        for (int i = 0; i < count; ++i)
        {
            GangBattleAwardConfig config = configList[i];
            if (rankId >= config.MinRank && rankId <= config.MaxRank)
            {
                return config;
            }
        }

        // A rank outside every range falls back to the last config entry rather than to nothing,
        // so, for example, rank 500 past the last range gets the last tier.
        return configList[count - 1];
    }

    public void SetCurRankType(RankType type)
    {
        // Selecting the same type again neither restarts the timer nor sends a request.
        if (_curRankType == type)
        {
            return;
        }
        _curRankType = type;

        if (_curRankType == RankType.CharacterWinRate || _curRankType == RankType.GangBattle || _curRankType == RankType.None)
        {
            ClearTimer();
        }
        else
        {
            float lastReqTime = _lastReqRankTime[(int)type];
            float curTime = UnityEngine.Time.realtimeSinceStartup;
            float subtractTime = curTime - lastReqTime;
            float firstDelay = 0f;
            // First delay example: with a 30 s interval, a last request at 100 s and now at 110 s,
            // the gap is 10 s, so the first request waits 20 s. A slot of 0 or a gap of 30 s or
            // more sends it at once.
            if (lastReqTime == 0 || subtractTime >= _rankRefreshInterval)
            {
                firstDelay = 0f;
            }
            else
            {
                firstDelay = _rankRefreshInterval - subtractTime;
            }
            RefreshCurRankData(firstDelay);
        }
    }

    private void ClearTimer()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }
    
    private void RefreshCurRankData(float firstDelaySecond)
    {
        // Any earlier timer is cancelled first, so only one refresh timer runs at a time.
        ClearTimer();
        // The period is _rankRefreshInterval in unscaled time, matching realtimeSinceStartup used
        // for the request times.
        _timer = Singleton<TimerEventMgr>.Instance.Add(firstDelaySecond, TickRefreshCurRankData, 0, _rankRefreshInterval, TimeType.Unscaled);

    }

    void TickRefreshCurRankData()
    {
        // Reads _curRankType at tick time; types that ReqRankDataMsg ignores send nothing.
        ReqRankDataMsg(_curRankType);
    }

    private void UpdateSelfCountInCharacterPowerRankList()
    {
        // Counts how many character power entries belong to the main player; the result is 0 when
        // none do or the list is empty.
        _selfCountInCharacterPowerRankList = 0;
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        for (int i = 0; i < _characterPowerList.Count; ++i)
        {
            if (_characterPowerList[i].PlayerId == playerId)
            {
                ++_selfCountInCharacterPowerRankList;
            }
        }
    }

    public PlayerFightingRankBean GetSelfPlayerPowerRankingInfo()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The same bean instance is overwritten and returned on every call, so callers share it
        // and should not keep it expecting old values.
        Character maxFightAbilityCharacter = gameMgr.MainPlayer.GetMaxFightAbilityCharacter();
        _selfPlayerPowerRankInfo.CharacterId = maxFightAbilityCharacter.Info.CharId;
        _selfPlayerPowerRankInfo.StageLevel = maxFightAbilityCharacter.Info.StageLevel;
        _selfPlayerPowerRankInfo.GrowthLevel = maxFightAbilityCharacter.Info.GrowthLevel;
        _selfPlayerPowerRankInfo.PlayerName = gameMgr.MainPlayer.PlayerInfo.PlayerName;
        _selfPlayerPowerRankInfo.PlayerId = gameMgr.MainPlayer.PlayerInfo.PlayerId;
        if (!gameMgr.GangMgr.HasGang)
        {
            // Players without a gang get a fixed localized text in place of a gang name.
            _selfPlayerPowerRankInfo.GangName = LanUtil.GetLanStr(6809);
        }
        else
        {
            _selfPlayerPowerRankInfo.GangName = gameMgr.GangMgr.GangDetail.Info.Name;
        }
        _selfPlayerPowerRankInfo.VipLevel = gameMgr.VipMgr.CurVipLv;
        // FightAbility is rounded to an int for display.
        _selfPlayerPowerRankInfo.Fighting = MathUtil.RoundToInt(gameMgr.MainPlayer.FightAbility);

        return _selfPlayerPowerRankInfo;
    }

    public PlayerLevelRankBean GetSelfPlayerLevelRankingInfo()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        Character maxFightAbilityCharacter = gameMgr.MainPlayer.GetMaxFightAbilityCharacter();
        _selfPlayerLevelRankInfo.CharacterId = maxFightAbilityCharacter.Info.CharId;
        _selfPlayerLevelRankInfo.StageLevel = maxFightAbilityCharacter.Info.StageLevel;
        _selfPlayerLevelRankInfo.GrowthLevel = maxFightAbilityCharacter.Info.GrowthLevel;
        _selfPlayerLevelRankInfo.PlayerName = gameMgr.MainPlayer.PlayerInfo.PlayerName;
        _selfPlayerLevelRankInfo.PlayerId = gameMgr.MainPlayer.PlayerInfo.PlayerId;
        if (!gameMgr.GangMgr.HasGang)
        {
            _selfPlayerLevelRankInfo.GangName = LanUtil.GetLanStr(6809);
        }
        else
        {
            _selfPlayerLevelRankInfo.GangName = gameMgr.GangMgr.GangDetail.Info.Name;
        }
        _selfPlayerLevelRankInfo.VipLevel = gameMgr.VipMgr.CurVipLv;
        _selfPlayerLevelRankInfo.PlayerLevel = gameMgr.MainPlayer.PlayerInfo.PlayerLevel;

        return _selfPlayerLevelRankInfo;
    }

    public GangBattleRankBean GetSelfGangBattleRankingInfo()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Reads GangDetail.Info without checking HasGang, so callers need the player to be in a
        // gang. Score and rank on the bean come from the server messages, not from here.
        GangInfo info = gameMgr.GangMgr.GangDetail.Info;
        _selfGangBattleRankInfo.GangName = info.Name;
        _selfGangBattleRankInfo.GangFlag = info.Flag;
        _selfGangBattleRankInfo.LeaderName = info.CaptainName;
        _selfGangBattleRankInfo.GangLevel = info.GangLevel;
        _selfGangBattleRankInfo.GangId = info.GangId;

        return _selfGangBattleRankInfo;
    }

    public bool SeflIsLuckyGangBattle()
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        // False when the player has no gang or no lucky gang was announced; otherwise the two gang
        // ids are compared.
        if (!gangMgr.HasGang || !HasLuckyGangBattle)
        {
            return false;
        }

        return gangMgr.GangDetail.Info.GangId == _luckyGangBattle.GangId;
    }

    private void UpdateHasNewRankAwardPoint()
    {
        // Example: points going from 5 to 3 keep the flag true and fire no event, while 3 to 0
        // clears it and fires OnHasRankAwardPointChangedEvent.
        bool hasNewAward = _curRankAwardPoint > 0;
        if (hasNewAward != _hasNewRankAwardPoint)
        {
            _hasNewRankAwardPoint = hasNewAward;
            if (OnHasRankAwardPointChangedEvent != null)
            {
                OnHasRankAwardPointChangedEvent();
            }
        }
    }

    private void RefreshRankData()
    {
        ReqRankDataMsg(RankType.CharacterPower);
        ReqRankDataMsg(RankType.PlayerPower);
        ReqRankDataMsg(RankType.PlayerLevel);
    }

    //根据战斗力将配置上的角色进行排序
    void SortCharaterByPower()
    {
        _characterListSortByPower.Clear();

        RankingSetting rankSetting = Singleton<ConfigManager>.Instance.RankingSetting.GetConfigById(1);
        int[] charListOrderByRank = rankSetting.CharacterOrder;

        _notExistCharacterList.Clear();
        // Walks the configured order and keeps it. Characters found in the power ranking come
        // first, and the others are appended after them in config order. For example, config
        // [3,1,2] with only 1 and 2 ranked gives [1,2,3].
        for (int i = 0; i < charListOrderByRank.Length; ++i)
        {
            int characterId = charListOrderByRank[i];
            CharacterFightingRankBean charRankingBean = GetCharacterPowerRankingInfo(characterId);
            if (charRankingBean != null)
            {
                _characterListSortByPower.Add(characterId);
            }
            else
            {
                _notExistCharacterList.Add(characterId);
            }
        }
        _characterListSortByPower.AddRange(_notExistCharacterList);
    }

    /// <summary>
    /// Scratch buffer reused by SortCharaterByPower and cleared on each call to avoid allocating a
    /// new list per response.
    /// </summary>
    private List<int> _notExistCharacterList = new List<int>();
}
