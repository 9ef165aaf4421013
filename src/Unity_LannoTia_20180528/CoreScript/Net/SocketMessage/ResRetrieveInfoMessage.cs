/*
 * Carries per-day retrieve data as a list of HealthData beans, prefixed by a short count.
 * Serialize and Deserialize use the same layout.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 资源找回: 之前每一天错过的体力次数和经验(开始游戏、跨天和每次找回后下发) </summary>
public class ResRetrieveInfoMessage : Message {
	private List<HealthData> _retrieveInfo = new List<HealthData>();
	public ResRetrieveInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_retrieveInfo.Count);
		foreach (HealthData i__retrieveInfo in _retrieveInfo) {
			SerializeUtils.WriteBean(stream, i__retrieveInfo);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// One bean is read per counted entry and appended in stream order. With a count of zero,
		// the list stays empty.
		int _retrieveInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _retrieveInfo_length; i++) {
			_retrieveInfo.Add(SerializeUtils.ReadBean<HealthData>(stream));
		}
	}

	public List<HealthData> GetRetrieveInfo() {
		return _retrieveInfo;
	}
	public void SetRetrieveInfo(List<HealthData> retrieveInfo) {
		_retrieveInfo = retrieveInfo;
	}

	public override int GetId() {
		return 151101;
	}
}
