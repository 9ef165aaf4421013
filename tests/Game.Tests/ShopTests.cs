/*
 * Drives the shops through their panels and the managers behind them, in a booted game with a
 * fresh player. FindGoods picks a Puyuan shop good by its price currency. Opened waits for an open
 * panel of a given type, and Set changes a player attribute on the server and waits until the
 * client sees it. The tests buy ordinary and special goods, refresh the shop with its refresh
 * item, and exchange soul for gold and energy against the exchange table. Each checks the change
 * in currency, items and purchases left.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the shop through ShopMgr and ShopPanel against the stand-in server: its goods, buying, refreshing
    public class ShopTests
    {
        /// <summary>
        /// Read afresh on each use, so it follows the game manager's current main player.
        /// </summary>
        static MainPlayer Player { get { return Singleton<GameManager>.Instance.MainPlayer; } }

        static ShopItemInfo FindGoods(ShopMgr shop, CurrencyType currency)
        {
            // Returns the first listed good whose base info has the given price type, or null if
            // there is none. The tests count on one good priced in gold and one priced in soul.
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
                // Counts only active icons; there must be one per good the server offers.
                Assert.Equal(GameServerState.ShopGoodsCount, panel.GetComponentsInChildren<ShopItemIconInfo>(false).Length);

                ShopItemInfo goods = FindGoods(shop, CurrencyType.Gold);
                ShopBaseInfo commodity = shop.GetShopBaseInfo(goods.ShopItemId);
                // The gold and the item count are taken before buying, so the change can be
                // measured after the server answers.
                int gold = Player.PlayerInfo.Gold;
                int itemId = commodity.ShopItemDetail.ItemId;
                int count = gameMgr.ItemMgr.GetItemCount(itemId);
                TestGame.Click(System.Array.Find(panel.GetComponentsInChildren<ShopItemIconInfo>(), item => item.Index == goods.Index)); // the goods' buy panel buys it
                BuyItemPanel buy = null;
                Assert.True(TestGame.Until(() => (buy = Object.FindObjectOfType<BuyItemPanel>()) != null && TestGame.Opened(buy)));
                Assert.True(buy.btnBuy.isEnabled);
                TestGame.Click(buy.btnBuy);
                // A single purchase lowers the gold by the commodity's price and adds exactly one
                // of its item to the bag.
                Assert.True(TestGame.Until(() => Player.PlayerInfo.Gold == gold - commodity.Price && gameMgr.ItemMgr.GetItemCount(itemId) == count + 1));
                // The remaining purchases drop from the base info's Times to one fewer, and the
                // shop counts one Puyuan purchase.
                Assert.Equal(commodity.Times - 1, goods.ResNum);
                Assert.True(TestGame.Until(() => shop.PuyuanShoppingTimes == 1));

                ShopItemInfo dear = FindGoods(shop, CurrencyType.Soul); // too dear: a recharge offered
                // The first buy panel is closed before the soul-priced good is clicked.
                TestGame.Click(buy.btnClose);
                TestGame.Click(System.Array.Find(panel.GetComponentsInChildren<ShopItemIconInfo>(), item => item.Index == dear.Index));
                TestGame.Click(Opened<BuyItemPanel>().btnBuy);
                // A new player lacks the soul for it, so the buy brings an alert whose choice text
                // must equal language string 2103. Answering no leaves the shop unchanged.
                Assert.Equal(LanUtil.GetLanStr(2103), Opened<AlertMessage>().labChoice.text);
                TestGame.Click(Object.FindObjectOfType<AlertMessage>().btnNoChoice);

                ShopInfo before = shop.GetShopInfo(ShopType.PuyuanShop);
                // The list reference is kept because a refresh swaps in a new list object, which
                // the wait below detects by reference.
                List<ShopItemInfo> items = before.ItemList;
                // The server gives one refresh item, and the wait holds until the shop allows a
                // refresh paid with an item.
                server.GiveItems(1, "Shopper", ShopMgr.GetRefreshShopItemId(ShopType.PuyuanShop), 1);
                Assert.True(TestGame.Until(() => shop.CanForceRefreshShop(ShopType.PuyuanShop, RefreshShopType.Item)));
                TestGame.Click(panel.transform.Find("refreshBtn"));
                // The refresh uses up that one item, so its count returns to 0.
                Assert.True(TestGame.Until(() => before.ItemList != items && gameMgr.ItemMgr.GetItemCount(ShopMgr.GetRefreshShopItemId(ShopType.PuyuanShop)) == 0));
                Assert.All(before.ItemList, item => Assert.Equal(shop.GetShopBaseInfo(item.ShopItemId).Times, item.ResNum)); // drawn anew
                TestGame.Logout();
            });
        }

        /// <summary>
        /// Waits for the first object of type T whose OpenClosePanel reports open. T must sit on an
        /// object that carries an OpenClosePanel.
        /// </summary>
        static T Opened<T>() where T : Component
        {
            T panel = null;
            Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<T>()) != null && panel.GetComponent<OpenClosePanel>().IsOpened));
            PlayerLoop.Update(); // it shows before the player clicks
            return panel;
        }

        /// <summary>
        /// Changes the main player's attribute on the server, addressed by server id and name. It
        /// returns only once the client's attribute reads the new value, so later steps see it.
        /// </summary>
        static void Set(GameServer server, PlayerAttributeType type, int value)
        {
            MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
            server.SetPlayerAttribute(player.PlayerInfo.ServerId, player.PlayerInfo.PlayerName, type, value);
            Assert.True(TestGame.Until(() => player.GetPlayerAttribute(type) == value));
        }

        // the special shop button lists the server's special goods; a good's buy panel buys it for its price (its item in
        // the bag, one purchase fewer left); a good bought out can't be bought again
        [Fact]
        public void BuysASpecialShopGood()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "special", "Special");
                GameManager gameMgr = Singleton<GameManager>.Instance;
                SystemButton button = System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == SystemType.SpecialShop);
                // The special shop button can start hidden, so the test waits for it to become
                // active before clicking.
                Assert.True(TestGame.Until(() => button.gameObject.activeSelf));
                TestGame.Click(button);
                SpecialShopPanel panel = Opened<SpecialShopPanel>();
                // The good's index in the manager's list is taken as its button's index among the
                // grid's active buttons.
                int index = gameMgr.SpecialShopMgr.ItemList.FindIndex(goods => goods.ShopItemId == 6001); // 50 gold, twice
                ShopItemInfo good = gameMgr.SpecialShopMgr.ItemList[index];
                int gold = Player.PlayerInfo.Gold, count = gameMgr.ItemMgr.GetItemCount(21002);
                // Two purchases: after the first the good has 1 left, and after the second 0. Each
                // time the good is read again from the manager by its Index until its remaining
                // count matches.
                for (int left = 1; left >= 0; left--)
                {
                    TestGame.Click(panel.grid.GetComponentsInChildren<UIButton>(false)[index]);
                    BuyItemPanel buy = Opened<BuyItemPanel>();
                    Assert.True(buy.btnBuy.isEnabled);
                    TestGame.Click(buy.btnBuy);
                    Assert.True(TestGame.Until(() => (good = gameMgr.SpecialShopMgr.GetShopItem(good.Index)).ResNum == left));
                    TestGame.Click(buy.btnClose);
                }
                // Taken together, the two purchases lower the gold by 100 and add 6 of the item.
                // This is checked only once the loop is done.
                Assert.True(TestGame.Until(() => Player.PlayerInfo.Gold == gold - 100 && gameMgr.ItemMgr.GetItemCount(21002) == count + 6));
                TestGame.Click(panel.grid.GetComponentsInChildren<UIButton>(false)[index]);
                // With no purchases left, the buy panel still opens, but its buy button is
                // disabled.
                Assert.False(Opened<BuyItemPanel>().btnBuy.isEnabled); // bought out
                TestGame.Logout();
            });
        }

        // too little gold for the lottery offers the exchange: soul buys gold at the table's cost and gain, as many times a
        // day as it has rows, then it is refused; too little health for destiny offers soul for energy the same way
        [Fact]
        public void ExchangesSoulForGoldAndEnergyAsTheTableSays()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "exchanger", "Exchanger");
                PlayerBaseInfo player = Player.PlayerInfo;
                Set(server, PlayerAttributeType.Level, 30); // the lottery and destiny open
                Set(server, PlayerAttributeType.Gold, 0);
                Set(server, PlayerAttributeType.Health, 0);
                // The table decides each exchange's cost and gain, so the checks follow whatever
                // rows it holds.
                ExchangeConfigs table = Singleton<ConfigManager>.Instance.ExchangeConfig;
                SystemButton[] buttons = Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true);
                TestGame.Click(System.Array.Find(buttons, b => b.systemType == SystemType.Lottery));
                // Buying ten with no gold brings an alert; answering yes opens the exchange panel.
                TestGame.Click(Opened<LotteryPanel>().btnGoldTen);
                TestGame.Click(Opened<AlertMessage>().btnYesChoice);
                ExchangePanel exchange = Opened<ExchangePanel>();
                // The nth exchange of the day uses row n. With three rows, for example, the third
                // press adds row 3's Gold and takes row 3's GoldNeedSoul.
                for (int times = 1; times <= table.ConfigList.Count; times++)
                {
                    int soul = player.Soul, gold = player.Gold;
                    TestGame.Click(exchange.btnExchange);
                    ExchangeConfig row = table.GetConfigById(times);
                    Assert.True(TestGame.Until(() => player.Gold == gold + row.Gold && player.Soul == soul - row.GoldNeedSoul));
                }
                // Once every row has been used, no gold exchange is left for the day.
                Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.Exchange.GetLeftExchangeTimes(ExchangeType.ExchangeGold) == 0));
                int lastSoul = player.Soul;
                TestGame.Click(exchange.btnExchange); // the day's last is done: refused
                TestGame.Click(Opened<AlertMessage>().btnYesHint);
                // The refused press leaves the soul where it was.
                Assert.Equal(lastSoul, player.Soul);

                TestGame.Click(exchange.btnClose);
                TestGame.Click(System.Array.Find(buttons, b => b.systemType == SystemType.Challenge));
                TestGame.Click(Opened<EventMenuPanel>().menuList.Find(item => item.systemType == SystemType.Destiny).btn);
                TestGame.Click(Opened<DestinyPanel>().btnGotoFight);
                AlertMessage alert = Opened<AlertMessage>();
                bool asked = false;
                // The handler records the alert opening again, which shows that declining the bath
                // leads to a second question.
                alert.GetComponent<OpenClosePanel>().OnOpenStartEvent += param => asked = true;
                TestGame.Click(alert.btnNoChoice); // no hot spring bath first
                Assert.True(TestGame.Until(() => asked) && TestGame.Opened(alert));
                TestGame.Click(alert.btnYesChoice); // too little health: the exchange
                TestGame.Click(Opened<ExchangePanel>().btnExchange);
                // The energy exchange starts again at row 1. Health rises from 0 to that row's
                // Health, and soul falls by its AddEnergyNeedSoul from what the gold exchanges
                // left.
                Assert.True(TestGame.Until(() => player.Health == table.GetConfigById(1).Health && player.Soul == lastSoul - table.GetConfigById(1).AddEnergyNeedSoul));
                TestGame.Logout();
            });
        }
    }
}
