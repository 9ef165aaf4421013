/*
 * Shows a scrolling grid of hero heads for one of two previews chosen by the open parameter: a
 * lottery pool of a given quality, or the limit arena's valid heroes. OnOpenStart stores the
 * PreviewType and fills _characterList with hero ids. UpdateCharacter then grows the pool of
 * cloned items to fit, names active items by index, hides the extras and re-sorts the grid through
 * SortItem's numeric name order. While the panel is open in limit-arena mode, the arena
 * rule-change event rebuilds the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 角色预览面板
/// 1. 运营活动奖池的英雄预览
/// 2. 限时擂台的英雄预览
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class CharacterShowPanel:MonoBehaviour 
{
    /// <summary>
    /// Passed boxed as the open parameter; qualityType is read only when systemType is Lottery.
    /// </summary>
    public struct PreviewType
    {
        //角色预览类型
        public SystemType systemType;
        //奖池 - 类型
        public Character.CharacterQualityType qualityType;
    }

    public UIGridSpec characterGrid;                  //英雄节点
    public UIScrollView uiScrollView;                 //滚动控件
    
    public LotteryCharacterItem templateLotteryCharacterItem;          //模板

    public UILabel labelTittle;

    /// <summary>
    /// Pool of cloned items; it grows to the longest list shown so far and is never shrunk.
    /// </summary>
    private List<LotteryCharacterItem> _characterRewardList;          //展示的英雄信息

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// The last open parameter; the rule-change handler reads it to decide whether to refresh.
    /// </summary>
    private PreviewType _previewType;

    //英雄预览数据
    private List<int> _characterList = new List<int>();

    void Awake()
    {
        if (characterGrid == null || templateLotteryCharacterItem == null || uiScrollView == null || labelTittle == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogErrorFormat("CharacterShowPanel bind error:{0}", gameObject.name);
            }
            return;
        }

        _characterRewardList = new List<LotteryCharacterItem>();
        // A custom comparer is set so the grid orders items by the numbers in their names.
        characterGrid.sorting = UIGridSpec.Sorting.Custom;
        characterGrid.onCustomSort = SortItem;

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        // Subscribed here and removed in OnDestroy.
        Singleton<GameManager>.Instance.LimitArenaMgr.OnLimitArenaRuleChangedEvent += OnLimitArenaRuleChanged;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.LimitArenaMgr.OnLimitArenaRuleChangedEvent -= OnLimitArenaRuleChanged;
        }
    }

    private void OnOpenStart(object param)
    {
        // The unboxing cast means the open parameter must be a boxed PreviewType.
        _previewType = (PreviewType) param;
        // Any other system type leaves the previous list and items as they were.
        if (_previewType.systemType == SystemType.Lottery)
        {
            UpdateLotteryCharacterInfo(_previewType.qualityType);
        }
        else if (_previewType.systemType == SystemType.LimitArena)
        {
            UpdateLimitArenaCharacterInfo();
        }
    }
    
    /// <summary>
    /// 限时擂台规则发生改变
    /// </summary>
    private void OnLimitArenaRuleChanged()
    {
        // Rule changes are ignored while the panel is closed or showing a lottery pool.
        if(!_openClosePanel.IsOpened || _previewType.systemType != SystemType.LimitArena)return;
        UpdateLimitArenaCharacterInfo();
    }
    
    private void UpdateLotteryCharacterInfo(Character.CharacterQualityType type)
    {
        labelTittle.text = LanUtil.GetLanStr(2813);
        _characterList.Clear();

        // All three pools come from the lottery setting with id 1.
        LotterySetting lotterySetting = Singleton<ConfigManager>.Instance.Lottery.GetConfigById(1);
        // Any other quality leaves the list empty, so every item is hidden.
        if (type == Character.CharacterQualityType.Nickel)
        {
            _characterList.AddRange(lotterySetting.CopperBoxCharacterList);
        }
        else if (type == Character.CharacterQualityType.Silver)
        {
            _characterList.AddRange(lotterySetting.SilverBoxCharacterList);
        }
        else if (type == Character.CharacterQualityType.Gold)
        {
            _characterList.AddRange(lotterySetting.GoldBoxCharacterList);
        }

        UpdateCharacter();
    }

    private void UpdateLimitArenaCharacterInfo()
    {
        labelTittle.text = LanUtil.GetLanStr(6713);
        _characterList.Clear();

        LimitArenaMgr manager = Singleton<GameManager>.Instance.LimitArenaMgr;
        _characterList.AddRange(manager.ValidCharacterList);
        UpdateCharacter();
    }

    private void UpdateCharacter()
    {
        // The absolute difference is used only when the pool is smaller, where it equals the
        // number of clones needed. Example: 4 pooled items and 9 ids create 5 clones.
        int extraCount = Mathf.Abs(_characterRewardList.Count - _characterList.Count);
        if (_characterRewardList.Count < _characterList.Count)
        {
            Transform templateTrans = templateLotteryCharacterItem.transform;
            Transform gridTran = characterGrid.transform;
            for (int i = 0; i < extraCount; i++)
            {
                //实例化item
                LotteryCharacterItem item =
                    GameObject.Instantiate(templateLotteryCharacterItem, templateTrans.position, templateTrans.rotation) as
                        LotteryCharacterItem;

                Transform t = item.transform;
                t.parent = gridTran;
                t.localScale = Vector3.one;
                t.localRotation = templateTrans.localRotation;
                _characterRewardList.Add(item);
            }
        }

        // Example: 9 pooled items and 6 ids show items 0–5 and hide items 6–8.
        for (int i = 0; i < _characterRewardList.Count; i++)
        {
            LotteryCharacterItem item = _characterRewardList[i];
            if (i >= _characterList.Count)
            {
                item.gameObject.SetActive(false);
            }
            else
            {
                item.gameObject.SetActive(true);
                // Index names feed SortItem; hidden items keep their earlier names.
                item.name = i.ToString();
                item.UpdateHeadInfo(_characterList[i]);
            }
        }

        characterGrid.Reposition();
        uiScrollView.ResetPosition();
    }

    /// <summary>
    /// Names are parsed as integers, so "10" sorts after "2"; a name that is not a number makes
    /// Convert.ToInt32 throw.
    /// </summary>
    static int SortItem(Transform a, Transform b)
    {
        int aNumber = System.Convert.ToInt32(a.name);
        int bNumber = System.Convert.ToInt32(b.name);

        return aNumber.CompareTo(bNumber);
    }
}
