/*
 * Pages through retrieve entries by index and shows either the health or the exp item for the
 * current entry. On open it resets to index 0 and picks Exp only when exp can be retrieved but
 * health cannot. RetrieveMgr events refresh the content and hint markers, but only while the panel
 * is open. Left/right buttons and horizontal drags move the index within the list, and each move
 * re-initialises the active item. Buy events from the two items become ReqBuyHealth requests for
 * the current index, with a recharge notice when items are short.
 */
using UnityEngine;

public class RetrievePanel : MonoBehaviour
{
    public UILabel labelDate;

    public UIButton btnHealth;
    public GameObject btnHealthHightLight;

    public UIButton btnExp;
    public GameObject btnExpHightLight;

    public RetrieveHealthItem healthItem;
    public RetrieveExpItem expItem;

    public GameObject healthHint;
    public GameObject expHint;

    public UIButton btnLeft;
    public UIButton btnRight;

    public UIEventListener dragObject;

    private OpenClosePanel _openClosePanel;

    private int _curIndex;
    /// <summary>
    /// Last drag delta; only its sign at drag end matters.
    /// </summary>
    private Vector2 delta;

    void Awake()
    {
        if (labelDate == null || btnHealth == null || btnExp == null || healthItem == null
            || expItem == null || healthHint == null || expHint == null || btnHealthHightLight == null || btnExpHightLight == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RetrievePanel component not bind!");
            }
        }

        EventDelegate.Add(btnHealth.onClick, OnClickHealth);
        EventDelegate.Add(btnExp.onClick, OnClickExp);

        EventDelegate.Add(btnLeft.onClick, OnLeft);
        EventDelegate.Add(btnRight.onClick, OnRight);

        // onDrag keeps overwriting delta, so the direction of the final drag step decides the page
        // turn.
        dragObject.onDrag = OnDragObject;
        dragObject.onDragEnd = OnDragObjectEnd;

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        GameManager manager = Singleton<GameManager>.Instance;
        manager.RetrieveMgr.InitRetrieveInfoEvent += OnInitValue;
        manager.RetrieveMgr.CanRetrieveEvent += OnCanRetrieve;

        healthItem.BuyEvent += OnBuyHealth;
        expItem.BuyEvent += OnBuyExp;
    }

    void OnDestroy()
    {
        // The manager may already be gone during teardown, hence the null check before
        // unsubscribing.
        GameManager manager = Singleton<GameManager>.Instance;
        if (manager != null)
        {
            manager.RetrieveMgr.InitRetrieveInfoEvent -= OnInitValue;
            manager.RetrieveMgr.CanRetrieveEvent -= OnCanRetrieve;
        }

        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        if (healthItem != null)
        {
            healthItem.BuyEvent -= OnBuyHealth;
        }

        if (expItem != null)
        {
            expItem.BuyEvent -= OnBuyExp;
        }
    }

    void OnPanelOpenStart(object param)
    {
        _curIndex = 0;

        RetrieveMgr retrieveMgr = Singleton<GameManager>.Instance.RetrieveMgr;
        if (retrieveMgr.CanRetrieveExpEx && !retrieveMgr.CanRetrieveHealthEx)
        {
            _type = RetrieveMgr.RetrieveType.Exp;
        }
        else
        {
            _type = RetrieveMgr.RetrieveType.Health;
        }

        OnInitValue();
    }

    void OnBuyHealth()
    {
        // Health buys use the same request as exp buys, with Cheap passed as a fixed mode.
        RetrieveMgr.RetrieveResult buyResult = Singleton<GameManager>.Instance.RetrieveMgr.ReqBuyHealth(RetrieveMgr.RetrieveType.Health, _curIndex, RetrieveMgr.RetrieveExpMode.Cheap);
        if (buyResult == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveHealth)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }

    void OnBuyExp(RetrieveMgr.RetrieveExpMode mode)
    {
        RetrieveMgr.RetrieveResult buyResult = Singleton<GameManager>.Instance.RetrieveMgr.ReqBuyHealth(RetrieveMgr.RetrieveType.Exp, _curIndex, mode);
        if (buyResult == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveExp)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }

    void OnDragObject(GameObject obj, Vector2 delta)
    {
        this.delta = delta;
    }

    void OnDragObjectEnd(GameObject obj)
    {
        // Dragging right (positive x) goes to the previous entry and dragging left goes to the
        // next; zero does nothing.
        if (delta.x > 0)
        {
            OnLeft();
        }
        else if (delta.x < 0)
        {
            OnRight();
        }
    }

    void OnLeft()
    {
        // Decrements, then clamps. From 0 it goes to -1 and back to 0, so the index stays at zero
        // or above.
        _curIndex = Mathf.Max(_curIndex -= 1, 0);
        UpdateRetrieveInfo();
    }

    void OnRight()
    {
        // Increments, then clamps to the last entry. With 3 entries, index 2 stays at 2.
        _curIndex = Mathf.Min(_curIndex += 1, Singleton<GameManager>.Instance.RetrieveMgr.RetrieveInfo.Count - 1);
        UpdateRetrieveInfo();
    }

    void OnCanRetrieve()
    {
        // Manager events arriving while the panel is closed are ignored; opening re-runs the
        // refresh through OnInitValue.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateHintState();
    }

    void UpdateHintState()
    {
        RetrieveMgr retrieveMgr = Singleton<GameManager>.Instance.RetrieveMgr;
        healthHint.SetActive(retrieveMgr.CanRetrieveHealthEx);
        expHint.SetActive(retrieveMgr.CanRetrieveExpEx);
    }

    private void OnInitValue()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateRetrieveInfo();
        UpdateHintState();
    }

    private void UpdateRetrieveInfo()
    {
        RetrieveMgr retrieveMgr = Singleton<GameManager>.Instance.RetrieveMgr;
        HealthData healthData = retrieveMgr.GetRetrieveInfo(_curIndex);

        // An entry with no time hides the date label instead of formatting an empty value.
        if (!string.IsNullOrEmpty(healthData.Time))
        {
            string time = retrieveMgr.GetFormatDate(healthData.Time);
            labelDate.gameObject.SetActive(true);
            labelDate.text = time;
        }
        else
        {
            labelDate.gameObject.SetActive(false);
        }

        // Each arrow appears only when there is a neighbouring entry to move to.
        btnLeft.gameObject.SetActive(_curIndex > 0);
        btnRight.gameObject.SetActive(_curIndex < retrieveMgr.RetrieveInfo.Count - 1);

        // Re-applies the selected type so the visible item reloads for the new index.
        UpdateRetrieveType(_type);
    }

    void OnClickHealth()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateRetrieveType(RetrieveMgr.RetrieveType.Health);
    }

    void OnClickExp()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateRetrieveType(RetrieveMgr.RetrieveType.Exp);
    }

    /// <summary>
    /// The type currently shown. It is set on open and by UpdateRetrieveType, and reused on every
    /// page change.
    /// </summary>
    private RetrieveMgr.RetrieveType _type;

    void UpdateRetrieveType(RetrieveMgr.RetrieveType type)
    {
        switch (type)
        {
            case RetrieveMgr.RetrieveType.Health:

                healthItem.gameObject.SetActive(true);
                expItem.gameObject.SetActive(false);
                healthItem.InitValue(_curIndex);

                break;

            case RetrieveMgr.RetrieveType.Exp:
            // Any type other than Health falls through to the exp item.
            default:

                healthItem.gameObject.SetActive(false);
                expItem.gameObject.SetActive(true);
                expItem.InitValue(_curIndex);

                break;
        }

        btnHealthHightLight.SetActive(type == RetrieveMgr.RetrieveType.Health);
        btnExpHightLight.SetActive(type == RetrieveMgr.RetrieveType.Exp);

        _type = type;
    }

    public void OnClosePanel()
    {
        MainSceneUIManager ui = SceneSingleton<MainSceneUIManager>.Instance;
        if (ui != null)
        {
            ui.ClosePanel(PanelType.RetrievePanel);
        }
    }
}
