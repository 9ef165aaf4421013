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

    public int Numerator { get { return _numerator; } set { _numerator = value; } }

    public int Denominator { get { return _denominator; } }

    public int RewardedTimes { get { return _rewardedTimes; } set { _rewardedTimes = value; } }

    public int LeftRewardTimes { get { return _leftRewardTimes; } set { _leftRewardTimes = value; } }

    public int TotalRewardTimes { get { return _totalRewardTimes; } }

    /// <summary> 活动剩余秒数 </summary>
    public float LeftTime { get { return _leftTime; } }

    public string Ext1 { get { return _ext1; } }

    public string Ext2 { get { return _ext2; } }

    public string Ext3 { get { return _ext3; } }

    public string Ext4 { get { return _ext4; } }

    public List<TextTargetSystem> TargetSystem { get { return _targetSystem; } }

    public virtual CampRewardState RewardState { get { return _rewardState; } }

    public CampRewardState CampRewardState { set { _rewardState = value; } }

    public virtual List<CampBaseReward> GetRewardItemList() { return _rewardItemList; }

    public virtual List<CampBaseReward> GetNeedItemList() { return _needItemList; }
}
