using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // story levels beyond the first fight: a level won with 3 stars is swept with sweep tickets, and the level record comes back at login
    public class StoryLevelTests
    {
        /// <summary>
        /// This opens through the system grid's Levels button. FindObjectOfType returns only active
        /// objects, so a non-null result means the panel was shown.
        /// </summary>
        static LevelPanel OpenLevelPanel()
        {
            TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(button => button.systemType == SystemType.Levels));
            LevelPanel levels = null;
            Assert.True(TestGame.Until(() => (levels = Object.FindObjectOfType<LevelPanel>()) != null));
            Assert.True(TestGame.Opened(levels));
            return levels;
        }

        // the level panel's level opens its battle preparation (a story level's: its level screen)
        internal static SingleBattlePanel OpenLevel(int index)
        {
            LevelPanel levels = OpenLevelPanel();
            // The index counts the first scene's level buttons, inactive ones included.
            TestGame.Click(levels.levelList[0].levelGrid.GetComponentsInChildren<UIButton>(true)[index]);
            SingleBattlePanel prepare = null;
            Assert.True(TestGame.Until(() => (prepare = Object.FindObjectOfType<SingleBattlePanel>()) != null));
            Assert.True(TestGame.Opened(prepare));
            return prepare;
        }

        // the preparation's fight button: without the hot spring's buff; the first level comes up
        internal static void FightFirstLevel(SingleBattlePanel prepare)
        {
            // The fight button is found by its child's name, so renaming that child breaks every
            // caller.
            TestGame.Click(prepare.transform.Find("fightBtn"));
            AlertMessage alert = null;
            Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null && TestGame.Opened(alert)));
            // "No" on the hot spring alert fights without the buff.
            TestGame.Click(alert.btnNoChoice);
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            // This returns only once the level is loaded and both of its enemies are alive.
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == "Level101" && levelMgr.GetLiveActorCount(Camp.Enemy) == 2));
        }

        // the first level fought from its preparation and won with auto battle (3 stars); the settlement's home button returns to Main
        internal static void WinFirstLevel(SingleBattlePanel prepare)
        {
            FightFirstLevel(prepare);
            MissionMgr mission = Singleton<GameManager>.Instance.Mission;
            // One frame runs so the battle HUD shows before the switch is clicked.
            PlayerLoop.Update();
            TestGame.Click(Object.FindObjectOfType<AutoBattlePanel>().autoSwitchButton);
            Assert.True(PlayerLoop.RunUntil(() => mission.IsCompleteFirstLevel(), 600));
            // The switch lives on the singleton, so it is turned off again for the levels after
            // this one.
            Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
            BattleTests.GoHome();
        }

        // the sweep job: the level screen's sweep refuses a level without its 3 stars; won with them, it takes a ticket
        // and the level's health and MissionCleanPanel shows the sweep's rewards; their exp raises the player's level
        [Fact]
        public void AThreeStarLevelIsSweptFromItsScreenAndANoStarOneRefused()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng"); // the first level lost: no star
                PlayerBaseInfo me = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
                // The tickets are given through the server, so the client's count is polled.
                server.GiveItems(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", MissionMgr.SweepTicketId, 2);
                Assert.True(TestGame.Until(() => MissionMgr.SweepTickeCount == 2));
                SingleBattlePanel prepare = OpenLevel(0);
                StoryLevelBattle level = prepare.storyLevelPanel.GetComponent<StoryLevelBattle>();
                Assert.True(TestGame.Opened(level));
                Assert.Equal("Clear the level within 60 seconds", level.storyLevelInfo.starDesLabels[1].text); // its stars, with no assist character
                int health = me.Health;
                TestGame.Click(level.onceSweepBtn);
                AlertMessage alert = null;
                Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null && TestGame.Opened(alert)));
                // The refused sweep takes neither a ticket nor health.
                Assert.Equal(2, MissionMgr.SweepTickeCount);
                Assert.Equal(health, me.Health);
                TestGame.Click(alert.btnYesChoice);

                // The win gives level 101 the 3 stars the second sweep needs.
                WinFirstLevel(prepare);
                MissionMgr mission = Singleton<GameManager>.Instance.Mission;

                level = OpenLevel(0).storyLevelPanel.GetComponent<StoryLevelBattle>();
                Assert.True(TestGame.Opened(level));
                health = me.Health;
                TestGame.Click(level.onceSweepBtn);
                MissionCleanPanel clean = null;
                Assert.True(TestGame.Until(() => (clean = Object.FindObjectOfType<MissionCleanPanel>()) != null && TestGame.Opened(clean)));
                // Clicks before the mask is enabled would land while the sweep still runs.
                Assert.True(TestGame.Until(() => clean.mask.isEnabled)); // the rewards shown, the sweep over
                Assert.Single(clean.rewardTable.GetComponentsInChildren<SingleCleanReward>());
                Assert.Equal(1, MissionMgr.SweepTickeCount);
                // One sweep costs one ticket and the difficulty's Cost in health.
                Assert.Equal(health - mission.DifficultyConfig.Cost, me.Health);

                // the ten sweep, with ten tickets and the health the operators give: ten rewards, ten times the level's health
                int serverId = Singleton<LoginManager>.Instance.CurServer.id;
                // Nine more tickets plus the one left make the ten the ten sweep needs.
                server.GiveItems(serverId, "LinFeng", MissionMgr.SweepTicketId, 9);
                // 100 health must cover 10 × Cost for the ten sweep to run.
                server.SetPlayerAttribute(serverId, "LinFeng", PlayerAttributeType.Health, 100);
                Assert.True(TestGame.Until(() => MissionMgr.SweepTickeCount == 10 && me.Health == 100));
                // The mask click closes the last rewards before the next sweep starts.
                TestGame.Click(clean.mask);
                TestGame.Click(level.mutiplySweepBtn);
                Assert.True(TestGame.Until(() => clean.rewardTable.GetComponentsInChildren<SingleCleanReward>().Length == 10 && clean.mask.isEnabled));
                Assert.Equal(0, MissionMgr.SweepTickeCount);
                Assert.True(TestGame.Until(() => me.Health == 100 - 10 * mission.DifficultyConfig.Cost));
                // the win's and the sweeps' exp (120) fill level 1's 100 by the level table: level 2, the level-up panel over the screen
                Assert.True(TestGame.Until(() => me.PlayerLevel == 2 && me.Exp == 20));
                Assert.True(Singleton<UIManager>.Instance.GetPanel(PanelType.LevelUpPanel).IsOpened);

                // the hundred sweep at VIP 2: RewardPanel shows the gold the hundred sweeps paid, its submit closes it
                server.Recharge(serverId, "LinFeng", 500);
                server.GiveItems(serverId, "LinFeng", MissionMgr.SweepTicketId, 100);
                server.SetPlayerAttribute(serverId, "LinFeng", PlayerAttributeType.Health, 600);
                Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.VipMgr.CurVipLv == 2 && MissionMgr.SweepTickeCount == 100 && me.Health == 600));
                TestGame.Click(clean.mask);
                TestGame.Click(level.transform.Find("hundredSweepBtn"));
                RewardPanel reward = null;
                Assert.True(TestGame.Until(() => (reward = Object.FindObjectOfType<RewardPanel>()) != null && TestGame.Opened(reward)));
                // The gold icon is the one whose ItemId equals the Gold attribute's value. It must
                // show 100 × the difficulty's Money.
                Assert.Equal(100 * mission.DifficultyConfig.Money, reward.GetComponentsInChildren<ItemIconInfo>().Single(icon => icon.ItemId == (int)PlayerAttributeType.Gold).ItemCount);
                TestGame.Click(reward.transform.Find("btnSubmit"));
                Assert.True(TestGame.Until(() => !reward.GetComponent<OpenClosePanel>().IsOpened));
            });
        }

        /// <summary>
        /// This plays the first level through the screens, checks the level panel, tries the
        /// sweep's refusals and two real sweeps, then logs in again to see the record kept.
        /// </summary>
        [Fact]
        public void AWonLevelIsSweptAndItsRecordComesBackAtLogin()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng"); // the first level lost
                MissionMgr mission = Singleton<GameManager>.Instance.Mission;
                // the level panel's first level opens the battle preparation, whose fight button starts it
                LevelPanel levels = OpenLevelPanel();
                TestGame.Click(levels.levelList[0].levelGrid.GetComponentsInChildren<UIButton>(true)[0]);
                SingleBattlePanel prepare = null;
                Assert.True(TestGame.Until(() => (prepare = Object.FindObjectOfType<SingleBattlePanel>()) != null));
                Assert.True(TestGame.Opened(prepare));
                Assert.Equal(101, mission.CurLevel);
                // "24" is the fight power shown for level 101's enemy.
                Assert.Equal("24", prepare.enemyInfoShow.fightPowerLab.text); // the level's enemy
                TestGame.Click(prepare.transform.Find("fightBtn"));
                // the hot spring is open and he has no bath's buff: he fights without it
                AlertMessage alert = null;
                Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null && TestGame.Opened(alert)));
                TestGame.Click(alert.btnNoChoice);
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                Assert.True(TestGame.Until(() => levelMgr.CurLevel == "Level101" && levelMgr.GetLiveActorCount(Camp.Enemy) == 2));
                AutoBattlePanel auto = Object.FindObjectOfType<AutoBattlePanel>();
                PlayerLoop.Update(); // the battle HUD shows before the player clicks
                TestGame.Click(auto.autoSwitchButton);
                Assert.True(PlayerLoop.RunUntil(() => mission.IsCompleteFirstLevel(), 600));
                Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
                MissionWinController settlement = Object.FindObjectOfType<MissionWinController>();
                // The stars panel must be closed before the button area with Home opens.
                Assert.True(TestGame.Opened(settlement.starsPanel));
                TestGame.Click(settlement.starsPanel.closeTrigger);
                Assert.True(TestGame.Opened(settlement.buttonAreaPanel));
                TestGame.Click(settlement.buttonAreaPanel.homeBtn);
                MainScenePanel main = null;
                Assert.True(TestGame.Until(() => (main = Object.FindObjectOfType<MainScenePanel>()) != null));
                Assert.True(TestGame.Opened(main));

                // the level panel lists the scene's levels: the won one with its stars, the next open, the last locked
                levels = OpenLevelPanel();
                UIButton[] items = levels.levelList[0].levelGrid.GetComponentsInChildren<UIButton>(true);
                Assert.Equal("3/3", items[0].transform.Find("stars").GetComponent<UILabel>().text);
                // Each button's isEnabled matches its state: won, next open, locked.
                Assert.Equal(new[] { true, true, false }, items.Select(item => item.isEnabled).ToArray());
                TestGame.Click(items[1]);
                Assert.Equal(102, mission.CurLevel);
                Assert.Equal(BattleSystemType.Mission, Singleton<GameManager>.Instance.BattlePrepareMgr.SystemType);

                // two sweeps with the two tickets the operators give; a third lacks its ticket, unless paid in soul
                PlayerBaseInfo me = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
                server.GiveItems(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", MissionMgr.SweepTicketId, 2);
                Assert.True(TestGame.Until(() => MissionMgr.SweepTickeCount == 2));
                int health = me.Health;
                int cleaned = 0, sweeps = 0;
                // This counts the events and keeps the times the last one reported.
                Callback<int> onCleaned = times => { cleaned = times; sweeps++; };
                mission.OnLevelCleanedEvent += onCleaned;
                mission.PrepareLevel(102, LevelDifficulty.Normal);
                // Success is only the client's answer. The server's refusal raises no event and
                // takes no ticket, as sweeps == 1 shows below.
                Assert.Equal(SweepResult.Success, mission.ReqCleanLevel(1)); // sent, but the server refuses a level without its 3 stars
                mission.PrepareLevel(101, LevelDifficulty.Normal);
                Assert.True(mission.IsSweepOpen);
                // Three sweeps ask for more than the two tickets held.
                Assert.Equal(SweepResult.SweepTicketNotEnough, mission.ReqCleanLevel(3));
                // At VIP 0 the hundred sweep is refused for the VIP level.
                Assert.Equal(SweepResult.VipLvLess, mission.ReqCleanLevel(MissionMgr.HundredSweepTimes, true));
                Assert.Equal(SweepResult.Success, mission.ReqCleanLevel(2));
                Assert.True(TestGame.Until(() => cleaned == 2 && MissionMgr.SweepTickeCount == 0));
                Assert.Equal(1, sweeps);
                // The handler is removed because the mission outlives this test's locals.
                mission.OnLevelCleanedEvent -= onCleaned;
                // There is one reward entry per sweep.
                Assert.Equal(2, mission.LevelCleanedReward.Count);
                Assert.Equal(mission.DifficultyConfig.Money, mission.LevelCleanedReward[0].FixedRewardInfo.Money);
                Assert.True(TestGame.Until(() => me.Health == health - 2 * mission.DifficultyConfig.Cost));

                // back in, the record is kept: no first level again, and the stars are there
                login = TestGame.Logout();
                login.userName.value = "linfeng";
                login.passWord.value = "secret";
                TestGame.Click(login.loginButton);
                // Login back to Main can take a while, so this waits on RunUntil's longer bound.
                Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<MainScenePanel>() != null, 600));
                // There is no pause button, so the first level was not replayed.
                Assert.Null(Object.FindObjectOfType<ScenePause>());
                // Indexes 0, 1 and 2 mean all three stars are kept.
                Assert.Equal(new[] { 0, 1, 2 }, mission.GetLevelClearInfo(101, LevelDifficulty.Normal).GetEvaluateStars());
                Assert.Equal(101, mission.GetLastLevel(LevelDifficulty.Normal));
                TestGame.Logout();
            });
        }
    }
}
