/*
 * Carries a list of KnifeSkinConfigInfo beans followed by one int, PercentValue. Here the list
 * comes before the scalar, and both methods keep that order.
 */
using System.Collections.Generic;
using System.IO;

public class ResKnifeSkinConfigMessage : Message {
	private List<KnifeSkinConfigInfo> _knifeSkinConfigList = new List<KnifeSkinConfigInfo>();
	private int _percentValue;
	public ResKnifeSkinConfigMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_knifeSkinConfigList.Count);
		foreach (KnifeSkinConfigInfo i__knifeSkinConfigList in _knifeSkinConfigList) {
			SerializeUtils.WriteBean(stream, i__knifeSkinConfigList);
		}
		// Written after the list, so a reader must consume every bean before this int is reached.
		SerializeUtils.WriteInt(stream, _percentValue);
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _knifeSkinConfigList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _knifeSkinConfigList_length; i++) {
			_knifeSkinConfigList.Add(SerializeUtils.ReadBean<KnifeSkinConfigInfo>(stream));
		}
		_percentValue = SerializeUtils.ReadInt(stream);
	}

	/// <summary>
	/// Returns the stored list itself, so edits through it change what Serialize writes.
	/// </summary>
	public List<KnifeSkinConfigInfo> GetKnifeSkinConfigList() {
		return _knifeSkinConfigList;
	}
	public void SetKnifeSkinConfigList(List<KnifeSkinConfigInfo> knifeSkinConfigList) {
		_knifeSkinConfigList = knifeSkinConfigList;
	}

	public int PercentValue {
		get { return _percentValue; }
		set { _percentValue = value; }
	}

	public override int GetId() {
		return 116104;
	}
}
