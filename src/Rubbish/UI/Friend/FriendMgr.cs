/*
 * Keeps a client-side cache of the friend list and blacklist, keyed by RelationshipType, and keeps
 * it in step with server messages. Init must run first: it subscribes the response handlers to the
 * network Protocol and creates both empty lists. Destroy unsubscribes them. The public Add and
 * Remove methods check the request against the cached list and the configured limits, then send a
 * request. The list itself changes only when the matching response handler runs, and that handler
 * then raises the events. The profile from the most recent view-player request is held in a single
 * field that each response replaces.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Success from AddRelationshipPlayer only means the local checks passed and a request was sent.
/// The response handler itself produces only Success or InvalidOperation.
/// </summary>
public enum AddRelationshipResult
{
    Success = 0,        
    AlreadyExist,       // 已存在
    ExceedMaxCount,     // 超出数量限制
    InvalidOperation,   // 非法操作
}


/// <summary>
/// Every public event is raised after the cached data has been updated, so listeners read the new
/// state.
/// </summary>
public class FriendMgr : GameSystem
{
    // Friend & BlackList << RelationshipPlayer, PlayerId >
    private Dictionary<RelationshipType, List<RelationshipPlayer>> _relationshipPlayersDic = new Dictionary<RelationshipType, List<RelationshipPlayer>>();

    // CurrentViewPlayerInfo
    private PlayerSyncInfo _curViewPlayerInfo;
    /// <summary>
    /// Null until a successful view response arrives. It becomes null again after a failed response
    /// or on an initial login.
    /// </summary>
    public PlayerSyncInfo CurViewPlayerInfo { get { return _curViewPlayerInfo; } }

    #region Event Handler
    public event Callback OnRelationshipListRefreshEvent;

    public event Callback<RelationshipType, AddRelationshipResult> OnAddRelationshipEvent;

    public event Callback<RelationshipType, RemoveRelationshipResult> OnRemoveRelationshipEvent;

    public event Callback<RelationshipType, RelationshipPlayer> OnPlayerInfoChangeEvent;

    public event Callback OnViewPlayerInfoEvent;
    #endregion

    #region Game System Interface
    public override void Destroy()
    {
        // Handlers are removed only while the network singleton still exists. Without an instance
        // there is nothing to detach from.
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResRelationshipPlayerListMessage -= ResRelationshipPlayerListMsg;
            protocol.OnResAddRelationshipPlayerMessage -= ResAddRelationshipPlayerMsg;
            protocol.OnResRemoveRelationshipPlayerMessage -= ResRemoveRelationshipPlayerMsg;
            protocol.OnResViewPlayerInfoMessage -= ResViewPlayerInfoMsg;
            protocol.OnResRelationshipPlayerInfoChangeMessage -= ResRelationshipPlayerInfoChangeMsg; 
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so Init must run only once per instance. It also
    /// has to run before any lookup, or GetRelationshipPlayerList returns null.
    /// </summary>
    public override void Init()
    {
        // 注册网络消息
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResRelationshipPlayerListMessage += ResRelationshipPlayerListMsg;
        protocol.OnResAddRelationshipPlayerMessage += ResAddRelationshipPlayerMsg;
        protocol.OnResRemoveRelationshipPlayerMessage += ResRemoveRelationshipPlayerMsg;
        protocol.OnResViewPlayerInfoMessage += ResViewPlayerInfoMsg;
        protocol.OnResRelationshipPlayerInfoChangeMessage += ResRelationshipPlayerInfoChangeMsg;

        // 初始化各种关系列表
        List<RelationshipPlayer> blackList = new List<RelationshipPlayer>();
        List<RelationshipPlayer> friendList = new List<RelationshipPlayer>();
        _relationshipPlayersDic.Add(RelationshipType.BlackList, blackList);
        _relationshipPlayersDic.Add(RelationshipType.FriendsList, friendList);
    }

    public override void OnLogin(bool isInit)
    {
        // Only the initial login clears the viewed profile. Later logins keep it.
        if(!isInit)
        {
            return;
        }
        _curViewPlayerInfo = null;
    }

    public override void OnStart(bool isInit)
    {
        if(!isInit)
        {
            return;
        }
        // Marks the friend relationship system as unlocked once the game has started for the first
        // time.
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.FriendRelationship, true); 
    }
    #endregion

    #region Response Message Handler
    // 使用消息的辅助数据创建list
    private void ResRelationshipPlayerListMsg(Message message)
    {
        // The lists built from the message replace the cached list objects outright. A list
        // reference obtained earlier from GetRelationshipPlayerList keeps pointing at the old,
        // stale list.
        ResRelationshipPlayerListMessage msg = message as ResRelationshipPlayerListMessage;

        List<RelationshipPlayer> blackList = msg.GetBlackPlayerList();
        List<RelationshipPlayer> friendList = msg.GetFriendList();

        // 按照添加时间排序
        blackList.Sort(SortRelationPlayer);
        friendList.Sort(SortFriendPlayer);

        // 更新好友数据
        if (_relationshipPlayersDic.ContainsKey(RelationshipType.FriendsList))
        {
            _relationshipPlayersDic[RelationshipType.FriendsList] = friendList;
        }
        else
        {
            _relationshipPlayersDic.Add(RelationshipType.FriendsList, friendList);
        }

        // 更新黑名单数据
        if (_relationshipPlayersDic.ContainsKey(RelationshipType.BlackList))
        {
            _relationshipPlayersDic[RelationshipType.BlackList] = blackList;
        }
        else
        {
            _relationshipPlayersDic.Add(RelationshipType.BlackList, blackList);
        }

        if (OnRelationshipListRefreshEvent != null)
        {
            OnRelationshipListRefreshEvent();
        }
    }

    private void ResAddRelationshipPlayerMsg(Message message)
    {
        ResAddRelationshipPlayerMessage msg = message as ResAddRelationshipPlayerMessage;
        // The wire value is an int that is cast straight to the enum, with no range check.
        RelationshipType type = (RelationshipType)msg.RelationshipType;

        // 默认成功
        AddRelationshipResult result = AddRelationshipResult.Success;

        // 添加失败
        if (msg.Result != 0)
        {
            // Any non-zero server code becomes InvalidOperation. The raw code is only visible in
            // the debug log.
            result = AddRelationshipResult.InvalidOperation;
            if (Global.DEBUG)
            {
                Debug.LogWarning("Add Relationship error: " + msg.Result);
            }
        }
        // 添加成功，修改数据
        else
        {
            // The player object from the response is appended to the cached list, not re-fetched.
            AddRelationshipPlayerImpl(type, msg.Player);
        }

        if (OnAddRelationshipEvent != null)
        {
            OnAddRelationshipEvent(type, result);
        }

        // Tips are shown only for friend additions. Blacklist additions show nothing.
        if(type == RelationshipType.FriendsList)
        {
            string message2Show = string.Empty;
            if(result == AddRelationshipResult.Success)
            {
                // The success tip inserts the added player's name into a localized format string.
                message2Show = string.Format(LanUtil.GetLanStr(129358), msg.Player.PlayerName);
            }
            else if(result == AddRelationshipResult.AlreadyExist)
            {
                message2Show = LanUtil.GetLanStr(129361);
            }
            else if(result == AddRelationshipResult.InvalidOperation)
            {
                message2Show = LanUtil.GetLanStr(129360);
            }
            Singleton<AlertMgr>.Instance.OpenSimpleTips(message2Show);
        }
    }

    private void ResRemoveRelationshipPlayerMsg(Message message)
    {
        ResRemoveRelationshipPlayerMessage msg = message as ResRemoveRelationshipPlayerMessage;
        RelationshipType type = (RelationshipType)msg.RelationshipType;

        // 默认成功
        RemoveRelationshipResult result = RemoveRelationshipResult.Success;

        // 移除失败
        if (msg.Result != 0)
        {
            result = RemoveRelationshipResult.InvalidOperation;
            if (Global.DEBUG)
            {
                Debug.LogWarning("Remove Relationship error: " + msg.Result);
            }
        }
        // 移除成功，修改数据
        else
        {
            // An empty id list from the server clears the whole list, matching the local request
            // rules.
            RemoveRelationshipPlayerImpl(type, msg.GetPlayerId());
        }

        if (OnRemoveRelationshipEvent != null)
        {
            OnRemoveRelationshipEvent(type, result);
        }
    }

    private void ResViewPlayerInfoMsg(Message message)
    {
        ResViewPlayerInfoMessage msg = message as ResViewPlayerInfoMessage;

        if (msg.Result != 0)
        {
            // A failed view clears the previous profile, so listeners can treat null as failure.
            _curViewPlayerInfo = null;
        }
        else
        {
            _curViewPlayerInfo = msg.PlayerSyncInfo;
            // Sorts the message's own character list in place, by Fighting descending.
            _curViewPlayerInfo.GetCharacterSyncInfo().Sort(SortCharacter);
        }

        if (OnViewPlayerInfoEvent != null)
        {
            OnViewPlayerInfoEvent();
        }
    }

    private void ResRelationshipPlayerInfoChangeMsg(Message message)
    {
        ResRelationshipPlayerInfoChangeMessage msg = message as ResRelationshipPlayerInfoChangeMessage;

        long playerId = msg.PlayerId;
        RelationPlayerInfoChange type = (RelationPlayerInfoChange)msg.Type;

        // Only player fields change here, never the dictionary, so enumerating Keys is allowed. A
        // player present in both lists is updated in each, and the event fires once per list.
        foreach (RelationshipType relationType in _relationshipPlayersDic.Keys)
        {
            // 获取玩家对象
            RelationshipPlayer player = GetRelationshipPlayer(_relationshipPlayersDic[relationType], playerId);
            if (player == null)
            {
                continue;
            }

            // An unrecognised change type leaves the player untouched, but the event below still
            // fires.
            switch (type)
            {        
                case RelationPlayerInfoChange.CharacterId:
                    player.CharacterId = msg.Value;
                    break;
                case RelationPlayerInfoChange.CharacterStage:
                    player.StageLevel = msg.Value;
                    break;
                case RelationPlayerInfoChange.CharacterGrowth:
                    player.GrowthLevel = msg.Value;
                    break;
                case RelationPlayerInfoChange.PlayerLevel:
                    player.Level = msg.Value;
                    break;
                case RelationPlayerInfoChange.PlayerVIP:
                    player.Vip = msg.Value;
                    break;
                // The friend list is not re-sorted here, even though SortFriendPlayer depends on
                // OfflineTime and Level. The order stays as it was until the next add or full
                // refresh.
                case RelationPlayerInfoChange.OfflineTime:
                    player.OfflineTime = msg.Value;
                    break;
            }

            if (OnPlayerInfoChangeEvent != null)
            {
                OnPlayerInfoChangeEvent(relationType, player);
            }
        }
    }

    #endregion

    #region Request Methods
    /// <summary>
    /// There is no local check. The result arrives later through ResViewPlayerInfoMsg and
    /// OnViewPlayerInfoEvent.
    /// </summary>
    public void ReqViewPlayerInfo(long playerId)
    {
        ReqViewPlayerInfoMessage msg = new ReqViewPlayerInfoMessage();
        msg.PlayerId = playerId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqAddRelationshipPlayer(RelationshipType type, long playerId)
    {
        ReqAddRelationshipPlayerMessage msg = new ReqAddRelationshipPlayerMessage();
        msg.RelationshipType = (int)type;
        msg.PlayerId = playerId;

        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }
	
    private void ReqRemoveRelationshipPlayer(RelationshipType type, List<long> playerIdList)
    {
        ReqRemoveRelationshipPlayerMessage msg = new ReqRemoveRelationshipPlayerMessage();
        msg.RelationshipType = (int)type;
        // An empty id list is the remove-all request, as CanRemoveRelationship and
        // RemoveRelationshipPlayerImpl both treat it.
        msg.SetPlayerId(playerIdList);

        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    // 通过名字添加请求
    private void ReqAddRelationshipPlayerByName(RelationshipType type, string playerName)
    {
        ReqAddRelationshipPlayerByNameMessage msg = new ReqAddRelationshipPlayerByNameMessage();
        msg.RelationType = (int)type;
        msg.PlayerName = playerName;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }
    #endregion

    #region Public Operation Methods
    // 注意：战力排序没有二次排序（处理战力相同的情况）
    private static int SortCharacter(CharacterSyncInfo left, CharacterSyncInfo right)
    {
        // Right is compared to left, so higher Fighting sorts first. For example, 800 comes before
        // 500.
        return right.Fighting.CompareTo(left.Fighting);
    }

    public AddRelationshipResult AddRelationshipPlayer(RelationshipType type, long playerId)
    {
        // 容器数量已满
        List<RelationshipPlayer> list = GetRelationshipPlayerList(type);
        // The limit is checked before the duplicate check. With a maximum of 50 and 50 entries,
        // re-adding an existing player returns ExceedMaxCount, not AlreadyExist.
        if (list.Count >= GetMaxRelationshipPlayerCount(type))
        {
            return AddRelationshipResult.ExceedMaxCount;
        }

        // 当前好友列表中已存在该玩家
        if (GetRelationshipPlayer(list, playerId) != null)
        {
            return AddRelationshipResult.AlreadyExist;
        }

        // 请求服务器，添加
        ReqAddRelationshipPlayer(type, playerId);

        // 添加正常
        return AddRelationshipResult.Success;
    }

    /// <summary>
    /// Same checks as the id overload. The duplicate test is an exact, case-sensitive name
    /// comparison.
    /// </summary>
    public AddRelationshipResult AddRelationshipPlayer(RelationshipType type, string playerName)
    {
        // 容器数量已满
        List<RelationshipPlayer> list = GetRelationshipPlayerList(type);
        if (list.Count >= GetMaxRelationshipPlayerCount(type))
        {
            return AddRelationshipResult.ExceedMaxCount;
        }

        // 当前好友列表中已存在该玩家
        if (GetRelationshipPlayer(list, playerName) != null)
        {
            return AddRelationshipResult.AlreadyExist;
        }

        // 请求服务器，添加
        ReqAddRelationshipPlayerByName(type, playerName);

        // 添加正常
        return AddRelationshipResult.Success;
    }

    public RemoveRelationshipResult RemoveRelationshipPlayer(RelationshipType type, List<long> playerIdList)
    {
        // The request is sent only when every check passes. Otherwise the failure reason is
        // returned and nothing goes to the server.
        RemoveRelationshipResult result = CanRemoveRelationship(type, playerIdList);
        if (result == RemoveRelationshipResult.Success)
        {
            ReqRemoveRelationshipPlayer(type, playerIdList);
        }

        return result;
    }

    /// <summary>
    /// An empty id list means "remove everyone" and fails with NotExist only if the list is already
    /// empty. A non-empty id list longer than the cached list fails with InvalidList. Duplicates
    /// count toward that length: with 2 entries, ids [5,5,5] give InvalidList, while [5,5] passes
    /// if 5 is present. Otherwise every id must be in the list.
    /// </summary>
    private RemoveRelationshipResult CanRemoveRelationship(RelationshipType type, List<long> playerIdList)
    {
        List<RelationshipPlayer> list = GetRelationshipPlayerList(type);
        // 移除所有玩家
        if (playerIdList.Count == 0)
        {
            if (list.Count == 0)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("Relationship Type:{0} Already Clear", type));
                }

                return RemoveRelationshipResult.NotExist;
            }

            return RemoveRelationshipResult.Success;
        }

        // 删除Id列表元素多余当前关系玩家列表元素个数
        if (playerIdList.Count > list.Count)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Invalid RelationshipList, Type:{0}, List Count:{1}", type, list.Count));
            }

            return RemoveRelationshipResult.InvalidList;
        } 

        // 检查是否存在非法的Id
        for (int i = 0; i < playerIdList.Count; ++i)
        {
            long playerId = playerIdList[i];
            if (GetRelationshipPlayer(list, playerId) == null)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("Relationship, Type:{0}, PlayerId:{1} Not Exist", type, playerId));
                }

                return RemoveRelationshipResult.NotExist;
            }
        }

        return RemoveRelationshipResult.Success;
    }

    /// <summary>
    /// Returns the live cached list, not a copy, so callers must not change it. Returns null for a
    /// type with no entry.
    /// </summary>
    public List<RelationshipPlayer> GetRelationshipPlayerList(RelationshipType type)
    {
        if (_relationshipPlayersDic.ContainsKey(type))
        {
            return _relationshipPlayersDic[type];
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning("Not exist relationship player list: " + type);
        }

        return null;
    }

    private static RelationshipPlayer GetRelationshipPlayer(List<RelationshipPlayer> playerList, long playerId)
    {
        // Linear scan that returns the first entry with a matching PlayerId.
        for (int i = 0; i < playerList.Count; ++i)
        {
            if (playerList[i].PlayerId == playerId)
            {
                return playerList[i];
            }
        }

        return null;
    }

    private static RelationshipPlayer GetRelationshipPlayer(List<RelationshipPlayer> playerList, string playerName)
    {
        for (int i = 0; i < playerList.Count; ++i)
        {
            if (playerList[i].PlayerName == playerName)
            {
                return playerList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Passes the list to GetRelationshipPlayer without a null check, so the type must have a list.
    /// </summary>
    public bool IsInRelationshipList(RelationshipType type, long playerId)
    {
        List<RelationshipPlayer> list = GetRelationshipPlayerList(type);
        return GetRelationshipPlayer(list, playerId) != null;
    }

    public bool IsInRelationshipList(RelationshipType type, string playerName)
    {
        List<RelationshipPlayer> list = GetRelationshipPlayerList(type);
        return GetRelationshipPlayer(list, playerName) != null;
    }

    public int GetCurrentPlayerCount(RelationshipType type)
    {
        List<RelationshipPlayer> list = GetRelationshipPlayerList(type);
        int num = 0;
        // Unlike the lookups, this counts a missing list as zero.
        if(list != null)
        {
            num = list.Count;
        }
        return num;
    }

    public int GetMaxPlayerCount(RelationshipType type)
    {
        // Limits come from the global config record with id 1. Every type other than BlackList
        // uses the friend limit, the same rule as GetMaxRelationshipPlayerCount.
        GlobalSetting configData = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        if(type == RelationshipType.BlackList)
        {
            return configData.MaxBlackListNum;
        }
        else
        {
            return configData.MaxFriendListNum;
        }
    }
    #endregion

    #region Private Operation Methods
    private void AddRelationshipPlayerImpl(RelationshipType type, RelationshipPlayer player)
    {
        List<RelationshipPlayer> list = GetRelationshipPlayerList(type);
        if (list == null)
        {
            return;
        }

        // Only the friend list is re-sorted after an add. A new blacklist entry stays at the end.
        list.Add(player);
        if(type == RelationshipType.FriendsList)
        {
            list.Sort(SortFriendPlayer);
        }
    }

    private void RemoveRelationshipPlayerImpl(RelationshipType type, List<long> playerIdList)
    {
        List<RelationshipPlayer> list = GetRelationshipPlayerList(type);
        if (list == null)
        {
            return;
        }

        // An empty id list empties the list, mirroring the remove-all request.
        if (playerIdList.Count == 0)
        {
            // << 清空所有关系玩家 >>
            list.Clear();
        }
        else
        {
            // << 移除Id列表中的玩家 >>
            for (int i = 0; i < playerIdList.Count; ++i)
            {
                long playerId = playerIdList[i];

                // 不存在玩家
                int index = GetPlayerIndex(list, playerId);
                // Ids not found are skipped, and GetPlayerIndex logs them in debug builds.
                if (index != -1)
                {
                    list.RemoveAt(index);
                }
            }
        }
    }

    /// <summary>
    /// Returns the index of the first match, or -1 when the id is absent.
    /// </summary>
    private static int GetPlayerIndex(List<RelationshipPlayer> playerList, long playerId)
    {
        for (int i = 0; i < playerList.Count; ++i)
        {
            if (playerList[i].PlayerId == playerId)
            {
                return i;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Player {0} not exist in player list", playerId));
        }

        return -1;
    }

    private static int GetMaxRelationshipPlayerCount(RelationshipType type)
    {
        GlobalSetting configData = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        if (type == RelationshipType.BlackList)
        {
            return configData.MaxBlackListNum;
        }

        return configData.MaxFriendListNum;
    }

    private static int SortRelationPlayer(RelationshipPlayer a, RelationshipPlayer b)
    {
        // Earlier MeetTime sorts first.
        return a.MeetTime.CompareTo(b.MeetTime);
    }

    private static int SortFriendPlayer(RelationshipPlayer a, RelationshipPlayer b)
    {
        // Entries with OfflineTime -1 sort ahead of all others. Among them, higher Level comes
        // first, and a Level tie falls back to earlier MeetTime. The rest sort by MeetTime alone.
        // For A(-1, level 30), B(-1, level 40) and C(OfflineTime 1000), the order is B, A, C.
        if (a.OfflineTime == -1 && b.OfflineTime == -1)
        {
            if (a.Level == b.Level)
            {
                return a.MeetTime.CompareTo(b.MeetTime);
            }
            
            return b.Level.CompareTo(a.Level);
        }
        else if (a.OfflineTime == -1 && b.OfflineTime != -1)
        {
            return -1;
        }
        else if (a.OfflineTime != -1 && b.OfflineTime == -1)
        {
            return 1;
        }

        return a.MeetTime.CompareTo(b.MeetTime);
    }

    public static string GetPlayerOffLineTime(long seconds)
    {
        // The value -1 maps to its own localized string, the same sentinel the friend ordering
        // treats specially.
        if(seconds == -1)
        {
            return LanUtil.GetLanStr(4644);
        }
        TimeSpan timeSpan = TimeConverter.ConvertUnixTimeToTimeDuration(seconds);
        string timeString = string.Empty;
        // The 30-day test uses the converted duration. For example, 45 days gives the fixed
        // string, while shorter spans are formatted from the raw seconds value.
        if(timeSpan.Days >= 30)
        {
            timeString = LanUtil.GetLanStr(4866);
        }
        else
        {
            timeString = StringBuilderExtension.TimeToString7(seconds, TimePrecision.UseLowestPrecision);
        }
        // Both the fixed and the formatted text are placed into the localized template with id
        // 4645.
        return string.Format(LanUtil.GetLanStr(4645), timeString);
    }
    #endregion
}
