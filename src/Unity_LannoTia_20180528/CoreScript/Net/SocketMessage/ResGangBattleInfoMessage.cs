/*
 * Describes the gang battle state: the phase and seconds left, two byte flags, the own gang's
 * applicants, then the opponent's name, level and applicants. Serialize and Deserialize walk the
 * fields in declaration order. Each list is prefixed by a short count, and the string sits between
 * the two lists, so the opponent block can only be located after the own list has been fully read.
 */
using System.Collections.Generic;
using System.IO;

public class ResGangBattleInfoMessage : Message {
	private int _period; // 帮派战阶段(GangBattleMgr.Period)
	private int _overLeftTime; // 阶段剩余秒数
	/// <summary>
	/// Both flags are single bytes on the wire, handled with the byte helpers rather than the int
	/// ones.
	/// </summary>
	private byte _luckyGang; // 轮空的帮派 1
	private byte _success; // 战胜对手 1
	private List<GangBattleFighterInfo> _applyedInfos = new List<GangBattleFighterInfo>(); // 本帮报名的成员
	/// <summary>
	/// Always written, even when there is no opponent, because the level and the opponent list are
	/// read after it.
	/// </summary>
	private string _oppGangName; // 对手帮派(同一服务器)，没有时为空
	private int _oppGangLevel;
	private List<GangBattleFighterInfo> _oppApplyedInfos = new List<GangBattleFighterInfo>(); // 对手报名的成员
	public ResGangBattleInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _period);
		SerializeUtils.WriteInt(stream, _overLeftTime);
		SerializeUtils.WriteByte(stream, _luckyGang);
		SerializeUtils.WriteByte(stream, _success);
		SerializeUtils.WriteShort(stream, (short)_applyedInfos.Count);
		foreach (GangBattleFighterInfo i__applyedInfos in _applyedInfos) {
			SerializeUtils.WriteBean(stream, i__applyedInfos);
		}
		SerializeUtils.WriteString(stream, _oppGangName);
		SerializeUtils.WriteInt(stream, _oppGangLevel);
		SerializeUtils.WriteShort(stream, (short)_oppApplyedInfos.Count);
		foreach (GangBattleFighterInfo i__oppApplyedInfos in _oppApplyedInfos) {
			SerializeUtils.WriteBean(stream, i__oppApplyedInfos);
		}
	}

	/// <summary>
	/// Lists are appended to rather than cleared, so a reused instance keeps earlier applicants
	/// alongside the newly read ones.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		_period = SerializeUtils.ReadInt(stream);
		_overLeftTime = SerializeUtils.ReadInt(stream);
		_luckyGang = SerializeUtils.ReadByte(stream);
		_success = SerializeUtils.ReadByte(stream);
		int _applyedInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _applyedInfos_length; i++) {
			_applyedInfos.Add(SerializeUtils.ReadBean<GangBattleFighterInfo>(stream));
		}
		_oppGangName = SerializeUtils.ReadString(stream);
		_oppGangLevel = SerializeUtils.ReadInt(stream);
		int _oppApplyedInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _oppApplyedInfos_length; i++) {
			_oppApplyedInfos.Add(SerializeUtils.ReadBean<GangBattleFighterInfo>(stream));
		}
	}

	public int Period {
		get { return _period; }
		set { _period = value; }
	}

	public int OverLeftTime {
		get { return _overLeftTime; }
		set { _overLeftTime = value; }
	}

	public byte LuckyGang {
		get { return _luckyGang; }
		set { _luckyGang = value; }
	}

	public byte Success {
		get { return _success; }
		set { _success = value; }
	}

	public List<GangBattleFighterInfo> GetApplyedInfos() {
		return _applyedInfos;
	}
	/// <summary>
	/// Replacing the list here also changes what GetApplyedInfos returns and what Serialize writes.
	/// </summary>
	public void SetApplyedInfos(List<GangBattleFighterInfo> applyedInfos) {
		_applyedInfos = applyedInfos;
	}

	public string OppGangName {
		get { return _oppGangName; }
		set { _oppGangName = value; }
	}

	public int OppGangLevel {
		get { return _oppGangLevel; }
		set { _oppGangLevel = value; }
	}

	public List<GangBattleFighterInfo> GetOppApplyedInfos() {
		return _oppApplyedInfos;
	}
	public void SetOppApplyedInfos(List<GangBattleFighterInfo> oppApplyedInfos) {
		_oppApplyedInfos = oppApplyedInfos;
	}

	public override int GetId() {
		return 162201;
	}
}
