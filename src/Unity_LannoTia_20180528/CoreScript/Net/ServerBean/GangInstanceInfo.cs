/*
 * Carries one gang instance's state between client and server: four integers and a list of damage
 * entries. Serialize writes the integers, then the list count narrowed to a short, then each entry
 * as a nested bean. Deserialize reads the same fields in the same order, so changing one method
 * without the other misaligns every field after the change.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 帮派副本 </summary>
public class GangInstanceInfo : IMessageSerialize {
	private int _instanceId;
	private int _hp;
	private int _resetSec;
	private int _challengeCD;
	/// <summary>
	/// Deserialize appends to this list instead of clearing it, so decode into a fresh instance.
	/// Running Deserialize twice on the same object doubles the entries.
	/// </summary>
	private List<GangInstanceDamageInfo> _damageInfos = new List<GangInstanceDamageInfo>();
	public GangInstanceInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _instanceId);
		SerializeUtils.WriteInt(stream, _hp);
		SerializeUtils.WriteInt(stream, _resetSec);
		SerializeUtils.WriteInt(stream, _challengeCD);
		SerializeUtils.WriteShort(stream, (short)_damageInfos.Count);
		foreach (GangInstanceDamageInfo i__damageInfos in _damageInfos) {
			SerializeUtils.WriteBean(stream, i__damageInfos);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_instanceId = SerializeUtils.ReadInt(stream);
		_hp = SerializeUtils.ReadInt(stream);
		_resetSec = SerializeUtils.ReadInt(stream);
		_challengeCD = SerializeUtils.ReadInt(stream);
		int _damageInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _damageInfos_length; i++) {
			_damageInfos.Add(SerializeUtils.ReadBean<GangInstanceDamageInfo>(stream));
		}
	}

	public int InstanceId {
		get { return _instanceId; }
		set { _instanceId = value; }
	}

	public int Hp {
		get { return _hp; }
		set { _hp = value; }
	}

	public int ResetSec {
		get { return _resetSec; }
		set { _resetSec = value; }
	}

	public int ChallengeCD {
		get { return _challengeCD; }
		set { _challengeCD = value; }
	}

	public List<GangInstanceDamageInfo> GetDamageInfos() {
		return _damageInfos;
	}
	public void SetDamageInfos(List<GangInstanceDamageInfo> damageInfos) {
		_damageInfos = damageInfos;
	}
}
