/*
 * Carries one advance-trial ranking entry: an int id followed by a player name string. Serialize
 * writes them in that order and Deserialize reads them back the same way, so both sides of the
 * wire must keep that order.
 */
using System.IO;

/// <summary> 进阶试炼排行 </summary>
public class AdvanceTrialRankInfo : IMessageSerialize {
	private int _advanceTrialId;
	private string _playerName;
	public AdvanceTrialRankInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _advanceTrialId);
		SerializeUtils.WriteString(stream, _playerName);
	}

	public void Deserialize(System.IO.Stream stream) {
		_advanceTrialId = SerializeUtils.ReadInt(stream);
		_playerName = SerializeUtils.ReadString(stream);
	}

	public int AdvanceTrialId {
		get { return _advanceTrialId; }
		set { _advanceTrialId = value; }
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}
}
