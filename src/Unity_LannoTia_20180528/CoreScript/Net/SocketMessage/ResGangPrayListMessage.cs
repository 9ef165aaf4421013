/*
 * Carries the gang pray entries as a short count followed by each GangPrayInfo bean.
 */
using System.Collections.Generic;
using System.IO;

public class ResGangPrayListMessage : Message {
	private List<GangPrayInfo> _prayInfo = new List<GangPrayInfo>();
	public ResGangPrayListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_prayInfo.Count);
		foreach (GangPrayInfo i__prayInfo in _prayInfo) {
			SerializeUtils.WriteBean(stream, i__prayInfo);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Each read bean is appended, so with a reused instance the list would grow across calls
		// instead of reflecting only the latest message.
		int _prayInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _prayInfo_length; i++) {
			_prayInfo.Add(SerializeUtils.ReadBean<GangPrayInfo>(stream));
		}
	}

	public List<GangPrayInfo> GetPrayInfo() {
		return _prayInfo;
	}
	public void SetPrayInfo(List<GangPrayInfo> prayInfo) {
		_prayInfo = prayInfo;
	}

	public override int GetId() {
		return 160211;
	}
}
