/*
 * Shows the gang battle ranking list plus a separate row for the viewer's own gang. When the
 * manager has a lucky gang, that gang takes data position 0 and the ranked gangs shift down one
 * position. The wrap content is therefore sized to GangBattleList.Count plus one, and
 * OnInitializeItem maps positions back to list indices. Rows are bound lazily as UIWrapContent
 * recycles them, through _rankItemList, which mirrors rankContent.ItemList. Full-list updates and
 * own-gang rank changes arrive as separate manager events, and both are ignored while the panel is
 * closed.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangBattleRankPanel : MonoBehaviour
{
    public GameObject hasContentObj;
    public GameObject noContentObj;
    public UILabel noContentNoticeLab;

    public UIWrapContent rankContent;
    public UIScrollView scrollView;

    /// <summary>
    /// The fixed own-gang row, shown instead of noSelfRankObj when the viewer's gang has a rank or
    /// is the lucky gang.
    /// </summary>
    public GangBattleRankItem selfRankInfo;
    public GameObject noSelfRankObj;
    public UILabel noSelfRankNoticeLab;

    /// <summary>
    /// Sprite names for the top ranks, read by each GangBattleRankItem; entry i is used for rank i
    /// + 1.
    /// </summary>
    public List<string> topSpecialTagSprString;

    private OpenClosePanel _openClose;

    private List<GangBattleRankItem> _rankItemList;

    void Awake()
    {
        // A binding failure leaves the list uncreated and no events subscribed.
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

        _rankItemList = new List<GangBattleRankItem>();

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;

        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;

        GameManager gm = Singleton<GameManager>.Instance;
        gm.CharacterRankMgr.OnGangBattleRankUpdateEvent += OnGangBattleRankUpdate;
        gm.CharacterRankMgr.OnSelfGangBattleRankChangeEvent += OnSelfGangBattleRankChange;

        noContentNoticeLab.text = LanUtil.GetLanStr(6920);
        noSelfRankNoticeLab.text = LanUtil.GetLanStr(6925);
    }

    void OnDestroy()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.CharacterRankMgr.OnGangBattleRankUpdateEvent -= OnGangBattleRankUpdate;
            gm.CharacterRankMgr.OnSelfGangBattleRankChangeEvent -= OnSelfGangBattleRankChange;
        }

        if (rankContent != null)
        {
            rankContent.onInitializeItem -= OnInitializeItem;
            rankContent.OnInitItemList -= OnInitItemList;
            rankContent.OnAddItemEvent -= OnAddItem;
        }
    }

    /// <summary>
    /// Example with a lucky gang and three ranked gangs: realIndex 0 shows the lucky row, and
    /// realIndex 3 shows rank 3 from GangBattleList[2]. Without a lucky gang, realIndex 3 would
    /// show rank 4 and is out of range for three gangs, so it is skipped.
    /// </summary>
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Binding waits until the panel is open, because OnOpenStart rebuilds every row.
        if (!_openClose.IsOpened)
        {
            return;
        }

        CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;

        if (mgr.HasLuckyGangBattle)
        {
            if (realIndex == 0)
            {
                _rankItemList[wrapIndex].UpdateLuckRankInfo(mgr.LuckyGangBattle);
            }
            else if (mgr.GangBattleList.Count >= realIndex)
            {
                _rankItemList[wrapIndex].UpdateRankInfo(realIndex, mgr.GangBattleList[realIndex - 1]);
            }
        }
        else if (mgr.GangBattleList.Count > realIndex)
        {
            _rankItemList[wrapIndex].UpdateRankInfo(realIndex + 1, mgr.GangBattleList[realIndex]);
        }
    }

    private void OnInitItemList()
    {
        // The cache is rebuilt in ItemList order, so wrapIndex lines up with the row component.
        _rankItemList.Clear();
        List<Transform> itemList = rankContent.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform item = itemList[i];
            GangBattleRankItem gangBattleRankItem = item.GetComponent<GangBattleRankItem>();
            _rankItemList.Add(gangBattleRankItem);
        }
    }

    private void OnAddItem(Transform item)
    {
        GangBattleRankItem gangBattleRankItem = item.GetComponent<GangBattleRankItem>();

        _rankItemList.Add(gangBattleRankItem);
    }

    /// <summary>
    /// Reloads the list and the own-gang row, then resets the scroll view to its starting position.
    /// </summary>
    private void OnOpenStart(object param)
    {
        UpdateRankInfo();
        scrollView.ResetPosition();
    }

    private void OnGangBattleRankUpdate()
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        UpdateRankInfo();
    }

    /// <summary>
    /// An own-gang change refreshes only the self row, not the list.
    /// </summary>
    private void OnSelfGangBattleRankChange()
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        UpdateSelfGangRankInfo();
    }

    private void UpdateRankInfo()
    {
        CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;

        // The lucky gang adds one slot; for example, 5 ranked gangs plus a lucky one give count 6
        // and MaxIndex 5.
        int count = mgr.GangBattleList.Count;
        if (mgr.HasLuckyGangBattle)
        {
            count++;
        }

        // When the list is empty, the self row is switched to the no-rank notice directly, because
        // UpdateSelfGangRankInfo is not reached on this path.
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

            // If the count is unchanged, MaxIndex stays the same, so the visible rows are forced
            // to redraw; otherwise the new MaxIndex is assigned.
            if (rankContent.MaxIndex == (count - 1))
            {
                rankContent.ForceUpdateItemList();
            }
            else
            {
                rankContent.MaxIndex = count - 1;
            }

            UpdateSelfGangRankInfo();
        }
    }

    /// <summary>
    /// A positive CurSelfGangBattleRank shows a numbered own row. Failing that, a viewer whose gang
    /// is the lucky gang gets the lucky row. Any other case, including having no gang, shows the
    /// no-rank notice.
    /// </summary>
    private void UpdateSelfGangRankInfo()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        CharacterRankMgr mgr = gameMgr.CharacterRankMgr;

        if (gameMgr.GangMgr.HasGang)
        {
            if (mgr.CurSelfGangBattleRank > 0)
            {
                noSelfRankObj.gameObject.SetActive(false);
                selfRankInfo.gameObject.SetActive(true);
                selfRankInfo.UpdateRankInfo(mgr.CurSelfGangBattleRank, mgr.GetSelfGangBattleRankingInfo());
            }
            else if (mgr.SeflIsLuckyGangBattle())
            {
                noSelfRankObj.gameObject.SetActive(false);
                selfRankInfo.gameObject.SetActive(true);
                selfRankInfo.UpdateLuckRankInfo(mgr.GetSelfGangBattleRankingInfo());
            }
            else
            {
                noSelfRankObj.gameObject.SetActive(true);
                selfRankInfo.gameObject.SetActive(false);
            }
        }
        else
        {
            noSelfRankObj.gameObject.SetActive(true);
            selfRankInfo.gameObject.SetActive(false);
        }
    }
}
