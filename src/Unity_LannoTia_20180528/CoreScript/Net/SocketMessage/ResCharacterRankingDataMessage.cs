/*
 * Carries a list of CharacterRankingBean entries and a week comment string under id 111101. The
 * list, made of a short count plus beans, comes first and the string last, in both Serialize and
 * Deserialize.
 */
using System.Collections.Generic;
using System.IO;

public class ResCharacterRankingDataMessage : Message {
	private List<CharacterRankingBean> _characterRankingData = new List<CharacterRankingBean>();
	/// <summary>
	/// No initializer, so it stays null until Deserialize or the setter assigns it.
	/// </summary>
	private string _weekComment;
	public ResCharacterRankingDataMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_characterRankingData.Count);
		foreach (CharacterRankingBean i__characterRankingData in _characterRankingData) {
			SerializeUtils.WriteBean(stream, i__characterRankingData);
		}
		// Written after the whole list, so a reader has to consume every ranking bean before it
		// reaches this string.
		SerializeUtils.WriteString(stream, _weekComment);
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _characterRankingData_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _characterRankingData_length; i++) {
			_characterRankingData.Add(SerializeUtils.ReadBean<CharacterRankingBean>(stream));
		}
		// Read last. A wrong list count earlier in the stream would make this read start at the
		// wrong position.
		_weekComment = SerializeUtils.ReadString(stream);
	}

	public List<CharacterRankingBean> GetCharacterRankingData() {
		return _characterRankingData;
	}
	public void SetCharacterRankingData(List<CharacterRankingBean> characterRankingData) {
		_characterRankingData = characterRankingData;
	}

	public string WeekComment {
		get { return _weekComment; }
		set { _weekComment = value; }
	}

	public override int GetId() {
		return 111101;
	}
}
