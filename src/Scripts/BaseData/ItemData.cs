/// <summary>
/// Returns how much of a given id the player holds, routing by id range: ids below 1000 are read
/// from player attributes, gang details, escort stamina or player info, and ids of 1000 or more
/// come from the item manager's ItemInfo. Ids that match no branch, and items with no ItemInfo,
/// yield 0.
/// </summary>
public static class ItemUtil
{
    public static int GetItemCount(int itemId)
    {
        GameManager gameMgr = GameManager.Instance;
        int value = 0;
        if (itemId < 1000)
        {
            if (itemId <= 13)
            {
                MainPlayer mainPlayer = gameMgr.MainPlayer;
                // Ids 0 to 9 are cast straight to PlayerAttributeType, so those enum values must
                // equal the ids; 11 and 12 match no branch and return 0.
                if (itemId < 10)
                {
                    // gold or diamond
                    value = mainPlayer.GetPlayerAttribute((PlayerAttributeType) itemId);
                }
                else if (itemId == 10)
                {
                    // 充值魂钻
                    value = mainPlayer.GetPlayerAttribute(PlayerAttributeType.ChargeSoul);
                }
                else if (itemId == 13)
                {
                    // 百万英雄积分券
                    value = mainPlayer.GetPlayerAttribute(PlayerAttributeType.MillionScore);
                }
            }
            else
            {
                GangManager gangMgr = gameMgr.GangMgr;
                // Ids 14 and 15 are read only while the player is in a gang; without one they
                // return 0.
                if (gangMgr.HasGang)
                {
                    if (itemId == 14)
                    {
                        value = gangMgr.GangDetail.GangExp; // 帮会经验, 对应迷你活动等级
                    }
                    else if (itemId == 15)
                    {
                        value = gangMgr.GangDetail.GangBuildPoint; // 建设点, 对应贡献等级
                    }
                }
                // Ids 17 and 20 are checked whatever the gang state; every other id from 14 to 999
                // returns 0.
                if (itemId == 17)
                {
                    value = gameMgr.EscortMgr.EscortVitRestNum;//护送体力
                }

                if (itemId == 20)
                {
                    value = gameMgr.MainPlayer.PlayerInfo.IchigoCurrency; //一护币
                }
            }
        }
        else
        {
            // items
            ItemInfo item = gameMgr.ItemMgr.GetItemInfo(itemId);
            if (item != null)
            {
                value = item.ItemCount;
            }
        }
        return value;
    }
}
