/*
 * Drives the character win-rate list shown in a UIWrapContent. On open, and on manager updates
 * while open, UpdateRankInfo sizes the wrap content to CharacterWinList. As the wrap content
 * recycles row objects, OnInitializeItem binds each visible row to its list entry. OnInitItemList
 * and OnAddItem keep _rankItemList in the same order as rankContent.ItemList, so the wrapIndex
 * passed to OnInitializeItem picks the row component directly.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class CharacterWinRankPanel : MonoBehaviour
{
    public GameObject hasContentObj;
    public GameObject noContentObj;
    public UILabel noContentNoticeLab;

    public UIWrapContent rankContent;
    public UIScrollView scrollView;
    public UILabel commentLab;

    private OpenClosePanel _openClose;

    /// <summary>
    /// Row components are cached by wrap slot and indexed by wrapIndex, not by data position.
    /// </summary>
    private List<CharacterWinRankItem> _rankItemList;

    void Awake()
    {
        // On a binding failure, Awake returns before creating the list or subscribing to any
        // event, so the panel never reacts.
        if (hasContentObj == null ||
            noContentObj == null ||
            rankContent == null ||
            scrollView == null ||
            commentLab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CharacterWinRankPanel bind error");
            }

            return;
        }

        _rankItemList = new List<CharacterWinRankItem>();

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;

        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;

        GameManager gm = Singleton<GameManager>.Instance;
        gm.CharacterRankMgr.OnCharacterWinRankUpdateEvent += OnCharacterWinRankUpdate;

        noContentNoticeLab.text = LanUtil.GetLanStr(6920);
    }

    void OnDestroy()
    {
        // The GameManager singleton may already be gone at teardown, so it is checked before
        // unsubscribing.
        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.CharacterRankMgr.OnCharacterWinRankUpdateEvent -= OnCharacterWinRankUpdate;
        }

        if (rankContent != null)
        {
            rankContent.onInitializeItem -= OnInitializeItem;
            rankContent.OnInitItemList -= OnInitItemList;
            rankContent.OnAddItemEvent -= OnAddItem;
        }
    }

    /// <summary>
    /// realIndex is the data position, and adding 1 gives the displayed rank; for example,
    /// realIndex 0 shows rank 1. There is no bounds check, so this relies on MaxIndex being
    /// CharacterWinList.Count - 1.
    /// </summary>
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Binding is skipped while closed; OnOpenStart refreshes every row on the next open.
        if (!_openClose.IsOpened)
        {
            return;
        }

        CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        _rankItemList[wrapIndex].UpdateRankInfo(realIndex + 1, mgr.CharacterWinList[realIndex]);
    }

    private void OnInitItemList()
    {
        // The cache is rebuilt from scratch each time the wrap content reports its full item set.
        _rankItemList.Clear();
        List<Transform> itemList = rankContent.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform item = itemList[i];
            CharacterWinRankItem winRankItem = item.GetComponent<CharacterWinRankItem>();

            _rankItemList.Add(winRankItem);
        }
    }

    private void OnAddItem(Transform item)
    {
        CharacterWinRankItem winRankItem = item.GetComponent<CharacterWinRankItem>();

        _rankItemList.Add(winRankItem);
    }

    /// <summary>
    /// Data is refreshed first, then the scroll view is reset to its starting position.
    /// </summary>
    private void OnOpenStart(object param)
    {
        UpdateRankInfo();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Updates that arrive while the panel is closed are dropped; the next open reloads from the
    /// manager.
    /// </summary>
    private void OnCharacterWinRankUpdate()
    {
        if (_openClose.IsOpened)
        {
            UpdateRankInfo();
        }
    }

    private void UpdateRankInfo()
    {
        CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;

        int count = mgr.CharacterWinList.Count;
        if (count == 0)
        {
            hasContentObj.gameObject.SetActive(false);
            noContentObj.gameObject.SetActive(true);
        }
        else
        {
            hasContentObj.gameObject.SetActive(true);
            noContentObj.gameObject.SetActive(false);

            // If the count is unchanged, assigning MaxIndex would change nothing, so
            // ForceUpdateItemList redraws the visible rows with the new data. Otherwise MaxIndex
            // becomes count - 1; for example, 20 entries give 19.
            if (rankContent.MaxIndex == (count - 1))
            {
                rankContent.ForceUpdateItemList();
            }
            else
            {
                rankContent.MaxIndex = count - 1;
            }
        }

        // The comment text is written in both the empty and the filled case.
        commentLab.text = mgr.CharacterWinComment;
    }
}
