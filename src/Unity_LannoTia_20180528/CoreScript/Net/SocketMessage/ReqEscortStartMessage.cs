/*
 * Sends the reward choice as an int, then a short count and that many ArenaFightCharacterInfo
 * beans. Deserialize reads in the same order and appends the beans to the list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 开始护送：奖励类型和护送的角色 </summary>
public class ReqEscortStartMessage : Message {
	private int _rewardSystem;
	private List<ArenaFightCharacterInfo> _characters = new List<ArenaFightCharacterInfo>();
	public ReqEscortStartMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _rewardSystem);
		// The count is cast to short, so the list must stay within the short range to read back
		// correctly.
		SerializeUtils.WriteShort(stream, (short)_characters.Count);
		foreach (ArenaFightCharacterInfo i__characters in _characters) {
			SerializeUtils.WriteBean(stream, i__characters);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_rewardSystem = SerializeUtils.ReadInt(stream);
		int _characters_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _characters_length; i++) {
			_characters.Add(SerializeUtils.ReadBean<ArenaFightCharacterInfo>(stream));
		}
	}

	public int RewardSystem {
		get { return _rewardSystem; }
		set { _rewardSystem = value; }
	}

	public List<ArenaFightCharacterInfo> GetCharacters() {
		return _characters;
	}
	/// <summary>
	/// Takes the caller's list itself, so later changes the caller makes show up in what Serialize
	/// writes.
	/// </summary>
	public void SetCharacters(List<ArenaFightCharacterInfo> characters) {
		_characters = characters;
	}

	public override int GetId() {
		return 259106;
	}
}
