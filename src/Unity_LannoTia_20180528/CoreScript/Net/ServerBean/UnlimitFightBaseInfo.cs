/*
 * Holds one record of five int fields for the challenge mode and converts it to and from a stream
 * through SerializeUtils. Serialize writes the fields in a fixed order and Deserialize reads them
 * back in that same order. The two lists must therefore change together: a field added to one and
 * not the other shifts every later value.
 */
using System.IO;

/// <summary> 无限挑战 </summary>
public class UnlimitFightBaseInfo : IMessageSerialize {
	private int _id;
	private int _bossType;
	private int _fightTimes;
	private int _freeTimesLeft;
	private int _pass;
	public UnlimitFightBaseInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _id);
		SerializeUtils.WriteInt(stream, _bossType);
		SerializeUtils.WriteInt(stream, _fightTimes);
		SerializeUtils.WriteInt(stream, _freeTimesLeft);
		SerializeUtils.WriteInt(stream, _pass);
	}

	public void Deserialize(System.IO.Stream stream) {
		_id = SerializeUtils.ReadInt(stream);
		_bossType = SerializeUtils.ReadInt(stream);
		_fightTimes = SerializeUtils.ReadInt(stream);
		_freeTimesLeft = SerializeUtils.ReadInt(stream);
		_pass = SerializeUtils.ReadInt(stream);
	}

	public int Id {
		get { return _id; }
		set { _id = value; }
	}

	public int BossType {
		get { return _bossType; }
		set { _bossType = value; }
	}

	public int FightTimes {
		get { return _fightTimes; }
		set { _fightTimes = value; }
	}

	public int FreeTimesLeft {
		get { return _freeTimesLeft; }
		set { _freeTimesLeft = value; }
	}

	public int Pass {
		get { return _pass; }
		set { _pass = value; }
	}
}
