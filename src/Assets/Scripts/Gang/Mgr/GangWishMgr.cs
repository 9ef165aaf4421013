/*
 * Keeps the gang's wish list as the server last sent it, and decides whether the local player may
 * give an item to a member's wish. Init subscribes OnResGangPrayList to the list response. Each
 * response replaces the whole list and raises OnGangPrayListChangedEvent. InitGangPrayList, Pray
 * and GivePrayItem only send requests, so the list changes only when a reply arrives. OnLogout
 * swaps in an empty list.
 */
using System.Collections.Generic;

/// <summary>
/// 帮派祈愿：帮派成员的祈愿列表(服务器发来)，自己祈愿一种道具(角色碎片)，给成员赠送他祈愿的道具；登出时清空
/// </summary>
public class GangWishMgr : GameSystem
{
    /// <summary>
    /// CanGiven tests these in a fixed order: NoPray, IsSelf, Finished, HasNoItem. Only the first
    /// state that applies is reported.
    /// </summary>
    public enum GivenState
    {
        Success,      //可以赠送
        HasNoItem,    //自己没有该道具
        IsSelf,       //自己的祈愿
        Finished,     //祈愿已满
        NoPray,       //没有该祈愿
    }

    /// <summary>一个成员的祈愿</summary>
    public class GangPray
    {
        private GangPrayInfo _info;

        public GangPray(GangPrayInfo info)
        {
            _info = info;
        }

        public GangPrayInfo Info { get { return _info; } }
        public int ItemId { get { return _info.ItemId; } }
        public int ItemCount { get { return _info.ItemCount; } }
        public int MaxItemCount { get { return _info.MaxItemCount; } }
    }

    public event Callback OnGangPrayListChangedEvent;

    /// <summary>
    /// Replaced rather than cleared, both on each response and on logout, so a list a caller got
    /// from GangPrayList earlier keeps its old contents.
    /// </summary>
    private List<GangPray> _gangPrayList = new List<GangPray>();

    public List<GangPray> GangPrayList { get { return _gangPrayList; } }

    public override void Init()
    {
        Singleton<UnityNetWork>.Instance.Protocol.OnResGangPrayListMessage += OnResGangPrayList;
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResGangPrayListMessage -= OnResGangPrayList;
        }
    }

    public override void OnLogout()
    {
        _gangPrayList = new List<GangPray>();
    }

    /// <summary>向服务器要帮派的祈愿列表</summary>
    public void InitGangPrayList()
    {
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqGangPrayListMessage(), false);
    }

    /// <summary>可以祈愿的道具：道具表里的角色碎片</summary>
    public List<int> GetPrayItemIds()
    {
        List<int> itemIds = new List<int>();
        // An item counts as prayable when its Character.characterId is non-zero. The result
        // follows the config dictionary's enumeration order.
        foreach (ItemConfig config in Singleton<ConfigManager>.Instance.Item.Configs.Values)
        {
            if (config.Character.characterId != 0)
            {
                itemIds.Add(config.ItemID);
            }
        }
        return itemIds;
    }

    /// <summary>祈愿一种道具，服务器发回新的祈愿列表</summary>
    public void Pray(int itemId)
    {
        ReqGangPrayMessage req = new ReqGangPrayMessage();
        req.ItemId = itemId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    private GangPray GetGangPray(long playerId)
    {
        // Linear search that returns the first match, so with duplicate player ids only the first
        // wish is seen.
        for (int i = 0; i < _gangPrayList.Count; i++)
        {
            if (_gangPrayList[i].Info.PlayerId == playerId)
            {
                return _gangPrayList[i];
            }
        }
        return null;
    }

    public GivenState CanGiven(long playerId)
    {
        // The lookup comes before the self check, so a player with no wish gets NoPray even for
        // their own id.
        GangPray pray = GetGangPray(playerId);
        if (pray == null)
        {
            return GivenState.NoPray;
        }
        if (playerId == Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId)
        {
            return GivenState.IsSelf;
        }
        // For example, ItemCount 5 with MaxItemCount 5 gives Finished.
        if (pray.ItemCount >= pray.MaxItemCount)
        {
            return GivenState.Finished;
        }
        if (Singleton<GameManager>.Instance.ItemMgr.GetItemCount(pray.ItemId) <= 0)
        {
            return GivenState.HasNoItem;
        }
        return GivenState.Success;
    }

    /// <summary>赠送一个成员祈愿的道具，服务器发回新的祈愿列表</summary>
    public void GivePrayItem(long playerId)
    {
        // Returns silently when not allowed; callers that need the reason should call CanGiven
        // themselves.
        if (CanGiven(playerId) != GivenState.Success)
        {
            return;
        }
        ReqGangGivePrayItemMessage req = new ReqGangGivePrayItemMessage();
        req.PlayerId = playerId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    private void OnResGangPrayList(Message message)
    {
        List<GangPrayInfo> infoList = ((ResGangPrayListMessage)message).GetPrayInfo();
        _gangPrayList = new List<GangPray>();
        for (int i = 0; i < infoList.Count; i++)
        {
            _gangPrayList.Add(new GangPray(infoList[i]));
        }
        if (OnGangPrayListChangedEvent != null)
        {
            OnGangPrayListChangedEvent();
        }
    }
}
