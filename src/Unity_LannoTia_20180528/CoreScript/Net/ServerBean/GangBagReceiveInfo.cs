/*
 * Records one claim on a gang red packet, the member name followed by the gold amount, in the
 * order Serialize writes and Deserialize reads. GangBagGetInfo sends a counted list of these.
 */
using System.IO;

/// <summary> 帮派红包领取者 </summary>
public class GangBagReceiveInfo : IMessageSerialize {
	private string _memberName;
	private int _gold;
	public GangBagReceiveInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _memberName);
		SerializeUtils.WriteInt(stream, _gold);
	}

	public void Deserialize(System.IO.Stream stream) {
		_memberName = SerializeUtils.ReadString(stream);
		_gold = SerializeUtils.ReadInt(stream);
	}

	public string MemberName {
		get { return _memberName; }
		set { _memberName = value; }
	}

	public int Gold {
		get { return _gold; }
		set { _gold = value; }
	}
}
