using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the activities (camps) as the stand-in server runs them: their rewards, exchanges, exchange codes, charge activities and the crush game
    public class CampTests
    {
        /// <summary>
        /// Soul and Gold are read fresh each time, so they show what the server has sent since.
        /// </summary>
        static int Soul { get { return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul; } }
        static int Gold { get { return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold; } }

        static void EnterWithActivities(LoginPanel login)
        {
            TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
            // The activity panels read this list, so the test waits until the server has sent the
            // activities.
            Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.CampMgr.MainCampList.Count > 0));
        }

        // the Main scene's activity button opens the activity panel
        static CampSpecialPanel OpenActivities()
        {
            // Inactive buttons are searched too, so the entrance is found even while it is hidden.
            TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(button => button.campEntranceType == CampEntranceType.Activity));
            CampSpecialPanel panel = null;
            Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<CampSpecialPanel>()) != null));
            Assert.True(TestGame.Opened(panel));
            return panel;
        }

        // a CD key sent from the activity panel's CD key screen; the result's alert confirmed
        static void SendCDKey(CampSpecialPanel panel, string key)
        {
            TestGame.Click(panel.transform.Find("cdKeyBtn"));
            ActivityCDKeyPanel cdKey = panel.GetComponentInChildren<ActivityCDKeyPanel>(true);
            Assert.True(TestGame.Opened(cdKey));
            // The key goes straight into the input's value instead of being typed.
            cdKey.cdKeyLab.value = key;
            TestGame.Click(cdKey.okBtn);
            AlertMessage alert = null;
            Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null && TestGame.Opened(alert)));
            // Every send is answered with an alert, and it is confirmed before the screen is left.
            TestGame.Click(alert.btnYesChoice);
            // The CD key screen is closed so that the next send opens it again from its button.
            TestGame.Click(cdKey.cancelBtn);
            Assert.True(TestGame.Until(() => !cdKey.GetComponent<OpenClosePanel>().IsOpened));
        }

        // the activity panel's first tab and sub tab: the login reward's row
        static CampRewardVoItem LoginRewardRow(CampSpecialPanel panel)
        {
            // Main group 1 with sub tab 1 is the login gift; sub tab 2 is the level reward.
            TestGame.Click(panel.mainTab.TabList.First(tab => tab.MainGroup == 1).select);
            TestGame.Click(panel.subTab.GetComponentsInChildren<CampSubTabItem>().First(tab => tab.Group == 1).select);
            CampRewardVoItem row = null;
            // The row is polled because the tab fills its list after the click.
            Assert.True(TestGame.Until(() => (row = panel.GetComponentInChildren<CampRewardVoItem>()) != null));
            return row;
        }

        // the last activity reward result the server sent
        static List<int> WatchRewardResults()
        {
            List<int> results = new List<int>();
            // The handler adds each result to the list, and the tests compare that list in the
            // order the requests were sent.
            Singleton<UnityNetWork>.Instance.Protocol.OnResCampRewardResultMessage += message => results.Add(((ResCampRewardResultMessage)message).Result);
            return results;
        }

        // the activity panel's tabs, a reached reward taken, an exchange, an exchange code, the charge activities locked
        [Fact]
        public void APlayerTakesAReachedRewardExchangesItemsAndUsesAnExchangeCode()
        {
            TestGame.Boot((init, login, server) =>
            {
                EnterWithActivities(login);
                GameManager gm = Singleton<GameManager>.Instance;
                CampMgr camps = gm.CampMgr;
                Assert.True(gm.SystemUnLockMgr.IsSystemUnlock(SystemType.Camp, (int)CampEntranceType.Activity));

                // main tabs (the new player's activities, the exchanges and the notices), each with its sub tabs and rewards
                List<BaseMainCamp> mainTabs = gm.BaseCampMgr.GetMainCamp(CampEntranceType.Activity);
                // The Activity entrance has no group 3.
                Assert.Equal(new[] { 1, 2, 4 }, mainTabs.Select(tab => tab.Group));
                Assert.Equal(new[] { "Login gift", "Level reward" }, mainTabs[0].SubTabInfoList.Select(vo => vo.SubTab));
                CampVo login1 = camps.GetCampVoList(1, 1)[0];
                Assert.Equal((int)PlayerAttributeType.Soul, login1.GetRewardItemList()[0].ItemInfo.ItemId);
                Assert.Equal(CampRewardState.Reached, login1.RewardState);
                Assert.Equal(CampRewardState.NotReach, camps.GetCampVoList(1, 2)[0].RewardState); // level 10 not reached
                Assert.True(gm.BaseCampMgr.CanGetReward(1, 0));

                // the Main scene's activity button opens the activity panel: the login reward's row takes it
                int soul = Soul;
                bool rewarded = false;
                camps.OnActivityRewardItemsEvent += () => rewarded = true;
                CampSpecialPanel panel = OpenActivities();
                TestGame.Click(LoginRewardRow(panel).btnGetReward);
                // The login gift is worth 50 soul.
                Assert.True(TestGame.Until(() => rewarded && Soul == soul + 50));
                Assert.Equal(CampRewardState.Rewarded, camps.GetCampVo(login1.Id, 1, 1).RewardState);
                Assert.True(gm.BaseCampMgr.IsSubGetAllReward(1, 1));

                // its exchange tab shows 100 gold for 10 soul, three times
                TestGame.Click(panel.mainTab.TabList.First(tab => tab.MainGroup == 2).select);
                TestGame.Click(panel.subTab.GetComponentsInChildren<CampSubTabItem>().First(tab => tab.Group == 1).select);
                CampExchangeVoItem exchange = null;
                Assert.True(TestGame.Until(() => (exchange = panel.GetComponentInChildren<CampExchangeVoItem>()) != null && exchange.Id == camps.GetCampVoList(2, 1)[0].Id));
                Assert.Equal("100 gold for 10 soul", exchange.labelCampDescribe.text);
                Assert.True(exchange.btnExchange.isEnabled);
                int gold = Gold;
                TestGame.Click(exchange.btnExchange);
                // The exchange takes 100 gold and gives 10 soul. Added to the login gift's 50 that
                // makes soul + 60, and the uses left fall from three to two.
                Assert.True(TestGame.Until(() => Gold == gold - 100 && Soul == soul + 60 && camps.GetCampVo(exchange.Id, 2, 1).LeftRewardTimes == 2));

                int result = -1;
                camps.OnExchangeCodeRewardEvent += code => result = code;
                SendCDKey(panel, "WELCOME2018");
                // A code's reward comes as a mail attachment, not into the player's stats.
                Assert.True(TestGame.Until(() => result == 0 && gm.MailMgr.MailInfo.Count == 1 && gm.MailMgr.MailInfo[0].GetAttachInfo()[0].ItemCount == 88)); // by mail

                // the charge activities: nothing paid, nothing to take
                CampVoExtend charge = gm.CampSpecialMgr.GetInfoDicByEntranceType(CampEntranceType.LimitCharge).First().Value[0];
                Assert.Equal(CampRewardState.NotReach, charge.RewardState);
                Assert.False(gm.CampSpecialMgr.IsCanGetReward(CampEntranceType.LimitCharge));
                Assert.False(gm.BaseCampMgr.IsCanGetReward(CampEntranceType.RechargeLimit));
            });
        }

        // a reward is taken once (by its row's button): the second take is refused and gives nothing
        [Fact]
        public void AnActivityRewardIsTakenOnce()
        {
            TestGame.Boot((init, login, server) =>
            {
                EnterWithActivities(login);
                CampMgr camps = Singleton<GameManager>.Instance.CampMgr;
                List<int> results = WatchRewardResults();
                int soul = Soul;
                TestGame.Click(LoginRewardRow(OpenActivities()).btnGetReward);
                camps.ReqGetReward(1001, 1, 1); // again, which its row no longer offers
                camps.ReqGetReward(1002, 1, 2); // level 10 not reached
                Assert.True(TestGame.Until(() => results.Count == 3));
                // The results are 0 for the first take, 3 for the repeated take, and 2 for the
                // unreached reward. An unpaid charge also gets 2.
                Assert.Equal(new[] { 0, 3, 2 }, results);
                // The refused takes add nothing to the 50.
                Assert.Equal(soul + 50, Soul);
            });
        }

        // a charge counts only once the operators recorded it paid: before that the limit sale's row (its Main scene button's
        // screen) can't be bought, and the server refuses it; once paid, the row's button buys it for its price
        [Fact]
        public void AnUnpaidChargeUnlocksNothing()
        {
            TestGame.Boot((init, login, server) =>
            {
                EnterWithActivities(login);
                CampSpecialMgr special = Singleton<GameManager>.Instance.CampSpecialMgr;
                List<int> results = WatchRewardResults();
                bool failed = false;
                special.OnRewardFailEvent += () => failed = true;
                int soul = Soul, gold = Gold;
                TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(button => button.campEntranceType == CampEntranceType.LimitCharge));
                LimitChargeVoItem row = Opened<LimitChargePanel>().GetComponentInChildren<LimitChargeVoItem>();
                Assert.Equal("100", row.nowPriceLab.text);
                Assert.False(row.btnExchange.isEnabled);
                // The row's button is disabled, so the request is sent directly.
                special.ReqExchange(5001); // sent all the same, as the row doesn't
                Assert.True(TestGame.Until(() => failed));
                Assert.Equal(new[] { 2 }, results);
                Assert.Equal(soul, Soul);
                // The failure's alert has to be closed before the row is used again.
                TestGame.Click(Opened<AlertMessage>().btnYesChoice); // the failure's tip

                server.Recharge(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", 6);
                Assert.True(TestGame.Until(() => row.btnExchange.isEnabled));
                TestGame.Click(row.btnExchange);
                TestGame.Click(Opened<AlertMessage>().btnYesChoice);
                // The shown price of 100 is the gold the sale takes.
                Assert.True(TestGame.Until(() => Soul == soul + 60 && Gold == gold - 100 && special.RewardItems.Count == 1));
            });
        }

        // two paid charges on one day show on the days' charge screen as the silver charged, and its row's one day as reached
        [Fact]
        public void TheDaysChargeScreenShowsTheSilverChargedAndTheDaysReached()
        {
            TestGame.Boot((init, login, server) =>
            {
                EnterWithActivities(login);
                server.Recharge(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", 200);
                // 200 and 400 make 600 charged on one day. The screen formats that as 6, and the
                // row shows one day of one.
                server.Recharge(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", 400); // the same day: one day charged
                SystemButton entrance = Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(button => button.campEntranceType == CampEntranceType.RechargeLimit);
                Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.BaseCampMgr.IsCanGetReward(CampEntranceType.RechargeLimit)));
                TestGame.Click(entrance);
                RechargeDaysGoldPanel panel = Opened<RechargeDaysGoldPanel>();
                Assert.Equal(string.Format(LanUtil.GetLanStr(801045), 6), panel.chargedLab.text);
                RechargeDaysGoldVoPanel row = panel.GetComponentInChildren<RechargeDaysGoldVoPanel>();
                Assert.Equal("1/1", row.reward.progressLab.text);
                int soul = Soul;
                TestGame.Click(row.btnExchange);
                Assert.True(TestGame.Until(() => Soul == soul + 100));
            });
        }

        // the charge activities' buttons show while they run: the charge days' screen opens from its own; the rebate plan's investment
        // is refused without its soul and, once he has it, bought for it (the plan marked bought)
        [Fact]
        public void TheChargeActivitiesShowAndTheInvestmentIsBoughtForItsSoul()
        {
            TestGame.Boot((init, login, server) =>
            {
                EnterWithActivities(login);
                GameManager gm = Singleton<GameManager>.Instance;
                SystemButton[] buttons = Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true);
                SystemButton rebate = buttons.First(button => button.systemType == SystemType.RebatePlan);
                SystemButton chargeDays = buttons.First(button => button.campEntranceType == CampEntranceType.newContinueChargeDay);
                // The buttons appear only once the activities are running, so they are polled.
                Assert.True(TestGame.Until(() => rebate.gameObject.activeSelf && chargeDays.gameObject.activeSelf));
                TestGame.Click(chargeDays);
                NewChrageDayPanel days = Opened<NewChrageDayPanel>();
                TestGame.Click(days.closeBtn);
                Assert.True(TestGame.Until(() => !days.GetComponent<OpenClosePanel>().IsOpened));

                TestGame.Click(rebate);
                RebatePlanPanel plan = Opened<RebatePlanPanel>();
                TestGame.Click(plan.mainTab.TabList.First(tab => tab.MainGroup == 104).select); // the investment's tab
                TouZiFanliPanel investment = plan.GetComponentInChildren<TouZiFanliPanel>();
                Assert.True(TestGame.Opened(investment));
                int cost = gm.RechargeWelfareMgr.SoulNum;
                // Without this precondition the refused purchase would not be tested.
                Assert.True(Soul < cost);
                TestGame.Click(investment.rechargeButton);
                AlertMessage alert = Opened<AlertMessage>();
                Assert.Equal(LanUtil.GetLanStr(101493), alert.labChoice.text); // not enough soul: recharge?
                TestGame.Click(alert.btnNoChoice);

                // Soul is set to exactly the cost, so buying must leave 0.
                server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", PlayerAttributeType.Soul, cost);
                Assert.True(TestGame.Until(() => Soul == cost));
                TestGame.Click(investment.rechargeButton);
                Assert.True(TestGame.Until(() => Soul == 0 && gm.RechargeWelfareMgr.IsTouZiRecharge && !investment.rechargeButton.gameObject.activeSelf));
            });
        }

        /// <summary>
        /// The screen must both exist and be opened. Until it is, the wait goes on, and a timeout
        /// fails the test.
        /// </summary>
        static T Opened<T>() where T : Component
        {
            T screen = null;
            Assert.True(TestGame.Until(() => (screen = Object.FindObjectOfType<T>()) != null && TestGame.Opened(screen)));
            return screen;
        }

        // an exchange code the server knows works once; one it doesn't know is refused (sent from the activity panel's CD key screen)
        [Fact]
        public void AnExchangeCodeWorksOnce()
        {
            TestGame.Boot((init, login, server) =>
            {
                EnterWithActivities(login);
                CampMgr camps = Singleton<GameManager>.Instance.CampMgr;
                List<int> results = new List<int>();
                camps.OnExchangeCodeRewardEvent += results.Add;
                CampSpecialPanel panel = OpenActivities();
                SendCDKey(panel, "GOLDGIFT");
                SendCDKey(panel, "GOLDGIFT");
                SendCDKey(panel, "NOSUCHCODE");
                Assert.True(TestGame.Until(() => results.Count == 3));
                // The results are 0 for the first use, 4 for the repeat, and 1 for the unknown
                // code. Only one mail arrives.
                Assert.Equal(new[] { 0, 4, 1 }, results);
                Assert.Equal(888, Singleton<GameManager>.Instance.MailMgr.MailInfo.Single().GetAttachInfo().Single().ItemCount); // once, by mail
            });
        }

        // a swap that makes a line scores and costs a step; one that doesn't is undone
        [Fact]
        public void ACrushSwapThatMakesALineScoresAndOneThatDoesntIsUndone()
        {
            TestGame.Boot((init, login, server) =>
            {
                EnterWithActivities(login);
                CrushMgr crush = Singleton<GameManager>.Instance.CrushMgr;
                Assert.True(crush.IsOpen);
                // The map is 7 by 7, with 49 cells read row by row.
                Assert.True(TestGame.Until(() => crush.CrushInfomation._mapInfo.Count == 49)); // the game's map, sent with the activities
                List<int> map = crush.CrushInfomation._mapInfo;
                int steps = crush.CrushInfomation._stepNum;
                // OtherErr stands for no answer yet, since the test waits only for Faild or
                // Success.
                CrushMgr.SwapeResult result = CrushMgr.SwapeResult.OtherErr;
                crush.OnSwapeResultEvent += swap => result = swap;

                TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(button => button.campEntranceType == CampEntranceType.Crush));
                CrushPanel panel = null;
                Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<CrushPanel>()) != null && TestGame.Opened(panel)));
                // The server's own match rule picks the swaps, so the test and the server agree on
                // which swap makes a line.
                int[] miss = Swaps().First(pair => !MakesLine(map, pair));
                Swap(panel, miss);
                Assert.True(TestGame.Until(() => result == CrushMgr.SwapeResult.Faild));
                // A failed swap changes neither the map nor the steps left.
                Assert.Equal(map, crush.CrushInfomation._mapInfo);
                Assert.Equal(steps, crush.CrushInfomation._stepNum);

                // The original map can be searched again because the failed swap left it
                // unchanged.
                int[] hit = Swaps().First(pair => MakesLine(map, pair));
                Swap(panel, hit);
                Assert.True(TestGame.Until(() => result == CrushMgr.SwapeResult.Success));
                Assert.True(crush.CrushInfomation._score >= 30);
                Assert.Equal(steps - 1, crush.CrushInfomation._stepNum);
                // The score is exactly the sum of the steps' added scores.
                Assert.Equal(crush.CrushInfomation._score, crush.SwapeResultStepList.Sum(step => step.AddScore));
            });
        }

        // the crush game's two neighbouring items, clicked one after the other once they stand still
        static void Swap(CrushPanel panel, int[] pair)
        {
            foreach (int index in pair)
            {
                CrushItem item = null;
                Assert.True(TestGame.Until(() => (item = panel.GetComponentsInChildren<CrushItem>().FirstOrDefault(each => each.Index == index)) != null));
                // A frame is run before each click.
                PlayerLoop.Update();
                TestGame.Click(item.btn);
            }
        }

        /// <summary>
        /// Every neighbouring pair on the 7 by 7 board, 84 in all: 42 across and 42 down.
        /// </summary>
        static IEnumerable<int[]> Swaps()
        {
            for (int i = 0; i < 49; i++)
            {
                // i % 7 < 6 keeps i + 1 in the same row. Without it, 6 and 7 would be paired
                // across a row end.
                if (i % 7 < 6) yield return new[] { i, i + 1 };
                // Cells 42 to 48 form the bottom row, which has nothing below it.
                if (i < 42) yield return new[] { i, i + 7 };
            }
        }

        static bool MakesLine(List<int> map, int[] pair)
        {
            // The map is copied so the one the test keeps stays unchanged.
            List<int> swapped = new List<int>(map);
            swapped[pair[0]] = map[pair[1]];
            swapped[pair[1]] = map[pair[0]];
            return GameServerState.CrushMatches(swapped).Count > 0;
        }

        // on the activity panel each sub tab lists its own rewards; a reached one taken with its row's button shows the reward
        // panel and leaves the button disabled
        [Fact]
        public void ARewardTakenFromItsRowShowsTheRewardAndDisablesTheRow()
        {
            TestGame.Boot((init, login, server) =>
            {
                EnterWithActivities(login);
                CampSpecialPanel panel = OpenActivities();
                TestGame.Click(panel.mainTab.TabList.First(tab => tab.MainGroup == 2).select);
                TestGame.Click(panel.mainTab.TabList.First(tab => tab.MainGroup == 1).select);
                TestGame.Click(panel.subTab.GetComponentsInChildren<CampSubTabItem>().First(tab => tab.Group == 2).select);
                // Each sub tab lists only its own rewards: 1002 under the level reward and 1001
                // under the login gift.
                Assert.Equal(new[] { 1002 }, panel.GetComponentsInChildren<CampRewardVoItem>().Select(row => row.Id)); // level 10 not reached
                TestGame.Click(panel.subTab.GetComponentsInChildren<CampSubTabItem>().First(tab => tab.Group == 1).select);
                CampRewardVoItem row = panel.GetComponentsInChildren<CampRewardVoItem>().Single();
                Assert.Equal(1001, row.Id);
                int soul = Soul;
                TestGame.Click(row.btnGetReward);
                RewardPanel reward = null;
                Assert.True(TestGame.Until(() => (reward = Object.FindObjectOfType<RewardPanel>()) != null && reward.GetComponent<OpenClosePanel>().IsOpened));
                Assert.Equal(soul + 50, Soul);
                // A reward that has been taken leaves its row's button disabled.
                Assert.False(row.btnGetReward.isEnabled);
            });
        }
    }
}
