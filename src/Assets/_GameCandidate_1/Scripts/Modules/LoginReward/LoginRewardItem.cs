/*
 * Shows one day's cell in the login reward list. InitReward reads that day's config, sets the
 * title and background, then Init fills the scrolling grid with one pooled icon per gift.
 * UpdateRewardStatus switches the cell between a claim button, a claimed marker and a disabled
 * countdown. GetReward asks the login reward manager to send a claim request; the owning panel
 * later calls ReceiveReward, which plays the effect and blocks input with a mask panel. After
 * effectTime, ShowRewardPanel marks the cell claimed, fills the reward panel with the day's gifts
 * and removes the mask; every step relies on _day set by InitReward.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 签到奖励格子
/// </summary>
public class LoginRewardItem : MonoBehaviour
{
    public UILabel titleLab;            //标题
    public UIButton rewardBtn;          //领取按钮
    public UILabel rewardLab;           //领取时间
    public OneTimeEffect rewardedEffect;//领取动画  
    /// <summary>
    /// Seconds on the unscaled clock between starting the claim effect and showing the reward
    /// panel.
    /// </summary>
    public float effectTime;            //动画时间
    public UISprite backSpr;            //背景
    public GameObject specialCharacterSpr; //特殊英雄
    public GameObject rewardedObj;       //已领取

    //滚动列表
    public UIScrollView scrollView;
    public UIGrid rewardGrid;
    /// <summary>
    /// Template that is cloned for each extra icon; the template itself is never put in
    /// _rewardList.
    /// </summary>
    public LoginRewardItemIcon rewardIcon;

    /// <summary>
    /// Pending delay from ReceiveReward to ShowRewardPanel; it is cancelled before a new one
    /// starts, so only one panel show is pending at a time.
    /// </summary>
    private TimerEvent _effectTimer;
    /// <summary>
    /// Cached on the first successful reward panel open and reused on later claims.
    /// </summary>
    private RewardPanel _rewardPanel;
    private int _day;
    /// <summary>
    /// Reused buffer, cleared and refilled with the day's gifts on each reward panel show.
    /// </summary>
    private List<RewardItem> _rewardedItemList = new List<RewardItem>();
    /// <summary>
    /// Pool of icons; entry i shows gift i, and entries past the gift count stay hidden.
    /// </summary>
    private List<LoginRewardItemIcon> _rewardList = new List<LoginRewardItemIcon>();

    private void Awake()
    {
        // A missing binding only logs in debug builds; the component stays enabled.
        if (titleLab == null || rewardBtn == null || rewardLab == null || rewardedEffect == null || specialCharacterSpr == null ||
            backSpr == null || rewardedObj == null || scrollView == null || rewardGrid == null || rewardIcon == null)
        {
            if (Global.DEBUG) Debug.LogErrorFormat("LoginRewardItem bind error:{0}", ComponentUtil.GetFullPrefabHierarchy(gameObject.transform));
            return;
        }
    }

    /// <summary>
    /// 初始领取物
    /// </summary>
    /// <param name="day"></param>
    public void InitReward(int day)
    {
        LoginRewardConfig config = Singleton<ConfigManager>.Instance.LoginRewardConfig.GetConfigById(day);
        // An unknown day leaves _day and the whole display unchanged.
        if (config == null) return;
        _day = day;
        titleLab.text = LanUtil.GetLanStr(config.DayNumDesc);
        specialCharacterSpr.SetActive(false);

        // Day 7 uses a different color entry from the other six days.
        backSpr.color = Singleton<ColorConfig>.Instance.GetColor(_day == 7 ? 59:58);//第7天的颜色不同

        // Init looks the config up again and relies on the null check above.
        Init(day);
    }
    
    private void Init(int day)
    {
        LoginRewardConfig config = Singleton<ConfigManager>.Instance.LoginRewardConfig.GetConfigById(day);
        
        Gift[] giftList = config.Gift;
        // i carries over into the second loop, so every icon past the gift count is hidden.
        // Example: 3 gifts and 5 pooled icons update icons 0–2 and hide icons 3–4.
        int i = 0;
        int j = giftList.Length;
        for (; i < j; i++)
        {
            LoginRewardItemIcon icon = GetItemIcon(i);
            icon.UpdateItem(giftList[i]);
        }
        j = _rewardList.Count;
        for(; i<j; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }
        // The layout is rebuilt after the set of active icons changes, and the scroll view then
        // returns to its start.
        rewardGrid.Reposition();
        if (scrollView != null) scrollView.ResetPosition();
    }

    /// <summary>
    /// Because Init asks for indices in order from 0, the pool grows by at most one clone per call,
    /// when index equals Count. A clone copies the template's world position, rotation and local
    /// scale, and is parented to the grid.
    /// </summary>
    private LoginRewardItemIcon GetItemIcon(int index)
    {
        LoginRewardItemIcon icon = null;
        if (index < _rewardList.Count)
        {
            icon = _rewardList[index];
        }
        else
        {
            Transform rewardIconTrans = rewardIcon.transform;
            icon = GameObject.Instantiate(rewardIcon, rewardIconTrans.position, rewardIconTrans.rotation) as LoginRewardItemIcon;
            icon.transform.parent = rewardGrid.transform;
            icon.transform.localScale = rewardIconTrans.localScale;
            _rewardList.Add(icon);
        }
        // A reused icon may have been hidden by an earlier Init with fewer gifts, so it is always
        // activated here.
        icon.gameObject.SetActive(true);
        return icon;
    }

    public void UpdateRewardStatus(LoginRewardStatus status)
    {
        switch (status)
        {
            case LoginRewardStatus.CanReward:
                rewardedObj.gameObject.SetActive(false);
                rewardBtn.gameObject.SetActive(true);
                rewardBtn.isEnabled = true;
                rewardLab.text = LanUtil.GetLanStr(6810);

                break;
            // The claimed state leaves rewardLab unchanged.
            case LoginRewardStatus.Rewarded:
                rewardBtn.gameObject.SetActive(false);
                rewardedObj.gameObject.SetActive(true);

                break;
            // Any other status shows a disabled button with the days still to wait. Example: _day
            // 5 and CurLoginDay 3 give 2.
            default:
                rewardedObj.gameObject.SetActive(false);
                rewardBtn.gameObject.SetActive(true);
                rewardBtn.isEnabled = false;
                rewardLab.text = string.Format(LanUtil.GetLanStr(6812), _day - Singleton<GameManager>.Instance.LoginRewardMgr.CurLoginDay);
                break;
        }
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    public void ReceiveReward()
    {
        // Cancelling the old timer keeps repeated calls from showing the reward panel twice.
        if (_effectTimer != null)
        {
            _effectTimer.Cancel();
            _effectTimer = null;
        }

        rewardedEffect.ForcePlayEffect();
        // An unscaled timer keeps the delay running even when the game's time scale is zero.
        _effectTimer = Singleton<TimerEventMgr>.Instance.Add(effectTime, ShowRewardPanel, TimeType.Unscaled);

        //禁用面板操作
        Singleton<UIManager>.Instance.OpenPanel(PanelType.InputMaskPanel, false);
    }

    private void ShowRewardPanel()
    {
        // The timer has fired, so the reference is dropped before anything else runs.
        _effectTimer = null;

        rewardBtn.gameObject.SetActive(false);
        rewardedObj.gameObject.SetActive(true);

        UIManager manager = Singleton<UIManager>.Instance;
        // The gift list is built only if the reward panel opened; the input mask is closed either
        // way.
        if (manager.OpenPanel(PanelType.RewardPanel, false))
        {
            _rewardedItemList.Clear();
            LoginRewardConfig config = Singleton<ConfigManager>.Instance.LoginRewardConfig.GetConfigById(_day);
            
            for(int i=0; i< config.Gift.Length; i++)
            {
                Gift gift = config.Gift[i];
                _rewardedItemList.Add(new RewardItem { itemId = gift.id, itemCount = gift.count});
            }

            if (_rewardPanel == null)
            {
                OpenClosePanel rewardPanel = manager.GetPanel(PanelType.RewardPanel);
                if (rewardPanel != null)
                {
                    _rewardPanel = rewardPanel.GetComponent<RewardPanel>();
                }
            }
            _rewardPanel.UpdateReward(_rewardedItemList, null, null, false);
        }

        // This closes the mask opened in ReceiveReward.
        manager.ClosePanel(PanelType.InputMaskPanel, false);
    }

    /// <summary>
    /// 点击领取奖励按钮
    /// </summary>
    public void GetReward()
    {
        LoginRewardMgr rewardMgr = Singleton<GameManager>.Instance.LoginRewardMgr;
        // A request is sent only for a claimable day; the result returns through the manager's
        // events, not here.
        if (rewardMgr.CanGetReward(_day))
        {
            rewardMgr.ReqLoginReward(_day);
        }
    }

    /// <summary>
    /// 当前格子为第几天
    /// </summary>
    public int Day { get { return _day; } }
}
