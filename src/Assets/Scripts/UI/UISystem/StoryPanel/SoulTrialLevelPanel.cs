/*
 * Runs the trial level screen. It shows the level button or a reward chest according to the
 * manager's global and current trial states, and it turns a level click into an opponent request
 * or a mop offer. It also claims the reward chest and refreshes the SoulTrialItem children. A
 * claim runs in order: GetSoulTrialReward sets _isGetingReward and opens an input mask. A
 * successful OnSoulTrialReward then hides the boxes, plays the treasure effect and, after
 * effectTime, opens the shared RewardPanel and closes the mask. When that panel starts closing,
 * the flag is cleared and the level state is redrawn. Manager events are ignored while this panel
 * is closed.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoulTrialLevelPanel : MonoBehaviour
{
    /// <summary>
    /// The mop offer in OnTrialLevelClick is only made once the task with this id is finished.
    /// </summary>
    public const int TASK_ID = 76;
    public UISprite rewardBoxOpen;
    public UISprite rewardBoxClose;
    public UISprite finallyBoxOpen;
    public UISprite finallyBoxClose;
    public UISprite finallyState;
    public UISprite rewardBoxDes;
    public UILabel labSoulTrialState;
    public UILabel labSoulTrialName;
    public UIButton btnLevel;
    public float effectTime = 1f;
    public OneTimeEffect treasureEffect;
    public UIWidget reward;
    public OpenClosePanel rewardPreview;
    public GameObject multiplyRewardObj;
    public UILabel multiplyRewardLab;
    private OpenClosePanel _rewardOpenClose;
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// True from a successful reward request until the request fails, the RewardPanel starts
    /// closing, or this panel reopens. While it is true, the state-change handlers skip
    /// UpdateLevelState, so the opened chest is not redrawn under the effect.
    /// </summary>
    private bool _isGetingReward;
    /// <summary>
    /// InitLevelItem pairs this list by index with the configs from GetSoulTrialList. Entry i
    /// therefore gets the id of config i.
    /// </summary>
    private List<SoulTrialItem> _soulTrialItemList = new List<SoulTrialItem>();

    private void Start()
    {
        if ((rewardPreview == null) || 
            (rewardBoxOpen == null) || 
            (rewardBoxClose == null) ||
            (finallyBoxOpen == null) ||
            (finallyBoxClose == null) ||
            (rewardBoxDes == null) || 
            (treasureEffect == null) ||
            multiplyRewardObj == null ||
            multiplyRewardLab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("SoulTrialLevel component not bind!");
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        EventDelegate.Add(btnLevel.onClick, OnTrialLevelClick);
        SoulTrialMgr mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        mgr.OnSoulTrialStateChangedEvent += OnSoulTrialStateChanged;
        mgr.OnSoulTrialGlobalStateChangedEvent += OnSoulTrialGlobalStateChanged;
        mgr.OnSoulTrialRewardEvent += OnSoulTrialReward;
        mgr.OnSoulTrialIdChangedEvent += OnSoulTrialIdChanged;
        mgr.OnRewardMultiplyChangeEvent += OnRewardMultiplyChange;
        // Fills the existing list from the reward widget's children. The child order has to match
        // the config order, because InitLevelItem pairs them by index.
        reward.GetComponentsInChildren<SoulTrialItem>(_soulTrialItemList);
        InitLevelItem();
    }

    /// <summary>
    /// Fetches the RewardPanel from UIManager on first use and hooks its close-start event only
    /// that once. OnDestroy unhooks it only if this getter has run.
    /// </summary>
    private OpenClosePanel RewardOpenClose
    {
        get
        {
            if (_rewardOpenClose == null)
            {
                _rewardOpenClose = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);
                _rewardOpenClose.OnCloseStartEvent += OnRewardPanelStartClose;
            }
            return _rewardOpenClose;
        }
    }

    private void OnOpenStart(object param)
    {
        // Cleared on every open, so a flag left over from a claim that never finished cannot keep
        // blocking UpdateLevelState.
        _isGetingReward = false;
        UpdateLevelState();
        UpdateSoulTrialItemList();
        UpdateRewardMultiply();
    }

    private void OnTrialLevelClick()
    {
        SoulTrialMgr mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        // After every trial is passed, the click only shows a tip. Otherwise it goes on only in
        // the FightPrep state.
        if (mgr.SoulTrialGlobalState == SoulTrialGlobalState.PassAll)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2918));
            return;
        }
        if (mgr.CurSoulTrialState != SoulTrialState.FightPrep)
        {
            return;
        }
        bool isTaskFin = Singleton<TaskManager>.Instance.IsTaskFinished(TASK_ID);
        // The mop question needs all three conditions: the global state is Initial,
        // CanMopSoulTrial returns CanMop, and task TASK_ID is finished. The question text is
        // formatted with MaxMopLevel. In any other case an opponent is requested at once.
        if (mgr.SoulTrialGlobalState == SoulTrialGlobalState.Initial && mgr.CanMopSoulTrial() == MopSoulTrialResult.CanMop &&
            isTaskFin)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(6575), mgr.MaxMopLevel),
                MopSoulTrialCallBack, LanUtil.GetLanStr(6573), LanUtil.GetLanStr(6572), false);
        }
        else
        {
            mgr.ReqGetSoulTrialOppenent();
        }
    }

    /// <summary>
    /// Yes mops through the static SoulTrialPanel.OnMop. No falls back to requesting an opponent,
    /// so declining still leads to the normal fight.
    /// </summary>
    private void MopSoulTrialCallBack(bool yesOrNo)
    {
        if (yesOrNo)
        {
            SoulTrialPanel.OnMop();
        }
        else
        {
            Singleton<GameManager>.Instance.SoulTrialMgr.ReqGetSoulTrialOppenent();
        }
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
        if (_rewardOpenClose != null)
        {
            _rewardOpenClose.OnCloseStartEvent -= OnRewardPanelStartClose;
        }
        GameManager mgr = Singleton<GameManager>.Instance;
        if (mgr != null)
        {
            mgr.SoulTrialMgr.OnSoulTrialStateChangedEvent -= OnSoulTrialStateChanged;
            mgr.SoulTrialMgr.OnSoulTrialRewardEvent -= OnSoulTrialReward;
            mgr.SoulTrialMgr.OnSoulTrialGlobalStateChangedEvent -= OnSoulTrialGlobalStateChanged;
            mgr.SoulTrialMgr.OnSoulTrialIdChangedEvent -= OnSoulTrialIdChanged;
            mgr.SoulTrialMgr.OnRewardMultiplyChangeEvent -= OnRewardMultiplyChange;
        }
    }

    private void OnSoulTrialIdChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateSoulTrialItemList();
    }

    private void OnSoulTrialReward(bool isSuccess)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        if (!isSuccess)
        {
            // On failure, the flag is cleared and the input mask opened by GetSoulTrialReward is
            // closed, so the chest can be claimed again.
            _isGetingReward = false;
            Singleton<UIManager>.Instance.ClosePanel(PanelType.InputMaskPanel);
            return;
        }
        HideRewardBox();
        PlayTreasureEffect();    
        // OpenRewardPanel runs effectTime seconds later on the unscaled timer, so the chest effect
        // plays before the rewards appear.
        Singleton<TimerEventMgr>.Instance.Add(effectTime, OpenRewardPanel, TimeType.Unscaled);
    }

    private void PlayTreasureEffect()
    {
        SoulTrialMgr mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        SoulTrialConfig config = Singleton<ConfigManager>.Instance.SoulTrial.GetFinalSoulTrialConfig();
        // Chooses the final chest when the final config's id equals SoulTrialInfo.MaxId, and the
        // normal chest otherwise. UpdateLevelState uses the same test for the closed chests.
        if (config.Id == mgr.SoulTrialInfo.MaxId)
        {
            finallyBoxOpen.gameObject.SetActive(true);
        }
        else
        {
            rewardBoxOpen.gameObject.SetActive(true);
        }
        treasureEffect.PlayEffect();
    }

    private void OpenRewardPanel()
    {
        // Goes through the property so the close-start hook is in place before the panel is
        // opened.
        OpenClosePanel openClose = RewardOpenClose;
        RewardPanel panel = openClose.GetComponent<RewardPanel>();
        if (panel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("RewardPanel is missing!");
            }
            return;
        }
        openClose.Open();
        List<ItemInfo> rItemList = Singleton<GameManager>.Instance.SoulTrialMgr.RewardItems;
        panel.UpdateReward(rItemList);
        // Closes the mask that GetSoulTrialReward opened, now that the rewards are shown.
        Singleton<UIManager>.Instance.ClosePanel(PanelType.InputMaskPanel);
    }

    /// <summary>
    /// Closing the RewardPanel ends the claim. The effect stops, the flag clears, and
    /// UpdateLevelState draws whatever state the manager now holds.
    /// </summary>
    private void OnRewardPanelStartClose()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        treasureEffect.StopEffect();
        _isGetingReward = false;
        UpdateLevelState();
    }

    private void OnSoulTrialGlobalStateChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // During a claim the level view is left alone, but the item list below is still refreshed.
        if (!_isGetingReward)
        {
            UpdateLevelState();
        }
        UpdateSoulTrialItemList();
    }

    private void OnSoulTrialStateChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        if (!_isGetingReward)
        {
            UpdateLevelState();
        }
        UpdateSoulTrialItemList();
    }

    public void GetSoulTrialReward()
    {
        // The flag and the mask are only set when ReqRewardSoulTrial returns true. The outcome
        // arrives later through OnSoulTrialReward.
        bool isSuccess = Singleton<GameManager>.Instance.SoulTrialMgr.ReqRewardSoulTrial();
        if (isSuccess)
        {
            _isGetingReward = true;
            Singleton<UIManager>.Instance.OpenPanel(PanelType.InputMaskPanel, false);
        }
    }

    private void InitLevelItem()
    {
        List<SoulTrialConfig> soulTrialConfigList = Singleton<ConfigManager>.Instance.SoulTrial.GetSoulTrialList();
        // On a count mismatch no item gets an id or a reward-check hook, and the only sign is a
        // warning when Global.DEBUG is set.
        if (soulTrialConfigList.Count != _soulTrialItemList.Count)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("prefab soulTrialList can't match soulTrialConfigList");
            }
            return;
        }
        for (int i = 0; i < soulTrialConfigList.Count; ++i)
        {
            SoulTrialItem item = _soulTrialItemList[i];
            // Every item's reward check goes through OnCheckReward, which opens the preview for
            // that item's id.
            item.onCheckReward += OnCheckReward;
            // soulTrialId
            item.Init(soulTrialConfigList[i].Id);
        }

    }

    private void OnCheckReward(int soulTrialId)
    {
        if (rewardPreview != null)
        {
            // Passes the id as the int parameter that SoulTrialRewardPrevewPanel.OnOpenStart
            // unboxes.
            rewardPreview.Open(false, soulTrialId);
        }
    }

    /// <summary>
    /// Hides every state element, the button and both kinds of chest. UpdateLevelState starts from
    /// this and then turns on one set.
    /// </summary>
    private void HideRewardBox()
    {
        rewardBoxOpen.gameObject.SetActive(false);
        rewardBoxClose.gameObject.SetActive(false);
        finallyBoxClose.gameObject.SetActive(false);
        finallyBoxOpen.gameObject.SetActive(false);
        rewardBoxDes.gameObject.SetActive(false);
        btnLevel.gameObject.SetActive(false);
        finallyState.gameObject.SetActive(false);
    }

    private void UpdateLevelState()
    {
        // PassAll shows only finallyState. Initial shows the label and the button. InTrial with
        // FightPrep shows a different label and the button, and InTrial with Reward shows one
        // closed chest plus rewardBoxDes. Any other combination leaves everything hidden.
        HideRewardBox();
        SoulTrialMgr mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        SoulTrialGlobalState state = mgr.SoulTrialGlobalState;
        if (state == SoulTrialGlobalState.PassAll)
        {
            finallyState.gameObject.SetActive(true);
        }
        else if (state == SoulTrialGlobalState.Initial)
        {
            labSoulTrialState.text = LanUtil.GetLanStr(2912);
            btnLevel.gameObject.SetActive(true);
        }
        else if (state == SoulTrialGlobalState.InTrial)
        {
            SoulTrialConfig config = Singleton<ConfigManager>.Instance.SoulTrial.GetFinalSoulTrialConfig();
            if (mgr.CurSoulTrialState == SoulTrialState.FightPrep)
            {
                labSoulTrialState.text = LanUtil.GetLanStr(2913);
                btnLevel.gameObject.SetActive(true);
            }
            else if (mgr.CurSoulTrialState == SoulTrialState.Reward)
            {
                if (config.Id == mgr.SoulTrialInfo.MaxId)
                {
                    finallyBoxClose.gameObject.SetActive(true);
                }
                else
                {
                    rewardBoxClose.gameObject.SetActive(true);
                }
                rewardBoxDes.gameObject.SetActive(true);
            }
        }    
    }

    private void UpdateSoulTrialItemList()
    {
        for (int i = 0; i < _soulTrialItemList.Count; ++i)
        {
            _soulTrialItemList[i].UpdateState();
        }
    }

    private void OnRewardMultiplyChange()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateRewardMultiply();
    }

    private void UpdateRewardMultiply()
    {
        // A multiplier of 1 or less hides the badge; above 1, the value is formatted into the
        // localized pattern.
        int mul = Singleton<GameManager>.Instance.SoulTrialMgr.RewardMulitply;
        if (mul > 1)
        {
            multiplyRewardObj.SetActive(true);
            multiplyRewardLab.text = string.Format(LanUtil.GetLanStr(101001), mul);
        }
        else
        {
            multiplyRewardObj.SetActive(false);
        }
    }
}
