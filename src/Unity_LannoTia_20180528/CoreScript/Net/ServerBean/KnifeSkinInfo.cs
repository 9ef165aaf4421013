/*
 * Describes one knife skin as id, state and remaining time, three integers serialized and
 * deserialized in that order. The state and time values pass through unchanged, and this class
 * gives them no meaning or unit.
 */
using System.IO;

/// <summary> 刀魂皮肤 </summary>
public class KnifeSkinInfo : IMessageSerialize {
	private int _skinId;
	private int _skinState;
	private int _leftTime;
	public KnifeSkinInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _skinId);
		SerializeUtils.WriteInt(stream, _skinState);
		SerializeUtils.WriteInt(stream, _leftTime);
	}

	public void Deserialize(System.IO.Stream stream) {
		_skinId = SerializeUtils.ReadInt(stream);
		_skinState = SerializeUtils.ReadInt(stream);
		_leftTime = SerializeUtils.ReadInt(stream);
	}

	public int SkinId {
		get { return _skinId; }
		set { _skinId = value; }
	}

	public int SkinState {
		get { return _skinState; }
		set { _skinState = value; }
	}

	public int LeftTime {
		get { return _leftTime; }
		set { _leftTime = value; }
	}
}
