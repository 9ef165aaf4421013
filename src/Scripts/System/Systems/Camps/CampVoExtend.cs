/*
 * Builds one special-campaign record from a server CampExtendInfo. The constructor copies the
 * nested CampInfo fields and casts its numeric codes to CampTypeExtend, CampSubPanelType and
 * CampRewardState. It takes the remaining time and the four extension strings from the outer
 * record, turns the first reward entry into reward and cost lists, and parses the target-system
 * JSON. After construction most values are read-only. Progress (Numerator), the reward counts, the
 * reward state and LeftTime have setters, so callers can update the same object in place.
 */
using System.Collections.Generic;

/// <summary>
/// 特殊活动数据 (CampSpecialMgr 管理; 比 CampVo 多剩余时间与扩展参数 Ext1~Ext4)
/// </summary>
public class CampVoExtend : BaseCampVo
{
    protected int _id;

    protected CampTypeExtend _type;

    protected int _mainGroup;

    protected int _subGroup;

    protected string _name = string.Empty;

    protected string _mainTab = string.Empty;

    protected string _subTab = string.Empty;

    protected string _describe = string.Empty;

    protected string _tabImg = string.Empty;

    protected string _condition = string.Empty;

    protected CampSubPanelType _campSubPanelType;

    protected int _numerator;

    protected int _denominator;

    protected int _rewardedTimes;

    protected int _leftRewardTimes;

    protected int _totalRewardTimes;

    protected CampRewardState _rewardState;

    protected int _startTime;

    protected int _overTime;

    protected float _leftTime;

    protected string _ext1 = string.Empty;

    protected string _ext2 = string.Empty;

    protected string _ext3 = string.Empty;

    protected string _ext4 = string.Empty;

    protected List<CampBaseReward> _rewardItemList = new List<CampBaseReward>();

    protected List<CampBaseReward> _needItemList = new List<CampBaseReward>();

    protected List<TextTargetSystem> _targetSystem = new List<TextTargetSystem>();

    public CampVoExtend(CampExtendInfo data)
    {
        CampInfo info = data.CampInfo;
        _id = info.Id;
        // The int is cast with no range check, so a server code outside CampTypeExtend becomes an
        // unnamed enum value and does not throw. The same holds for SubPanelType and RewardState
        // below.
        _type = (CampTypeExtend)info.Type;
        _name = info.Name;
        _tabImg = info.TabImg;
        _mainTab = info.MainTab;
        _subTab = info.SubTab;
        _mainGroup = info.MainGroup;
        _subGroup = info.SubGroup;
        _campSubPanelType = (CampSubPanelType)info.SubPanelType;
        _describe = info.Describe;
        _condition = info.Condition;
        _numerator = info.Numerator;
        _denominator = info.Denominator;
        _rewardState = (CampRewardState)info.RewardState;
        _rewardedTimes = info.RewardedTimes;
        _leftRewardTimes = info.LeftRewardTimes;
        _totalRewardTimes = info.TotalRewardTimes;
        _startTime = info.StartTime;
        _overTime = info.OverTime;
        // LeftTime and Ext1~Ext4 are read from the outer CampExtendInfo. Every other field comes
        // from its CampInfo.
        _leftTime = data.LeftTime;
        _ext1 = data.Ext1;
        _ext2 = data.Ext2;
        _ext3 = data.Ext3;
        _ext4 = data.Ext4;

        // Only the first reward entry is read, and any later entries are ignored. When there is no
        // entry, both item lists stay empty, not null.
        var rewardInfo = info.GetRewardInfo();
        if (rewardInfo.Count > 0)
        {
            foreach (ItemInfo item in rewardInfo[0].GetRewardItem())
                _rewardItemList.Add(new NormalCampReward(item));
            foreach (ItemInfo item in rewardInfo[0].GetNeedItem())
                _needItemList.Add(new NormalCampReward(item));
        }
        // A null or empty TargetSystem keeps the empty default list. Otherwise LitJson replaces it
        // with a new list parsed from the JSON array.
        if (!string.IsNullOrEmpty(info.TargetSystem))
        {
            _targetSystem = LitJson.JsonMapper.ToObject<List<TextTargetSystem>>(info.TargetSystem);
        }
    }

    public int Id { get { return _id; } }

    public CampTypeExtend Type { get { return _type; } }

    public string Name { get { return _name; } }

    public string Describe { get { return _describe; } }

    public string Condition { get { return _condition; } }

    public override int MainGroup { get { return _mainGroup; } }

    public override int SubGroup { get { return _subGroup; } }

    public override string MainTab { get { return _mainTab; } }

    public override string SubTab { get { return _subTab; } }

    public override string TabImg { get { return _tabImg; } }

    public override CampSubPanelType CampSubPanelType { get { return _campSubPanelType; } }

    public override int StartTime { get { return _startTime; } }

    public override int OverTime { get { return _overTime; } }

    /// <summary>
    /// Numerator is writable, but Denominator is fixed at construction, so progress updates change
    /// only the first value of the pair.
    /// </summary>
    public int Numerator { get { return _numerator; } set { _numerator = value; } }

    public int Denominator { get { return _denominator; } }

    public int RewardedTimes { get { return _rewardedTimes; } set { _rewardedTimes = value; } }

    public int LeftRewardTimes { get { return _leftRewardTimes; } set { _leftRewardTimes = value; } }

    public int TotalRewardTimes { get { return _totalRewardTimes; } }

    /// <summary> 活动剩余秒数 </summary>
    public float LeftTime { get { return _leftTime; } set { _leftTime = value; } }

    public string Ext1 { get { return _ext1; } }

    public string Ext2 { get { return _ext2; } }

    public string Ext3 { get { return _ext3; } }

    public string Ext4 { get { return _ext4; } }

    public List<TextTargetSystem> TargetSystem { get { return _targetSystem; } }

    /// <summary>
    /// A subclass may override RewardState, but CampRewardState always reads and writes the stored
    /// field, so in a subclass the two can disagree.
    /// </summary>
    public virtual CampRewardState RewardState { get { return _rewardState; } }

    public CampRewardState CampRewardState { get { return _rewardState; } set { _rewardState = value; } }

    /// <summary>
    /// Returns the stored list itself, so callers that change it change this object.
    /// </summary>
    public virtual List<CampBaseReward> GetRewardItemList() { return _rewardItemList; }

    public virtual List<CampBaseReward> GetNeedItemList() { return _needItemList; }
}
