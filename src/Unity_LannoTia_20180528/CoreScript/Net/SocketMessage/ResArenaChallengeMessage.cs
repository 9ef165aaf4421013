/*
 * Carries the challenge result code and the opponent's ArenaOpponentInfo, under id 259202. The
 * result int is written first, then the bean.
 */
using System.IO;

/// <summary> 挑战竞技场对手的结果：0 成功(对手的出战角色)，1 没有挑战次数，2 不是可挑战的对手 </summary>
public class ResArenaChallengeMessage : Message {
	private int _result;
	/// <summary>
	/// Starts as an empty ArenaOpponentInfo, so the getter returns an object before Deserialize
	/// runs. Deserialize then replaces it with what ReadBean returns.
	/// </summary>
	private ArenaOpponentInfo _opponent = new ArenaOpponentInfo();
	public ResArenaChallengeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteBean(stream, _opponent);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
		_opponent = SerializeUtils.ReadBean<ArenaOpponentInfo>(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public ArenaOpponentInfo Opponent {
		get { return _opponent; }
		set { _opponent = value; }
	}

	public override int GetId() {
		return 259202;
	}
}
