/*
 * Builds the seven-day login reward list and keeps it in step with the login reward manager. Awake
 * turns the template into day 1, clones six more cells named "2" to "7", and subscribes to the
 * panel's open-start event and to the manager's change and rewarded events. On open or change,
 * each cell is initialized again with its day, its status is applied from the manager's
 * RewardList, and the view is centered on the claimable day or the current login day. The rewarded
 * event only starts the claim animation on the matching cell.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 7天签到奖励登录奖励
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class LoginRewardPanel : MonoBehaviour 
{
	public UIGrid uiGrid;                 //节点
    public LoginRewardItem templateRewardItem; //模板
    public UICenterOnChild centerOnChild; //滚动中心居中脚本
    public float rewardItemDistance;      //每天item的距离

    /// <summary>
    /// Element 0 is the template; after InitRewardList, element i is the cell for day i + 1.
    /// </summary>
    private List<LoginRewardItem> _rewardList;
    private OpenClosePanel _openClosePanel;
    private RewardPanel _rewardPanel;

    private void Awake()
    {
        // If a binding is missing, Awake returns before building cells or subscribing, so the
        // panel never refreshes.
        if(uiGrid == null || templateRewardItem == null ||centerOnChild == null)
        {
            if (Global.DEBUG) Debug.LogWarning("LoginRewardPanel bind error");
            return;
        }

        // The cells must exist before any handler runs, because every handler walks _rewardList.
        InitReward();

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.LoginRewardMgr.OnLoginRewardedEvent += OnLoginReward;
        gameManager.LoginRewardMgr.OnLoginRewardChangeEvent += OnLoginRewardChange;
    }

    /// <summary>
    /// Only the manager events are removed here, and that is skipped when the GameManager instance
    /// is null.
    /// </summary>
    void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.LoginRewardMgr.OnLoginRewardedEvent -= OnLoginReward;
            gameManager.LoginRewardMgr.OnLoginRewardChangeEvent -= OnLoginRewardChange;
        }
    }

    private void InitReward()
    {
        // The list always has seven days.
        int day = 7;
        _rewardList = new List<LoginRewardItem>();

        //模板添加
        templateRewardItem.name = "1";
        // The template is used as day 1 rather than kept hidden.
        _rewardList.Add(templateRewardItem);

        Transform templateTrans = templateRewardItem.transform;
        for (int i = 2; i <= day; i++)
        {
            //实例化item
            LoginRewardItem item = GameObject.Instantiate(templateRewardItem, templateTrans.position, templateTrans.rotation) as LoginRewardItem;
            Transform t = item.transform;

            // The parent is set after instantiation; scale is then reset to one and the template's
            // local rotation is copied.
            t.parent = uiGrid.transform;
            t.localScale = Vector3.one;
            t.localRotation = templateTrans.localRotation;

            item.name = i.ToString();
            _rewardList.Add(item);
        }
    }
    
	private void InitRewardList()
    {
        int day = 7;
        for (int i = 0; i < day; i++)
        {
            // Days 1 to 7 are passed in order, so each cell's Day matches its index plus one,
            // unless a day has no config.
            _rewardList[i].InitReward(i + 1);
        }
    }

    /// <summary>
    /// The open parameter is ignored.
    /// </summary>
    private void OnOpenStart(object param)
    {
        UpdateAllReward();
        UpdateScrollViewPos();
    }

    private void OnLoginRewardChange()
    {
        UpdateAllReward();
        UpdateScrollViewPos();
    }

    private void OnLoginReward(LoginRewardInfo info)
    {
        // Only the first cell whose Day matches starts its claim animation.
        for(int i=0; i< _rewardList.Count; i++)
        {
            if (_rewardList[i].Day == info.Day)
            {
                _rewardList[i].ReceiveReward();
                break;
            }
        }
    }

    private void UpdateAllReward()
    {
        // Cells are initialized before statuses are set; a day missing from RewardList keeps
        // whatever status visuals it already had.
        InitRewardList();
        List<LoginRewardInfo> rewardInfoList = Singleton<GameManager>.Instance.LoginRewardMgr.RewardList;

        for(int i=0; i< rewardInfoList.Count; i++)
        {
            UpdateReward(rewardInfoList[i]);
        }
    }

    private void UpdateReward(LoginRewardInfo rewardInfo)
    {
        for (int i = 0; i < _rewardList.Count; i++)
        {
            if (_rewardList[i].Day == rewardInfo.Day)
            {
                // Received is cast straight to the enum, so its int values must match
                // LoginRewardStatus.
                _rewardList[i].UpdateRewardStatus((LoginRewardStatus)rewardInfo.Received);
                break;
            }
        }
    }

    /// <summary>
    /// 刷新当前位置
    /// </summary>
    private void UpdateScrollViewPos()
    {
        LoginRewardMgr rewardMgr = Singleton<GameManager>.Instance.LoginRewardMgr;
        // -1 means no day can be claimed, so the view falls back to the current login day.
        // Example: CurCanRewardDay -1 and CurLoginDay 4 center on cell "4".
        int day = rewardMgr.CurCanRewardDay != -1 ? rewardMgr.CurCanRewardDay : rewardMgr.CurLoginDay;
        LoginRewardItem item = GetRewardItem(day);

        centerOnChild.FocusOn(item.transform, Vector3.zero, true);
    }

    private LoginRewardItem GetRewardItem(int day)
    {
        for(int i=0; i < _rewardList.Count; i++)
        {
            LoginRewardItem item = _rewardList[i];
            if (item.Day == day)
            {
                return item;
            }
        }

        if (Global.DEBUG) Debug.LogWarning(string.Format("Can't find LoginRewardItem:{0}", day));
        return null;
    }

    /// <summary>
    /// Closing goes through the scene UI manager and does nothing when that manager is not present.
    /// </summary>
    public void ClosePanel()
    {
        MainSceneUIManager manger = SceneSingleton<MainSceneUIManager>.Instance;
        if (manger != null)
        {
            manger.ClosePanel(PanelType.LoginRewardPanel);
        }
    }
    
}
