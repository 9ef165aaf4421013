/*
 * Describes one activity: identity and type, tab and group placement, a description, a numerator
 * and denominator, reward counters, a start and end time, ranking data, condition and
 * target-system strings, and two lists of reward tiers and rank entries. Serialize writes 25
 * scalar fields in declaration order, then each list as a 16-bit count followed by its beans;
 * Deserialize reads the identical sequence. Nothing is tagged, so every reader and writer of this
 * message must agree on this order field for field. CampExtendInfo embeds this whole layout.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 活动 </summary>
public class CampInfo : IMessageSerialize {
	private int _id;
	/// <summary>
	/// _type, _subPanelType, _generalize and _rewardState are plain ints. Deserialize accepts
	/// whatever number arrives without checking it against any enum.
	/// </summary>
	private int _type;
	private string _name;
	private string _tabImg;
	private string _mainTab;
	private string _subTab;
	private int _mainGroup;
	private int _subGroup;
	private int _subPanelType;
	private int _generalize;
	private string _describe;
	/// <summary>
	/// These are two separate ints and this class never divides them. A denominator of 0 passes
	/// through unchanged, and any ratio is worked out by whoever reads these properties.
	/// </summary>
	private int _numerator;
	private int _denominator;
	private int _rewardState;
	/// <summary>
	/// The three reward counters are kept independently; nothing here enforces that left plus
	/// rewarded equals total.
	/// </summary>
	private int _leftRewardTimes;
	private int _rewardedTimes;
	private int _totalRewardTimes;
	/// <summary>
	/// Start and end times are 32-bit ints written as they are; this class does not define their
	/// unit or epoch.
	/// </summary>
	private int _startTime;
	private int _overTime;
	private int _rankType;
	private int _selfRank;
	private int _age;
	private string _condition;
	private string _targetSystem;
	private string _systenParam;
	/// <summary>
	/// Both lists start empty, so a newly constructed instance serializes two zero counts rather
	/// than failing.
	/// </summary>
	private List<CampRewardInfo> _rewardInfo = new List<CampRewardInfo>();
	private List<CampRankInfo> _rankInfo = new List<CampRankInfo>();
	public CampInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _id);
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteString(stream, _name);
		SerializeUtils.WriteString(stream, _tabImg);
		SerializeUtils.WriteString(stream, _mainTab);
		SerializeUtils.WriteString(stream, _subTab);
		SerializeUtils.WriteInt(stream, _mainGroup);
		SerializeUtils.WriteInt(stream, _subGroup);
		SerializeUtils.WriteInt(stream, _subPanelType);
		SerializeUtils.WriteInt(stream, _generalize);
		SerializeUtils.WriteString(stream, _describe);
		SerializeUtils.WriteInt(stream, _numerator);
		SerializeUtils.WriteInt(stream, _denominator);
		SerializeUtils.WriteInt(stream, _rewardState);
		SerializeUtils.WriteInt(stream, _leftRewardTimes);
		SerializeUtils.WriteInt(stream, _rewardedTimes);
		SerializeUtils.WriteInt(stream, _totalRewardTimes);
		SerializeUtils.WriteInt(stream, _startTime);
		SerializeUtils.WriteInt(stream, _overTime);
		SerializeUtils.WriteInt(stream, _rankType);
		SerializeUtils.WriteInt(stream, _selfRank);
		SerializeUtils.WriteInt(stream, _age);
		SerializeUtils.WriteString(stream, _condition);
		SerializeUtils.WriteString(stream, _targetSystem);
		SerializeUtils.WriteString(stream, _systenParam);
		// Each count is cast to short, so each list must stay within 32767 entries for the
		// reader's loop to run exactly as many times as beans were written.
		SerializeUtils.WriteShort(stream, (short)_rewardInfo.Count);
		foreach (CampRewardInfo i__rewardInfo in _rewardInfo) {
			SerializeUtils.WriteBean(stream, i__rewardInfo);
		}
		// The rank list comes after all the reward beans. A reader must fully consume every
		// CampRewardInfo, including its own nested item lists, before it reaches this count.
		SerializeUtils.WriteShort(stream, (short)_rankInfo.Count);
		foreach (CampRankInfo i__rankInfo in _rankInfo) {
			SerializeUtils.WriteBean(stream, i__rankInfo);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_id = SerializeUtils.ReadInt(stream);
		_type = SerializeUtils.ReadInt(stream);
		_name = SerializeUtils.ReadString(stream);
		_tabImg = SerializeUtils.ReadString(stream);
		_mainTab = SerializeUtils.ReadString(stream);
		_subTab = SerializeUtils.ReadString(stream);
		_mainGroup = SerializeUtils.ReadInt(stream);
		_subGroup = SerializeUtils.ReadInt(stream);
		_subPanelType = SerializeUtils.ReadInt(stream);
		_generalize = SerializeUtils.ReadInt(stream);
		_describe = SerializeUtils.ReadString(stream);
		_numerator = SerializeUtils.ReadInt(stream);
		_denominator = SerializeUtils.ReadInt(stream);
		_rewardState = SerializeUtils.ReadInt(stream);
		_leftRewardTimes = SerializeUtils.ReadInt(stream);
		_rewardedTimes = SerializeUtils.ReadInt(stream);
		_totalRewardTimes = SerializeUtils.ReadInt(stream);
		_startTime = SerializeUtils.ReadInt(stream);
		_overTime = SerializeUtils.ReadInt(stream);
		_rankType = SerializeUtils.ReadInt(stream);
		_selfRank = SerializeUtils.ReadInt(stream);
		_age = SerializeUtils.ReadInt(stream);
		_condition = SerializeUtils.ReadString(stream);
		_targetSystem = SerializeUtils.ReadString(stream);
		_systenParam = SerializeUtils.ReadString(stream);
		// Beans are appended to the current lists, so Deserialize should run once on a new
		// instance; a second call would leave the earlier entries in front.
		int _rewardInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardInfo_length; i++) {
			_rewardInfo.Add(SerializeUtils.ReadBean<CampRewardInfo>(stream));
		}
		int _rankInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rankInfo_length; i++) {
			_rankInfo.Add(SerializeUtils.ReadBean<CampRankInfo>(stream));
		}
	}

	public int Id {
		get { return _id; }
		set { _id = value; }
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public string Name {
		get { return _name; }
		set { _name = value; }
	}

	public string TabImg {
		get { return _tabImg; }
		set { _tabImg = value; }
	}

	public string MainTab {
		get { return _mainTab; }
		set { _mainTab = value; }
	}

	public string SubTab {
		get { return _subTab; }
		set { _subTab = value; }
	}

	public int MainGroup {
		get { return _mainGroup; }
		set { _mainGroup = value; }
	}

	public int SubGroup {
		get { return _subGroup; }
		set { _subGroup = value; }
	}

	public int SubPanelType {
		get { return _subPanelType; }
		set { _subPanelType = value; }
	}

	public int Generalize {
		get { return _generalize; }
		set { _generalize = value; }
	}

	public string Describe {
		get { return _describe; }
		set { _describe = value; }
	}

	public int Numerator {
		get { return _numerator; }
		set { _numerator = value; }
	}

	public int Denominator {
		get { return _denominator; }
		set { _denominator = value; }
	}

	public int RewardState {
		get { return _rewardState; }
		set { _rewardState = value; }
	}

	public int LeftRewardTimes {
		get { return _leftRewardTimes; }
		set { _leftRewardTimes = value; }
	}

	public int RewardedTimes {
		get { return _rewardedTimes; }
		set { _rewardedTimes = value; }
	}

	public int TotalRewardTimes {
		get { return _totalRewardTimes; }
		set { _totalRewardTimes = value; }
	}

	public int StartTime {
		get { return _startTime; }
		set { _startTime = value; }
	}

	public int OverTime {
		get { return _overTime; }
		set { _overTime = value; }
	}

	public int RankType {
		get { return _rankType; }
		set { _rankType = value; }
	}

	public int SelfRank {
		get { return _selfRank; }
		set { _selfRank = value; }
	}

	public int Age {
		get { return _age; }
		set { _age = value; }
	}

	public string Condition {
		get { return _condition; }
		set { _condition = value; }
	}

	public string TargetSystem {
		get { return _targetSystem; }
		set { _targetSystem = value; }
	}

	public string SystenParam {
		get { return _systenParam; }
		set { _systenParam = value; }
	}

	/// <summary>
	/// Returns the live list, so changes made through it show up in the next Serialize call.
	/// </summary>
	public List<CampRewardInfo> GetRewardInfo() {
		return _rewardInfo;
	}
	/// <summary>
	/// Takes the caller's list by reference. A null list would make Serialize fail on its Count.
	/// </summary>
	public void SetRewardInfo(List<CampRewardInfo> rewardInfo) {
		_rewardInfo = rewardInfo;
	}

	public List<CampRankInfo> GetRankInfo() {
		return _rankInfo;
	}
	public void SetRankInfo(List<CampRankInfo> rankInfo) {
		_rankInfo = rankInfo;
	}
}
