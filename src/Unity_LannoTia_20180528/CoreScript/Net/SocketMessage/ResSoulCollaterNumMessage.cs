/*
 * Carries two ints, times left then total times, written and read in that order. The code does not
 * relate the two values to each other.
 */
using System.IO;

public class ResSoulCollaterNumMessage : Message {
	private int _leftTimes;
	private int _totalTimes;
	public ResSoulCollaterNumMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _leftTimes);
		SerializeUtils.WriteInt(stream, _totalTimes);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_leftTimes = SerializeUtils.ReadInt(stream);
		_totalTimes = SerializeUtils.ReadInt(stream);
	}

	public int LeftTimes {
		get { return _leftTimes; }
		set { _leftTimes = value; }
	}

	public int TotalTimes {
		get { return _totalTimes; }
		set { _totalTimes = value; }
	}

	public override int GetId() {
		return 115104;
	}
}
