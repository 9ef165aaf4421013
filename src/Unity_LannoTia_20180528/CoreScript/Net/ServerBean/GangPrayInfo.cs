using System.IO;

/// <summary> 帮派祈愿 </summary>
public class GangPrayInfo : IMessageSerialize {
	private long _playerId;
	public GangPrayInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
	}

	public void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}
}
