/*
 * Carries VIP data as three length-prefixed lists, written and read in this order: level charges,
 * gifts already taken, then privileges.
 */
using System.IO;
using System.Collections.Generic;

public class ResVipInfoMessage : Message {
	private List<int> _levelCharges = new List<int>(); // 达到各VIP等级(下标)所需的累计充值魂石
	private List<int> _gotGifts = new List<int>(); // 已领取礼包的VIP等级
	private List<VipPrivilegeInfo> _privileges = new List<VipPrivilegeInfo>(); // 各VIP等级的特权
	public ResVipInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// Counts go out as shorts, so each list holds at most 32767 entries. The int lists write
		// each value as a plain int after the count.
		SerializeUtils.WriteShort(stream, (short)_levelCharges.Count);
		foreach (int i__levelCharges in _levelCharges) {
			SerializeUtils.WriteInt(stream, i__levelCharges);
		}
		SerializeUtils.WriteShort(stream, (short)_gotGifts.Count);
		foreach (int i__gotGifts in _gotGifts) {
			SerializeUtils.WriteInt(stream, i__gotGifts);
		}
		SerializeUtils.WriteShort(stream, (short)_privileges.Count);
		foreach (VipPrivilegeInfo i__privileges in _privileges) {
			SerializeUtils.WriteBean(stream, i__privileges);
		}
	}

	/// <summary>
	/// Reads are appended to the existing lists, so a second Deserialize on the same instance
	/// doubles the entries.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		int _levelCharges_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _levelCharges_length; i++) {
			_levelCharges.Add(SerializeUtils.ReadInt(stream));
		}
		int _gotGifts_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _gotGifts_length; i++) {
			_gotGifts.Add(SerializeUtils.ReadInt(stream));
		}
		int _privileges_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _privileges_length; i++) {
			_privileges.Add(SerializeUtils.ReadBean<VipPrivilegeInfo>(stream));
		}
	}

	/// <summary>
	/// Returns the live list, so changes show in the next Serialize. A null passed to a setter
	/// makes Serialize throw when it reads Count.
	/// </summary>
	public List<int> GetLevelCharges() {
		return _levelCharges;
	}
	public void SetLevelCharges(List<int> levelCharges) {
		_levelCharges = levelCharges;
	}

	public List<int> GetGotGifts() {
		return _gotGifts;
	}
	public void SetGotGifts(List<int> gotGifts) {
		_gotGifts = gotGifts;
	}

	public List<VipPrivilegeInfo> GetPrivileges() {
		return _privileges;
	}
	public void SetPrivileges(List<VipPrivilegeInfo> privileges) {
		_privileges = privileges;
	}

	public override int GetId() {
		return 257101;
	}
}
