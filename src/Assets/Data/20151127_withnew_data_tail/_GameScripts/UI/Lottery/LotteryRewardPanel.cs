/*
 * Shows the items from a lottery draw in a grid of reusable item views, lets the player repeat the
 * last draw type, and shows the price of that repeat. Awake builds ten views from the template and
 * subscribes to lottery and player events. The lottery panel then calls UpdateReward with the
 * reward list, which fills the views, plays the tween and disables both buttons until the grid's
 * delayed reposition finishes. Opening the panel picks the gold or soul price icon from
 * LotteryMgr.LastType, and the cost label is recolored on player attribute changes while the panel
 * is open.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class LotteryRewardPanel : MonoBehaviour
{
    /// <summary>
    /// Ten views are built in advance, enough for a ten-draw. The same value is also the block size
    /// for the draw-count notice.
    /// </summary>
    private const int TEMPLET_COUNT = 10;                   //模板缓存数量，抽取次数
    private const int LATE_OPEN_TIME = 1;

    public UIGridSpec itemGrid = null;                      //物品显示UIGrid
    public CharacterPause templet = null;                   //物品显示模板
    public UIPlayTween updateRewardPlayTween = null;        //刷新物品播放动画
    public UILabel searchText = null;                       //物品搜索表现
    public UIButton againBtn = null;                        //再来一次按钮
    public UIButton backBtn = null;                         //返回按钮
    public UILabel rewardNoticeLab = null;                  //奖励提示信息
    public UILabel labelCost = null;                        //抽取消耗显示
    public UISprite soulCost = null;                        //灵魂消耗图标
    public UISprite goldCost = null;                        //铜消耗图标

    private OpenClosePanel _selfOpenClose = null;
    private List<CharacterPause> _cacheItemList = new List<CharacterPause>();

    private void Awake()
    {
        // Missing bindings stop Awake before any view is built or event subscribed.
        if (itemGrid == null || templet == null || updateRewardPlayTween == null || againBtn == null
            || backBtn == null || rewardNoticeLab == null || labelCost == null || soulCost == null || goldCost == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("lottery Reward bind error");
            }
            return;
        }

        _selfOpenClose = GetComponent<OpenClosePanel>();

        Transform selfTransform = itemGrid.transform;
        // Views are parented under the grid with zero position and unit scale, so the grid alone
        // decides their layout.
        for (int i = 0; i < TEMPLET_COUNT; ++i)
        {
            CharacterPause item = Instantiate(templet) as CharacterPause;
            item.gameObject.name = i.ToString();
            Transform tfm = item.transform;
            tfm.parent = selfTransform;
            tfm.localPosition = Vector3.zero;
            tfm.localScale = Vector3.one;
            _cacheItemList.Add(item);
        }

        _selfOpenClose.OnOpenStartEvent += OnOpenStartEvent;
        itemGrid.OnFinishDelayReposition += OnFinishReposition;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.Lottery.OnLotteryInfoChanged += OnLotteryInfoChanged;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Lottery.OnLotteryInfoChanged -= OnLotteryInfoChanged;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    /// <summary>
    /// Gold and TenGold show the gold icon; every other type shows the soul icon.
    /// </summary>
    private void OnOpenStartEvent(object obj)
    {
        LotteryType type = Singleton<GameManager>.Instance.Lottery.LastType;
        bool isGold = type == LotteryType.Gold || type == LotteryType.TenGold;
        goldCost.gameObject.SetActive(isGold);
        soulCost.gameObject.SetActive(!isGold);

        UpdateCostInfo();
    }

    public void UpdateReward(List<LotteryRewardItem> rewardList)
    {
        //更新物品显示
        int rewardCount = rewardList.Count;
        // The cache count is taken before the loop, so views created for extra rewards are not
        // touched by the hiding loop. For example, with 10 cached views, 1 reward shows view 0 and
        // hides views 1 to 9, while 12 rewards add views 10 and 11.
        int templetCount = _cacheItemList.Count;
        Transform selfTransform = itemGrid.transform;
        int i = 0;
        for (; i < rewardCount; ++i)
        {
            LotteryRewardItem item = rewardList[i];
            CharacterPause characterItem;
            if (i >= templetCount)
            {
                characterItem = Instantiate(templet) as CharacterPause;
                Transform tfm = characterItem.transform;
                tfm.parent = selfTransform;
                tfm.localPosition = Vector3.zero;
                tfm.localScale = Vector3.one;
                _cacheItemList.Add(characterItem);
            }
            else
            {
                characterItem = _cacheItemList[i];
            }
            characterItem.gameObject.SetActive(true);
            characterItem.gameObject.name = i.ToString();
            characterItem.SetItemInfo(item);
        }

        for (; i < templetCount; ++i)
        {
            CharacterPause characterItem = _cacheItemList[i];
            characterItem.gameObject.SetActive(false);
        }

        //播放动画
        updateRewardPlayTween.PlayForward();
        itemGrid.Reposition();

        //物品搜索表现
        LotteryType type = Singleton<GameManager>.Instance.Lottery.LastType;
        // Ten-draws use text 2810; all other types use 2809.
        searchText.text = type == LotteryType.TenGold || type == LotteryType.TenSoul ? LanUtil.GetLanStr(2810) : LanUtil.GetLanStr(2809);
        // The draw-count notice is refreshed only after a single soul draw; after other types it
        // is hidden.
        if (type == LotteryType.Soul)
        {
            OnLotteryInfoChanged();
        }
        else
        {
            rewardNoticeLab.gameObject.SetActive(false);
        }

        // Both buttons stay disabled until OnFinishReposition, which the grid raises after its
        // delayed reposition.
        againBtn.isEnabled = false;
        backBtn.isEnabled = false;
    }

    private void OnFinishReposition()
    {
        againBtn.isEnabled = true;
        backBtn.isEnabled = true;
    }

    public void OnClickSubmit()
    {
        _selfOpenClose.Close(false);
    }

    /// <summary>
    /// Repeats LastType. The result checks mirror the lottery panel's buttons, but here the single
    /// soul draw starts without a confirmation dialog, and a special draw is treated like a ten
    /// soul draw.
    /// </summary>
    public void OnLotteryAgain()
    {
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        LotteryType type = lotteryMgr.LastType;
        StartLotteryResult result = lotteryMgr.StartLottery(type);
        if (type == LotteryType.Gold)
        {
            if (result != StartLotteryResult.OK && result != StartLotteryResult.Free)
            {
                Singleton<AlertMgr>.Instance.NoticeExchangeGold();
            }
        }
        else if (type == LotteryType.TenGold)
        {
            if (result != StartLotteryResult.OK)
            {
                Singleton<AlertMgr>.Instance.NoticeExchangeGold();
            }
        }
        else if (type == LotteryType.Soul)
        {
            if (result != StartLotteryResult.OK && result != StartLotteryResult.Free)
            {
                Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
            }
        }
        else if (type == LotteryType.TenSoul || type == LotteryType.Special)
        {
            if (result != StartLotteryResult.OK)
            {
                Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
            }
        }
    }

    /// <summary>
    /// For Gold or Soul, shows how many draws remain in the current block of ten; for example,
    /// BLotteryCount 7 gives 7 % 10 = 7 and shows 3. Other types hide the notice. This also runs on
    /// every lottery info change, even while the panel is closed.
    /// </summary>
    private void OnLotteryInfoChanged()
    {
        LotteryType type = Singleton<GameManager>.Instance.Lottery.LastType;
        if(type == LotteryType.Gold || type == LotteryType.Soul)
        {
            rewardNoticeLab.gameObject.SetActive(true);
            LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
            int num = 0;
            if(type == LotteryType.Gold)
            {
                num = lotteryMgr.LotteryInfo.ALotteryCount % TEMPLET_COUNT;
                if(num == 0)
                {
                    rewardNoticeLab.text = LanUtil.GetLanStr(2805);
                }
                else
                {
                    rewardNoticeLab.text = string.Format(LanUtil.GetLanStr(2804), (TEMPLET_COUNT - num));
                }
            }
            else
            {
                num = lotteryMgr.LotteryInfo.BLotteryCount % TEMPLET_COUNT;
                if(num == 0)
                {
                    rewardNoticeLab.text = LanUtil.GetLanStr(2807);
                }
                else
                {
                    rewardNoticeLab.text = string.Format(LanUtil.GetLanStr(2806), (TEMPLET_COUNT - num));
                }
            }
        }
        else
        {
            rewardNoticeLab.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The price is refreshed only while the panel is open.
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        UpdateCostInfo();
    }

    private void UpdateCostInfo()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        LotteryMgr lotteryMgr = gameMgr.Lottery;
        LotteryType type = lotteryMgr.LastType;
        // The price comes from GetCostInfo for the last type and is compared against gold for gold
        // draws and against soul otherwise.
        int cost = lotteryMgr.GetCostInfo(type).cost;
        bool isGold = type == LotteryType.Gold || type == LotteryType.TenGold;
        PlayerBaseInfo info = gameMgr.MainPlayer.PlayerInfo;
        int count = isGold ? info.Gold : info.Soul;
        labelCost.text = string.Format(LanUtil.GetLanStr(5910), cost);
        ColorConfig config = Singleton<ColorConfig>.Instance;
        ColorConfig.ColorType colorType = count >= cost ? ColorConfig.ColorType.CanUse : ColorConfig.ColorType.CanNotUse;
        labelCost.color = config.GetColor(colorType);
    }
}
