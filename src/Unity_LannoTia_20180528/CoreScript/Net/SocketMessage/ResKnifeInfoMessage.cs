/*
 * Carries a knife stage id and a list of KnifeSkinInfo beans; the int comes first on the stream,
 * then the short-counted list.
 */
using System.Collections.Generic;
using System.IO;

public class ResKnifeInfoMessage : Message {
	private int _knifeStageId;
	private List<KnifeSkinInfo> _skinList = new List<KnifeSkinInfo>();
	public ResKnifeInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _knifeStageId);
		// The list size is cast to short, so more than 32767 skins would not read back as written.
		SerializeUtils.WriteShort(stream, (short)_skinList.Count);
		foreach (KnifeSkinInfo i__skinList in _skinList) {
			SerializeUtils.WriteBean(stream, i__skinList);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_knifeStageId = SerializeUtils.ReadInt(stream);
		int _skinList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _skinList_length; i++) {
			_skinList.Add(SerializeUtils.ReadBean<KnifeSkinInfo>(stream));
		}
	}

	public int KnifeStageId {
		get { return _knifeStageId; }
		set { _knifeStageId = value; }
	}

	public List<KnifeSkinInfo> GetSkinList() {
		return _skinList;
	}
	/// <summary>
	/// Replaces the list reference rather than copying it, and passing null makes Serialize throw
	/// when it reads Count.
	/// </summary>
	public void SetSkinList(List<KnifeSkinInfo> skinList) {
		_skinList = skinList;
	}

	public override int GetId() {
		return 116101;
	}
}
