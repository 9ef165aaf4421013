/*
 * Shows the friends list in a recycled NGUI wrap list. The wrap content hands its row objects to
 * OnInitItemList and OnAddItem and asks OnInitializeItem to fill a row from FriendMgr's friends
 * list. Opening the panel, a list refresh, a successful friend add or remove, or a friend's info
 * change while open all call UpdateFriendList, which hides, resizes or refreshes the rows. Rows
 * here carry no selection state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 好友列表面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class FriendsListPanel : MonoBehaviour
{
    //好友列表
    public UIWrapContent friendsPlayerContent;
    public UIScrollView uIScrollView;

    private OpenClosePanel _openClosePanel;
    //玩家预制体
    private List<RelationshipPlayerItem> _friendList = new List<RelationshipPlayerItem>();


    void Awake()
    {
        // With a missing binding no handler is attached, and the panel never reacts to its data.
        if(friendsPlayerContent == null ||
            uIScrollView == null)
        {
            if (Global.DEBUG) Debug.LogWarning("FriendsListPanel bind error");
            return;
        }

        friendsPlayerContent.onInitializeItem += OnInitializeItem;
        friendsPlayerContent.OnInitItemList += OnInitItemList;
        friendsPlayerContent.OnAddItemEvent += OnAddItem;
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        FriendMgr friendMgr = Singleton<GameManager>.Instance.FriendMgr;
        friendMgr.OnRelationshipListRefreshEvent += OnRelationshipListRefresh;
        friendMgr.OnAddRelationshipEvent += OnAddRelationship;
        friendMgr.OnRemoveRelationshipEvent += OnRemoveRelationship;
        friendMgr.OnPlayerInfoChangeEvent += OnPlayerInfoChange;
    }

    /// <summary>
    /// Detaches handlers from FriendMgr and the wrap content so neither keeps calling into this
    /// destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            FriendMgr friendMgr = gameMgr.FriendMgr;
            friendMgr.OnRelationshipListRefreshEvent -= OnRelationshipListRefresh;
            friendMgr.OnAddRelationshipEvent -= OnAddRelationship;
            friendMgr.OnRemoveRelationshipEvent -= OnRemoveRelationship;
            friendMgr.OnPlayerInfoChangeEvent -= OnPlayerInfoChange;
        }

        if (friendsPlayerContent != null)
        {
            friendsPlayerContent.onInitializeItem -= OnInitializeItem;
            friendsPlayerContent.OnInitItemList -= OnInitItemList;
            friendsPlayerContent.OnAddItemEvent -= OnAddItem;
        }
    }

    void OnInitItemList()
    {
        // Rows are collected in ItemList order, so a wrapIndex from the wrap content picks the
        // matching entry in _friendList.
        _friendList.Clear();
        List<Transform> itemList = friendsPlayerContent.ItemList;
        foreach(Transform item in itemList)
        {
            RelationshipPlayerItem player = item.GetComponent<RelationshipPlayerItem>();
            _friendList.Add(player);
        }
    }

    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Row requests while the panel is closed are skipped, because opening the panel redraws
        // through UpdateFriendList.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        List<RelationshipPlayer> overallList = Singleton<GameManager>.Instance.FriendMgr.GetRelationshipPlayerList(RelationshipType.FriendsList);
        // realIndex is the entry's position in FriendMgr's full friends list, and wrapIndex is the
        // recycled row that displays it.
        RelationshipPlayer curPlayer = overallList[realIndex];
        // Called without a selection flag, so a row's toggle, if it has one, is set to unchecked.
        _friendList[wrapIndex].UpdatePlayerInfo(curPlayer);
    }

    void OnAddItem(Transform item)
    {
        RelationshipPlayerItem player = item.GetComponent<RelationshipPlayerItem>();
        // Rows added after the first list are appended in the order they arrive.
        _friendList.Add(player);
    }

    void OnPanelOpenStart(object param)
    {
        UpdateFriendList();
        uIScrollView.ResetPosition();
    }

    void OnRelationshipListRefresh()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateFriendList();
    }

    void OnAddRelationship(RelationshipType type, AddRelationshipResult result)
    {
        // Blacklist changes and failed results are ignored here.
        if (!_openClosePanel.IsOpened || type != RelationshipType.FriendsList || result != AddRelationshipResult.Success)
        {
            return;
        }

        UpdateFriendList();
    }

    void OnRemoveRelationship(RelationshipType type, RemoveRelationshipResult result)
    {
        if (!_openClosePanel.IsOpened || type != RelationshipType.FriendsList || result != RemoveRelationshipResult.Success)
        {
            return;
        }

        UpdateFriendList();
    }

    void OnPlayerInfoChange(RelationshipType type, RelationshipPlayer player)
    {
        // Redraws the whole list through UpdateFriendList; the changed player argument is not
        // used.
        if (!_openClosePanel.IsOpened || type != RelationshipType.FriendsList)
        {
            return;
        }

        UpdateFriendList();
    }

    /// <summary>
    /// 根据当前总数调整显示数量
    /// </summary>
    void UpdateFriendList()
    {
        int count = Singleton<GameManager>.Instance.FriendMgr.GetCurrentPlayerCount(RelationshipType.FriendsList);
        // Zero friends hides the wrap content; otherwise MaxIndex is the last entry index, so 6
        // friends give 5.
        if (count == 0)
        {
            friendsPlayerContent.gameObject.SetActive(false);
        }
        else
        {
            friendsPlayerContent.gameObject.SetActive(true);
            // An unchanged count means MaxIndex already fits, so ForceUpdateItemList redraws the
            // rows with the current data.
            if(friendsPlayerContent.MaxIndex == count - 1)
            {
                friendsPlayerContent.ForceUpdateItemList();
            }
            else
            {
                friendsPlayerContent.MaxIndex = count - 1;
            }
        }
    }
}
