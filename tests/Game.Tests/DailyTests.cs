using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // daily play through the game's own managers against the stand-in server: sign-in, the login reward,
    // daily missions, achievements, the quiz and the retrieve of a missed day
    public class DailyTests
    {
        /// <summary>
        /// Each PlayerLoop.Update is one frame. Used where a test expects nothing to change,
        /// because Until stops at the first frame its condition holds.
        /// </summary>
        static void Frames(int count)
        {
            for (int i = 0; i < count; i++) PlayerLoop.Update();
        }

        /// <summary>
        /// A property, so each use reads the current MainPlayer instead of one captured before a
        /// request.
        /// </summary>
        static MainPlayer Player { get { return Singleton<GameManager>.Instance.MainPlayer; } }

        // the system's button on the Main scene opens its panel
        static T OpenSystem<T>(SystemType system) where T : Component
        {
            // Inactive buttons are included so a hidden one is still found; the next assert then
            // fails if it is hidden.
            SystemButton button = System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == system);
            Assert.True(button.gameObject.activeSelf);
            TestGame.Click(button);
            T panel = null;
            // The panel may appear some frames after the click, so the lookup repeats and the
            // lambda hands out the panel it finds.
            Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<T>()) != null));
            Assert.True(TestGame.Opened(panel));
            return panel;
        }

        // the screen's own close button
        static void Close(Component panel)
        {
            TestGame.Click(panel.transform.Find("closeBtn"));
            // Closing takes frames, so the helper waits for IsOpened to clear before the next
            // screen is opened.
            Assert.True(TestGame.Until(() => !panel.GetComponent<OpenClosePanel>().IsOpened));
        }

        // sign in today, once; take the first day's login reward, once; the next day both open again
        [Fact]
        public void SignsInAndTakesTheLoginRewardOnceADay()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "signer", "Signer");
                GameManager gameMgr = Singleton<GameManager>.Instance;
                SignMgr sign = gameMgr.Sign;
                LoginRewardMgr loginReward = gameMgr.LoginRewardMgr;
                Assert.False(sign.IsSignedToday);
                Assert.Equal(1, loginReward.CurLoginDay);
                int gold = Player.PlayerInfo.Gold;

                SignPanel signPanel = OpenSystem<SignPanel>(SystemType.Sign);
                // GetComponentsInChildren without true skips inactive objects, so the count equals
                // the days in CurDate's month, e.g. 28 in a non-leap February.
                Assert.Equal(System.DateTime.DaysInMonth(sign.CurDate.Year, sign.CurDate.Month), signPanel.GetComponentsInChildren<SignDayItem>().Length); // the template hidden
                Assert.True(signPanel.btnSign.isEnabled);
                TestGame.Click(signPanel.btnSign);
                Assert.True(TestGame.Until(() => sign.IsSignedToday && !signPanel.btnSign.isEnabled));
                Assert.True(TestGame.Until(() => Player.PlayerInfo.Gold == gold + 100)); // the first sign-in's reward
                // Sent straight to the manager, past the disabled button, so the server itself
                // must refuse a second sign-in on the same day.
                sign.ReqSignMessage(true);
                // Gives a late reply 30 frames to arrive before SignedDays is checked to have
                // stayed 1.
                Frames(30);
                Assert.Equal(1, sign.SignedDays); // refused: already signed today

                Close(signPanel);
                Assert.True(loginReward.CanGetReward(1));
                Assert.False(loginReward.CanGetReward(2)); // not logged in on two days yet
                LoginRewardInfo rewarded = null;
                // Subscribed before the click so that the reward event cannot arrive unseen.
                loginReward.OnLoginRewardedEvent += info => rewarded = info;
                LoginRewardPanel rewardPanel = OpenSystem<LoginRewardPanel>(SystemType.LoginReward);
                LoginRewardItem firstDay = rewardPanel.templateRewardItem; // the first day's
                Assert.Equal(1, firstDay.Day);
                Assert.True(firstDay.rewardBtn.isEnabled);
                TestGame.Click(firstDay.rewardBtn);
                // Gold is measured from before the sign-in: 100 from signing plus 100 from the
                // first day's login reward makes 200.
                Assert.True(TestGame.Until(() => rewarded != null && Player.PlayerInfo.Gold == gold + 200));
                Assert.False(loginReward.CanGetReward(1));
                Close(rewardPanel);

                server.NextDay();
                // The client learns of the new day only by a server message, so the test waits
                // rather than checking at once.
                Assert.True(TestGame.Until(() => !sign.IsSignedToday && loginReward.CurLoginDay == 2));
                Assert.True(loginReward.CanGetReward(2));
                signPanel = OpenSystem<SignPanel>(SystemType.Sign);
                Assert.True(TestGame.Until(() => signPanel.btnSign.isEnabled));
                TestGame.Click(signPanel.btnSign);
                Assert.True(TestGame.Until(() => sign.IsSignedToday && sign.SignedDays == (sign.CurDate.Day == 1 ? 1 : 2))); // a new month starts again
                TestGame.Logout(); // leaves the game as a player does, so nothing of it runs on
            });
        }

        // a daily mission's reward only once it is finished (signing in finishes the sign-in mission), once;
        // the achievement of the first level is reached at once, its reward taken once brings the second level,
        // which reaches the next achievement
        [Fact]
        public void TakesTheRewardsOfFinishedDailyMissionsAndReachedAchievementsOnce()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "achiever", "Achiever");
                GameManager gameMgr = Singleton<GameManager>.Instance;
                DailyMgr daily = gameMgr.DailyMgr;
                AchievementMgr achievements = gameMgr.AchievementMgr;
                Assert.Equal(new[] { 1, 2 }, daily.DailyMissionInfosList.ConvertAll(info => info.MissionId).ToArray());
                int failed = 0;
                int rewarded = 0;
                Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
                // Result 0 counts as a reward and any other result as a refusal, so one handler
                // sees both the accepted and the refused requests.
                MessageEvent.MessageDelegate onReward = message => { if (((ResDailyMissionRewardMessage)message).Result == 0) rewarded++; else failed++; };
                protocol.OnResDailyMissionRewardMessage += onReward;
                try
                {
                    daily.ReqDailyMissionReward(1);
                    Assert.True(TestGame.Until(() => failed == 1)); // not finished yet

                    DailyMissionPanel missionPanel = OpenSystem<DailyMissionPanel>(SystemType.DailyTask);
                    DailyMissionItem[] rows = missionPanel.dailyMissionContent.GetComponentsInChildren<DailyMissionItem>();
                    Assert.Equal(new[] { 1, 2 }, System.Array.ConvertAll(rows, row => row.DailyMissionId));
                    Assert.True(rows[0].goBtn.gameObject.activeSelf);
                    TestGame.Click(rows[0].goBtn); // an unfinished mission's button goes to its system: the sign-in
                    SignPanel signPanel = null;
                    Assert.True(TestGame.Until(() => (signPanel = Object.FindObjectOfType<SignPanel>()) != null));
                    Assert.True(TestGame.Opened(signPanel));
                    TestGame.Click(signPanel.btnSign);
                    Assert.True(TestGame.Until(() => daily.FinishedDailyMissions.Contains(1)));
                    Close(signPanel);
                    missionPanel = OpenSystem<DailyMissionPanel>(SystemType.DailyTask);
                    DailyMissionItem signRow = missionPanel.dailyMissionContent.GetComponentsInChildren<DailyMissionItem>()[0]; // the finished first
                    Assert.Equal(1, signRow.DailyMissionId);
                    Assert.True(signRow.receiveBtn.gameObject.activeSelf);
                    TestGame.Click(signRow.receiveBtn);
                    Assert.True(TestGame.Until(() => rewarded == 1 && Player.PlayerInfo.Exp == 60));
                    Close(missionPanel);
                    Assert.Equal((int)CondtionRewardMissionStatus.Rewarded, daily.GetDailyMissionInfo(1).Status);
                    daily.ReqDailyMissionReward(1);
                    Assert.True(TestGame.Until(() => failed == 2)); // rewarded already
                }
                finally
                {
                    // Removed in finally so that a failed assertion does not leave the handler on
                    // the shared protocol for later tests.
                    protocol.OnResDailyMissionRewardMessage -= onReward;
                }

                Assert.Equal(AchievementRewardCheck.CanReward, achievements.CanReward(1));
                Assert.Equal(AchievementRewardCheck.NotFinish, achievements.CanReward(2));
                Assert.Equal(new[] { 1 }, achievements.CurShowAchievementList.ConvertAll(info => info.AchieveId).ToArray()); // the next one shows once this one is rewarded
                AchievementPanel achievementPanel = OpenSystem<AchievementPanel>(SystemType.Achievement);
                AchievementItem levelOne = achievementPanel.achievementContent.GetComponentsInChildren<AchievementItem>()[0];
                Assert.Equal(1, levelOne.AchievementId);
                Assert.True(levelOne.receiveBtn.gameObject.activeSelf);
                TestGame.Click(levelOne.receiveBtn);
                Assert.True(TestGame.Until(() => achievements.CanReward(1) == AchievementRewardCheck.Rewarded));
                Assert.Equal(2, Player.PlayerInfo.PlayerLevel);
                Assert.Equal(10, Player.PlayerInfo.Exp); // 60 + 50 exp, 100 of them for the second level
                Assert.Equal(AchievementRewardCheck.CanReward, achievements.CanReward(2));
                int soul = Player.PlayerInfo.Soul;
                // A repeat request for an achievement already rewarded; the level still being 2
                // afterwards shows that it paid no exp.
                achievements.ReqAchievementRewardMsg(1);
                AchievementItem levelTwo = null;
                Assert.True(TestGame.Until(() => (levelTwo = System.Array.Find(achievementPanel.achievementContent.GetComponentsInChildren<AchievementItem>(), row => row.AchievementId == 2)) != null));
                TestGame.Click(levelTwo.receiveBtn);
                Assert.True(TestGame.Until(() => Player.PlayerInfo.Soul == soul + 20));
                // Leaves 30 frames for a late reply to the repeat request before the level is
                // read.
                Frames(30);
                Assert.Equal(2, Player.PlayerInfo.PlayerLevel); // the first one's exp came once
                TestGame.Logout(); // leaves the game as a player does, so nothing of it runs on
            });
        }

        // a daily mission's quick complete: none without the VIP privilege; with it (VIP 1) an unfinished mission is
        // completed for its cost in soul and its reward taken
        [Fact]
        public void QuickCompletesADailyMissionForSoulAtTheVipLevelThatGrantsIt()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "quick", "Quick");
                DailyMgr daily = Singleton<GameManager>.Instance.DailyMgr;
                DailyMissionPanel missionPanel = OpenSystem<DailyMissionPanel>(SystemType.DailyTask);
                DailyMissionItem signRow = missionPanel.dailyMissionContent.GetComponentsInChildren<DailyMissionItem>()[0];
                Assert.Equal(1, signRow.DailyMissionId);
                Assert.False(signRow.quickCompleteBtn.gameObject.activeSelf); // VIP 0

                // The VIP level arrives by server message after the recharge, so the button is
                // awaited.
                server.Recharge(Singleton<LoginManager>.Instance.CurServer.id, "Quick", 150); // VIP 1
                Assert.True(TestGame.Until(() => signRow.quickCompleteBtn.gameObject.activeSelf));
                Assert.Equal("20", signRow.quickCompleteCostLab.text);
                int soul = Player.PlayerInfo.Soul;
                TestGame.Click(signRow.quickCompleteBtn);
                // Quick complete asks for confirmation first; no soul moves before btnYesChoice.
                AlertMessage alert = Object.FindObjectOfType<AlertMessage>();
                Assert.True(TestGame.Opened(alert));
                TestGame.Click(alert.btnYesChoice);
                Assert.True(TestGame.Until(() => daily.GetDailyMissionInfo(1).Status == (int)CondtionRewardMissionStatus.Rewarded));
                // The 20 soul shown on the cost label is paid, and the sign-in mission's 60 exp
                // comes in the same step.
                Assert.True(TestGame.Until(() => Player.PlayerInfo.Soul == soul - 20 && Player.PlayerInfo.Exp == 60));
                Close(missionPanel);
                TestGame.Logout();
            });
        }

        // the quiz: a right and a wrong answer, the reward the right one reaches; sharing, which shares nothing;
        // the next day the missed sign-in mission's exp is retrieved in part for its soul, and one of the day's
        // health exchanges
        [Fact]
        public void AnswersTheQuizAndRetrievesTheMissedDay()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "quizzer", "Quizzer");
                GameManager gameMgr = Singleton<GameManager>.Instance;
                AnswerMgr answer = gameMgr.AnswerMgr;
                Assert.True(answer.CanAnswer);
                AnswerPanel answerPanel = OpenSystem<AnswerPanel>(SystemType.Answer);
                Assert.True(answerPanel.answerRoot.activeSelf); // the quiz is open
                int first = answer.AnswerId;
                // AnswerId is read before the click because it changes once the question is
                // answered.
                TestGame.Click(answerPanel.answerList.Find(item => item.Key == answer.GetRightKey(first)).btnAnswer);
                Assert.True(TestGame.Until(() => answer.AnswerNumber == 1 && answer.AnswerId != first));
                Assert.Equal(1, answer.RightNum);
                Assert.True(TestGame.Until(() => answerPanel.answerList[0].Key == answer.AnswerKeyList[0])); // the next question, once the result has shown
                // With the result shown, answerList holds the new question's keys; any key but the
                // right one gives a wrong answer.
                AnswerItem wrong = answerPanel.answerList.Find(item => item.Key != answer.GetRightKey(answer.AnswerId));
                TestGame.Click(wrong.btnAnswer);
                Assert.True(TestGame.Until(() => answer.AnswerNumber == 2 && answer.LastKey == wrong.Key));
                Assert.Equal(1, answer.RightNum);
                Assert.Contains(2, gameMgr.DailyMgr.FinishedDailyMissions); // answering twice finishes it

                Assert.True(answer.CanGetRewardById(1));
                Assert.False(answer.CanGetRewardById(2)); // three right answers
                System.Collections.Generic.List<ItemInfo> reward = null;
                // Subscribed before the click so that the reward list is caught.
                answer.AnswerRewardEvent += items => reward = items;
                int gold = Player.PlayerInfo.Gold;
                AnswerRewardItem firstReward = answerPanel.rewardItemList[0];
                Assert.True(TestGame.Until(() => firstReward.btnReward.isEnabled));
                TestGame.Click(firstReward.btnReward);
                Assert.True(TestGame.Until(() => reward != null && answer.GetRewardState(1) == AnswerMgr.RewardState.Rewarded));
                // The first quiz reward is worth 100 gold here.
                Assert.Equal(gold + 100, Player.PlayerInfo.Gold);
                Close(answerPanel);

                // sharing the game: this device has none of the platforms' apps, nothing is shared
                SharePanel share = OpenSystem<SharePanel>(SystemType.Share);
                TestGame.Click(share.btnQQfriend);
                AlertMessage shareAlert = Object.FindObjectOfType<AlertMessage>();
                Assert.True(TestGame.Opened(shareAlert));
                Assert.Contains("not installed", Singleton<AlertMgr>.Instance.AlertTips);
                TestGame.Click(shareAlert.btnYesChoice);
                Close(share);

                RetrieveMgr retrieve = gameMgr.RetrieveMgr;
                // Nothing is missed until the first day has ended.
                Assert.Empty(retrieve.RetrieveInfo);
                server.NextDay();
                Assert.True(TestGame.Until(() => retrieve.RetrieveInfo.Count == 1));
                HealthData missed = retrieve.GetRetrieveInfo(0);
                Assert.Equal(60, missed.Exp); // the sign-in mission's; the finished quiz mission's reward waits
                Assert.Equal(2, missed.HealthTimes);
                // The price is read before buying so the soul paid can be checked.
                int price = retrieve.GetExpPriceByIndex(0, RetrieveMgr.RetrieveExpMode.Cheap);
                int soul = Player.PlayerInfo.Soul;
                RetrievePanel retrievePanel = OpenSystem<RetrievePanel>(SystemType.Retrieve);
                TestGame.Click(retrievePanel.btnExp);
                Assert.True(retrievePanel.expItem.gameObject.activeSelf);
                TestGame.Click(retrievePanel.expItem.buyBtn); // the cheap way, confirmed
                AlertMessage alert = Object.FindObjectOfType<AlertMessage>();
                Assert.True(TestGame.Opened(alert));
                TestGame.Click(alert.btnYesChoice);
                Assert.True(TestGame.Until(() => retrieve.GetRetrieveInfo(0).Exp == 0));
                // The cheap way returns part of the missed exp: 30 of the 60.
                Assert.Equal(30, Player.PlayerInfo.Exp);
                Assert.Equal(soul - price, Player.PlayerInfo.Soul);
                // After one retrieve nothing is left in either mode, the expensive one included.
                Assert.Equal(RetrieveMgr.RetrieveResult.NothingToRetrieve, retrieve.CanRetrieveExp(0, RetrieveMgr.RetrieveExpMode.Expensive));

                int health = Player.PlayerInfo.Health;
                TestGame.Click(retrievePanel.btnHealth);
                TestGame.Click(retrievePanel.healthItem.btnBuy);
                alert = Object.FindObjectOfType<AlertMessage>();
                Assert.True(TestGame.Opened(alert));
                TestGame.Click(alert.btnYesChoice);
                // One of the day's two health exchanges is used, so 1 is left.
                Assert.True(TestGame.Until(() => retrieve.GetRetrieveInfo(0).HealthTimes == 1));
                // Each exchange adds the exchange setting's AddEnergy to health.
                Assert.Equal(health + RetrieveMgr.GetExchangeSetting().AddEnergy, Player.PlayerInfo.Health);
                TestGame.Logout(); // leaves the game as a player does, so nothing of it runs on
            });
        }
    }
}
