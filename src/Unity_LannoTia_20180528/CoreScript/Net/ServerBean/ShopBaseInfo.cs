/*
 * Holds one shop commodity's base data as eight ints followed by an ItemInfo detail bean.
 * Serialize and Deserialize walk the fields in the same order, so the item bean is always the last
 * thing read.
 */
using System.IO;

/// <summary> 商品基础信息 </summary>
public class ShopBaseInfo : IMessageSerialize {
	private int _commodityID;
	/// <summary>
	/// Name, description and icon are ints here, not text, and are passed through unchanged.
	/// </summary>
	private int _commodityName;
	private int _commodityDesc;
	private int _commodityIcon;
	private int _priceType;
	private int _price;
	private int _times;
	private int _premiumType;
	/// <summary>
	/// Starts null and is filled only by the setter or by the ReadBean result in Deserialize.
	/// </summary>
	private ItemInfo _shopItemDetail;
	public ShopBaseInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _commodityID);
		SerializeUtils.WriteInt(stream, _commodityName);
		SerializeUtils.WriteInt(stream, _commodityDesc);
		SerializeUtils.WriteInt(stream, _commodityIcon);
		SerializeUtils.WriteInt(stream, _priceType);
		SerializeUtils.WriteInt(stream, _price);
		SerializeUtils.WriteInt(stream, _times);
		SerializeUtils.WriteInt(stream, _premiumType);
		// The detail bean follows the premium type, so whatever WriteBean emits must be what
		// ReadBean consumes at the end of Deserialize.
		SerializeUtils.WriteBean(stream, _shopItemDetail);
	}

	/// <summary>
	/// Nothing is read conditionally, so every field is expected in every message.
	/// </summary>
	public void Deserialize(System.IO.Stream stream) {
		_commodityID = SerializeUtils.ReadInt(stream);
		_commodityName = SerializeUtils.ReadInt(stream);
		_commodityDesc = SerializeUtils.ReadInt(stream);
		_commodityIcon = SerializeUtils.ReadInt(stream);
		_priceType = SerializeUtils.ReadInt(stream);
		_price = SerializeUtils.ReadInt(stream);
		_times = SerializeUtils.ReadInt(stream);
		_premiumType = SerializeUtils.ReadInt(stream);
		_shopItemDetail = SerializeUtils.ReadBean<ItemInfo>(stream);
	}

	public int CommodityID {
		get { return _commodityID; }
		set { _commodityID = value; }
	}

	public int CommodityName {
		get { return _commodityName; }
		set { _commodityName = value; }
	}

	public int CommodityDesc {
		get { return _commodityDesc; }
		set { _commodityDesc = value; }
	}

	public int CommodityIcon {
		get { return _commodityIcon; }
		set { _commodityIcon = value; }
	}

	public int PriceType {
		get { return _priceType; }
		set { _priceType = value; }
	}

	public int Price {
		get { return _price; }
		set { _price = value; }
	}

	public int Times {
		get { return _times; }
		set { _times = value; }
	}

	public int PremiumType {
		get { return _premiumType; }
		set { _premiumType = value; }
	}

	public ItemInfo ShopItemDetail {
		get { return _shopItemDetail; }
		set { _shopItemDetail = value; }
	}
}
