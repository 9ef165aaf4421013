/*
 * Carries a list of CampExtendInfo beans under id 126105. The list goes out as a short count
 * followed by each bean, and is read back the same way.
 */
using System.Collections.Generic;
using System.IO;

public class ResCampExtendListMessage : Message {
	private List<CampExtendInfo> _campList = new List<CampExtendInfo>();
	public ResCampExtendListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// The short cast limits the list to fewer than 32768 entries if it is to read back
		// correctly.
		SerializeUtils.WriteShort(stream, (short)_campList.Count);
		foreach (CampExtendInfo i__campList in _campList) {
			SerializeUtils.WriteBean(stream, i__campList);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _campList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _campList_length; i++) {
			// Appends to the existing list. A zero count leaves it unchanged.
			_campList.Add(SerializeUtils.ReadBean<CampExtendInfo>(stream));
		}
	}

	public List<CampExtendInfo> GetCampList() {
		return _campList;
	}
	public void SetCampList(List<CampExtendInfo> campList) {
		_campList = campList;
	}

	public override int GetId() {
		return 126105;
	}
}
