/*
 * Carries an int result followed by a short-counted list of MopReward beans; Serialize and
 * Deserialize both keep the result first.
 */
using System.Collections.Generic;
using System.IO;

public class ResMopSoulTrialMessage : Message {
	/// <summary>
	/// Sent before the rewards list; this class does not check it against the list's contents.
	/// </summary>
	private int _result;
	private List<MopReward> _soulTrialMopReward = new List<MopReward>();
	public ResMopSoulTrialMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteShort(stream, (short)_soulTrialMopReward.Count);
		foreach (MopReward i__soulTrialMopReward in _soulTrialMopReward) {
			SerializeUtils.WriteBean(stream, i__soulTrialMopReward);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
		// Rewards are appended after any already present, and a zero or negative count reads no
		// beans.
		int _soulTrialMopReward_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _soulTrialMopReward_length; i++) {
			_soulTrialMopReward.Add(SerializeUtils.ReadBean<MopReward>(stream));
		}
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public List<MopReward> GetSoulTrialMopReward() {
		return _soulTrialMopReward;
	}
	public void SetSoulTrialMopReward(List<MopReward> soulTrialMopReward) {
		_soulTrialMopReward = soulTrialMopReward;
	}

	public override int GetId() {
		return 112106;
	}
}
