/// <summary>
/// 武将属性(战力)变化的原因，按位组合，随 MainPlayer.OnCharacterAttributeChangedEvent / OnFightAbilityChangedEvent 发出。
/// </summary>
public enum AttributionChangeReason
{
    ATTRIBUTION_CHANGE_REASON_ORIGIN_UPGRADE = 1 << 0,  // 装备升级
    ATTRIBUTION_CHANGE_REASON_STAGE_UPGRADE = 1 << 1,   // 升阶
    ATTRIBUTION_CHANGE_REASON_SOUL = 1 << 2,            // 魂能
    ATTRIBUTION_CHANGE_REASON_GEM = 1 << 3,             // 宝石
    ATTRIBUTION_CHANGE_REASON_FASHION = 1 << 4,         // 时装
    ATTRIBUTION_CHANGE_REASON_MALL = 1 << 5,            // 商城
}
