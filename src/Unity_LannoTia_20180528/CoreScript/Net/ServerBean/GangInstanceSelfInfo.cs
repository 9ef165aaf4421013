/*
 * Holds a player's own instance id and challenge cooldown as two integers. Serialize and
 * Deserialize handle them in the same fixed order, instance id first, and the peer's layout has to
 * match it.
 */
using System.IO;

/// <summary> 帮派副本个人信息 </summary>
public class GangInstanceSelfInfo : IMessageSerialize {
	private int _instanceId;
	private int _challengeCD;
	public GangInstanceSelfInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _instanceId);
		SerializeUtils.WriteInt(stream, _challengeCD);
	}

	public void Deserialize(System.IO.Stream stream) {
		_instanceId = SerializeUtils.ReadInt(stream);
		_challengeCD = SerializeUtils.ReadInt(stream);
	}

	public int InstanceId {
		get { return _instanceId; }
		set { _instanceId = value; }
	}

	public int ChallengeCD {
		get { return _challengeCD; }
		set { _challengeCD = value; }
	}
}
