/*
 * Holds soul trial progress as five ints, written and read in exactly the order they are declared.
 */
using System.IO;

/// <summary> 魂之试炼 </summary>
public class SoulTrialInfo : IMessageSerialize {
	private int _maxId;
	private int _reward;
	private int _clearEnemy;
	private int _moped;
	private int _count;
	public SoulTrialInfo() {
	}

	/// <summary>
	/// None of the five fields has a length prefix or tag, so position alone identifies each value.
	/// </summary>
	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _maxId);
		SerializeUtils.WriteInt(stream, _reward);
		SerializeUtils.WriteInt(stream, _clearEnemy);
		SerializeUtils.WriteInt(stream, _moped);
		SerializeUtils.WriteInt(stream, _count);
	}

	/// <summary>
	/// Adding a field means inserting its read at the same position as its write, or every later
	/// value shifts into the wrong property.
	/// </summary>
	public void Deserialize(System.IO.Stream stream) {
		_maxId = SerializeUtils.ReadInt(stream);
		_reward = SerializeUtils.ReadInt(stream);
		_clearEnemy = SerializeUtils.ReadInt(stream);
		_moped = SerializeUtils.ReadInt(stream);
		_count = SerializeUtils.ReadInt(stream);
	}

	public int MaxId {
		get { return _maxId; }
		set { _maxId = value; }
	}

	public int Reward {
		get { return _reward; }
		set { _reward = value; }
	}

	public int ClearEnemy {
		get { return _clearEnemy; }
		set { _clearEnemy = value; }
	}

	public int Moped {
		get { return _moped; }
		set { _moped = value; }
	}

	public int Count {
		get { return _count; }
		set { _count = value; }
	}
}
