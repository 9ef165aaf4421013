/*
 * Shows the player power leaderboard in a recycled scroll list, plus a separate row for the
 * viewer's own rank. CharacterRankMgr holds the data. PlayerPowerList is read when the wrap
 * content asks for a row to be filled, and the manager's update and player-info events drive
 * refreshes while the panel is open. Rows are collected into _rankItemList as the wrap content
 * creates them, and each row's click goes to OnCheckPlayerInfoEvent. That handler opens the
 * other-player panel at once or, if the details are not cached, requests them and opens the panel
 * when OnRankPlayerInfo fires.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class PlayerPowerRankPanel : MonoBehaviour
{
    public GameObject hasContentObj;
    public GameObject noContentObj;
    public UILabel noContentNoticeLab;

    public UIWrapContent rankContent;
    public UIScrollView scrollView;

    public PlayerPowerRankItem selfRankInfo;
    public GameObject noSelfRankObj;
    public UILabel noSelfRankNoticeLab;

    /// <summary>
    /// Sprite names for the top ranks, read by each PlayerPowerRankItem; the number of entries
    /// decides how many ranks show a tag.
    /// </summary>
    public List<string> topSpecialTagSprString;

    private OpenClosePanel _openClose;
    /// <summary>
    /// Row components in the order rankContent hands them out; OnInitializeItem indexes this list
    /// by wrap index.
    /// </summary>
    private List<PlayerPowerRankItem> _rankItemList;

    void Awake()
    {
        if (hasContentObj == null
            || noContentObj == null
            || noContentNoticeLab == null
            || rankContent == null
            || scrollView == null
            || selfRankInfo == null
            || noSelfRankObj == null
            || noSelfRankNoticeLab == null)
        {
            if (Global.DEBUG) Debug.LogWarning("PlayerPowerRankPanel bind error");
            return;
        }

        _rankItemList = new List<PlayerPowerRankItem>();

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;

        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;

        noContentNoticeLab.text = LanUtil.GetLanStr(6920);
        noSelfRankNoticeLab.text = LanUtil.GetLanStr(6921);

        GameManager gameMgr = GameManager.Instance;
        gameMgr.CharacterRankMgr.OnPlayerPowerRankUpdateEvent += OnPlayerPowerRankUpdate;
        gameMgr.CharacterRankMgr.OnRankPlayerInfoEvent += OnRankPlayerInfo;
    }

    void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.CharacterRankMgr.OnPlayerPowerRankUpdateEvent -= OnPlayerPowerRankUpdate;
            gameMgr.CharacterRankMgr.OnRankPlayerInfoEvent -= OnRankPlayerInfo;
        }

        if (rankContent != null)
        {
            rankContent.onInitializeItem -= OnInitializeItem;
            rankContent.OnInitItemList -= OnInitItemList;
            rankContent.OnAddItemEvent -= OnAddItem;
        }

        // Detaches the click handler that OnInitItemList and OnAddItem attached to each row.
        for (int i = 0; i < _rankItemList.Count; i++)
        {
            _rankItemList[i].CheckPlayerInfoEvent -= OnCheckPlayerInfoEvent;
        }
    }

    /// <summary>
    /// Called by the wrap content when a recycled row must show a new entry. realIndex is the
    /// 0-based position in the full list and wrapIndex picks the row object, so realIndex 0 is
    /// shown as rank 1. Rows are left untouched while the panel is closed or when realIndex is past
    /// the end of the list.
    /// </summary>
    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (_openClose.IsOpened)
        {
            CharacterRankMgr rankMgr = GameManager.Instance.CharacterRankMgr;
            if (rankMgr.PlayerPowerList != null && rankMgr.PlayerPowerList.Count > realIndex)
            {
                _rankItemList[wrapIndex].UpdateRankInfo(realIndex + 1, rankMgr.PlayerPowerList[realIndex]);
            }
        }
    }

    void OnInitItemList()
    {
        // The list is cleared before rebuilding so that its positions match rankContent.ItemList.
        _rankItemList.Clear();

        List<Transform> itemList = rankContent.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform t = itemList[i];
            PlayerPowerRankItem rankItem = t.GetComponent<PlayerPowerRankItem>();
            rankItem.CheckPlayerInfoEvent += OnCheckPlayerInfoEvent;
            _rankItemList.Add(rankItem);
        }
    }

    void OnAddItem(Transform item)
    {
        // A row created later is appended, so its position follows the order in which rankContent
        // adds rows.
        PlayerPowerRankItem rankItem = item.GetComponent<PlayerPowerRankItem>();
        rankItem.CheckPlayerInfoEvent += OnCheckPlayerInfoEvent;
        _rankItemList.Add(rankItem);
    }

    void OnOpenStart(object param)
    {
        // Refreshes the data and scrolls the list back to its start each time the panel opens.
        UpdateRankInfo();
        scrollView.ResetPosition();
    }

    void OnPlayerPowerRankUpdate()
    {
        // Updates that arrive while the panel is closed are dropped; OnOpenStart refreshes on the
        // next open instead.
        if (!_openClose.IsOpened) return;

        UpdateRankInfo();
    }

    void UpdateRankInfo()
    {
        CharacterRankMgr rankMgr = GameManager.Instance.CharacterRankMgr;

        int listCount = rankMgr.PlayerPowerList.Count;
        if (listCount == 0)
        {
            // When the list is empty, the self row is hidden too, whatever the viewer's rank.
            hasContentObj.gameObject.SetActive(false);
            noContentObj.gameObject.SetActive(true);

            noSelfRankObj.gameObject.SetActive(true);
            selfRankInfo.gameObject.SetActive(false);
        }
        else
        {
            hasContentObj.gameObject.SetActive(true);
            noContentObj.gameObject.SetActive(false);

            // If the count is unchanged, the rows are redrawn with ForceUpdateItemList. Otherwise
            // MaxIndex is set to the last 0-based index; for example, 50 entries give 49.
            if (rankContent.MaxIndex == listCount - 1)
            {
                rankContent.ForceUpdateItemList();
            }
            else
            {
                rankContent.MaxIndex = listCount - 1;
            }

            // A rank of 0 or less means the viewer is not on the list, so the placeholder is shown
            // instead of the self row.
            if (rankMgr.CurSelfPlayerPowerRank > 0)
            {
                noSelfRankObj.gameObject.SetActive(false);
                selfRankInfo.gameObject.SetActive(true);
                selfRankInfo.UpdateRankInfo(rankMgr.CurSelfPlayerPowerRank, rankMgr.GetSelfPlayerPowerRankingInfo());
            }
            else
            {
                noSelfRankObj.gameObject.SetActive(true);
                selfRankInfo.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Uses cached player details when CharacterRankMgr has them. Otherwise it only sends a
    /// request, and the detail panel opens later through OnRankPlayerInfo.
    /// </summary>
    void OnCheckPlayerInfoEvent(long playerId)
    {
        CharacterRankMgr rankMgr = GameManager.Instance.CharacterRankMgr;
        if (rankMgr.IsExistPlayerInfo(playerId))
        {
            OpenPlayerInfoPanel(playerId);
        }
        else
        {
            rankMgr.ReqRankPlayerInfo(playerId);
        }
    }

    void OnRankPlayerInfo(long playerId)
    {
        // Replies that arrive after this panel has closed do not open the detail panel.
        if (!_openClose.IsOpened) return;

        OpenPlayerInfoPanel(playerId);
    }

    void OpenPlayerInfoPanel(long playerId)
    {
        PlayerSyncInfo playerInfo = GameManager.Instance.CharacterRankMgr.GetPlayerInfo(playerId);
        // Nothing opens if the manager still has no info for this id.
        if (playerInfo != null)
        {
            OtherPlayerInfo.PlayerInfo otherPlayerInfo = new OtherPlayerInfo.PlayerInfo(SystemType.Ranking, playerId);
            UIManager.Instance.OpenPanel(PanelType.OtherPlayerInfoPanel, false, otherPlayerInfo);
        }
    }
}
