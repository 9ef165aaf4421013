/*
 * Carries a list of CampInfo beans under id 126101. The list is written as a short count plus each
 * bean and read back in the same shape.
 */
using System.Collections.Generic;
using System.IO;

public class ResCampListMessage : Message {
	private List<CampInfo> _campList = new List<CampInfo>();
	public ResCampListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// Count is cast to short, so the list needs fewer than 32768 entries to round-trip.
		SerializeUtils.WriteShort(stream, (short)_campList.Count);
		foreach (CampInfo i__campList in _campList) {
			SerializeUtils.WriteBean(stream, i__campList);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _campList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _campList_length; i++) {
			// Each bean read is appended. On a new instance, the list ends up with exactly the
			// count that was read.
			_campList.Add(SerializeUtils.ReadBean<CampInfo>(stream));
		}
	}

	public List<CampInfo> GetCampList() {
		return _campList;
	}
	public void SetCampList(List<CampInfo> campList) {
		_campList = campList;
	}

	public override int GetId() {
		return 126101;
	}
}
