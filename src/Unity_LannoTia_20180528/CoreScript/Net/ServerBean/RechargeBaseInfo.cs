/*
 * Describes one recharge commodity for the wire: ten ints, with a nested RechargePrice after the
 * fifth, then three short-counted lists and a trailing product-id string. Serialize and
 * Deserialize walk the fields in exactly the same order, so adding or moving a field means editing
 * both. The list fields start empty, while the price and the string start null until set or read.
 * Getters return the live lists, and setters store the caller's list as given.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 充值商品 </summary>
public class RechargeBaseInfo : IMessageSerialize {
	private int _commodityId;
	private int _commodityType;
	private int _commodityDisplayType;
	private int _infoType;
	private int _itemID;
	/// <summary>
	/// Starts null and is filled only by the setter or by Deserialize, which takes whatever
	/// ReadBean returns.
	/// </summary>
	private RechargePrice _commodityPrice;
	private int _count; // 限购数量, 0不限
	private int _firstMultiple; // 首充倍数
	private int _privilegeType;
	private int _displayLabel;
	private List<int> _labelDescription = new List<int>();
	private List<ItemInfo> _baseReward = new List<ItemInfo>();
	private List<ItemInfo> _extraReward = new List<ItemInfo>();
	private string _extProductId1;
	public RechargeBaseInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _commodityId);
		SerializeUtils.WriteInt(stream, _commodityType);
		SerializeUtils.WriteInt(stream, _commodityDisplayType);
		SerializeUtils.WriteInt(stream, _infoType);
		SerializeUtils.WriteInt(stream, _itemID);
		// The price bean sits between the item id and the purchase limit, so whatever WriteBean
		// emits here must match what ReadBean consumes at the same point in Deserialize.
		SerializeUtils.WriteBean(stream, _commodityPrice);
		SerializeUtils.WriteInt(stream, _count);
		SerializeUtils.WriteInt(stream, _firstMultiple);
		SerializeUtils.WriteInt(stream, _privilegeType);
		SerializeUtils.WriteInt(stream, _displayLabel);
		// Each list is prefixed by its count cast to short. Deserialize reads that count back and
		// then exactly that many entries.
		SerializeUtils.WriteShort(stream, (short)_labelDescription.Count);
		foreach (int i__labelDescription in _labelDescription) {
			SerializeUtils.WriteInt(stream, i__labelDescription);
		}
		SerializeUtils.WriteShort(stream, (short)_baseReward.Count);
		foreach (ItemInfo i__baseReward in _baseReward) {
			SerializeUtils.WriteBean(stream, i__baseReward);
		}
		SerializeUtils.WriteShort(stream, (short)_extraReward.Count);
		foreach (ItemInfo i__extraReward in _extraReward) {
			SerializeUtils.WriteBean(stream, i__extraReward);
		}
		SerializeUtils.WriteString(stream, _extProductId1);
	}

	public void Deserialize(System.IO.Stream stream) {
		_commodityId = SerializeUtils.ReadInt(stream);
		_commodityType = SerializeUtils.ReadInt(stream);
		_commodityDisplayType = SerializeUtils.ReadInt(stream);
		_infoType = SerializeUtils.ReadInt(stream);
		_itemID = SerializeUtils.ReadInt(stream);
		_commodityPrice = SerializeUtils.ReadBean<RechargePrice>(stream);
		_count = SerializeUtils.ReadInt(stream);
		_firstMultiple = SerializeUtils.ReadInt(stream);
		_privilegeType = SerializeUtils.ReadInt(stream);
		_displayLabel = SerializeUtils.ReadInt(stream);
		// Lists are appended to rather than replaced, so this expects a freshly constructed
		// instance. For example, a stored count of 0 leaves the list empty and moves straight on
		// to the next count.
		int _labelDescription_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _labelDescription_length; i++) {
			_labelDescription.Add(SerializeUtils.ReadInt(stream));
		}
		int _baseReward_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _baseReward_length; i++) {
			_baseReward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
		int _extraReward_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _extraReward_length; i++) {
			_extraReward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
		// The product id string is the last field and is read only after all three lists have been
		// consumed.
		_extProductId1 = SerializeUtils.ReadString(stream);
	}

	public int CommodityId {
		get { return _commodityId; }
		set { _commodityId = value; }
	}

	public int CommodityType {
		get { return _commodityType; }
		set { _commodityType = value; }
	}

	public int CommodityDisplayType {
		get { return _commodityDisplayType; }
		set { _commodityDisplayType = value; }
	}

	public int InfoType {
		get { return _infoType; }
		set { _infoType = value; }
	}

	public int ItemID {
		get { return _itemID; }
		set { _itemID = value; }
	}

	public RechargePrice CommodityPrice {
		get { return _commodityPrice; }
		set { _commodityPrice = value; }
	}

	public int Count {
		get { return _count; }
		set { _count = value; }
	}

	public int FirstMultiple {
		get { return _firstMultiple; }
		set { _firstMultiple = value; }
	}

	public int PrivilegeType {
		get { return _privilegeType; }
		set { _privilegeType = value; }
	}

	public int DisplayLabel {
		get { return _displayLabel; }
		set { _displayLabel = value; }
	}

	public List<int> GetLabelDescription() {
		return _labelDescription;
	}
	/// <summary>
	/// Stores the given list itself, not a copy. Passing null makes the next Serialize throw on
	/// Count.
	/// </summary>
	public void SetLabelDescription(List<int> labelDescription) {
		_labelDescription = labelDescription;
	}

	public List<ItemInfo> GetBaseReward() {
		return _baseReward;
	}
	public void SetBaseReward(List<ItemInfo> baseReward) {
		_baseReward = baseReward;
	}

	public List<ItemInfo> GetExtraReward() {
		return _extraReward;
	}
	public void SetExtraReward(List<ItemInfo> extraReward) {
		_extraReward = extraReward;
	}

	public string ExtProductId1 {
		get { return _extProductId1; }
		set { _extProductId1 = value; }
	}
}
