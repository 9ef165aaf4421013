/*
 * Pop-up that shows reward icons in up to two pages. The base rewards come first; after the player
 * submits, any extra rewards are shown, and the next submit closes the panel. Both UpdateReward
 * overloads copy their input into reusable ValidityRewardItem lists and hand off to SetRewardInfo,
 * which sets the grid row width and shows the base page. Icons come from a pool seeded in Start
 * with the template plus eight clones and grown on demand. Each page plays the effect whose
 * position in the effect list matches the page count so far.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 弹窗小面板,自动控制打开和关闭,需附带OpenClosePanel脚本
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class RewardPanel : MonoBehaviour
{
    /// <summary>
    /// Common form for both input item types; validity is 0 for RewardItem input.
    /// </summary>
    public struct ValidityRewardItem
    {
        public int itemId;
        public int itemCount;
        public int validity;
    }

    public UIGridSpec itemGrid;
    public ItemIconInfo templet;                //用于克隆的
    public OneTimeEffect effect;

    private const int TEMPLET_COUNT = 8;
    private const int LATE_OPEN_TIME = 1;
    /// <summary>
    /// Icon pool. Index i shows the i-th reward of the current page, and entries past the reward
    /// count are hidden.
    /// </summary>
    private List<ItemIconInfo> _cacheItemList = new List<ItemIconInfo>();
    private List<ValidityRewardItem> _tmpBaseRewardList = new List<ValidityRewardItem>();
    private List<ValidityRewardItem> _tmpExtraRewardList = new List<ValidityRewardItem>();

    private string[] _effectArray;
    /// <summary>
    /// Position in _effectArray for the next page shown; it is reset to 0 only when the panel
    /// closes.
    /// </summary>
    private int _curEffectIndex = 0;
    /// <summary>
    /// Refers to _tmpExtraRewardList, so it holds the extras from the latest UpdateReward call.
    /// </summary>
    private List<ValidityRewardItem> _extraRewardList;
    private bool _hasExtraReward;

    private OpenClosePanel _selfOpenClose;

    void Start()
    {
        if (itemGrid == null || templet == null || effect == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Components not bind properly!");
            }
            return;
        }
        _selfOpenClose = GetComponent<OpenClosePanel>();
        Transform itemGridTransform = itemGrid.transform;
        // The template itself is the first pool entry, giving nine icons before any reward
        // arrives.
        _cacheItemList.Add(templet);
        for (int i = 0; i < TEMPLET_COUNT; ++i)
        {
            ItemIconInfo itemIconInfo = GameObject.Instantiate(templet) as ItemIconInfo;
            Transform itemIconInfoTransform = itemIconInfo.transform;
            itemIconInfoTransform.parent = itemGridTransform;
            itemIconInfoTransform.localPosition = Vector3.zero;
            itemIconInfoTransform.localScale = Vector3.one;
            _cacheItemList.Add(itemIconInfo);
        }
    }

    public void UpdateReward(List<ItemInfo> baseRewardList, List<ItemInfo> extraRewardList = null, string[] effectList = null, bool isUpdateMaxPerLine = false, bool isSweep = false)
    {
        _tmpBaseRewardList.Clear();
        for (int i = 0; i < baseRewardList.Count; ++i)
        {
            ItemInfo rewardItem = baseRewardList[i];
            _tmpBaseRewardList.Add(new ValidityRewardItem() { itemId = rewardItem.ItemId, itemCount = rewardItem.ItemCount, validity = rewardItem.Validity });
        }

        _tmpExtraRewardList.Clear();
        if (extraRewardList != null)
        {
            for (int i = 0; i < extraRewardList.Count; ++i)
            {
                ItemInfo rewardItem = extraRewardList[i];
                _tmpExtraRewardList.Add(new ValidityRewardItem() { itemId = rewardItem.ItemId, itemCount = rewardItem.ItemCount, validity = rewardItem.Validity });
            }
        }

        SetRewardInfo(_tmpBaseRewardList, _tmpExtraRewardList, effectList, isUpdateMaxPerLine || isSweep); // 扫荡的奖励多，按数量排成两行
    }

    public void UpdateReward(List<RewardItem> baseRewardList, List<RewardItem> extraRewardList = null, string[] effectList = null, bool isUpdateMaxPerLine = false)
    {
        _tmpBaseRewardList.Clear();
        for (int i = 0; i < baseRewardList.Count; ++i)
        {
            RewardItem rewardItem = baseRewardList[i];
            _tmpBaseRewardList.Add(new ValidityRewardItem() { itemId = rewardItem.itemId, itemCount = rewardItem.itemCount, validity = 0 });
        }

        _tmpExtraRewardList.Clear();
        if (extraRewardList != null)
        {
            for (int i = 0; i < extraRewardList.Count; ++i)
            {
                RewardItem rewardItem = extraRewardList[i];
                _tmpExtraRewardList.Add(new ValidityRewardItem() { itemId = rewardItem.itemId, itemCount = rewardItem.itemCount, validity = 0 });
            }
        }

        SetRewardInfo(_tmpBaseRewardList, _tmpExtraRewardList, effectList, isUpdateMaxPerLine);
    }

    void SetRewardInfo(List<ValidityRewardItem> baseRewardList, List<ValidityRewardItem> extraRewardList = null, string[] effectList = null, bool isUpdateMaxPerLine = false)
    {
        _effectArray = effectList;
        _extraRewardList = extraRewardList;

        int maxPerLine = itemGrid.DefaultMaxPerLine;

        if (isUpdateMaxPerLine)
        {
            // Rounds half the count up: 7 rewards give 4 per line. The default width wins when it
            // is larger, so a default of 5 with 7 items keeps 5.
            int perline = baseRewardList.Count % 2 == 0 ? baseRewardList.Count / 2 : (baseRewardList.Count + 1) / 2;
            maxPerLine = perline <= maxPerLine ? maxPerLine : perline;
        }
        itemGrid.MaxPerLine = maxPerLine;

        _hasExtraReward = _extraRewardList != null && _extraRewardList.Count > 0;

        // With no base rewards the panel goes straight to the submit path. It shows the extras if
        // there are any and otherwise closes.
        if (baseRewardList.Count > 0)
        {
            UpdateRewardImpl(baseRewardList);
        }
        else
        {
            OnClickSubmit();
        }
    }

    void UpdateRewardImpl(List<ValidityRewardItem> rewardList)
    {
        int rewardCount = rewardList.Count;
        int cachedCount = _cacheItemList.Count;

        Transform itemGridTransform = itemGrid.transform;
        int i = 0;
        for (; i < rewardCount; ++i)
        {
            ValidityRewardItem rewardItem = rewardList[i];

            ItemIconInfo itemIconInfo;
            // Rewards beyond the pool get a new clone placed under the grid and kept for reuse.
            if (i >= cachedCount)
            {
                itemIconInfo = GameObject.Instantiate(templet) as ItemIconInfo;
                Transform itemIconInfoTransform = itemIconInfo.transform;
                itemIconInfoTransform.parent = itemGridTransform;
                itemIconInfoTransform.localPosition = Vector3.zero;
                itemIconInfoTransform.localScale = Vector3.one;
                _cacheItemList.Add(itemIconInfo);
            }
            else
            {
                itemIconInfo = _cacheItemList[i];
            }

            itemIconInfo.name = rewardItem.itemId.ToString();

            itemIconInfo.SetItem(IconSystemId.Item, rewardItem.itemId, rewardItem.itemCount, 0, null, rewardItem.validity);
            itemIconInfo.gameObject.SetActive(true);
        }
        for (; i < cachedCount; ++i)
        {
            ItemIconInfo itemIconInfo = _cacheItemList[i];
            itemIconInfo.gameObject.SetActive(false);
        }
        itemGrid.Reposition();

        // The base page uses effect 0 and the extra page effect 1. A missing or shorter effect
        // list plays nothing.
        PlayEffectByIndex(_curEffectIndex);
        ++_curEffectIndex;
    }

    void PlayEffectByIndex(int index)
    {
        if (_effectArray == null)
        {
            return;
        }
        if (index < _effectArray.Length && index >= 0)
        {
            effect.ForcePlayEffectEx(_effectArray[index]);
        }
    }

    public void OnClickSubmit()
    {
        // Extras are shown only once. Clearing the flag first makes the following submit close the
        // panel.
        if (_hasExtraReward)
        {
            _hasExtraReward = false;
            UpdateRewardImpl(_extraRewardList);
        }
        else
        {
            // Resetting here lets the next UpdateReward start again from effect 0.
            _curEffectIndex = 0;
            _effectArray = null;
            _extraRewardList = null;
            _selfOpenClose.ClosePanel();
        }
    }
}
