/*
 * Reports the end of a trial: the trial id and a success value, both ints, written and read in
 * that order.
 */
using System.IO;

public class ReqAdvanceTrialFinishMessage : Message {
	private int _advanceTrialId;
	/// <summary>
	/// Kept as an int, not a bool; this class does not define the values it takes.
	/// </summary>
	private int _isSuccess;
	public ReqAdvanceTrialFinishMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _advanceTrialId);
		SerializeUtils.WriteInt(stream, _isSuccess);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_advanceTrialId = SerializeUtils.ReadInt(stream);
		_isSuccess = SerializeUtils.ReadInt(stream);
	}

	public int AdvanceTrialId {
		get { return _advanceTrialId; }
		set { _advanceTrialId = value; }
	}

	public int IsSuccess {
		get { return _isSuccess; }
		set { _isSuccess = value; }
	}

	public override int GetId() {
		return 312201;
	}
}
