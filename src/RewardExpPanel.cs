/*
 * Shows fixed rewards in a fixed set of icon slots and fires LevelUpEvent when the main player's
 * level has risen since the last battle started. The player level is recorded in Awake and again
 * at each battle start, then compared when the open animation finishes. SetReward accepts ItemInfo
 * or RewardItem lists; the ItemInfo form converts into a reused list and forwards it. The close
 * area appears after opening only when EnableCloseTrigger is set, and every close clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 经验奖励面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class RewardExpPanel : MonoBehaviour
{
    /// <summary>
    /// 物品奖励
    /// </summary>
    public ItemIcon[] rewardIcon;

    /// <summary>
    /// 自动关闭触发器
    /// </summary>
    public UIEventTrigger closeTrigger;

    /// <summary>
    /// 奖励显示格
    /// </summary>
    public UIGrid grid;

    /// <summary>
    /// 描述
    /// </summary>
    public UILabel labelDescription;

    /// <summary>
    /// 经验条面板显示开启后，主角升级时调用的委托列表
    /// </summary>
    public List<EventDelegate> LevelUpEvent;

    private OpenClosePanel _selfOpenClosePanel;
    private bool _enableCloseTrigger;
    /// <summary>
    /// Player level at the last battle start or at Awake; the baseline for level-up detection.
    /// </summary>
    private int _lastLevel;
    /// <summary>
    /// Reused conversion buffer for the ItemInfo overload.
    /// </summary>
    private List<RewardItem> _rewardList = new List<RewardItem>();

    /// <summary>
    /// 面板开关控制
    /// </summary>
    public OpenClosePanel OpenClosePanel
    {
        get { return _selfOpenClosePanel; }
    }

    /// <summary>
    /// 是否可关闭
    /// </summary>
    public bool EnableCloseTrigger
    {
        get { return _enableCloseTrigger; }
        set { _enableCloseTrigger = value; }
    }

    void Awake()
    {
        // With a missing binding no handlers are attached, including the battle-start hook, so
        // level-up detection never runs.
        if (closeTrigger == null || grid == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenFinishedEvent += OnPanelOpenFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnPanelCloseFinished;

        EventDelegate.Add(closeTrigger.onClick, ClosePanel);

        BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
        battleMgr.OnBattleStartEvent += OnBattleStart;

        _lastLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
    }

    void OnPanelOpenFinished()
    {
        // LevelUpEvent fires only on a rise, and the baseline is then updated, so reopening the
        // panel doesn't fire it twice; e.g. level 10 at battle start and 11 now fires once and
        // stores 11.
        int curLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        if (curLevel > _lastLevel)
        {
            _lastLevel = curLevel;
            EventDelegate.Execute(LevelUpEvent);
        }

        if (_enableCloseTrigger)
        {
            closeTrigger.gameObject.SetActive(true);
        }
    }

    void OnPanelCloseFinished()
    {
        _enableCloseTrigger = false;
        closeTrigger.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the baseline at each battle start, so only levels gained after that start count.
    /// </summary>
    private void OnBattleStart(bool isSuccess)
    {
        _lastLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnPanelOpenFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnPanelCloseFinished;
        }
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.Battle.OnBattleStartEvent -= OnBattleStart;
        }
    }

    /// <summary>
    /// 设置物品奖励
    /// </summary>
    /// <param name="itemList"></param>
    /// <param name="description"></param>
    public void SetReward(List<ItemInfo> itemList,string description = null)
    {
        _rewardList.Clear();
        for (int i = 0; i < itemList.Count; i++)
        {
            ItemInfo item = itemList[i];
            _rewardList.Add(new RewardItem()
            {
                itemId = item.ItemId,
                itemCount = item.ItemCount
            });
        }
        SetReward(_rewardList, description);
    }

    public void SetReward(List<RewardItem> itemList,string description = null)
    {
        // More items than slots leaves the panel showing its previous contents; a warning is
        // logged only in debug builds.
        if (itemList.Count > rewardIcon.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Invalid Item Number:{0}", itemList.Count));
            }
            return;
        }
        int i = 0;
        for (i = 0; i < itemList.Count; i++)
        {
            ItemIcon item = rewardIcon[i];
            // The count text comes from localized string 2004, used as a format with the count in
            // {0}.
            item.label.text = string.Format(LanUtil.GetLanStr(2004), itemList[i].itemCount);
            item.icon.SetItemEx(itemList[i].itemId);
            item.icon.gameObject.SetActive(true);
        }
        // Starts at the first unused slot; e.g. 2 items with 4 slots hide the icons of slots 2 and
        // 3, while their labels keep their old text.
        for (int j = i; j < rewardIcon.Length; j++)
        {
            rewardIcon[j].icon.gameObject.SetActive(false);
        }
        // Makes the grid lay out again now that the set of active icons has changed.
        grid.repositionNow = true;

        if (labelDescription != null)
        {
            // A null or empty description clears the label.
            labelDescription.text = !string.IsNullOrEmpty(description) ? description : string.Empty;
        }
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    private void ClosePanel()
    {
        _selfOpenClosePanel.Close();
    }

    /// <summary>
    /// Serializable so each slot, pairing a count label with an icon, can be set in the inspector.
    /// </summary>
    [System.Serializable]
    public struct ItemIcon
    {
        public UILabel label;
        public ItemIconInfo icon;
    }
}
