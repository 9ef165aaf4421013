/*
 * Holds the remaining escort and rob counts, the player's own escort detail bean and a list of
 * cargo beans, serialized in that order with the list prefixed by a short count. Deserialize
 * replaces the detail bean with a freshly read one but appends cargos to the existing list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 护送信息：剩余护送、打劫次数，自己的护送，路上的镖车 </summary>
public class ResEscortInfoMessage : Message {
	private int _vitRest;
	private int _robRest;
	private EscortMainDetailInfo _mainDetailInfo = new EscortMainDetailInfo();
	private List<EscortCargoInfo> _cargos = new List<EscortCargoInfo>();
	public ResEscortInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _vitRest);
		SerializeUtils.WriteInt(stream, _robRest);
		SerializeUtils.WriteBean(stream, _mainDetailInfo);
		// The count is cast to short, so in an unchecked context more than 32767 cargos would wrap
		// to a negative prefix; for example, 40000 becomes -25536.
		SerializeUtils.WriteShort(stream, (short)_cargos.Count);
		foreach (EscortCargoInfo i__cargos in _cargos) {
			SerializeUtils.WriteBean(stream, i__cargos);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_vitRest = SerializeUtils.ReadInt(stream);
		_robRest = SerializeUtils.ReadInt(stream);
		_mainDetailInfo = SerializeUtils.ReadBean<EscortMainDetailInfo>(stream);
		int _cargos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _cargos_length; i++) {
			_cargos.Add(SerializeUtils.ReadBean<EscortCargoInfo>(stream));
		}
	}

	public int VitRest {
		get { return _vitRest; }
		set { _vitRest = value; }
	}

	public int RobRest {
		get { return _robRest; }
		set { _robRest = value; }
	}

	public EscortMainDetailInfo MainDetailInfo {
		get { return _mainDetailInfo; }
		set { _mainDetailInfo = value; }
	}

	public List<EscortCargoInfo> GetCargos() {
		return _cargos;
	}
	public void SetCargos(List<EscortCargoInfo> cargos) {
		_cargos = cargos;
	}

	public override int GetId() {
		return 259204;
	}
}
