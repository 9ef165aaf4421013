/*
 * Describes the recharge shop: a list of listed products plus two int lists that line up with it
 * by index, purchase counts and monthly-card days left. Serialize writes three blocks, each a
 * short count followed by its items, and Deserialize reads the blocks in the same order, so the
 * product block comes first. Each list carries its own count, so the code itself does not force
 * the three lengths to match. Callers that pair entries by index rely on the sender keeping them
 * aligned.
 */
using System.IO;
using System.Collections.Generic;

public class ResRechargeInfoMessage : Message {
	private List<RechargeBaseInfo> _commodities = new List<RechargeBaseInfo>(); // 上架的充值商品
	private List<int> _purchasedTimes = new List<int>(); // 各商品(同下标)已购买次数
	private List<int> _validities = new List<int>(); // 各商品(同下标)月卡剩余天数, 不是月卡为0
	public ResRechargeInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_commodities.Count);
		foreach (RechargeBaseInfo i__commodities in _commodities) {
			SerializeUtils.WriteBean(stream, i__commodities);
		}
		SerializeUtils.WriteShort(stream, (short)_purchasedTimes.Count);
		foreach (int i__purchasedTimes in _purchasedTimes) {
			SerializeUtils.WriteInt(stream, i__purchasedTimes);
		}
		SerializeUtils.WriteShort(stream, (short)_validities.Count);
		foreach (int i__validities in _validities) {
			SerializeUtils.WriteInt(stream, i__validities);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Each block's count is read as a short before its items, and values are appended to the
		// lists created at construction. For example, counts of 3, 3 and 3 read three beans, then
		// three ints for each int list.
		int _commodities_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _commodities_length; i++) {
			_commodities.Add(SerializeUtils.ReadBean<RechargeBaseInfo>(stream));
		}
		int _purchasedTimes_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _purchasedTimes_length; i++) {
			_purchasedTimes.Add(SerializeUtils.ReadInt(stream));
		}
		int _validities_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _validities_length; i++) {
			_validities.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public List<RechargeBaseInfo> GetCommodities() {
		return _commodities;
	}
	public void SetCommodities(List<RechargeBaseInfo> commodities) {
		_commodities = commodities;
	}

	public List<int> GetPurchasedTimes() {
		return _purchasedTimes;
	}
	public void SetPurchasedTimes(List<int> purchasedTimes) {
		_purchasedTimes = purchasedTimes;
	}

	public List<int> GetValidities() {
		return _validities;
	}
	public void SetValidities(List<int> validities) {
		_validities = validities;
	}

	public override int GetId() {
		return 281101;
	}
}
