/*
 * Carries a list of RateScore beans for small games, written as a short count and then each bean.
 */
using System.Collections.Generic;
using System.IO;

public class ResSmallGameinfoMessage : Message {
	private List<RateScore> _smallGameInfo = new List<RateScore>();
	public ResSmallGameinfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_smallGameInfo.Count);
		foreach (RateScore i__smallGameInfo in _smallGameInfo) {
			SerializeUtils.WriteBean(stream, i__smallGameInfo);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Beans are appended in stream order to the list created at construction, so a count of N
		// adds N entries.
		int _smallGameInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _smallGameInfo_length; i++) {
			_smallGameInfo.Add(SerializeUtils.ReadBean<RateScore>(stream));
		}
	}

	public List<RateScore> GetSmallGameInfo() {
		return _smallGameInfo;
	}
	public void SetSmallGameInfo(List<RateScore> smallGameInfo) {
		_smallGameInfo = smallGameInfo;
	}

	public override int GetId() {
		return 121101;
	}
}
