using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the shop through ShopMgr and ShopPanel against the stand-in server: its goods, buying, refreshing
    public class ShopTests
    {
        static MainPlayer Player { get { return Singleton<GameManager>.Instance.MainPlayer; } }

        static ShopItemInfo FindGoods(ShopMgr shop, CurrencyType currency)
        {
            return shop.GetShopInfo(ShopType.PuyuanShop).ItemList.Find(goods => (CurrencyType)shop.GetShopBaseInfo(goods.ShopItemId).PriceType == currency);
        }

        // the shop button opens the Puyuan shop; gold buys a commodity through its buy panel (the gold goes, the item is in the bag), soul
        // the player lacks buys nothing; the refresh item refreshes the shop
        [Fact]
        public void BuysWhatThePlayerAffordsAndRefreshesTheShop()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "shopper", "Shopper");
                GameManager gameMgr = Singleton<GameManager>.Instance;
                ShopMgr shop = gameMgr.Shop;
                SystemButton button = System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == SystemType.Shop);
                TestGame.Click(button);
                ShopPanel panel = null;
                Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<ShopPanel>()) != null && shop.FindShopInfo(ShopType.PuyuanShop) != null));
                Assert.True(TestGame.Opened(panel));
                Assert.Equal(GameServerState.ShopGoodsCount, panel.GetComponentsInChildren<ShopItemIconInfo>(false).Length);

                ShopItemInfo goods = FindGoods(shop, CurrencyType.Gold);
                ShopBaseInfo commodity = shop.GetShopBaseInfo(goods.ShopItemId);
                int gold = Player.PlayerInfo.Gold;
                int itemId = commodity.ShopItemDetail.ItemId;
                int count = gameMgr.ItemMgr.GetItemCount(itemId);
                TestGame.Click(System.Array.Find(panel.GetComponentsInChildren<ShopItemIconInfo>(), item => item.Index == goods.Index)); // the goods' buy panel buys it
                BuyItemPanel buy = null;
                Assert.True(TestGame.Until(() => (buy = Object.FindObjectOfType<BuyItemPanel>()) != null && TestGame.Opened(buy)));
                Assert.True(buy.btnBuy.isEnabled);
                TestGame.Click(buy.btnBuy);
                Assert.True(TestGame.Until(() => Player.PlayerInfo.Gold == gold - commodity.Price && gameMgr.ItemMgr.GetItemCount(itemId) == count + 1));
                Assert.Equal(commodity.Times - 1, goods.ResNum);
                Assert.True(TestGame.Until(() => shop.PuyuanShoppingTimes == 1));

                ShopItemInfo dear = FindGoods(shop, CurrencyType.Soul);
                Assert.Equal(CheckBuyResult.CurrencyNotEnough, shop.BuyShopItem(ShopType.PuyuanShop, dear.Index));

                ShopInfo before = shop.GetShopInfo(ShopType.PuyuanShop);
                List<ShopItemInfo> items = before.ItemList;
                server.GiveItems(1, "Shopper", ShopMgr.GetRefreshShopItemId(ShopType.PuyuanShop), 1);
                Assert.True(TestGame.Until(() => shop.CanForceRefreshShop(ShopType.PuyuanShop, RefreshShopType.Item)));
                TestGame.Click(panel.transform.Find("refreshBtn"));
                Assert.True(TestGame.Until(() => before.ItemList != items && gameMgr.ItemMgr.GetItemCount(ShopMgr.GetRefreshShopItemId(ShopType.PuyuanShop)) == 0));
                Assert.All(before.ItemList, item => Assert.Equal(shop.GetShopBaseInfo(item.ShopItemId).Times, item.ResNum)); // drawn anew
                TestGame.Logout();
            });
        }
    }
}
