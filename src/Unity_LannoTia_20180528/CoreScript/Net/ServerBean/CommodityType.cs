/// <summary> 充值商品类型 </summary>
public enum CommodityType {
	Normal = 0,
	MonthCard = 1,
	PermanentMonthCard = 2,
	Privilege = 3,
}
