/// <summary>
/// Carries which purchase a buy panel shows: the system, the shop item id, the slot index and, from
/// the second constructor only, the shop type.
/// </summary>
public class BuyItemInfo
{
	public SystemType systemType;
	public ShopType shopType;
	public int shopItemId;
	public int index;
	
	public BuyItemInfo(SystemType systemType, int shopItemId, int index)
	{
		this.systemType = systemType;
		this.shopItemId = shopItemId;
		this.index = index;
	}
	
	public BuyItemInfo(SystemType systemType, int shopItemId, int index, ShopType shopType)
	{
		this.systemType = systemType;
		this.shopItemId = shopItemId;
		this.index = index;
		this.shopType = shopType;
	}
}
