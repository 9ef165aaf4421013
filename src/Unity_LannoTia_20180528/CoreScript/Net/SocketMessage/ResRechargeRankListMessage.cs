/*
 * Carries a recharge ranking as a list of RechargeRankBean entries, sent as a short count followed
 * by each bean in list order.
 */
using System.Collections.Generic;
using System.IO;

public class ResRechargeRankListMessage : Message {
	private List<RechargeRankBean> _rankInfo = new List<RechargeRankBean>();
	public ResRechargeRankListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_rankInfo.Count);
		foreach (RechargeRankBean i__rankInfo in _rankInfo) {
			SerializeUtils.WriteBean(stream, i__rankInfo);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Entries are appended in stream order, so the list keeps the sender's ordering. A count
		// of zero leaves it empty.
		int _rankInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rankInfo_length; i++) {
			_rankInfo.Add(SerializeUtils.ReadBean<RechargeRankBean>(stream));
		}
	}

	public List<RechargeRankBean> GetRankInfo() {
		return _rankInfo;
	}
	public void SetRankInfo(List<RechargeRankBean> rankInfo) {
		_rankInfo = rankInfo;
	}

	public override int GetId() {
		return 122102;
	}
}
