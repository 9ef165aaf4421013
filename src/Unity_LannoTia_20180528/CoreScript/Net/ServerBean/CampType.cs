/// <summary> 活动类型 </summary>
public enum CampType {
	Pay = 1, // 充值
	Consume = 2, // 消费
	OldPlayerPay = 3,
	FightReward = 4,
	ShopDiscount = 5, // 商店折扣
	ShopFreeRefresh = 6, // 商店免费刷新
	Login = 7, // 累计登录
	Level = 8, // 等级达成
	Exchange = 9, // 物品兑换
	Crush = 10, // 消消乐积分
}
