/*
 * Reports a finished level as a difficulty id, an int success flag and a list of star ints.
 * Serialize writes the two ints, then a short count, then each entry. Deserialize reads them in
 * that same order.
 */
using System.IO;
using System.Collections.Generic;

public class ReqLevelFinishMessage : Message {
	private int _levelDifficultId;
	private int _isSuccess;
	private List<int> _evaluateStars = new List<int>();
	public ReqLevelFinishMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _levelDifficultId);
		SerializeUtils.WriteInt(stream, _isSuccess);
		// The count is cast to short, so the list must hold at most 32767 entries. For stars {3,
		// 2} the payload is the two ints, then short 2, int 3, int 2.
		SerializeUtils.WriteShort(stream, (short)_evaluateStars.Count);
		foreach (int i__evaluateStars in _evaluateStars) {
			SerializeUtils.WriteInt(stream, i__evaluateStars);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_levelDifficultId = SerializeUtils.ReadInt(stream);
		_isSuccess = SerializeUtils.ReadInt(stream);
		// Entries are appended to the current list. Deserialize into a fresh instance, or earlier
		// entries stay in front of the ones read.
		int _evaluateStars_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _evaluateStars_length; i++) {
			_evaluateStars.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public int LevelDifficultId {
		get { return _levelDifficultId; }
		set { _levelDifficultId = value; }
	}

	public int IsSuccess {
		get { return _isSuccess; }
		set { _isSuccess = value; }
	}

	/// <summary>
	/// Returns the live list, so edits made through it change what Serialize writes. If
	/// SetEvaluateStars stores null, Serialize throws when it reads Count.
	/// </summary>
	public List<int> GetEvaluateStars() {
		return _evaluateStars;
	}
	public void SetEvaluateStars(List<int> evaluateStars) {
		_evaluateStars = evaluateStars;
	}

	public override int GetId() {
		return 126201;
	}
}
