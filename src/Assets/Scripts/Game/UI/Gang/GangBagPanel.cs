/*
 * Shows the gang bag list for one of two tabs, the others' bags or the player's own, plus a row of
 * give-bag slots, inside an OpenClosePanel on the same object. Awake subscribes to panel-open,
 * error, quit-gang and GangBagMgr events, and OnDestroy removes the same handlers. Opening the
 * panel fills the give slots from config and rebuilds the list. Toggle changes go through CurTag,
 * whose setter rebuilds the list and resets the scroll. Every data handler returns early while the
 * panel is closed, and list rows are pooled clones of a hidden template placed under the grid.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class GangBagPanel : MonoBehaviour 
{
    #region public members
    public UIToggle robGangBagToggle;
    public UIToggle myGangBagToggle;

    /// <summary>
    /// Hidden in Awake and cloned for each row; each clone copies the template's local scale.
    /// </summary>
    public BagInfoInstance bagTemplate;

    public UIGrid grid;
    public UIScrollView scrollView;

    /// <summary>
    /// Give-bag slots filled one per GangBagConfig entry by InitGiveGangBag; their count must equal
    /// the number of configs or none are filled.
    /// </summary>
    public GiveGangBagInstance[] giveBags;

    public OpenClosePanel gangBagDetailPanel;

    public UILabel noGangBagLabel;
    #endregion
    #region private members
    private OpenClosePanel _selfOpenClosePanel;

    private GangBagTag _curTag;
    private GangBagTag CurTag
    {
        get { return _curTag; }
        // Assigning the tag already shown does nothing, so re-selecting a tab neither rebuilds the
        // list nor resets the scroll position.
        set 
        {
            if (_curTag == value)
            {
                return;
            }

            _curTag = value;

            UpdateGangBagInfo();
            scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Pool of row instances in grid order; it only grows, and rows past the current list length
    /// are hidden rather than destroyed.
    /// </summary>
    private List<BagInfoInstance> _bagInstanceList = new List<BagInfoInstance>();
    #endregion
    #region mono
    void Awake()
    {
        // If any binding is missing, Awake stops before subscribing anything, so the panel reacts
        // to no events; OnDestroy then removes handlers that were never added, which C# events
        // treat as a no-op.
        if (robGangBagToggle == null
            || myGangBagToggle == null
            || bagTemplate == null
            || grid == null
            || scrollView == null
            || giveBags == null
            || gangBagDetailPanel == null
            || noGangBagLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        ErrorMgr errorMgr = Singleton<GameManager>.Instance.ErrorMgr;
        errorMgr.OnErrorEvent += OnSystemError;

        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        gangMgr.OnQuitGangEvent += OnQuitGang;

        GangBagMgr gangBagMgr = gangMgr.GangBagMgr;
        gangBagMgr.OnAllGangBagInfoChangedEvent += UpdateGangBagInfo;
        gangBagMgr.OnSingleGangBagInfoChangedEvent += UpdateSingleBagInfo;
        gangBagMgr.OnGangBagTickEvent += OnGangBagTick;
        gangBagMgr.OnGetGangBagGetInfoEvent += OnReceiveGangBagGetInfo;
        gangBagMgr.OnGangBagDiscountChangeEvent += OnGangBagDiscountChange;

        EventDelegate.Add(robGangBagToggle.onChange, OnTagChanged);
        EventDelegate.Add(myGangBagToggle.onChange, OnTagChanged);

        // The template itself stays inactive so it never shows as a row.
        bagTemplate.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        // The null check lets teardown go on without unsubscribing when the GameManager singleton
        // returns null.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            ErrorMgr errorMgr = gameMgr.ErrorMgr;
            errorMgr.OnErrorEvent -= OnSystemError;

            GangManager gangMgr = gameMgr.GangMgr;
            gangMgr.OnQuitGangEvent -= OnQuitGang;

            GangBagMgr gangBagMgr = gangMgr.GangBagMgr;
            gangBagMgr.OnAllGangBagInfoChangedEvent -= UpdateGangBagInfo;
            gangBagMgr.OnSingleGangBagInfoChangedEvent -= UpdateSingleBagInfo;
            gangBagMgr.OnGangBagTickEvent -= OnGangBagTick;
            gangBagMgr.OnGetGangBagGetInfoEvent -= OnReceiveGangBagGetInfo;
            gangBagMgr.OnGangBagDiscountChangeEvent -= OnGangBagDiscountChange;
        }
    }
    #endregion
    #region notification
    /// <summary>
    /// Refreshes slots and list on every open, because events that arrived while closed were
    /// ignored and the display may be stale.
    /// </summary>
    private void OnPanelStartOpen(object param)
    {
        InitGiveGangBag();
        UpdateGangBagInfo();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Leaving the gang closes the whole gang panel through OnGoHome; the gang id is not used.
    /// </summary>
    private void OnQuitGang(long gangId)
    {
        OnGoHome();
    }
    #endregion
    #region action
    /// <summary>
    /// Does nothing unless this panel is open; otherwise asks the main scene UI manager, when one
    /// exists, to close PanelType.GangPanel.
    /// </summary>
    public void OnGoHome()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        MainSceneUIManager mainUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainUIMgr != null)
        {
            mainUIMgr.ClosePanel(PanelType.GangPanel);
        }
    }
    #endregion
    #region private
    private void InitGiveGangBag()
    {
        Dictionary<int, GangBagConfig> bags = Singleton<ConfigManager>.Instance.GangBagConfig.Configs;
        // Example: three configs but four slots logs a warning in debug builds and leaves every
        // slot unchanged.
        if (bags.Count != giveBags.Length)
        {
            if (Global.DEBUG)
            {
	            Debug.LogWarning("GangBagTypeCount mismatch!");
            }
            return;
        }

        int index = 0;
        // Slots are assigned in the dictionary's enumeration order, so slot i gets the i-th config
        // value.
        foreach (GangBagConfig config in bags.Values)
        {
            giveBags[index].SetGangBag(config.Id);
            ++index;
        }
    }

    private void OnGangBagTick()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        // Only active rows refresh their countdown; hidden pooled rows are skipped.
        for (int i = 0; i < _bagInstanceList.Count; ++i)
        {
            if (_bagInstanceList[i].gameObject.activeSelf)
            {
				_bagInstanceList[i].UpdateRemainTime();
			}
        }
    }

    private void OnReceiveGangBagGetInfo(long bagId)
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        gangBagDetailPanel.Open(false, bagId, null);
    }

    private void UpdateGangBagInfo()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        GangBagMgr gangBagMgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
        // OthersGangBag reads the others' list; any other tag reads the player's own list.
        List<GangBagTimeInfo> list = (CurTag == GangBagTag.OthersGangBag) ?
            gangBagMgr.OthersGangBagInfoList : gangBagMgr.SelfGangBagInfoList;

        UpdateBagList(list);
    }

    /// <summary>
    /// Reuses pooled rows by position and clones new ones only when the list outgrows the pool.
    /// Example: with 5 pooled rows, a 3-item list fills rows 0 to 2 and hides rows 3 and 4; a
    /// 7-item list fills rows 0 to 4 and clones rows 5 and 6.
    /// </summary>
    private void UpdateBagList(List<GangBagTimeInfo> bagInfoList)
    {
        int index = 0;
        for (index = 0; index < bagInfoList.Count; ++index)
        {
            BagInfoInstance bag;
            if (index < _bagInstanceList.Count)
            {
                bag = _bagInstanceList[index];
            }
            else
            {
                bag = (BagInfoInstance)GameObject.Instantiate(bagTemplate);
                bag.transform.parent = grid.transform;
                bag.transform.localScale = bagTemplate.transform.localScale;

                _bagInstanceList.Add(bag);
            }

            bag.SetGangBag(bagInfoList[index], CurTag);
            bag.gameObject.SetActive(true);
        }

        // index carries on from the first loop, so this hides exactly the rows beyond the list.
        for (; index < _bagInstanceList.Count; ++index)
        {
            _bagInstanceList[index].gameObject.SetActive(false);
        }

        // Must run after rows are activated or hidden, because it reads row 0's active state.
        SetNoGangBagDecription();

        grid.Reposition();
    }

    private void SetNoGangBagDecription()
    {
        bool hasGangBag = false;
        // Rows fill from index 0, so the list is non-empty exactly when row 0 is active; with no
        // pooled rows at all the empty label shows.
        if (_bagInstanceList.Count > 0)
        {
            hasGangBag = _bagInstanceList[0].gameObject.activeInHierarchy;
        }

        noGangBagLabel.gameObject.SetActive(!hasGangBag);

        if (CurTag == GangBagTag.OthersGangBag)
        {
            noGangBagLabel.text = LanUtil.GetLanStr(4845);
        }
        else
        {
            noGangBagLabel.text = LanUtil.GetLanStr(4846);
        }
    }

    /// <summary>
    /// A change on the shown tab rebuilds the whole current list; changes for the other tab are
    /// ignored until the tab switches, when the CurTag setter rebuilds it.
    /// </summary>
    private void UpdateSingleBagInfo(GangBagTag tag, GangBagInfoChangeType type, long bagId)
    {
        if (!_selfOpenClosePanel.IsOpened || tag != CurTag)
        {
            return;
        }
        GangBagMgr gangBagMgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
        List<GangBagTimeInfo> list = (CurTag == GangBagTag.OthersGangBag) ?
            gangBagMgr.OthersGangBagInfoList : gangBagMgr.SelfGangBagInfoList;

        UpdateBagList(list);
    }

    /// <summary>
    /// Reacts only to GangBag system errors, mapping create-bag and get-bag error ids to a recharge
    /// notice or a tip; other operations and error ids show nothing here.
    /// </summary>
    private void OnSystemError(SystemType type, int operation, int errorId)
    {
        if (type != SystemType.GangBag)
        {
            return;
        }

        if (operation == (int)GangBagOperation.CreateBag)
        {
            if (errorId == (int)GangBagErrorId.CreateBag_NotEnoghtSoul)
            {
                Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
            }
            else if (errorId == (int)GangBagErrorId.CreateBag_VipCondition)
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4828), null);
            }
        }
        else if (operation == (int)GangBagOperation.GetBag)
        {
            if (errorId == (int)GangBagErrorId.GetBag_OtherGetCompleted)
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4829), null);
            }
            else if (errorId == (int)GangBagErrorId.GetBag_SenderGetCompleted)
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4830), null);
            }
            else if (errorId == (int)GangBagErrorId.GetBag_GangBagNotExists)
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4832), null);
            }
            else if (errorId == (int)GangBagErrorId.GetBag_Expired)
            {
                // The expiry tip shows LimitTime divided by 24 and floored; for example a
                // LimitTime of 50 shows 2.
                GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
                Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(4842), Mathf.FloorToInt(setting.LimitTime / 24)), null);
            }
        }
    }
    #endregion
    #region tag
    private void OnTagChanged()
    {
        CurTag = GetCurrentTag();
    }

    /// <summary>
    /// The rob toggle being on selects OthersGangBag, otherwise SelfGangBag, so the result does not
    /// depend on which toggle fired the change.
    /// </summary>
    private GangBagTag GetCurrentTag()
    {
        if (robGangBagToggle.value)
        {
            return GangBagTag.OthersGangBag;
        }
        else
        {
            return GangBagTag.SelfGangBag;
        }
    }
    #endregion
    #region instance

    private BagInfoInstance GetBagInfoInstanceById(long bagId)
    {
        for (int i = 0; i < _bagInstanceList.Count; ++i)
        {
            if (_bagInstanceList[i].BagId == bagId)
            {
				return _bagInstanceList[i];
            }
        }
        return null;
    }
    #endregion
    #region GiveBagDetail
    /// <summary>
    /// Refills the give slots so their costs use the new discount.
    /// </summary>
    private void OnGangBagDiscountChange()
    {
        if (!_selfOpenClosePanel.IsOpened)
            return;
        InitGiveGangBag();
    }

    private void OnGangBagBuildDiscountChange()
    {
        if (!_selfOpenClosePanel.IsOpened)
            return;
        InitGiveGangBag();
    }
    #endregion
}
