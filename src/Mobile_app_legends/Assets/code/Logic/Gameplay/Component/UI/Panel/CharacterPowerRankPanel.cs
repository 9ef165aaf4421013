/*
 * Drives a recycled, scrolling list of character power ranks built on UIWrapContent. The wrap
 * content reports its pooled row objects through OnInitItemList and OnAddItem, which mirror them
 * into _rankItemList. It asks for row contents through OnInitializeItem, which maps the data index
 * into CharacterListSortByPower and fills the row from the rank manager. Opening the panel and
 * rank updates from CharacterRankMgr both go through UpdateRankInfo, which resizes or refreshes
 * the list and sets the notice about the player's own entries. Updates that arrive while the panel
 * is closed are ignored until the next open.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class CharacterPowerRankPanel : MonoBehaviour
{
    #region Member

    public UIWrapContent rankContent;

    public UIScrollView scrollView;

    public UILabel selfShowNoticeLab;


    private OpenClosePanel _openClose;

    /// <summary>
    /// Kept parallel to rankContent.ItemList: entry n is the component on pooled row n, so a
    /// wrapIndex from the wrap content indexes it directly.
    /// </summary>
    private List<CharacterPowerRankItem> _rankItemList;

    #endregion

    void Awake()
    {
        if (rankContent == null || scrollView == null || selfShowNoticeLab == null)
        {
            if (Global.DEBUG) Debug.LogWarning("CharacterPowerRankPanel bind error");
            return;
        }

        // Nothing below runs if a binding is missing, so _rankItemList and _openClose then stay
        // null and no events are hooked.
        _rankItemList = new List<CharacterPowerRankItem>();

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;

        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.CharacterRankMgr.OnCharacterPowerRankUpdateEvent += OnCharacterPowerRankUpdate;
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.CharacterRankMgr.OnCharacterPowerRankUpdateEvent -= OnCharacterPowerRankUpdate;
        }

        if (rankContent != null)
        {
            rankContent.onInitializeItem -= OnInitializeItem;
            rankContent.OnInitItemList -= OnInitItemList;
            rankContent.OnAddItemEvent -= OnAddItem;
        }
    }

    /// <summary>
    /// wrapIndex picks the pooled row object and realIndex the position in the sorted data. For
    /// example, realIndex 12 with wrapIndex 2 fills _rankItemList[2] from
    /// CharacterListSortByPower[12]. Rows are left as they are while the panel is closed.
    /// </summary>
    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (_openClose.IsOpened)
        {
            CharacterRankMgr characterRankMgr = Singleton<GameManager>.Instance.CharacterRankMgr;
            CharacterFightingRankBean characterInfo = characterRankMgr.GetCharacterPowerRankingInfo(characterRankMgr.CharacterListSortByPower[realIndex]);
            if (characterInfo != null)
            {
                _rankItemList[wrapIndex].UpdateRankInfo(characterInfo);
            }
            else
            {
                _rankItemList[wrapIndex].DefaultRankInfo(characterRankMgr.CharacterListSortByPower[realIndex]);
            }
        }
    }

    void OnInitItemList()
    {
        // The list is rebuilt from scratch in ItemList order, so indices again match wrapIndex
        // after the wrap content recreates its rows.
        _rankItemList.Clear();

        List<Transform> items = rankContent.ItemList;

        for (int i = 0; i < items.Count; i++)
        {
            Transform item = items[i];

            CharacterPowerRankItem powerRankItem = item.GetComponent<CharacterPowerRankItem>();
            _rankItemList.Add(powerRankItem);
        }
    }

    void OnAddItem(Transform item)
    {
        CharacterPowerRankItem powerRankItem = item.GetComponent<CharacterPowerRankItem>();
        _rankItemList.Add(powerRankItem);
    }

    /// <summary>
    /// The data is refreshed first and the scroll position reset afterwards, once the list has its
    /// new size.
    /// </summary>
    void OnOpenStart(object param)
    {
        UpdateRankInfo();

        scrollView.ResetPosition();
    }

    void OnCharacterPowerRankUpdate()
    {
        if (!_openClose.IsOpened)
            return;
        UpdateRankInfo();
    }

    /// <summary>
    /// MaxIndex is set only when the character count has changed. When it already equals count - 1,
    /// ForceUpdateItemList refreshes the existing rows instead. For example, 20 characters give
    /// MaxIndex 19 and an empty list gives -1.
    /// </summary>
    void UpdateRankInfo()
    {
        CharacterRankMgr characterRankMgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        int characterCount = characterRankMgr.CharacterListSortByPower.Count;
        if (rankContent.MaxIndex == characterCount - 1)
        {
            rankContent.ForceUpdateItemList();
        }
        else
        {
            rankContent.MaxIndex = characterCount - 1;
        }

        // A positive count is passed into string 6912; zero or less shows string 6913, formatted
        // with no arguments.
        int selfCountInList = characterRankMgr.SelfCountInCharacterPowerRankList;

        if (selfCountInList > 0)
        {
            selfShowNoticeLab.text = string.Format(LanUtil.GetLanStr(6912), selfCountInList);
        }
        else
        {
            selfShowNoticeLab.text = string.Format(LanUtil.GetLanStr(6913));
        }
    }
}
