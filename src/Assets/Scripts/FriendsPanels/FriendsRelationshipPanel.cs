/*
 * Hosts the friends and blacklist tabs, the friend search, and the count labels shown on the tabs.
 * Opening the panel switches the friends tab on and fills both count labels. Toggle changes then
 * open or close the matching child list panel. FriendMgr events keep the labels current after
 * successful adds and removes, and a view-player event opens the other player's info panel. The
 * search button adds a typed player name as a friend unless that name is blacklisted.
 */
using UnityEngine;

/// <summary>
/// 好友和黑名单入口面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class FriendsRelationshipPanel : MonoBehaviour
{
    //好友和黑名单名称上的人数显示
    public UILabel friendNumLab;
    public UILabel blackNumLab;

    public UIToggle friendToggle;
    public UIToggle blackToggle;
    public UIButton addFriendBtn;//添加好友按钮
    public UIButton searchAddFriendBtn;//搜索后添加好友按钮
    public UIInput input;

    //搜索玩家面板
    public OpenClosePanel searchPlayerPanel;
    //好友列表面板
    public OpenClosePanel friendsListPanel;
    //黑名单面板
    public OpenClosePanel blackListPanel;

    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        // A missing binding stops setup, so no toggle, button or FriendMgr handler is attached.
        if (friendNumLab == null ||
            blackNumLab == null ||
            friendToggle == null ||
            blackToggle == null ||
            addFriendBtn == null ||
            searchPlayerPanel == null ||
            friendsListPanel == null ||
            blackListPanel == null)
        {
            if (Global.DEBUG) Debug.LogWarning("FriendsRelationshipPanel bind error");
            return;
        }        
       
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        EventDelegate.Add(friendToggle.onChange, OpenFriendsListPanel);
        EventDelegate.Add(blackToggle.onChange, OpenBlackListPanel);
        EventDelegate.Add(addFriendBtn.onClick, OpenSearchPlayerPanel);
        EventDelegate.Add(searchAddFriendBtn.onClick, OnSearchAddFriend);

        FriendMgr friendMgr = Singleton<GameManager>.Instance.FriendMgr;
        friendMgr.OnRelationshipListRefreshEvent += OnRelationshipListRefresh;
        friendMgr.OnAddRelationshipEvent += OnAddRelationship;
        friendMgr.OnRemoveRelationshipEvent += OnRemoveRelationship;
        friendMgr.OnViewPlayerInfoEvent += OnViewPlayerInfo;        
    }

    /// <summary>
    /// Detaches from FriendMgr so its events stop reaching this destroyed panel.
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
            friendMgr.OnViewPlayerInfoEvent -= OnViewPlayerInfo;
        }
    }

    void OnPanelStartOpen(object param)
    {
        // Setting the toggle fires its onChange, which opens the friends list through
        // OpenFriendsListPanel. When the toggle is already on, no change fires, so the list is
        // opened directly.
        if (!friendToggle.value)
        {
            friendToggle.value = true;
        }
        else
        {
            friendsListPanel.Open();
        }

        // Fills both count labels on every open.
        OnRelationshipListRefresh();
    }

    void OpenFriendsListPanel()
    {
        // Toggle changes while this panel is closed are ignored.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // UIToggle.current is the toggle whose onChange is running, so turning the friends tab off
        // closes the friends list.
        if (UIToggle.current.value)
        {
            friendsListPanel.Open();
        }
        else
        {
            friendsListPanel.Close();
        }
    }

    void OpenBlackListPanel()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // Mirrors OpenFriendsListPanel for the blacklist tab.
        if (UIToggle.current.value)
        {
            blackListPanel.Open();
        }
        else
        {
            blackListPanel.Close();
        }
    }

    void OpenSearchPlayerPanel()
    {
        // Clears the previous search text before the search panel opens.
        input.value = string.Empty;
        searchPlayerPanel.Open();
    }

    void OnSearchAddFriend()
    {
        // Surrounding spaces are removed, and an empty or all-space name does nothing.
        string playerName = input.value.Trim();
        if (!string.IsNullOrEmpty(playerName))
        {//先确认是否在黑名单里
            FriendMgr friendMgr = Singleton<GameManager>.Instance.FriendMgr;
            // A blacklisted name gets a tip and is never sent to FriendMgr as a friend.
            bool isInBlack = friendMgr.IsInRelationshipList(RelationshipType.BlackList, playerName);
            if (isInBlack)
            { Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129362)); return; }

            AddRelationshipResult addResult = Singleton<GameManager>.Instance.FriendMgr.AddRelationshipPlayer(RelationshipType.FriendsList, playerName);
            // Only ExceedMaxCount and AlreadyExist produce a tip; other failures and success show
            // nothing here. The count labels change only when FriendMgr raises
            // OnAddRelationshipEvent.
            if (addResult != AddRelationshipResult.Success)
            {
                AlertMgr alert = Singleton<AlertMgr>.Instance;
                if (addResult == AddRelationshipResult.ExceedMaxCount)
                { alert.OpenSimpleTips(LanUtil.GetLanStr(129366)); }
                else if (addResult == AddRelationshipResult.AlreadyExist)
                { alert.OpenSimpleTips(LanUtil.GetLanStr(129361)); }
            }
        }
    }

    void OnRelationshipListRefresh()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        FriendMgr friendMgr = Singleton<GameManager>.Instance.FriendMgr;
        // Each label is formatted with its list's current and maximum counts, for example 12
        // friends out of 50.
        friendNumLab.text = string.Format(LanUtil.GetLanStr(129364), friendMgr.GetCurrentPlayerCount(RelationshipType.FriendsList), friendMgr.GetMaxPlayerCount(RelationshipType.FriendsList));
        blackNumLab.text = string.Format(LanUtil.GetLanStr(129365), friendMgr.GetCurrentPlayerCount(RelationshipType.BlackList), friendMgr.GetMaxPlayerCount(RelationshipType.BlackList));
    }

    void OnAddRelationship(RelationshipType type, AddRelationshipResult result)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // Only successful changes refresh a label, and only the label for the changed list.
        if (result == AddRelationshipResult.Success)
        {
            RefreshRelationshipNumLab(type);
        }
    }

    void OnRemoveRelationship(RelationshipType type, RemoveRelationshipResult result)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        if (result == RemoveRelationshipResult.Success)
        {
            RefreshRelationshipNumLab(type);
        }
    }

    void OnViewPlayerInfo()
    {
        if(!_openClosePanel.IsOpened)
        {
            return;
        }

        PlayerSyncInfo curViewInfo = Singleton<GameManager>.Instance.FriendMgr.CurViewPlayerInfo;
        // With no current view info, a tip is shown and no panel opens.
        if(curViewInfo == null)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5017));
            return;
        }

        // The info panel is told it was opened from the friend relationship system and which
        // player id it is for.
        OtherPlayerInfo.PlayerInfo param = new OtherPlayerInfo.PlayerInfo()
        {
            systemType = SystemType.FriendRelationship,
            playerId = curViewInfo.PlayerId
        };
        Singleton<UIManager>.Instance.OpenPanel(PanelType.OtherPlayerInfoPanel, false, param);
    }

    void RefreshRelationshipNumLab(RelationshipType type)
    {
        FriendMgr friendMgr = Singleton<GameManager>.Instance.FriendMgr;
        // Any type other than FriendsList updates the blacklist label.
        if (type == RelationshipType.FriendsList)
        {
            friendNumLab.text = string.Format(LanUtil.GetLanStr(129364), friendMgr.GetCurrentPlayerCount(RelationshipType.FriendsList), friendMgr.GetMaxPlayerCount(RelationshipType.FriendsList));
        }
        else
        {
            blackNumLab.text = string.Format(LanUtil.GetLanStr(129365), friendMgr.GetCurrentPlayerCount(RelationshipType.BlackList), friendMgr.GetMaxPlayerCount(RelationshipType.BlackList));
        }
    }

    public void ClosePanel()
    {
        PanelType panelType = PanelType.FriendsRelationshipPanel;
        MainSceneUIManager mainUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        // Without a MainSceneUIManager in the scene, closing does nothing.
        if(mainUIMgr != null)
        {
            mainUIMgr.ClosePanel(panelType);
        }
    }
}
