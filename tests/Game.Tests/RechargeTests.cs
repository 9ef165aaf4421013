using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // recharge through RechargeMgr, MonthCardMgr and RechargePanel against the stand-in server (the payment only a
    // test marks paid), and VIP welfare through VipWelfareMgr and VipWelfarePanel
    public class RechargeTests
    {
        static MainPlayer Player { get { return Singleton<GameManager>.Instance.MainPlayer; } }

        static T OpenFromMain<T>(SystemType type) where T : Component
        {
            SystemButton button = System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == type);
            TestGame.Click(button);
            T panel = null;
            Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<T>()) != null && TestGame.Opened(panel)));
            return panel;
        }

        static RechargeItemIconInfo[] ShownItems(RechargePanel panel)
        {
            // Only active items are counted, which are those of the selected group.
            return panel.rechargeTable.GetComponentsInChildren<RechargeItemIconInfo>(false);
        }

        // the recharge button's panel lists the commodities in their groups; the panel's purchase goes to the platform,
        // which never pays: nothing is credited; a payment the test marks paid credits the month card's days (shown),
        // and a soul commodity's soul (doubled the first time) and the money as VIP charge
        [Fact]
        public void ListsTheCommoditiesAndCreditsOnlyAPaidPurchase()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "recharger", "Recharger");
                GameManager gameMgr = Singleton<GameManager>.Instance;
                RechargePanel panel = OpenFromMain<RechargePanel>(SystemType.Recharge);
                CommodityGroupToggle[] groups = panel.commodityGroupGrid.GetComponentsInChildren<CommodityGroupToggle>(false);
                // Group type ids are 1, 2, 3 in toggle order, so groups[2] holds type 3 and
                // groups[1] holds type 2.
                Assert.Equal(new[] { 1, 2, 3 }, groups.Select(g => g.GetCommodityTypeId()).ToArray());
                Assert.True(TestGame.Until(() => ShownItems(panel).Length == 3));
                Assert.Equal(new[] { 101, 102, 301 }, ShownItems(panel).Select(i => i.CommodityId).ToArray());
                TestGame.Click(groups[2].groupToggle);
                Assert.True(TestGame.Until(() => ShownItems(panel).Select(i => i.CommodityId).SequenceEqual(new[] { 201 })));
                TestGame.Click(groups[1].groupToggle);
                Assert.True(TestGame.Until(() => ShownItems(panel).Select(i => i.CommodityId).SequenceEqual(new[] { 1, 2 })));

                // The first item of group 2 is commodity 1, the month card.
                RechargeItemIconInfo monthCard = ShownItems(panel)[0];
                MonthCard card = gameMgr.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Normal);
                Assert.False(monthCard.validity.activeSelf);
                int soul = Player.PlayerInfo.Soul;
                TestGame.Click(monthCard.btnPurchase); // unpaid
                // An absence cannot be awaited, so 30 frames give any credit time to arrive before
                // the checks.
                for (int i = 0; i < 30; i++) PlayerLoop.Update();
                Assert.Equal(0, card.LeftDay);
                Assert.Equal(0, Player.PlayerInfo.Charge);
                Assert.Equal(soul, Player.PlayerInfo.Soul);

                server.PayCommodity(1, "Recharger", 1);
                // The panel shows the validity only once the card's days are set.
                Assert.True(TestGame.Until(() => card.LeftDay == GameServerState.MonthCardDays && monthCard.validity.activeSelf));
                Assert.Equal(string.Format(LanUtil.GetLanStr(6517), GameServerState.MonthCardDays), monthCard.labelValidity.text);
                Assert.Equal(1, card.PurchasedTimes);

                server.PayCommodity(1, "Recharger", 101);
                // The soul rises by 120, twice the 60 a later purchase gives. The charge of 3100
                // counts both paid commodities and is awaited together with VIP 3.
                Assert.True(TestGame.Until(() => Player.PlayerInfo.Soul == soul + 120 && Player.PlayerInfo.Charge == 3100 && gameMgr.VipMgr.CurVipLv == 3));
                Assert.Equal(1, gameMgr.RechargeMgr.GetNormalCommodity(101).PurchasedTimes);
                Assert.Equal("3", panel.labelCurVip.text);
                server.PayCommodity(1, "Recharger", 101); // not doubled now
                Assert.True(TestGame.Until(() => Player.PlayerInfo.Soul == soul + 180));
                TestGame.Logout();
            });
        }

        // a commodity priced in soul: its item's click shows the confirmation, whose yes buys it for the soul (its item given);
        // without the soul the confirmation's yes is refused and offers a recharge
        [Fact]
        public void BuysASoulPricedCommodityOnlyWithTheSoul()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "soulbuyer", "SoulBuyer");
                ItemMgr items = Singleton<GameManager>.Instance.ItemMgr;
                RechargePanel panel = OpenFromMain<RechargePanel>(SystemType.Recharge);
                RechargeItemIconInfo commodity = null;
                Assert.True(TestGame.Until(() => (commodity = System.Array.Find(ShownItems(panel), i => i.CommodityId == 301)) != null));
                int soul = Player.PlayerInfo.Soul, count = items.GetItemCount(31002);
                TestGame.Click(commodity);
                RechargeConfirmPanel confirm = null;
                Assert.True(TestGame.Until(() => (confirm = Object.FindObjectOfType<RechargeConfirmPanel>()) != null && TestGame.Opened(confirm)));
                TestGame.Click(confirm.btnYes);
                // The commodity costs 50 soul and gives one item 31002.
                Assert.True(TestGame.Until(() => Player.PlayerInfo.Soul == soul - 50 && items.GetItemCount(31002) == count + 1));
                Assert.Equal(0, Player.PlayerInfo.Charge); // soul is no money

                // 20 is below the 50 price.
                server.SetPlayerAttribute(1, "SoulBuyer", PlayerAttributeType.Soul, 20);
                Assert.True(TestGame.Until(() => Player.PlayerInfo.Soul == 20));
                TestGame.Click(commodity);
                // The same confirmation panel opens again.
                Assert.True(TestGame.Opened(confirm));
                TestGame.Click(confirm.btnYes);
                AlertMessage alert = null;
                Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null && TestGame.Opened(alert))); // recharge?
                // The refusal leaves both the soul and the item count unchanged.
                Assert.Equal(20, Player.PlayerInfo.Soul);
                Assert.Equal(count + 1, items.GetItemCount(31002));
                TestGame.Logout();
            });
        }

        // a VIP takes his level's welfare once a day: the button is off after it, and the server refuses another
        [Fact]
        public void TakesTheVipWelfareOnce()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "welfare", "Welfarer");
                GameManager gameMgr = Singleton<GameManager>.Instance;
                VipWelfareMgr welfare = gameMgr.VipWelfareMgr;
                VipWelfarePanel panel = OpenFromMain<VipWelfarePanel>(SystemType.VipWelfare);
                Assert.False(panel.btnGetReward.isEnabled); // VIP 0
                server.Recharge(1, "Welfarer", 150); // VIP 1
                Assert.True(TestGame.Until(() => panel.btnGetReward.isEnabled));
                TestGame.Click(panel.btnGetReward);
                Assert.True(TestGame.Until(() => welfare.IsGotReward && gameMgr.ItemMgr.GetItemCount(21001) == 1));
                Assert.False(panel.btnGetReward.isEnabled);
                Assert.True(panel.gettedReward.activeSelf);
                // This is called directly, bypassing the disabled button, so that the server's own
                // refusal is tested.
                welfare.RequestVipWelfareReward(); // refused: taken today
                // The condition is never true, so this simply waits half a second. Its result is
                // ignored.
                TestGame.Until(() => false, 0.5); // half a second for a reward that would come
                Assert.Equal(1, gameMgr.ItemMgr.GetItemCount(21001));
                TestGame.Logout();
            });
        }
    }
}
