/*
 * Transfers a list of gang applicant beans as a short count followed by each bean.
 */
using System.Collections.Generic;
using System.IO;

public class ResGangApplyerListMessage : Message {
	private List<GangApplyerInfo> _applyerInfo = new List<GangApplyerInfo>();
	public ResGangApplyerListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_applyerInfo.Count);
		foreach (GangApplyerInfo i__applyerInfo in _applyerInfo) {
			SerializeUtils.WriteBean(stream, i__applyerInfo);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// The count is read first and drives the loop. A zero or negative count leaves the list
		// unchanged, and read items are appended to whatever the list already holds.
		int _applyerInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _applyerInfo_length; i++) {
			_applyerInfo.Add(SerializeUtils.ReadBean<GangApplyerInfo>(stream));
		}
	}

	public List<GangApplyerInfo> GetApplyerInfo() {
		return _applyerInfo;
	}
	public void SetApplyerInfo(List<GangApplyerInfo> applyerInfo) {
		_applyerInfo = applyerInfo;
	}

	public override int GetId() {
		return 160205;
	}
}
