/*
 * Carries a list of ShopBaseInfo beans, written as a short count followed by each bean.
 */
using System.Collections.Generic;
using System.IO;

public class ResShopBaseInfoMessage : Message {
	private List<ShopBaseInfo> _infos = new List<ShopBaseInfo>();
	public ResShopBaseInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_infos.Count);
		foreach (ShopBaseInfo i__infos in _infos) {
			SerializeUtils.WriteBean(stream, i__infos);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Each bean read is appended to the list built at construction. A count of zero reads
		// nothing further.
		int _infos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _infos_length; i++) {
			_infos.Add(SerializeUtils.ReadBean<ShopBaseInfo>(stream));
		}
	}

	public List<ShopBaseInfo> GetInfos() {
		return _infos;
	}
	public void SetInfos(List<ShopBaseInfo> infos) {
		_infos = infos;
	}

	public override int GetId() {
		return 107101;
	}
}
