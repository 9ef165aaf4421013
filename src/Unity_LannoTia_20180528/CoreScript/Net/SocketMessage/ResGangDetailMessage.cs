/*
 * Wraps a single GangDetailInfo bean as the entire payload, read and written through the bean
 * helpers.
 */
using System.IO;

public class ResGangDetailMessage : Message {
	private GangDetailInfo _gangDetail; // 没有帮派时为空
	public ResGangDetailMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _gangDetail);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_gangDetail = SerializeUtils.ReadBean<GangDetailInfo>(stream);
	}

	public GangDetailInfo GangDetail {
		get { return _gangDetail; }
		set { _gangDetail = value; }
	}

	/// <summary>
	/// The id is constant and does not vary with whether a detail bean is present.
	/// </summary>
	public override int GetId() {
		return 160204;
	}
}
