/*
 * Sends a sweep request as three ints in order: the level difficulty id, the number of times and
 * the soul flag.
 */
using System.IO;

/// <summary> 扫荡关卡: 关卡难度 id, 次数, 扫荡券不足时是否用魂补足(1 是) </summary>
public class ReqCleanLevelMessage : Message {
	private int _levelDifficultId;
	/// <summary>
	/// The number of sweeps requested; this class does not reject zero or negative values.
	/// </summary>
	private int _times;
	private int _useSoul;
	public ReqCleanLevelMessage() {
	}

	/// <summary>
	/// This order must match the reads in Deserialize, or times and the flag trade places.
	/// </summary>
	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _levelDifficultId);
		SerializeUtils.WriteInt(stream, _times);
		SerializeUtils.WriteInt(stream, _useSoul);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_levelDifficultId = SerializeUtils.ReadInt(stream);
		_times = SerializeUtils.ReadInt(stream);
		_useSoul = SerializeUtils.ReadInt(stream);
	}

	public int LevelDifficultId {
		get { return _levelDifficultId; }
		set { _levelDifficultId = value; }
	}

	public int Times {
		get { return _times; }
		set { _times = value; }
	}

	public int UseSoul {
		get { return _useSoul; }
		set { _useSoul = value; }
	}

	public override int GetId() {
		return 233201;
	}
}
