/*
 * Shows the player level ranking list and the viewer's own row, and opens a player detail panel
 * when a row is clicked. Rows are bound lazily through _rankItemList, which mirrors
 * rankContent.ItemList, and each row's CheckPlayerInfoEvent is subscribed when it is cached. A
 * click opens the detail panel at once if the manager already holds that player's info; otherwise
 * it sends a request. OnRankPlayerInfoEvent then opens the panel when the reply arrives, provided
 * this panel is still open.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class PlayerLevelRankPanel : MonoBehaviour
{
    public GameObject hasContentObj;
    public GameObject noContentObj;
    public UILabel noContentNoticeLab;

    public UIWrapContent rankContent;
    public UIScrollView scrollView;

    /// <summary>
    /// The own-player row; it is bound here but not subscribed to the click handler, unlike the
    /// list rows.
    /// </summary>
    public PlayerLevelRankItem selfRankInfo;
    public GameObject noSelfRankObj;
    public UILabel noSelfRankNoticeLab;

    public List<string> topSpecialTagSprString;

    private OpenClosePanel _openClose;

    private List<PlayerLevelRankItem> _rankItemList;

    void Awake()
    {
        if (hasContentObj == null ||
            noContentObj == null ||
            noContentNoticeLab == null ||
            rankContent == null ||
            scrollView == null ||
            selfRankInfo == null ||
            noSelfRankObj == null ||
            noSelfRankNoticeLab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("PlayerLevelRankPanel bind error");
            }

            return;
        }

        // The list must exist before the wrap content raises OnInitItemList or OnAddItem.
        _rankItemList = new List<PlayerLevelRankItem>();

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;

        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;


        noContentNoticeLab.text = LanUtil.GetLanStr(6920);
        noSelfRankNoticeLab.text = LanUtil.GetLanStr(6921);

        GameManager gm = Singleton<GameManager>.Instance;
        gm.CharacterRankMgr.OnPlayerLevelRankUpdateEvent += OnPlayerLevelRankUpdate;
        gm.CharacterRankMgr.OnRankPlayerInfoEvent += OnRankPlayerInfo;
    }

    void OnDestroy()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.CharacterRankMgr.OnPlayerLevelRankUpdateEvent -= OnPlayerLevelRankUpdate;
            gm.CharacterRankMgr.OnRankPlayerInfoEvent -= OnRankPlayerInfo;
        }

        if (rankContent != null)
        {
            rankContent.onInitializeItem -= OnInitializeItem;
            rankContent.OnInitItemList -= OnInitItemList;
            rankContent.OnAddItemEvent -= OnAddItem;
        }

        // List rows were subscribed when they were cached, so they are unsubscribed here.
        for (int i = 0; i < _rankItemList.Count; i++)
        {
            _rankItemList[i].CheckPlayerInfoEvent -= OnCheckPlayerInfoEvent;
        }
    }

    /// <summary>
    /// Unlike the other ranking lists, realIndex is not turned into a rank, because each bean
    /// carries its own Rank. The null and Count checks skip positions past the current list.
    /// </summary>
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (_openClose.IsOpened)
        {
            CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;
            if (mgr.PlayerLevelList != null && mgr.PlayerLevelList.Count > realIndex)
            {
                _rankItemList[wrapIndex].UpdateRankInfo(mgr.PlayerLevelList[realIndex]);
            }
        }
    }

    private void OnInitItemList()
    {
        _rankItemList.Clear();
        List<Transform> itemList = rankContent.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform item = itemList[i];
            PlayerLevelRankItem rankItem = item.GetComponent<PlayerLevelRankItem>();
            // Each cached row is wired to the shared click handler.
            rankItem.CheckPlayerInfoEvent += OnCheckPlayerInfoEvent;

            _rankItemList.Add(rankItem);
        }
    }

    private void OnAddItem(Transform item)
    {
        PlayerLevelRankItem rankItem = item.GetComponent<PlayerLevelRankItem>();
        rankItem.CheckPlayerInfoEvent += OnCheckPlayerInfoEvent;

        _rankItemList.Add(rankItem);
    }

    /// <summary>
    /// Reloads the list and the own row, then resets the scroll view to its starting position.
    /// </summary>
    private void OnOpenStart(object param)
    {
        UpdateRankInfo();
        scrollView.ResetPosition();
    }

    private void OnPlayerLevelRankUpdate()
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        UpdateRankInfo();
    }

    private void UpdateRankInfo()
    {
        CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        // The manager is fetched twice; both reads refer to the same CharacterRankMgr instance.
        int count = Singleton<GameManager>.Instance.CharacterRankMgr.PlayerLevelList.Count;

        // When the list is empty, the own row is also replaced by the no-rank notice.
        if (count == 0)
        {
            hasContentObj.gameObject.SetActive(false);
            noContentObj.gameObject.SetActive(true);
            noSelfRankObj.gameObject.SetActive(true);
            selfRankInfo.gameObject.SetActive(false);
        }
        else
        {
            hasContentObj.gameObject.SetActive(true);
            noContentObj.gameObject.SetActive(false);
            if (rankContent.MaxIndex == (count - 1))
            {
                rankContent.ForceUpdateItemList();
            }
            else
            {
                rankContent.MaxIndex = count - 1;
            }

            // A positive CurSelfPlayerLevelRank shows the own row from
            // GetSelfPlayerLevelRankingInfo; zero or less shows the notice.
            if (mgr.CurSelfPlayerLevelRank > 0)
            {
                noSelfRankObj.gameObject.SetActive(false);
                selfRankInfo.gameObject.SetActive(true);
                selfRankInfo.UpdateRankInfo(mgr.GetSelfPlayerLevelRankingInfo());
            }
            else
            {
                noSelfRankObj.gameObject.SetActive(true);
                selfRankInfo.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// If IsExistPlayerInfo reports the info as held, the panel opens directly; otherwise
    /// ReqRankPlayerInfo sends a request, and the panel opens later through OnRankPlayerInfo.
    /// </summary>
    private void OnCheckPlayerInfoEvent(long playerId)
    {
        CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        if (mgr.IsExistPlayerInfo(playerId))
        {
            OpenPlayerInfoPanel(playerId);
        }
        else
        {
            mgr.ReqRankPlayerInfo(playerId);
        }
    }

    /// <summary>
    /// Replies that arrive after this panel has closed are dropped, and no detail panel opens.
    /// </summary>
    private void OnRankPlayerInfo(long playerId)
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        OpenPlayerInfoPanel(playerId);
    }

    /// <summary>
    /// Opens only when GetPlayerInfo returns data. The detail panel receives SystemType.Ranking and
    /// the player id, not the info object itself.
    /// </summary>
    private void OpenPlayerInfoPanel(long playerId)
    {
        CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        PlayerSyncInfo info = mgr.GetPlayerInfo(playerId);
        if (info != null)
        {
            OtherPlayerInfo.PlayerInfo infoData = new OtherPlayerInfo.PlayerInfo(SystemType.Ranking, playerId);
            Singleton<UIManager>.Instance.OpenPanel(PanelType.OtherPlayerInfoPanel, false, infoData, null);
        }
    }
}
