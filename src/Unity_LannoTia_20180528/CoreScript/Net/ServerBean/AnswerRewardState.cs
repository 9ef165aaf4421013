/*
 * Pairs an id with a state code. Serialize writes the two ints id first and Deserialize reads them
 * in the same order, so the field order is the wire format.
 */
using System.IO;

/// <summary> 答题奖励状态 </summary>
public class AnswerRewardState : IMessageSerialize {
	private int _id;
	private int _state;
	public AnswerRewardState() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _id);
		SerializeUtils.WriteInt(stream, _state);
	}

	public void Deserialize(System.IO.Stream stream) {
		_id = SerializeUtils.ReadInt(stream);
		_state = SerializeUtils.ReadInt(stream);
	}

	public int Id {
		get { return _id; }
		set { _id = value; }
	}

	public int State {
		get { return _state; }
		set { _state = value; }
	}
}
