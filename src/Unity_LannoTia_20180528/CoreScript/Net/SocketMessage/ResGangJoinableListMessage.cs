/*
 * Transfers a list of GangInfo beans as a short count followed by each bean.
 */
using System.Collections.Generic;
using System.IO;

public class ResGangJoinableListMessage : Message {
	private List<GangInfo> _gangInfo = new List<GangInfo>();
	public ResGangJoinableListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// Counts above 32767 do not fit the short prefix; in an unchecked context the cast wraps,
		// so 32768 becomes -32768.
		SerializeUtils.WriteShort(stream, (short)_gangInfo.Count);
		foreach (GangInfo i__gangInfo in _gangInfo) {
			SerializeUtils.WriteBean(stream, i__gangInfo);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _gangInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _gangInfo_length; i++) {
			_gangInfo.Add(SerializeUtils.ReadBean<GangInfo>(stream));
		}
	}

	public List<GangInfo> GetGangInfo() {
		return _gangInfo;
	}
	/// <summary>
	/// Replaces the list reference that Serialize will iterate.
	/// </summary>
	public void SetGangInfo(List<GangInfo> gangInfo) {
		_gangInfo = gangInfo;
	}

	public override int GetId() {
		return 160201;
	}
}
