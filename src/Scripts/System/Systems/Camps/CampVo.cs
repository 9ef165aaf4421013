/*
 * Wraps server CampInfo records as view objects for camp entries. CampVo copies the record's
 * fields once and parses its TargetSystem JSON, and subclasses add behaviour per kind:
 * RankingCampVo keeps reward tiers and rank rows sorted by Rank, RewardCampVo turns the first
 * reward entry into reward and cost lists and works out whether it can be claimed from held item
 * counts, and SystemCampVo looks up numeric parameters by condition. The base types return neutral
 * defaults (0, empty string, None, null, -1), so callers can treat any entry the same way. For
 * exchange entries, UpdateRewardState must run before RewardState reflects the current inventory.
 * MainCamp groups entries, and CampRewardStateInfo holds one claim flag per entrance type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Every member returns a neutral default so an entry of any kind can be read without type checks;
/// CampVo overrides them with the copied record values.
/// </summary>
public class BaseCampVo
{
    public virtual int SubGroup { get {return 0; } }

    public virtual int MainGroup { get {return 0;} }

    public virtual CampSubPanelType CampSubPanelType { get { return CampSubPanelType.None; } }

    public virtual string SubTab { get { return string.Empty; } }

    public virtual string MainTab { get { return string.Empty; } }

    public virtual int StartTime { get { return 0; } }

    public virtual int OverTime { get { return 0; } }

    public virtual string TabImg { get { return string.Empty; } }
}

/// <summary>
/// All fields are set once in the constructor. Afterwards only the reward counters, SelfRank,
/// Numerator and the reward state can be changed.
/// </summary>
public class CampVo : BaseCampVo
{
    protected int _id;

    protected CampType _type;

    protected int _mainGroup;

    protected int _subGroup;

    protected string _name;

    protected string _mainTab;

    protected CampGeneralize _generalize;

    protected string _subTab;

    protected string _describe;

    protected string _tabImg;

    protected CampSubPanelType _campSubPanelType;

    protected int _mainPanelType;

    protected int _numerator;

    protected int _denominator;

    protected int _rewardedTimes;

    protected int _leftRewardTimes;

    protected int _totalRewardTimes;

    protected CampRewardState _rewardState;

    protected int _startTime;

    protected int _overTime;

    protected int _rankType;

    protected int _selfRank;

    protected int _age;

    protected string _condition;

    /// <summary>
    /// Starts as an empty list and stays empty when the record's TargetSystem string is null or
    /// empty, so readers never get null from TargetSystem.
    /// </summary>
    protected List<TextTargetSystem> _targetSystem = new List<TextTargetSystem>();

    public string Condition { get { return _condition; } }

    public int Age { get { return _age; } }

    public int TotalRewardTimes { get { return _totalRewardTimes; } }

    public int LeftRewardTimes { get { return _leftRewardTimes; } set { _leftRewardTimes = value; } }

    public int RewardedTimes { get { return _rewardedTimes; } set  { _rewardedTimes = value; } }

    public int SelfRank { get { return _selfRank; } set { _selfRank = value; } }

    public int RankType { get { return _rankType; } } 

    public override int StartTime { get { return _startTime; } }

    public override int OverTime { get { return _overTime; } }

    public List<TextTargetSystem> TargetSystem { get { return _targetSystem; } }

    public int Id { get {return _id; } }

    public CampType Type { get { return _type; } }

    public string Name { get { return _name; } }

    public string Describe { get { return _describe; } }

    public override string TabImg { get { return _tabImg; } }

    public override CampSubPanelType CampSubPanelType { get { return _campSubPanelType; } }

    public int MainPanelType { get { return _mainPanelType; } }

    public CampGeneralize Generalize { get { return _generalize; } }

    public override int MainGroup { get { return _mainGroup; } }

    public override int SubGroup { get { return _subGroup; } }

    public override string MainTab { get { return _mainTab; } }

    public override string SubTab { get { return _subTab; } }

    public int Numerator { get { return _numerator; } set { _numerator = value; } }

    public int Denominator { get { return _denominator; } }

    /// <summary>
    /// The integer codes are cast straight to the enums without range checks, so an unknown number
    /// becomes an undefined enum value rather than an error.
    /// </summary>
    public CampVo(CampInfo data)
    {
        _id = data.Id;
        _type = (CampType)data.Type;
        _name = data.Name;
        _tabImg = data.TabImg;
        _mainTab = data.MainTab;
        _subTab = data.SubTab;
        _subGroup = data.SubGroup;
        _mainGroup = data.MainGroup;
        _campSubPanelType = (CampSubPanelType)data.SubPanelType;
        _generalize = (CampGeneralize)data.Generalize;
        _describe = data.Describe;
        _numerator = data.Numerator;
        _denominator = data.Denominator;
        _rewardState = (CampRewardState)data.RewardState;
        _leftRewardTimes = data.LeftRewardTimes;
        _rewardedTimes = data.RewardedTimes;
        _startTime = data.StartTime;
        _overTime = data.OverTime;
        _rankType = data.RankType;
        _selfRank = data.SelfRank;
        _totalRewardTimes = data.TotalRewardTimes;
        _age = data.Age;
        _condition = data.Condition;

        var systemStr = data.TargetSystem;
        // A malformed non-empty string makes the JSON parse throw, which aborts construction of
        // the whole entry.
        if (!string.IsNullOrEmpty(systemStr))
        {
            _targetSystem = JsonMapper.ToObject<List<TextTargetSystem>>(systemStr);
        }
    }

    /// <summary>
    /// These hooks are the kind-specific extension points. On a plain CampVo or a NoRewardVo the
    /// list getters return null, so callers must null-check them.
    /// </summary>
    public virtual List<CampBaseReward> GetRewardItemList() { return null; }

    public virtual List<CampBaseReward> GetNeedItemList() { return null; }

    public virtual List<RewardItem> GetHasCostItemList() { return null; }

    public virtual List<CampRankInfo> GetRankInfo() { return null; }

    public virtual void SetRankInfo(List<CampRankInfo> list) { }

    public virtual void UpdateRewardState() { }

    public virtual void ResetRewardState() { }

    public virtual int GetSystemParam(int condition) { return -1; }

    /// <summary>
    /// The base getter ignores _rewardState and always reports NotReach. Only RewardCampVo reads
    /// the stored state.
    /// </summary>
    public virtual CampRewardState RewardState { get { return CampRewardState.NotReach; } }

    /// <summary>
    /// Write-only. It stores the state that RewardCampVo.RewardState returns once an entry is
    /// Rewarded or of the Normal kind.
    /// </summary>
    public CampRewardState CampRewardState { set{ _rewardState = value; } }

    public virtual bool IsHasCostItemChanged { get { return false; } }
}

/// <summary>
/// Each subclass fills only the members it uses. NormalCampReward leaves the list and description
/// null, and RankingCampReward leaves ItemInfo null.
/// </summary>
public class CampBaseReward
{
    public virtual ItemInfo ItemInfo { get { return null; } }

    public virtual List<ItemInfo> RewardItemList { get { return null; } }

    public virtual string RewardDescription { get { return null; } }
}

public class NormalCampReward : CampBaseReward
{
    private ItemInfo _info;

    public override ItemInfo ItemInfo { get { return _info; } }

    public NormalCampReward(ItemInfo info)
    {
        _info = info;
    }
}

public class RankingCampReward : CampBaseReward
{
    private string _rewardDes = string.Empty;

    private List<ItemInfo> _rewardItemList = new List<ItemInfo>();

    public override List<ItemInfo> RewardItemList { get { return _rewardItemList; } }

    public override string RewardDescription { get { return _rewardDes; } }

    public RankingCampReward(string des, List<ItemInfo> rewardList)
    {
        _rewardDes = des;
        _rewardItemList = rewardList;
    }
}

/// <summary>
/// One RankingCampReward is built per reward tier, in the order the record returns them.
/// </summary>
public class RankingCampVo : CampVo
{
    private List<CampBaseReward> _rewardList = new List<CampBaseReward>();

    private List<CampRankInfo> _rankInfo = new List<CampRankInfo>();

    public RankingCampVo(CampInfo data) : base(data)
    {
        var rewardInfo = data.GetRewardInfo();
        for(int i= 0; i < rewardInfo.Count; i++)
        {
            var reward = rewardInfo[i];
            var vo = new RankingCampReward(reward.Describe, reward.GetRewardItem());
            _rewardList.Add(vo);
        }

        _rankInfo = data.GetRankInfo();
        // Sorts ascending by Rank in place; ranks 3, 1, 2 become 1, 2, 3. List.Sort is not stable,
        // so rows with equal Rank may swap.
        _rankInfo.Sort(SortRank);
    }

    private int SortRank(CampRankInfo a, CampRankInfo b)
    {
        return a.Rank.CompareTo(b.Rank);
    }

    public override List<CampBaseReward> GetRewardItemList()
    {
        return _rewardList;
    }

    public override List<CampRankInfo> GetRankInfo()
    {
        return _rankInfo;
    }

    public override void SetRankInfo(List<CampRankInfo> list)
    {
        // Keeps the caller's list itself and sorts it in place, so the caller's list is reordered
        // as well.
        _rankInfo = list;
        _rankInfo.Sort(SortRank);
    }
}

/// <summary>
/// Exchange entries need items to claim; Normal entries have no cost and take their state from the
/// server.
/// </summary>
public class RewardCampVo : CampVo
{
    public enum RewardType
    {
        Normal,
        Exchange
    }

    private List<CampBaseReward> _rewardItemList = new List<CampBaseReward>();

    private List<CampBaseReward> _needItemList = new List<CampBaseReward>();

    private List<RewardItem> _hasCostItemList = new List<RewardItem>();

    private RewardType _rewardType;

    private bool _hasEnoughNeedItem;

    private bool _hasCostItemChanged;

    public RewardCampVo(CampInfo data) : base(data)
    {
        var rewardInfo = data.GetRewardInfo();
        // With no reward info all lists stay empty and _rewardType keeps its default, Normal, so
        // RewardState simply returns the stored server state.
        if (rewardInfo.Count == 0)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("CampInfo id:{0} type:{1} reward is empty", _id, _type));
            }
            return;
        }

        // Only the first reward entry is used; any further entries are ignored.
        var reward = rewardInfo[0];
        InitReward(reward);
    }

    private void InitReward(CampRewardInfo reward)
    {
        var rewardItemList = reward.GetRewardItem();
        for (int i = 0; i < rewardItemList.Count; ++i)
        {
            var info = rewardItemList[i];
            var item = new NormalCampReward(info);
            _rewardItemList.Add(item);
        }

        var needItemList = reward.GetNeedItem();
        for (int i = 0; i < needItemList.Count; ++i)
        {
            var info = needItemList[i];
            var item = new NormalCampReward(info);
            _needItemList.Add(item);

            // Records the held count at construction. UpdateRewardState compares against this to
            // detect inventory changes.
            var count = ItemUtil.GetItemCount(info.ItemId);
            var hasCostItem = new RewardItem() { itemId = info.ItemId, itemCount = count };
            _hasCostItemList.Add(hasCostItem);
        }

        // Any cost item makes the entry an exchange.
        _rewardType = needItemList.Count > 0 ? RewardType.Exchange : RewardType.Normal;
    }

    public override List<CampBaseReward> GetRewardItemList()
    {
        return _rewardItemList;
    }

    public override List<CampBaseReward> GetNeedItemList()
    {
        return _needItemList;
    }

    public override List<RewardItem> GetHasCostItemList()
    {
        return _hasCostItemList;
    }

    public override bool IsHasCostItemChanged { get { return _hasCostItemChanged; } }

    public override CampRewardState RewardState
    {
        get
        {
            // Claimed entries and cost-free entries report the stored state unchanged.
            if (_rewardState == CampRewardState.Rewarded || _rewardType == RewardType.Normal)
            {
                return _rewardState;
            }

            // Example: it needs 5 of an item, 7 are held and LeftRewardTimes is 1, giving
            // CanReward; with LeftRewardTimes 0 it gives NotReach. Any nonzero value, negatives
            // included, passes the check.
            return _hasEnoughNeedItem && LeftRewardTimes != 0 ? CampRewardState.CanReward : CampRewardState.NotReach;
        }
    }

    public override void UpdateRewardState()
    {
        // With no cost items the entry is Normal, so RewardState never reads _hasEnoughNeedItem
        // for it.
        if (_needItemList.Count == 0)
        {
            _hasEnoughNeedItem = false;
            _hasCostItemChanged = false;
            return;
        }

        _hasEnoughNeedItem = true;
        _hasCostItemChanged = false;
        // The loop checks every cost item without stopping early, so each held-count entry is
        // refreshed even after a shortage is found.
        for (int i = 0; i < _needItemList.Count; i++)
        {
            var needItem = _needItemList[i].ItemInfo;

            var hasItemCount = ItemUtil.GetItemCount(needItem.ItemId);

            // Index i matches _needItemList because InitReward fills both lists in the same loop.
            var hasCostItem = _hasCostItemList[i];
            if (hasCostItem.itemCount != hasItemCount)
            {
                _hasCostItemChanged = true;
                hasCostItem.itemCount = hasItemCount;
                // Writing the entry back keeps the list current even if RewardItem is a value type
                // and hasCostItem is a copy.
                _hasCostItemList[i] = hasCostItem;
            }

            // A single item below its required count makes the whole entry not claimable.
            if (hasItemCount < needItem.ItemCount)
            {
                _hasEnoughNeedItem = false;
            }
        }
    }
}

public class SystemCampVo : CampVo
{
    private List<SystemCampParam> _rewardParam;

    public SystemCampVo(CampInfo data) : base(data)
    {
        // The parameter list is parsed once, here; GetSystemParam reads it without re-parsing.
        _rewardParam = JsonMapper.ToObject<List<SystemCampParam>>(data.SystenParam);
    }

    /// <summary>
    /// Returns -1 for "not found". For params [{condition 2, value 10}, {condition 5, value 20}]:
    /// condition 5 gives 20, condition -1 gives the first value, 10, and condition 3 gives -1. A
    /// stored value of -1 cannot be told apart from a miss.
    /// </summary>
    public override int GetSystemParam(int condition)
    {
        if (_rewardParam.Count == 0)
        {
            return -1;
        }

        if (condition == -1)
        {
            return _rewardParam[0].value;
        }

        for (var i = 0; i < _rewardParam.Count; ++i)
        {
            var info = _rewardParam[i];
            if (info.condition == condition)
            {
                return info.value;
            }
        }

        return -1;
    }
}

/// <summary>
/// Adds nothing, so every reward hook keeps the base default of null, -1 or NotReach.
/// </summary>
public class NoRewardVo : CampVo
{
    public NoRewardVo(CampInfo data) : base(data)
    { }
}

public class BaseMainCamp
{
    public virtual MainCampType Type { get { return MainCampType.Normal; } }

    public virtual int Group { get { return 0; } }

    public virtual List<CampVo> SubTabInfoList { get { return null; } }

    public virtual List<CampVoExtend> SubTabInfoExtendList { get { return null;} }
}

/// <summary>
/// The public fields are filled by outside code. SubTabInfoExtendList is not overridden and stays
/// null, and campDic is not exposed through the base type.
/// </summary>
public class MainCamp : BaseMainCamp
{
    public int group;

    public List<CampVo> subTabInfoList = new List<CampVo>();

    public Dictionary<int, List<CampVo>> campDic = new Dictionary<int, List<CampVo>>();

    public override MainCampType Type { get { return MainCampType.Normal; } }

    public override int Group { get { return group; } }

    public override List<CampVo> SubTabInfoList { get { return subTabInfoList; } }
}

/// <summary>
/// Pairs an entrance type with whether it currently has a claimable reward; the type is fixed at
/// construction and only the flag can change.
/// </summary>
public class CampRewardStateInfo
{
    private CampEntranceType _type;

    public CampEntranceType Type { get { return _type; } }

    private bool _canGetReward;

    public bool CanGetReward
    {
        get { return _canGetReward; }
        set
        {
            if (_canGetReward == value)
            {
                return;
            }

            _canGetReward = value;
        }
    }

    public CampRewardStateInfo(CampEntranceType type, bool canGetReward)
    {
        _type = type;
        _canGetReward = canGetReward;
    }
}
