/*
 * Holds one soul ability's id and level, written and read as two ints in that order.
 */
using System.IO;

/// <summary> 魂能 </summary>
public class SoulAbilityInfo : IMessageSerialize {
	private int _id;
	private int _soulAbilityLevel;
	public SoulAbilityInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _id);
		SerializeUtils.WriteInt(stream, _soulAbilityLevel);
	}

	/// <summary>
	/// Reads the id, then the level, to match Serialize, so the two methods must change together.
	/// </summary>
	public void Deserialize(System.IO.Stream stream) {
		_id = SerializeUtils.ReadInt(stream);
		_soulAbilityLevel = SerializeUtils.ReadInt(stream);
	}

	public int Id {
		get { return _id; }
		set { _id = value; }
	}

	public int SoulAbilityLevel {
		get { return _soulAbilityLevel; }
		set { _soulAbilityLevel = value; }
	}
}
