/*
 * Holds a character and a last difficulty as two ints, character first. Serialize and Deserialize
 * must keep this order, because nothing in the stream labels which int is which.
 */
using System.IO;

/// <summary> 命运挑战 </summary>
public class DestinyInfo : IMessageSerialize {
	private int _character;
	private int _lastDifficulty;
	public DestinyInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _character);
		SerializeUtils.WriteInt(stream, _lastDifficulty);
	}

	public void Deserialize(System.IO.Stream stream) {
		_character = SerializeUtils.ReadInt(stream);
		_lastDifficulty = SerializeUtils.ReadInt(stream);
	}

	public int Character {
		get { return _character; }
		set { _character = value; }
	}

	public int LastDifficulty {
		get { return _lastDifficulty; }
		set { _lastDifficulty = value; }
	}
}
