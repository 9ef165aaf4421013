/*
 * Lists the items that can be composed or decomposed in a scrollable grid and drives the matching
 * compose or decompose subpanel for the selected item. Each time the panel opens, the compose
 * toggle is switched on, and that leads to ShowReactorPanel, which fills the grid from config and
 * selects the first entry. Grid entries form a pool: the template is entry 0, extra copies are
 * instantiated on demand and never destroyed, and surplus ones are only hidden. Reward events play
 * effects while the GuideBlock panel is open, then a timer refreshes the active subpanel and shows
 * the reward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[RequireComponent(typeof(OpenClosePanel))]
public class ReactorPanel : MonoBehaviour
{
    /// <summary>
    /// Serves both as pool entry 0 and as the source that CheckItemNums clones.
    /// </summary>
    public ReactorItem templateReactorItem;
    public UIGrid grid;
    public UIScrollView scrollView;

    public OpenClosePanel composePanel;
    public OpenClosePanel decomposePanel;

    public UIToggle composeToggle;
    public UIToggle decomposeToggle;

    public List<OneTimeEffect> composeEffect;
    /// <summary>
    /// Delay in unscaled seconds before OnFinishEffect runs; OnReactorReward passes this value to
    /// the timer for both reaction types.
    /// </summary>
    public float composeEffectTime;
    public List<OneTimeEffect> decomposeEffect;
    public float decomposeEffectTime;

    public UIButton soulResonanceBtn;

    private OpenClosePanel _openClose;
    private ItemDecomposePanel _itemDecomposePanel;
    private ItemComposePanel _itemComposePanel;
    /// <summary>
    /// Non-null only between OnReactorReward and OnFinishEffect, so a second reward can cancel the
    /// first one's timer.
    /// </summary>
    private TimerEvent _timer;

    private RewardPanel _rewardPanel;

    /// <summary>
    /// Decides which subpanel is refreshed by item list updates, effect completion and
    /// OnSelectItem; set only in ShowReactorPanel.
    /// </summary>
    private ReactorType _curReactorType;

    private List<ReactorItem> _reactorList = new List<ReactorItem>();
    private List<RewardItem> _rewardList = new List<RewardItem>();

    void Awake()
    {
        // With any binding missing, Awake returns before any sorting setup or subscription, so the
        // panel never reacts to toggles or manager events.
        if (templateReactorItem == null || grid == null || scrollView == null 
           || composePanel == null || decomposePanel == null || composeToggle == null 
           || decomposeToggle == null || soulResonanceBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ReactorPanel bind error");
            }

            return;
        }

        // Starting the pool with the template means it is reused as a visible entry rather than
        // left over.
        _reactorList = new List<ReactorItem>();
        _reactorList.Add(templateReactorItem);

        // SortItem orders children by their numeric names, which the Update*Items methods set to
        // the config index, so the grid keeps config order.
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = SortItem;
     

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelOpen;

        _itemComposePanel = composePanel.GetComponent<ItemComposePanel>();
        _itemDecomposePanel = decomposePanel.GetComponent<ItemDecomposePanel>();
      
        EventDelegate.Add(composeToggle.onChange, OnShowComposePanel);
        EventDelegate.Add(decomposeToggle.onChange, OnShowDecomposePanel);
        EventDelegate.Add(soulResonanceBtn.onClick, OnOpenSoulResonancePanel);

        // These three subscriptions are removed again in OnDestroy.
        var gameMgr = Singleton<GameManager>.Instance;
        gameMgr.ReactorMgr.OnReactorRewardEvent += OnReactorReward;
        gameMgr.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChange;
        gameMgr.ItemMgr.OnItemListReceivedEvent += OnItemListReceived;
    }

    void OnDestroy()
    {
        var gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.ReactorMgr.OnReactorRewardEvent -= OnReactorReward;
            gameMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChange;
            gameMgr.ItemMgr.OnItemListReceivedEvent -= OnItemListReceived;
        }
    }

    /// <summary>
    /// Turning the toggle on reaches ShowReactorPanel through OnShowComposePanel; when the toggle
    /// is already on, the else branch calls it directly so the grid is still rebuilt on each open.
    /// </summary>
    void OnPanelOpen(System.Object param)
    {
        if (!composeToggle.value)
        {
            composeToggle.value = true;
        }
        else
        {
            ShowReactorPanel(ReactorType.Compose);
        }

        // The button's visibility is re-checked on every open, so unlocking the system while
        // closed takes effect next time.
        var isUnlock = Singleton<GameManager>.Instance.SystemUnLockMgr.IsSystemUnlock(SystemType.SoulResonance, 0);
        soulResonanceBtn.gameObject.SetActive(isUnlock);
    }

    /// <summary>
    /// Updates only the entries whose item id matches the changed item, and runs even while the
    /// panel is closed.
    /// </summary>
    private void OnItemInfoChange(ItemInfo item, int oldCount)
    {
        for (int i = 0; i < _reactorList.Count; i++)
        {
            if (_reactorList[i].ItemId == item.ItemId)
            {
                _reactorList[i].UpdateItemCount();
            }
        }
    }

    /// <summary>
    /// After a full item list arrives, refreshes every entry's count and re-selects the current
    /// item so the active subpanel redraws with new counts.
    /// </summary>
    private void OnItemListReceived()
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        for (int i = 0; i < _reactorList.Count; i++)
        {
            _reactorList[i].UpdateItemCount();
        }

        if (_curReactorType == ReactorType.Compose)
        {
            _itemComposePanel.SetComposeItem(_itemComposePanel.ComposeItemId);
        }
        else
        {
            _itemDecomposePanel.SetDecomposeItem(_itemDecomposePanel.DecomposeItemId);
        }
    }

    private void OnReactorReward(ReactorType type, ItemInfo item)
    {
        if(!_openClose.IsOpened)
        {
            return;
        }

        // Cancelling the pending timer means only the latest reward reaches OnFinishEffect.
        if(_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }

        // Stays open for the whole effect and is closed again in OnFinishEffect.
        UIManager.Instance.OpenPanel(PanelType.GuideBlock, false);

        if (type == ReactorType.Compose)
        {
            for (int i = 0; i < composeEffect.Count; i++)
            {
                composeEffect[i].ForcePlayEffect();
            }
        }
        else
        {
            for (int i = 0; i < decomposeEffect.Count; i++)
            {
                decomposeEffect[i].ForcePlayEffect();
            }
        }

        // The reward item travels as the timer parameter and is cast back to ItemInfo in
        // OnFinishEffect.
        _timer = TimerEventMgr.Instance.Add(composeEffectTime, OnFinishEffect, item, TimeType.Unscaled);
        
    }

    private void OnFinishEffect(System.Object item)
    {
        // Cleared first so a later reward does not cancel a timer that has already fired.
        _timer = null;
        UIManager.Instance.ClosePanel(PanelType.GuideBlock, false);
        if (_curReactorType == ReactorType.Compose)
        {
            _itemComposePanel.SetComposeItem(_itemComposePanel.ComposeItemId);
        }
        else
        {
            _itemDecomposePanel.SetDecomposeItem(_itemDecomposePanel.DecomposeItemId);
        }

        ShowReward(item as ItemInfo);
    }

    /// <summary>
    /// The RewardPanel component is looked up once and cached; the shared list is cleared each
    /// time, so it always carries exactly one entry built from the reward's id and count.
    /// </summary>
    private void ShowReward(ItemInfo item)
    {     
        var uiMgr = UIManager.Instance;
        if (uiMgr.OpenPanel(PanelType.RewardPanel, false))
        {
            if (_rewardPanel == null)
            {                
                var rewardPanel = uiMgr.GetPanel(PanelType.RewardPanel);
                if(rewardPanel != null)
                {
                    _rewardPanel = rewardPanel.GetComponent<RewardPanel>();
                }
            }

            _rewardList.Clear();
            _rewardList.Add(new RewardItem() { itemId = item.ItemId, itemCount = item.ItemCount });
            _rewardPanel.UpdateReward(_rewardList);
        }
    }

    private void OnShowComposePanel()
    {
        // onChange also fires when a toggle turns off; only the toggle turning on switches the
        // panel.
        if (UIToggle.current.value)
        {
            ShowReactorPanel(ReactorType.Compose);
        }
    }

    private void OnShowDecomposePanel()
    {
        if (UIToggle.current.value)
        {
            ShowReactorPanel(ReactorType.Decompose);
        }
    }

    /// <summary>
    /// Passes the chosen id to whichever subpanel matches the current reactor type.
    /// </summary>
    public void OnSelectItem(int itemId)
    {
        if(_curReactorType == ReactorType.Compose)
        {
            _itemComposePanel.SetComposeItem(itemId);
        }
        else
        {
            _itemDecomposePanel.SetDecomposeItem(itemId);
        }
    }

    /// <summary>
    /// Opens one subpanel, closes the other, rebuilds the grid and selects entry 0, which always
    /// exists because Awake put the template there.
    /// </summary>
    private void ShowReactorPanel(ReactorType type)
    {
        _curReactorType = type;
        if (type == ReactorType.Compose)
        {
            composePanel.Open();
            decomposePanel.Close();
            UpdateComposeItems();
            _itemComposePanel.SetComposeItem(_reactorList[0].ItemId);
        }
        else
        {
            composePanel.Close();
            decomposePanel.Open();
            UpdateDecomposeItems();
            _itemDecomposePanel.SetDecomposeItem(_reactorList[0].ItemId);
        }
    }

    /// <summary>
    /// Example: 5 compose configs and 3 pooled entries; CheckItemNums adds 2, all five are shown
    /// and named "0" to "4". A later decompose list of 2 hides entries 2 to 4.
    /// </summary>
    private void UpdateComposeItems()
    {
        var composeConfigItemList = Singleton<ConfigManager>.Instance.ItemComposeConfig.GetItemComposeList();
        CheckItemNums(composeConfigItemList.Count);

        for (int i = 0; i < _reactorList.Count; i++)
        {
            var item = _reactorList[i];
            if (i < composeConfigItemList.Count)
            {
                item.gameObject.SetActive(true);
                item.SetItem(composeConfigItemList[i].ID);
                item.name = i.ToString();
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        // Repositioning after the activation changes lays out only the shown entries;
        // ResetPosition scrolls back to the start.
        grid.Reposition();
        scrollView.ResetPosition();
    }

    private void UpdateDecomposeItems()
    {
        var decomposeConfigItemList = Singleton<ConfigManager>.Instance.ItemDecomposeConfig.GetItemDecomposeList();
        CheckItemNums(decomposeConfigItemList.Count);

        for (int i = 0; i < _reactorList.Count; i++)
        {
            var item = _reactorList[i];
            if (i < decomposeConfigItemList.Count)
            {
                item.gameObject.SetActive(true);
                item.SetItem(decomposeConfigItemList[i].ID);
                item.name = i.ToString();
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        grid.Reposition();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Only grows the pool to itemCount and never shrinks it; clones start at the template's world
    /// pose, are reparented under the grid with unit scale, and are placed by the next Reposition.
    /// </summary>
    private void CheckItemNums(int itemCount)
    {
        if (itemCount > _reactorList.Count)
        {
            var num = itemCount - _reactorList.Count;
            Transform preTrans = templateReactorItem.transform;
            Transform parent = grid.transform;
            for (int i = 0; i < num; i++)
            {
                var curItem = UnityEngine.Object.Instantiate(templateReactorItem, preTrans.position, preTrans.rotation) as ReactorItem;
                var curTrans = curItem.transform;
                curTrans.parent = parent;
                curTrans.localScale = Vector3.one;
                curTrans.localRotation = preTrans.localRotation;
                _reactorList.Add(curItem);
            }
        }
    }

    /// <summary>
    /// Closes this panel through the main scene UI manager and does nothing when none exists.
    /// </summary>
    public void OnOpenMainPanel()
    {
        var uiMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (uiMgr != null)
        {
            uiMgr.ClosePanel(PanelType.ReactorPanel);
        }
    }

    /// <summary>
    /// Closes this panel before opening the soul resonance panel.
    /// </summary>
    public void OnOpenSoulResonancePanel()
    {
        _openClose.Close();
        UIManager.Instance.OpenPanel(PanelType.SoulResonancePanel);
    }

    /// <summary>
    /// Convert.ToInt32 throws on a non-numeric name, so sorted children rely on the index names set
    /// in UpdateComposeItems and UpdateDecomposeItems.
    /// </summary>
    static Comparison<Transform> SortItem = (a, b) =>
    {
        int valueA = Convert.ToInt32(a.name);
        int valueB = Convert.ToInt32(b.name);
        return valueA.CompareTo(valueB);
    };
}
