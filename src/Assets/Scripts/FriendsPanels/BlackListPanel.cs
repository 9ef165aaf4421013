/*
 * Shows the blacklist in a recycled NGUI wrap list and lets the player pick entries to remove, or
 * clear the whole list, after a confirmation. The wrap content hands its row objects to
 * OnInitItemList and OnAddItem and asks OnInitializeItem for row data. Blacklist events from
 * FriendMgr call UpdateBlackList, which resizes or refreshes the rows. Selected player ids are
 * kept in _selectedList, fed by each row's OnSelectedEvent, and sent to FriendMgr for removal.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 黑名单列表面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class BlackListPanel : MonoBehaviour
{
    //黑名单列表
    public UIWrapContent blackPlayerContent;
    //滚动列表
    public UIScrollView uIScrollView;
    //全部解除按钮
    public UIButton clearAllBtn;
    //解除按钮
    public UIButton removePlayerBtn;

    private OpenClosePanel _openClose;
    //黑名单列表中的玩家
    private List<RelationshipPlayerItem> _blackList = new List<RelationshipPlayerItem>();
    //已经选中的玩家
    private List<long> _selectedList = new List<long>();

    void Awake()
    {
        // If any binding is missing, no handler is attached, so the panel never reacts to clicks
        // or data.
        if (blackPlayerContent == null ||
            uIScrollView == null ||
            clearAllBtn == null ||
            removePlayerBtn == null)
        {
            if (Global.DEBUG) Debug.LogWarning("BlackPlayerListPanel bind error");
            return;
        }

        blackPlayerContent.onInitializeItem += OnInitializeItem;
        blackPlayerContent.OnInitItemList += OnInitItemList;
        blackPlayerContent.OnAddItemEvent += OnAddItem;
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelOpenStart;

        FriendMgr friendMgr = Singleton<GameManager>.Instance.FriendMgr;
        friendMgr.OnRelationshipListRefreshEvent += OnRelationshipListRefresh;
        friendMgr.OnRemoveRelationshipEvent += OnRemoveRelationship;
        friendMgr.OnAddRelationshipEvent += OnAddRelationship;
        friendMgr.OnPlayerInfoChangeEvent += OnPlayerInfoChange;
        EventDelegate.Add(clearAllBtn.onClick, OnClearAllBtnClick);
        EventDelegate.Add(removePlayerBtn.onClick, OnRemovePlayerBtnClick);
    }

    /// <summary>
    /// Detaches from the manager's and the wrap content's events so they stop calling into this
    /// destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if(gameMgr != null)
        {
            FriendMgr friendMgr = gameMgr.FriendMgr;
            friendMgr.OnRelationshipListRefreshEvent -= OnRelationshipListRefresh;
            friendMgr.OnRemoveRelationshipEvent -= OnRemoveRelationship;
            friendMgr.OnAddRelationshipEvent -= OnAddRelationship;
            friendMgr.OnPlayerInfoChangeEvent -= OnPlayerInfoChange;
        }

        if (blackPlayerContent != null)
        {
            blackPlayerContent.onInitializeItem -= OnInitializeItem;
            blackPlayerContent.OnInitItemList -= OnInitItemList;
            blackPlayerContent.OnAddItemEvent -= OnAddItem;
        }
    }

    void OnInitItemList()
    {
        // Rows are rebuilt from ItemList in its order, so _blackList[wrapIndex] matches the wrap
        // content's own row indexing.
        _blackList.Clear();
        List<Transform> itemList = blackPlayerContent.ItemList;
        foreach(Transform item in itemList)
        {
            RelationshipPlayerItem player = item.GetComponent<RelationshipPlayerItem>();
            // Each row's toggle changes are routed to OnPlayerSelected.
            player.OnSelectedEvent += OnPlayerSelected;
            _blackList.Add(player);
        }
    }

    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        List<RelationshipPlayer> overallList = Singleton<GameManager>.Instance.FriendMgr.GetRelationshipPlayerList(RelationshipType.BlackList);
        // realIndex indexes the full FriendMgr blacklist, and wrapIndex picks the recycled row
        // object that will display that entry.
        RelationshipPlayer curPlayer = overallList[realIndex];
        // A reused row shows as checked only if its new player's id is still in _selectedList.
        bool isSelected = _selectedList.Contains(curPlayer.PlayerId);
        _blackList[wrapIndex].UpdatePlayerInfo(curPlayer, isSelected);
    }

    void OnAddItem(Transform item)
    {
        RelationshipPlayerItem player = item.GetComponent<RelationshipPlayerItem>();
        player.OnSelectedEvent += OnPlayerSelected;
        // Rows added after the initial list are wired the same way and appended.
        _blackList.Add(player);
    }

    void OnPanelOpenStart(object param)
    {
        // Redraws the rows, then resets the scroll view's position.
        UpdateBlackList();
        uIScrollView.ResetPosition();
    }

    void OnRelationshipListRefresh()
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        UpdateBlackList();
    }

    void OnRemoveRelationship(RelationshipType type, RemoveRelationshipResult result)
    {
        // Only successful changes to the blacklist, made while the panel is open, cause a redraw.
        if(!_openClose.IsOpened || type != RelationshipType.BlackList || result != RemoveRelationshipResult.Success)
        {
            return;
        }

        UpdateBlackList();
    }

    void OnAddRelationship(RelationshipType type, AddRelationshipResult result)
    {
        if(!_openClose.IsOpened || type != RelationshipType.BlackList || result != AddRelationshipResult.Success)
        {
            return;
        }

        UpdateBlackList();
    }

    void OnPlayerInfoChange(RelationshipType type, RelationshipPlayer player)
    {
        if (!_openClose.IsOpened || type != RelationshipType.BlackList)
        {
            return;
        }

        UpdateBlackList();
    }

    /// <summary>
    /// 根据当前总数调整显示数量
    /// </summary>
    void UpdateBlackList()
    {
        // Any change to the list drops the current selection, since rows may now hold different
        // players; the remove button stays disabled until something is selected again.
        _selectedList.Clear();
        removePlayerBtn.isEnabled = false;

        int count = Singleton<GameManager>.Instance.FriendMgr.GetCurrentPlayerCount(RelationshipType.BlackList);
        // An empty blacklist hides the wrap content instead of showing zero rows.
        if (count == 0)
        {
            blackPlayerContent.gameObject.SetActive(false);
        }
        else
        {
            blackPlayerContent.gameObject.SetActive(true);
            // MaxIndex is the last valid entry index, so 4 blacklisted players give 3. When
            // MaxIndex already equals that, the rows are refreshed with ForceUpdateItemList;
            // otherwise the new MaxIndex is assigned.
            if (blackPlayerContent.MaxIndex == count - 1)
            {                
                blackPlayerContent.ForceUpdateItemList();
            }
            else
            {
                blackPlayerContent.MaxIndex = count - 1;
            }
        }

        clearAllBtn.isEnabled = count > 0;
    }

    void OnPlayerSelected(long playerId, bool isSelect)
    {
        if (isSelect)
        {
            // A player reported as selected twice is still stored only once.
            if (_selectedList.Contains(playerId))
            {
                return;
            }
            _selectedList.Add(playerId);
        }
        else
        {
            _selectedList.Remove(playerId);
        }

        // The remove button stays enabled only while at least one player is selected.
        removePlayerBtn.isEnabled = _selectedList.Count > 0;
    }

    void OnRemovePlayerBtnClick()
    {
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(5009), RemoveBlackListCallBack, LanUtil.GetLanStr(2109), LanUtil.GetLanStr(2110), true);
    }

    void RemoveBlackListCallBack(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }

        // Sends every selected id. If FriendMgr then reports success through
        // OnRemoveRelationshipEvent, UpdateBlackList clears the selection.
        Singleton<GameManager>.Instance.FriendMgr.RemoveRelationshipPlayer(RelationshipType.BlackList, _selectedList);
    }

    void OnClearAllBtnClick()
    {
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(5008), ClearBlackListCallBack, LanUtil.GetLanStr(2109), LanUtil.GetLanStr(2110), true);
    }
    void ClearBlackListCallBack(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }

        //传空表示清除所有
        _selectedList.Clear();
        Singleton<GameManager>.Instance.FriendMgr.RemoveRelationshipPlayer(RelationshipType.BlackList, _selectedList);
    }
}
