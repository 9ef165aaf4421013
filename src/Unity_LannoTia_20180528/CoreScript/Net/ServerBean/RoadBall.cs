/*
 * Describes one ball dropped on a road in the trial, serialized as its type id and then a uid
 * string.
 */
using System.IO;

/// <summary> 蓝染试炼一条路上落下的球 </summary>
public class RoadBall : IMessageSerialize {
	private int _ballId; // 球的种类(IchigoTrialSphereConfig), 0 为没有新球
	/// <summary>
	/// Starts non-null, so a new ball has a Uid string before Deserialize or the setter runs.
	/// </summary>
	private string _uid = string.Empty;
	public RoadBall() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _ballId);
		SerializeUtils.WriteString(stream, _uid);
	}

	public void Deserialize(System.IO.Stream stream) {
		_ballId = SerializeUtils.ReadInt(stream);
		_uid = SerializeUtils.ReadString(stream);
	}

	public int BallId {
		get { return _ballId; }
		set { _ballId = value; }
	}

	public string Uid {
		get { return _uid; }
		set { _uid = value; }
	}
}
