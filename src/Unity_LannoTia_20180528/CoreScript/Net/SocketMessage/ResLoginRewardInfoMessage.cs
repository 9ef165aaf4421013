/*
 * Sends the login-day count as an int, then a short-counted list of LoginRewardInfo beans;
 * Deserialize reads them back in that order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 登录奖励: 已登录的天数和每一天奖励的领取状态(LoginRewardStatus) </summary>
public class ResLoginRewardInfoMessage : Message {
	private int _loginDay;
	/// <summary>
	/// Holds one bean per reward entry. The list starts empty and is appended to on read, so reuse
	/// an instance only after clearing it.
	/// </summary>
	private List<LoginRewardInfo> _rewardInfo = new List<LoginRewardInfo>();
	public ResLoginRewardInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _loginDay);
		SerializeUtils.WriteShort(stream, (short)_rewardInfo.Count);
		foreach (LoginRewardInfo i__rewardInfo in _rewardInfo) {
			SerializeUtils.WriteBean(stream, i__rewardInfo);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_loginDay = SerializeUtils.ReadInt(stream);
		int _rewardInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardInfo_length; i++) {
			_rewardInfo.Add(SerializeUtils.ReadBean<LoginRewardInfo>(stream));
		}
	}

	public int LoginDay {
		get { return _loginDay; }
		set { _loginDay = value; }
	}

	public List<LoginRewardInfo> GetRewardInfo() {
		return _rewardInfo;
	}
	/// <summary>
	/// Stores the given list itself, and null here makes Serialize fail on Count.
	/// </summary>
	public void SetRewardInfo(List<LoginRewardInfo> rewardInfo) {
		_rewardInfo = rewardInfo;
	}

	public override int GetId() {
		return 131101;
	}
}
