/*
 * Sends the gang's event log as a short-counted list of GangEventInfo beans.
 */
using System.Collections.Generic;
using System.IO;

public class ResGangLogMessage : Message {
	private List<GangEventInfo> _gangEventInfo = new List<GangEventInfo>();
	public ResGangLogMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_gangEventInfo.Count);
		foreach (GangEventInfo i__gangEventInfo in _gangEventInfo) {
			SerializeUtils.WriteBean(stream, i__gangEventInfo);
		}
	}

	/// <summary>
	/// Reads the count, then that many beans, appending them to the current list; a count of zero
	/// leaves the list unchanged.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		int _gangEventInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _gangEventInfo_length; i++) {
			_gangEventInfo.Add(SerializeUtils.ReadBean<GangEventInfo>(stream));
		}
	}

	public List<GangEventInfo> GetGangEventInfo() {
		return _gangEventInfo;
	}
	/// <summary>
	/// Passing null here makes a later Serialize throw when it reads Count.
	/// </summary>
	public void SetGangEventInfo(List<GangEventInfo> gangEventInfo) {
		_gangEventInfo = gangEventInfo;
	}

	public override int GetId() {
		return 160209;
	}
}
