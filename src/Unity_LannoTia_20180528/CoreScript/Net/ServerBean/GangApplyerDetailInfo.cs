/*
 * One nested applicant bean is followed by a list of character beans, sent as a short count and
 * then each item, and Deserialize follows the same sequence.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 帮派申请详细信息 </summary>
public class GangApplyerDetailInfo : IMessageSerialize {
	private GangApplyerInfo _applyerInfo; // 申请者信息
	private List<CharacterSyncInfo> _characters = new List<CharacterSyncInfo>(); // 申请者角色
	public GangApplyerDetailInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _applyerInfo);
		// The count is sent as a short and the reader loops that many times, so it must equal the
		// number of items written next.
		SerializeUtils.WriteShort(stream, (short)_characters.Count);
		foreach (CharacterSyncInfo i__characters in _characters) {
			SerializeUtils.WriteBean(stream, i__characters);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_applyerInfo = SerializeUtils.ReadBean<GangApplyerInfo>(stream);
		int _characters_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _characters_length; i++) {
			// Items are appended to the existing list, which is empty on a freshly constructed
			// instance.
			_characters.Add(SerializeUtils.ReadBean<CharacterSyncInfo>(stream));
		}
	}

	public GangApplyerInfo ApplyerInfo {
		get { return _applyerInfo; }
		set { _applyerInfo = value; }
	}

	public List<CharacterSyncInfo> GetCharacters() {
		return _characters;
	}
	public void SetCharacters(List<CharacterSyncInfo> characters) {
		_characters = characters;
	}
}
