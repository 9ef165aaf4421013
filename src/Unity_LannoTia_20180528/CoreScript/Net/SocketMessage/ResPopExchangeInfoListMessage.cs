/*
 * Sends one short-counted list of PopExchangeInfo beans and has no other fields.
 */
using System.Collections.Generic;
using System.IO;

public class ResPopExchangeInfoListMessage : Message {
	private List<PopExchangeInfo> _exchangeInfoList = new List<PopExchangeInfo>();
	public ResPopExchangeInfoListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_exchangeInfoList.Count);
		foreach (PopExchangeInfo i__exchangeInfoList in _exchangeInfoList) {
			SerializeUtils.WriteBean(stream, i__exchangeInfoList);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Beans are appended to whatever the list holds, and a count of zero or less leaves it
		// unchanged.
		int _exchangeInfoList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _exchangeInfoList_length; i++) {
			_exchangeInfoList.Add(SerializeUtils.ReadBean<PopExchangeInfo>(stream));
		}
	}

	public List<PopExchangeInfo> GetExchangeInfoList() {
		return _exchangeInfoList;
	}
	/// <summary>
	/// Stores the caller's list reference directly, so later edits to that list change what
	/// Serialize writes.
	/// </summary>
	public void SetExchangeInfoList(List<PopExchangeInfo> exchangeInfoList) {
		_exchangeInfoList = exchangeInfoList;
	}

	public override int GetId() {
		return 120103;
	}
}
