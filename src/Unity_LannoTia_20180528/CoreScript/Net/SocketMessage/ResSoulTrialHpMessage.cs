/*
 * Carries a list of SoulTrialHp beans, sent as a short count followed by each bean.
 */
using System.Collections.Generic;
using System.IO;

public class ResSoulTrialHpMessage : Message {
	private List<SoulTrialHp> _soulTrialHp = new List<SoulTrialHp>();
	public ResSoulTrialHpMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_soulTrialHp.Count);
		foreach (SoulTrialHp i__soulTrialHp in _soulTrialHp) {
			SerializeUtils.WriteBean(stream, i__soulTrialHp);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Entries are appended in stream order. The list is not cleared here, so it holds exactly
		// the entries read only on a fresh instance.
		int _soulTrialHp_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _soulTrialHp_length; i++) {
			_soulTrialHp.Add(SerializeUtils.ReadBean<SoulTrialHp>(stream));
		}
	}

	public List<SoulTrialHp> GetSoulTrialHp() {
		return _soulTrialHp;
	}
	public void SetSoulTrialHp(List<SoulTrialHp> soulTrialHp) {
		_soulTrialHp = soulTrialHp;
	}

	public override int GetId() {
		return 112102;
	}
}
