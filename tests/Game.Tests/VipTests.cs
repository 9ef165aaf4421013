using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // VIP through VipMgr and VipPanel against the stand-in server: the levels, the charge to the next, the gifts
    public class VipTests
    {
        static MainPlayer Player { get { return Singleton<GameManager>.Instance.MainPlayer; } }

        // the VIP panel lists every level and the charge to the next; a reached level's gift is taken once
        [Fact]
        public void ShowsTheLevelsAndTakesAReachedGiftOnce()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "vip", "Vipper");
                GameManager gameMgr = Singleton<GameManager>.Instance;
                VipMgr vip = gameMgr.VipMgr;
                // 150 paid gives VIP 1 with 50 over it; the 350 paid in the next test brings that
                // 50 to the 400 needed for VIP 2.
                server.Recharge(1, "Vipper", 150); // paid by the test: VIP 1, 50 on to VIP 2
                // The level and the charge come from the server's push, so the test waits for both
                // rather than reading them at once.
                Assert.True(TestGame.Until(() => vip.CurVipLv == 1 && Player.PlayerInfo.Charge == 150));

                SystemButton button = System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == SystemType.Vip);
                TestGame.Click(button);
                VipPanel panel = null;
                Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<VipPanel>()) != null && TestGame.Opened(panel)));
                // There is one item per level from 0 to VipMaxLv, so there are VipMaxLv + 1 items.
                Assert.Equal(vip.VipMaxLv + 1, panel.GetComponentsInChildren<VipPrivilegeDescItem>(true).Length);
                Assert.Equal("1", panel.vipLab.text);
                Assert.Equal(50, vip.GetVipChargeSoulBalance());
                Assert.Equal(400, vip.GetRequiredChargeSoulToUpgrade(1, 2));

                // Level 0 has no gift to check.
                Assert.False(vip.CheckVipHasGift(0));
                VipPrivilegeDescItem[] levels = panel.GetComponentsInChildren<VipPrivilegeDescItem>(true);
                // The gift tag opens the shared VipGiftPanel for that level, and its button
                // follows whether the level is reached.
                TestGame.Click(System.Array.Find(levels, level => level.VipLv == 2).vipHasGiftTagObj.transform); // the level's gift
                VipGiftPanel gift = panel.vipGiftPanel.GetComponent<VipGiftPanel>();
                Assert.False(gift.btnGet.isEnabled); // VIP 2 not reached
                TestGame.Click(System.Array.Find(levels, level => level.VipLv == 1).vipHasGiftTagObj.transform);
                Assert.True(gift.btnGet.isEnabled);
                TestGame.Click(gift.btnGet);
                // The VIP 1 gift brings the count of 31001 to 2 for a new player.
                Assert.True(TestGame.Until(() => vip.CheckVipGiftGetted(1) && gameMgr.ItemMgr.GetItemCount(31001) == 2));
                Assert.False(gift.btnGet.isEnabled);
                // A click on a disabled button must send nothing, which the unchanged count below
                // shows.
                TestGame.Click(gift.btnGet); // off: taken once
                vip.ReqReceiveVipGift(2); // refused: not reached
                // The condition never holds, so this always waits the full half second and its
                // result means nothing.
                TestGame.Until(() => false, 0.5); // half a second for a gift that would come
                Assert.Equal(2, gameMgr.ItemMgr.GetItemCount(31001));
                Assert.False(vip.CheckVipGiftGetted(2));
                TestGame.Logout();
            });
        }

        // a privilege opens at its VIP level: the sign-in make-up for soul is refused at VIP 1 and made up at VIP 2
        [Fact]
        public void APrivilegeOpensAtItsVipLevel()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "makeup", "MakeUp");
                GameManager gameMgr = Singleton<GameManager>.Instance;
                SignMgr sign = gameMgr.Sign;
                // Day 1 leaves no earlier day in the month to make up, so the server moves past it
                // first.
                if (sign.CurDate.Day == 1) server.NextDay(); // a day of the month to make up
                server.Recharge(1, "MakeUp", 150); // VIP 1
                Assert.True(TestGame.Until(() => gameMgr.VipMgr.CurVipLv == 1 && sign.CurDate.Day > 1));
                SystemButton button = System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == SystemType.Sign);
                TestGame.Click(button);
                SignPanel panel = null;
                Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<SignPanel>()) != null && TestGame.Opened(panel)));
                int soul = Player.PlayerInfo.Soul;
                TestGame.Click(panel.btnReplenish);
                AlertMessage alert = null;
                Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null && TestGame.Opened(alert))); // a VIP's privilege
                TestGame.Click(alert.btnYesHint);
                // At VIP 1 the make-up is refused and no day is signed.
                Assert.Equal(0, sign.SignedDays);

                server.Recharge(1, "MakeUp", 350); // VIP 2
                Assert.True(TestGame.Until(() => sign.CanResignBySoul));
                TestGame.Click(panel.btnReplenish);
                // At VIP 2 one day is made up for 20 soul.
                Assert.True(TestGame.Until(() => sign.SignedDays == 1 && Player.PlayerInfo.Soul == soul - 20));
                TestGame.Logout();
            });
        }
    }
}
