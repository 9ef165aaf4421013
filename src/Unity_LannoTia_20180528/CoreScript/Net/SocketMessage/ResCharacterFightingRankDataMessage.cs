/*
 * Carries a list of CharacterFightingRankBean entries under id 111102. Serialize writes a short
 * count followed by each bean, and Deserialize reads the count and then appends that many beans.
 * The entries keep the order in which they were written.
 */
using System.Collections.Generic;
using System.IO;

public class ResCharacterFightingRankDataMessage : Message {
	private List<CharacterFightingRankBean> _characterFightingRankBean = new List<CharacterFightingRankBean>();
	public ResCharacterFightingRankDataMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// The short cast means only lists with fewer than 32768 entries keep a correct count.
		SerializeUtils.WriteShort(stream, (short)_characterFightingRankBean.Count);
		foreach (CharacterFightingRankBean i__characterFightingRankBean in _characterFightingRankBean) {
			SerializeUtils.WriteBean(stream, i__characterFightingRankBean);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _characterFightingRankBean_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _characterFightingRankBean_length; i++) {
			// Appending instead of replacing means that deserializing twice into one instance
			// would double the entries.
			_characterFightingRankBean.Add(SerializeUtils.ReadBean<CharacterFightingRankBean>(stream));
		}
	}

	public List<CharacterFightingRankBean> GetCharacterFightingRankBean() {
		return _characterFightingRankBean;
	}
	/// <summary>
	/// Replaces the list reference with the caller's list.
	/// </summary>
	public void SetCharacterFightingRankBean(List<CharacterFightingRankBean> characterFightingRankBean) {
		_characterFightingRankBean = characterFightingRankBean;
	}

	public override int GetId() {
		return 111102;
	}
}
