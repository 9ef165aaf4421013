using System.IO;

/// <summary> 帮派日志 </summary>
public class GangEventInfo : IMessageSerialize {
	public GangEventInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
	}

	public void Deserialize(System.IO.Stream stream) {
	}
}
