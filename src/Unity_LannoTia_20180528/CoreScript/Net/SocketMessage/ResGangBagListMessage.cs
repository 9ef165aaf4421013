/*
 * Bundles five lists, three of beans and two of long ids. Serialize writes each as a short count
 * followed by its elements, beans through WriteBean and ids through WriteLong, in the order the
 * fields are declared. Deserialize reads them back in exactly that order. Because the blocks sit
 * end to end with only count prefixes between them, reordering any block on one side misaligns
 * every block after it.
 */
using System.Collections.Generic;
using System.IO;

public class ResGangBagListMessage : Message {
	private List<GangBagTimeInfo> _othersBags = new List<GangBagTimeInfo>(); // 帮派中别人的福袋
	private List<GangBagTimeInfo> _selfBags = new List<GangBagTimeInfo>(); // 自己发的福袋
	private List<GangBagGiveInfo> _giveInfos = new List<GangBagGiveInfo>(); // 今天各类型还能发的次数
	/// <summary>
	/// Plain long ids rather than beans, so elements are written with WriteLong and need no bean
	/// type.
	/// </summary>
	private List<long> _receivedBags = new List<long>(); // 自己领过的福袋
	private List<long> _healthBags = new List<long>(); // 可领桃子的自己的福袋
	public ResGangBagListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// Each block's count is written immediately before its elements; the reader depends on
		// this to know where the next block begins.
		SerializeUtils.WriteShort(stream, (short)_othersBags.Count);
		foreach (GangBagTimeInfo i__othersBags in _othersBags) {
			SerializeUtils.WriteBean(stream, i__othersBags);
		}
		SerializeUtils.WriteShort(stream, (short)_selfBags.Count);
		foreach (GangBagTimeInfo i__selfBags in _selfBags) {
			SerializeUtils.WriteBean(stream, i__selfBags);
		}
		SerializeUtils.WriteShort(stream, (short)_giveInfos.Count);
		foreach (GangBagGiveInfo i__giveInfos in _giveInfos) {
			SerializeUtils.WriteBean(stream, i__giveInfos);
		}
		SerializeUtils.WriteShort(stream, (short)_receivedBags.Count);
		foreach (long i__receivedBags in _receivedBags) {
			SerializeUtils.WriteLong(stream, i__receivedBags);
		}
		SerializeUtils.WriteShort(stream, (short)_healthBags.Count);
		foreach (long i__healthBags in _healthBags) {
			SerializeUtils.WriteLong(stream, i__healthBags);
		}
	}

	/// <summary>
	/// Every loop appends to the list already held, so deserializing into a message whose lists are
	/// non-empty mixes old and new entries.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		int _othersBags_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _othersBags_length; i++) {
			_othersBags.Add(SerializeUtils.ReadBean<GangBagTimeInfo>(stream));
		}
		int _selfBags_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _selfBags_length; i++) {
			_selfBags.Add(SerializeUtils.ReadBean<GangBagTimeInfo>(stream));
		}
		int _giveInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _giveInfos_length; i++) {
			_giveInfos.Add(SerializeUtils.ReadBean<GangBagGiveInfo>(stream));
		}
		int _receivedBags_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _receivedBags_length; i++) {
			_receivedBags.Add(SerializeUtils.ReadLong(stream));
		}
		int _healthBags_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _healthBags_length; i++) {
			_healthBags.Add(SerializeUtils.ReadLong(stream));
		}
	}

	public List<GangBagTimeInfo> GetOthersBags() {
		return _othersBags;
	}
	/// <summary>
	/// Setters swap the list reference, and getters return the live list, so changes made through
	/// either are what Serialize writes next.
	/// </summary>
	public void SetOthersBags(List<GangBagTimeInfo> othersBags) {
		_othersBags = othersBags;
	}

	public List<GangBagTimeInfo> GetSelfBags() {
		return _selfBags;
	}
	public void SetSelfBags(List<GangBagTimeInfo> selfBags) {
		_selfBags = selfBags;
	}

	public List<GangBagGiveInfo> GetGiveInfos() {
		return _giveInfos;
	}
	public void SetGiveInfos(List<GangBagGiveInfo> giveInfos) {
		_giveInfos = giveInfos;
	}

	public List<long> GetReceivedBags() {
		return _receivedBags;
	}
	public void SetReceivedBags(List<long> receivedBags) {
		_receivedBags = receivedBags;
	}

	public List<long> GetHealthBags() {
		return _healthBags;
	}
	public void SetHealthBags(List<long> healthBags) {
		_healthBags = healthBags;
	}

	public override int GetId() {
		return 161201;
	}
}
