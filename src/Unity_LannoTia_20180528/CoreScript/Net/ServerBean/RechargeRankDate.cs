/*
 * Describes a recharge or spend ranking event: its type, start and end time strings, an int for
 * time left today, and two lists of RankingReward. Serialize writes these in that order, each list
 * as a short count followed by its beans, and Deserialize reads them back the same way. Both
 * reward lists hold the same bean type, so only their position in the stream tells day rewards
 * from sum rewards.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 充值/消费排行活动 </summary>
public class RechargeRankDate : IMessageSerialize {
	private int _type;
	private string _startTime;
	private string _endTime;
	private int _todayLeftTime;
	/// <summary>
	/// Day rewards are written and read before sum rewards. Swapping the loops on one side only
	/// would swap the two lists.
	/// </summary>
	private List<RankingReward> _dayReward = new List<RankingReward>();
	private List<RankingReward> _sumReward = new List<RankingReward>();
	public RechargeRankDate() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteString(stream, _startTime);
		SerializeUtils.WriteString(stream, _endTime);
		SerializeUtils.WriteInt(stream, _todayLeftTime);
		SerializeUtils.WriteShort(stream, (short)_dayReward.Count);
		foreach (RankingReward i__dayReward in _dayReward) {
			SerializeUtils.WriteBean(stream, i__dayReward);
		}
		SerializeUtils.WriteShort(stream, (short)_sumReward.Count);
		foreach (RankingReward i__sumReward in _sumReward) {
			SerializeUtils.WriteBean(stream, i__sumReward);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_startTime = SerializeUtils.ReadString(stream);
		_endTime = SerializeUtils.ReadString(stream);
		_todayLeftTime = SerializeUtils.ReadInt(stream);
		// Lists are appended to, so deserialize into a new instance. For example, counts 1 and 0
		// give one day reward and an empty sum list.
		int _dayReward_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _dayReward_length; i++) {
			_dayReward.Add(SerializeUtils.ReadBean<RankingReward>(stream));
		}
		int _sumReward_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _sumReward_length; i++) {
			_sumReward.Add(SerializeUtils.ReadBean<RankingReward>(stream));
		}
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public string StartTime {
		get { return _startTime; }
		set { _startTime = value; }
	}

	public string EndTime {
		get { return _endTime; }
		set { _endTime = value; }
	}

	public int TodayLeftTime {
		get { return _todayLeftTime; }
		set { _todayLeftTime = value; }
	}

	public List<RankingReward> GetDayReward() {
		return _dayReward;
	}
	public void SetDayReward(List<RankingReward> dayReward) {
		_dayReward = dayReward;
	}

	public List<RankingReward> GetSumReward() {
		return _sumReward;
	}
	public void SetSumReward(List<RankingReward> sumReward) {
		_sumReward = sumReward;
	}
}
