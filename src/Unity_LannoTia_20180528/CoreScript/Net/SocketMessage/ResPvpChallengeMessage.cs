/*
 * Carries a system type, a result code, an opponent PlayerBaseInfo bean and a short-counted list
 * of ArenaFightCharacterInfo beans, in that order. The opponent and the list are written whatever
 * the result is, so a failed challenge still sends them, possibly with an empty list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 挑战的结果：0 成功(对手和他的出战角色)，1 没有剩余次数，2 没有对手 </summary>
public class ResPvpChallengeMessage : Message {
	private int _systemType;
	private int _result;
	/// <summary>
	/// Starts as a new bean so Serialize can write one even when no opponent was set. Deserialize
	/// swaps in the bean it reads.
	/// </summary>
	private PlayerBaseInfo _opponent = new PlayerBaseInfo();
	private List<ArenaFightCharacterInfo> _characters = new List<ArenaFightCharacterInfo>();
	public ResPvpChallengeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _systemType);
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteBean(stream, _opponent);
		SerializeUtils.WriteShort(stream, (short)_characters.Count);
		foreach (ArenaFightCharacterInfo i__characters in _characters) {
			SerializeUtils.WriteBean(stream, i__characters);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_systemType = SerializeUtils.ReadInt(stream);
		_result = SerializeUtils.ReadInt(stream);
		_opponent = SerializeUtils.ReadBean<PlayerBaseInfo>(stream);
		// Characters append to the current list, and a zero count gives none.
		int _characters_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _characters_length; i++) {
			_characters.Add(SerializeUtils.ReadBean<ArenaFightCharacterInfo>(stream));
		}
	}

	public int SystemType {
		get { return _systemType; }
		set { _systemType = value; }
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public PlayerBaseInfo Opponent {
		get { return _opponent; }
		set { _opponent = value; }
	}

	public List<ArenaFightCharacterInfo> GetCharacters() {
		return _characters;
	}
	public void SetCharacters(List<ArenaFightCharacterInfo> characters) {
		_characters = characters;
	}

	public override int GetId() {
		return 265202;
	}
}
