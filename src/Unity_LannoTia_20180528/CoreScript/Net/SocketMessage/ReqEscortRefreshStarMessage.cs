/*
 * Sends one int, the upAll flag; values other than 1 pass through unchanged, because this class
 * does no checking.
 */
using System.IO;

/// <summary> 刷新镖车星级：upAll 为 1 时直接升到最高星级 </summary>
public class ReqEscortRefreshStarMessage : Message {
	private int _upAll;
	public ReqEscortRefreshStarMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _upAll);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_upAll = SerializeUtils.ReadInt(stream);
	}

	public int UpAll {
		get { return _upAll; }
		set { _upAll = value; }
	}

	public override int GetId() {
		return 259105;
	}
}
