/*
 * Server picker on the login screen. On first open, or when LoginManager's server list changes
 * while the panel is open, InitServer fills the group grid and the last-server row and picks a
 * default tab. Turning a group toggle on rebuilds the server rows through OnSelectServerGroup,
 * while the last-server toggle shows rows of previously played characters through OnLastServer.
 * OnSelectServer moves the highlight markers and selected flags to the row matching
 * _curSelectServerId, and OnChangeServer commits that id to LoginManager, forces a connection and
 * returns to the login panel. Each item list is a pool cloned from a template that only grows;
 * surplus items are hidden, not destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class ServerListPanel : MonoBehaviour
{
    public UIButton returnButton;
    public UIButton changeServerButton;
    public UILabel curSelectlabel;

    // server group and selecter
    public UIGrid serverGroupGrid;
    /// <summary>
    /// Also serves as the first pooled group item, so it is shown and filled like the clones.
    /// </summary>
    public ServerGroupItem templateServerGroup;
    public ServerGroupItem recommendServerGroup;
    /// <summary>
    /// Its onChange runs OnLastServer, which switches to the played-characters view.
    /// </summary>
    public UIToggle lastServerGroupBtn;
    /// <summary>
    /// InitServer reassigns this to whichever toggle it picks as the default tab.
    /// </summary>
    public UIToggle defalutServerGroupToggle;
    /// <summary>
    /// Pool of group items; index 0 is templateServerGroup itself.
    /// </summary>
    private List<ServerGroupItem> _serverGroupItemList;

    // server list
    public UIGrid serverListGrid;
    public UIScrollView serverListScrollView;
    public ServerInfoItem templateServerInfoItem;
    /// <summary>
    /// A single marker that is reparented under the selected row of the server list.
    /// </summary>
    public Transform curSelectHighLight;
    private List<ServerInfoItem> _serverInfoItemList;

    public GameObject serverListPanel;
    public UIGrid lastServerPlayerGrid;
    public UIScrollView serverPlayerListScrollView;
    public ServerPlayerItem templateServerPlayerItem;
    /// <summary>
    /// Plays the same role as curSelectHighLight, but for the played-characters list.
    /// </summary>
    public Transform curSelecPlayertHighLight;
    private List<ServerPlayerItem> _serverPlayerItemList;
    public GameObject lastServerPlayerPanel;

    // last player info
    public ServerInfoItem lastServerInfoItem;
    public Transform lastSelectHighLight;

    // server state icon
    public string normalServerStateIco;
    public string busyServerStateIco;
    public string stopServerStateIco;

    // login panel manager
    public LoginMainPanel loginPanelManager;

    /// <summary>
    /// Set only at the end of a successful Awake; OnServerListChanged ignores events until then.
    /// </summary>
    private bool _initialized;
    /// <summary>
    /// Becomes true after the first InitServer, so later opens skip the rebuild and updates arrive
    /// only through OnServerListChanged.
    /// </summary>
    private bool _isServerGroupInitialized;

    private Transform _serverItemListRoot;
    private Transform _serverItemTemplate;

    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// The server the panel currently treats as chosen. It is seeded from LoginManager.CurServer
    /// and committed by OnChangeServer.
    /// </summary>
    private int _curSelectServerId;

    void Awake()
    {
        if (returnButton == null
            || changeServerButton == null
            || curSelectlabel == null
            || serverGroupGrid == null
            || serverListGrid == null
            || templateServerGroup == null
            || recommendServerGroup == null
            || defalutServerGroupToggle == null
            || serverListGrid == null
            || serverListScrollView == null
            || templateServerInfoItem == null
            || lastServerInfoItem == null
            || loginPanelManager == null
            || string.IsNullOrEmpty(normalServerStateIco)
            || string.IsNullOrEmpty(busyServerStateIco)
            || string.IsNullOrEmpty(stopServerStateIco))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Component not bind!");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnStartOpen;

        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        loginMgr.OnServerListChangeEvent += OnServerListChanged;

        // The return and change buttons both commit the current selection, so backing out still
        // connects to _curSelectServerId, which stays the current server unless a row was chosen.
        EventDelegate.Add(returnButton.onClick, OnChangeServer);
        EventDelegate.Add(changeServerButton.onClick, OnChangeServer);
        EventDelegate.Add(lastServerGroupBtn.onChange, OnLastServer);

        _serverGroupItemList = new List<ServerGroupItem>();
        // The template group item is reused as the first pooled entry instead of being hidden.
        _serverGroupItemList.Add(templateServerGroup);

        _serverInfoItemList = new List<ServerInfoItem>();
        // The server and player templates are hidden; only their clones are shown.
        templateServerInfoItem.gameObject.SetActive(false);

        _serverPlayerItemList = new List<ServerPlayerItem>();
        templateServerPlayerItem.gameObject.SetActive(false);

        serverGroupGrid.sorting = UIGrid.Sorting.Custom;
        // Orders the group items by numeric name through SortItem.
        serverGroupGrid.onCustomSort = SortItem;

        _initialized = true;
    }

    void OnDestroy()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        if (loginMgr != null)
        {
            loginMgr.OnServerListChangeEvent -= OnServerListChanged;
        }

        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnStartOpen;
        }
    }

    void OnStartOpen(object param)
    {
        // Builds the lists once, on the first open; after that they refresh only through change
        // events.
        if (!_isServerGroupInitialized)
        {
            OnServerListChanged();
        }
    }

    void OnServerListChanged()
    {
        if (!_initialized)
        {
            return;
        }

        // Changes that arrive while the panel is closed are dropped; the next open rebuilds only
        // if the panel was never built.
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        InitServer();
    }

    void InitServer()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;

        // 推荐服务器
        if (loginMgr.IsOnlyShowSpecialGroup)
        {
            recommendServerGroup.gameObject.SetActive(false);
        }
        else
        {
            recommendServerGroup.gameObject.SetActive(true);
            recommendServerGroup.UpdateServerGroupInfo(loginMgr.GetSpecficServerGroup(ServerGroupType.Recommend));
        }

        // Read before any rows are filled so that the rebuild for the default tab highlights the
        // current server.
        _curSelectServerId = loginMgr.CurServer.id;

        List<ServerGroupInfo> normalServerGroupList = loginMgr.GetNormalServerList();
        // Clones only the shortfall: with 1 pooled item and 4 groups, 3 clones are made.
        if (_serverGroupItemList.Count < normalServerGroupList.Count)
        {
            int deltaObjCount = normalServerGroupList.Count - _serverGroupItemList.Count;
            Transform templateServerGrpTrans = templateServerGroup.transform;
            Transform serverGroupRoot = serverGroupGrid.transform;
            for (int i = 0; i < deltaObjCount; i++)
            {
                ServerGroupItem obj = (ServerGroupItem)Instantiate(templateServerGroup, templateServerGrpTrans.position, templateServerGrpTrans.rotation);
                Transform t = obj.transform;
                // Each clone is reparented under the grid and its local scale and rotation are
                // reset, because Instantiate places it with the template's world position and
                // rotation.
                t.parent = serverGroupRoot;
                t.localScale = Vector3.one;
                t.localRotation = templateServerGrpTrans.localRotation;
                _serverGroupItemList.Add(obj);
            }
        }

        for (int i = 0; i < _serverGroupItemList.Count; i++)
        {
            ServerGroupItem serverItem = _serverGroupItemList[i];
            if (i < normalServerGroupList.Count)
            {
                serverItem.gameObject.SetActive(true);
                serverItem.UpdateServerGroupInfo(normalServerGroupList[i]);
                // Names the item after its group id. SortItem parses these names, so every child
                // of the grid must be named with an integer.
                serverItem.name = normalServerGroupList[i].id.ToString();
            }
            else
            {
                serverItem.gameObject.SetActive(false); 
            }
        }

        // repositionNow asks UIGrid to sort and lay out its children on its next update.
        serverGroupGrid.repositionNow = true;

        if (loginMgr.LastServer == null)
        {
            lastServerInfoItem.gameObject.SetActive(false);
        }
        else
        {
            lastServerInfoItem.gameObject.SetActive(true);
            lastServerInfoItem.UpdateServerInfo(loginMgr.LastServer);
        }

        // Choosing the default tab: with no played servers, it is the first group when only the
        // special group is shown, or the recommended group otherwise; with any played server it is
        // the last-server tab. Setting a toggle's value runs its onChange when the value changes,
        // and that fills the matching list.
        if (loginMgr.LastAccountInfo.lastServerList.Count == 0)
        {
            if (loginMgr.IsOnlyShowSpecialGroup)
            {
                // Index 0 always exists because the template is always in the pool.
                defalutServerGroupToggle = _serverGroupItemList[0].GetComponent<UIToggle>();
                defalutServerGroupToggle.value = true;
            }
            else
            {
                defalutServerGroupToggle = recommendServerGroup.GetComponent<UIToggle>();
                defalutServerGroupToggle.value = true;
            }
        }
        else
        {
            defalutServerGroupToggle = lastServerGroupBtn;
            defalutServerGroupToggle.value = true;
        }

        _isServerGroupInitialized = true;
    }

    public void ClosePanel()
    {
        OnChangeServer();
    }

    void OnChangeServer()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        // Commits the remembered id, then forces a connection before handing control back to the
        // login panel.
        loginMgr.SelectServerById(_curSelectServerId);
        loginMgr.ForceConnect();

        _selfOpenClosePanel.Close(false);
        loginPanelManager.OpenLoginPanel();
    }

    static int SortItem(Transform a, Transform b)
    {
        // Convert.ToInt32 throws FormatException for a non-numeric name. Comparing b to a puts
        // higher ids first: names "3" and "7" sort as "7", then "3".
        int groupId = System.Convert.ToInt32(a.name);
        int otherGroupId = System.Convert.ToInt32(b.name);
        return otherGroupId.CompareTo(groupId);
    }

    // 区服选择
    public void OnSelectServerGroup(int groupId)
    {
        // Toggle changes that fire while the panel is closed are ignored.
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        // Choosing a group always switches back from the played-characters view.
        serverListPanel.SetActive(true);
        lastServerPlayerPanel.SetActive(false);

        LoginManager loginMgr = Singleton<LoginManager>.Instance;

        ServerGroupInfo serverGroupInfo = loginMgr.GetServerGroup(groupId);
        List<ServerInfo> serverInfoList = serverGroupInfo.serverList;
        if (_serverInfoItemList.Count < serverInfoList.Count)
        {
            int deltaObjCount = serverInfoList.Count - _serverInfoItemList.Count;
            Transform templateServerInfoTrans = templateServerInfoItem.transform;
            Transform serverItemRoot = serverListGrid.transform;
            for (int i = 0; i < deltaObjCount; i++)
            {
                ServerInfoItem obj = (ServerInfoItem)Instantiate(templateServerInfoItem, templateServerInfoTrans.position, templateServerInfoTrans.rotation);
                Transform t = obj.transform;
                t.parent = serverItemRoot;
                t.localScale = Vector3.one;
                t.localRotation = templateServerInfoTrans.localRotation;
                _serverInfoItemList.Add(obj);
            }
        }

        // Rows beyond the group's size are hidden but keep their last server data.
        for (int i = 0; i < _serverInfoItemList.Count; i++)
        {
            ServerInfoItem serverItem = _serverInfoItemList[i];
            if (i < serverInfoList.Count)
            {
                serverItem.gameObject.SetActive(true);
                ServerInfo info = serverInfoList[i];
                serverItem.UpdateServerInfo(info);
            }
            else
            {
                serverItem.gameObject.SetActive(false);
            }
        }

        // Reapplies the remembered selection to the new rows without changing it.
        OnSelectServer(_curSelectServerId);

        // Reposition lays out the rows at once, so ResetPosition scrolls using the new content
        // bounds.
        serverListGrid.Reposition();
        serverListScrollView.ResetPosition();
    }

    // 服务器选择
    void OnSelectServer(int serverId)
    {
        // An unknown id leaves the label, the selection and the highlights unchanged.
        ServerInfo serverInfo = Singleton<LoginManager>.Instance.GetServerInfo(serverId);

        if (serverInfo == null)
        {
            return;
        }

        curSelectlabel.text = serverInfo.name;
        _curSelectServerId = serverInfo.id;

        bool isSelectServerListItem = false;
        // The list that is searched depends on which view is visible; the selected flags in the
        // other list are left as they are.
        if (serverListPanel.activeSelf)
        {
            for (int i = 0; i < _serverInfoItemList.Count; i++)
            {
                ServerInfoItem serverInfoItem = _serverInfoItemList[i];
                // Stopped servers are never highlighted or flagged, even when their id matches.
                if (serverId == serverInfoItem.ServerId && serverInfoItem.State != ServerState.Stop)
                {
                    isSelectServerListItem = true;
                    curSelectHighLight.gameObject.SetActive(true);
                    // Reparenting the marker and resetting its local transform places it exactly
                    // over the row.
                    curSelectHighLight.parent = serverInfoItem.transform;
                    curSelectHighLight.localPosition = Vector3.zero;
                    curSelectHighLight.localRotation = Quaternion.identity;
                    curSelectHighLight.localScale = Vector3.one;
                    serverInfoItem.SetSelectedState(true);
                }
                else
                {
                    serverInfoItem.SetSelectedState(false);
                }
            }

            // Hides the marker when no row matches, for example when the server belongs to another
            // group.
            if (!isSelectServerListItem)
            {
                 curSelectHighLight.gameObject.SetActive(false);
            }

        }
        else
        {
            for (int i = 0; i < _serverPlayerItemList.Count; i++)
            {
                ServerPlayerItem playerServerItem = _serverPlayerItemList[i];
                ServerInfoItem serverInfoItem = playerServerItem.serverInfo;
                if (serverId == serverInfoItem.ServerId && serverInfoItem.State != ServerState.Stop)
                {
                    isSelectServerListItem = true;
                    curSelecPlayertHighLight.gameObject.SetActive(true);
                    curSelecPlayertHighLight.parent = playerServerItem.transform;
                    curSelecPlayertHighLight.localPosition = Vector3.zero;
                    curSelecPlayertHighLight.localRotation = Quaternion.identity;
                    curSelecPlayertHighLight.localScale = Vector3.one;
                    serverInfoItem.SetSelectedState(true);
                }
                else
                {
                    serverInfoItem.SetSelectedState(false);
                }
            }

            if (!isSelectServerListItem)
            {
                curSelecPlayertHighLight.gameObject.SetActive(false);
            }
        }

        // The last-server row is checked separately because it sits outside both lists.
        bool isSelectLastServer = lastServerInfoItem.ServerId == serverId && lastServerInfoItem.State != ServerState.Stop;
        lastSelectHighLight.gameObject.SetActive(isSelectLastServer);
        lastServerInfoItem.SetSelectedState(isSelectLastServer);
    }

    public void OnClickSelectServer(int serverId)
    {
        OnSelectServer(serverId);
        // Commits right away, so clicking a row both selects it and closes the panel.
        OnChangeServer();
    }

    void OnLastServer()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        // The toggle was switched off because another tab was chosen, so this falls back to the
        // server-list view and skips the rebuild.
        if (!UIToggle.current.value)
        {
            serverListPanel.SetActive(true);
            lastServerPlayerPanel.SetActive(false);
            return;
        }

        serverListPanel.SetActive(false);
        lastServerPlayerPanel.SetActive(true);

        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        List<ServerPlayerShortInfo> lastServerInfoList = loginMgr.LastAccountInfo.lastServerList;

        // Uses the same grow-only pool as the other lists, here with one row per played-character
        // entry.
        if (_serverPlayerItemList.Count < lastServerInfoList.Count)
        {
            int deltaObjCount = lastServerInfoList.Count - _serverPlayerItemList.Count;
            Transform templateServerPlayerTrans = templateServerPlayerItem.transform;
            Transform serverPlayerRoot = lastServerPlayerGrid.transform;
            for (int i = 0; i < deltaObjCount; i++)
            {
                ServerPlayerItem obj = (ServerPlayerItem)Instantiate(templateServerPlayerItem, templateServerPlayerTrans.position, templateServerPlayerTrans.rotation);
                Transform t = obj.transform;
                t.parent = serverPlayerRoot;
                t.localScale = Vector3.one;
                t.localRotation = templateServerPlayerTrans.localRotation;
                _serverPlayerItemList.Add(obj);
            }
        }

        for (int i = 0; i < _serverPlayerItemList.Count; i++)
        {
            ServerPlayerItem playerItem = _serverPlayerItemList[i];
            if (i < lastServerInfoList.Count)
            {
                playerItem.gameObject.SetActive(true);
                ServerPlayerShortInfo one = lastServerInfoList[i];
                playerItem.UpdateServerInfo(one);
            }
            else
            {
                playerItem.gameObject.SetActive(false);
            }
        }

        // Marks the played-character row that matches the current selection, because the
        // server-list panel is now inactive.
        OnSelectServer(_curSelectServerId);

        lastServerPlayerGrid.Reposition();
        serverPlayerListScrollView.ResetPosition();
    }
}
