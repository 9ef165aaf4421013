using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the soul trial as a player plays it against the stand-in server
    public class SoulTrialTests
    {
        /// <summary>
        /// The character is raised to this level so the trial opens.
        /// </summary>
        const int TrialLevel = 30; // SoulTrialSetting.NeedPlayerLevel

        // the Main scene's button opens the soul trial; the first trial's opponent is drawn, the player's character beats him
        // with auto battle and the settlement shows; back in the panel the trial's reward box pays its gold into his record, shown in the reward panel, and the next trial is up
        [Fact]
        public void APlayerWinsTheFirstTrialAndTakesItsReward()
        {
            TestGame.Boot((init, login, server) =>
            {
                SoulTrialMgr trial = EnterAtTrialLevel(login, server, "linfeng", "LinFeng");
                SoulTrialPanel panel = OpenSoulTrial();
                SoulTrialLevelPanel level = panel.soulTrialLevel.GetComponent<SoulTrialLevelPanel>();
                Assert.True(TestGame.Opened(level));
                TestGame.Click(level.btnLevel); // the first trial's opponent
                // The draw is done once the state is Ready and the opponent is the first trial's.
                Assert.True(TestGame.Until(() => trial.CurSoulTrialState == SoulTrialState.Ready && trial.SoulTrialOppenentInfo.PlayerName == "Trial1"));
                Fight(panel, trial, true);
                SoulTrialWinController settlement = Object.FindObjectOfType<SoulTrialWinController>();
                Assert.True(TestGame.Opened(settlement.winPanel));
                Assert.True(TestGame.Opened(settlement.buttonAreaPanel));
                Assert.Equal(SoulTrialState.Reward, trial.CurSoulTrialState);
                TestGame.Click(settlement.buttonAreaPanel.okBtn); // back to the soul trial
                panel = BackInSoulTrial();
                level = panel.soulTrialLevel.GetComponent<SoulTrialLevelPanel>();
                Assert.True(TestGame.Opened(level));
                // The closed box shows that the won trial's reward is waiting to be taken.
                Assert.True(level.rewardBoxClose.gameObject.activeSelf);
                MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
                // Gold is read before the box is opened, so the rise can be checked against it.
                int gold = player.PlayerInfo.Gold;
                TestGame.Click(level.rewardBoxClose); // the reward box
                RewardPanel reward = null;
                Assert.True(TestGame.Until(() => (reward = Object.FindObjectOfType<RewardPanel>()) != null));
                Assert.True(TestGame.Opened(reward));
                Assert.Equal(new[] { 2, 9 }, trial.RewardItems.ConvertAll(i => i.ItemId)); // gold and trial points
                // For example, 100 + 30 * 1 = 130 gold.
                int won = 100 + TrialLevel; // SoulTrialSetting's gold: base + level * ratio, the first trial's ratio 1
                Assert.Equal(won, trial.RewardItems[0].ItemCount);
                // The gold only changes once the server's updated record arrives, hence the wait.
                Assert.True(TestGame.Until(() => player.PlayerInfo.Gold == gold + won));
                // After the reward the next trial, 20002, is up and waiting to be prepared.
                Assert.True(TestGame.Until(() => trial.CurSoulTrialId == 20002 && trial.CurSoulTrialState == SoulTrialState.Prepare));
            });
        }

        // below the trial's level it is refused; a character that lost a fight can't fight again, and the one restart a day
        // brings every character back and starts over, the next restart is refused; mop needs the VIP's mop level
        [Fact]
        public void TheTrialsRulesOnLevelCharactersRestartsAndMop()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "xiaoyu", "XiaoYu");
                SoulTrialMgr trial = Singleton<GameManager>.Instance.SoulTrialMgr;
                // A new character is below level 30, so the trial is closed and a start is refused
                // as Invalid.
                Assert.False(trial.IsSoulTrialOpen);
                Assert.Equal(SoulTrialFailType.Invalid, trial.StartSoulTrial(1001));
                // Raising the level on the server is what opens the trial in the client.
                server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, "XiaoYu", PlayerAttributeType.Level, TrialLevel);
                Assert.True(TestGame.Until(() => trial.IsSoulTrialOpen));
                // Mop is refused even at the trial's level while the VIP's mop level is not
                // reached.
                Assert.Equal(MopSoulTrialResult.VipNotEnough, trial.MopSoulTrial());
                SoulTrialPanel panel = OpenSoulTrial();
                TestGame.Click(panel.soulTrialLevel.GetComponent<SoulTrialLevelPanel>().btnLevel);
                Assert.True(TestGame.Until(() => trial.CurSoulTrialState == SoulTrialState.Ready));
                // The id is kept to try this character again after it lost.
                int character = trial.SoulTrialCharacters[0].charId;
                Fight(panel, trial, false);
                Assert.True(TestGame.Until(() => trial.SoulTrialCharacters[0].isUsed));
                SoulTrialWinController settlement = Object.FindObjectOfType<SoulTrialWinController>();
                Assert.True(TestGame.Opened(settlement.losePanel) && TestGame.Opened(settlement.buttonAreaPanel));
                TestGame.Click(settlement.buttonAreaPanel.okBtn);
                // A character that lost cannot start again: HpNotEnough.
                Assert.Equal(SoulTrialFailType.HpNotEnough, trial.StartSoulTrial(character));
                // One restart is left for the day.
                Assert.Equal(1, trial.LeftResetTimes);
                panel = BackInSoulTrial();
                TestGame.Click(panel.btnAgain);
                AlertMessage alert = null;
                Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null && alert.GetComponent<OpenClosePanel>().IsOpened));
                TestGame.Click(alert.btnYesChoice);
                // The restart brings the lost character back and uses up the last restart.
                Assert.True(TestGame.Until(() => !trial.SoulTrialCharacters[0].isUsed && trial.LeftResetTimes == 0));
                Assert.Equal(SoulTrialState.Prepare, trial.CurSoulTrialState);
                // Starting over returns to the first trial, 20001.
                Assert.Equal(20001, trial.CurSoulTrialId);
                TestGame.Click(panel.btnAgain); // none left
                // With no restart left, the same alert shows the refusal text instead of a choice.
                Assert.True(TestGame.Until(() => alert.GetComponent<OpenClosePanel>().IsOpened && alert.labMessage.text == LanUtil.GetLanStr(2902)));
                TestGame.Click(alert.btnYesHint);
                TestGame.Click(panel.soulTrialLevel.GetComponent<SoulTrialLevelPanel>().btnLevel);
                Assert.True(TestGame.Until(() => trial.CurSoulTrialState == SoulTrialState.Ready));
                // Drawing still works after the restart, and the count stays at zero.
                Assert.Equal(0, trial.LeftResetTimes);
            });
        }

        static SoulTrialMgr EnterAtTrialLevel(LoginPanel login, GameServer server, string account, string name)
        {
            TestGame.EnterMainAsNewPlayer(login, account, name);
            server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, name, PlayerAttributeType.Level, TrialLevel);
            SoulTrialMgr trial = Singleton<GameManager>.Instance.SoulTrialMgr;
            Assert.True(TestGame.Until(() => trial.IsSoulTrialOpen));
            return trial;
        }

        // the soul trial's button in the Main scene
        static SoulTrialPanel OpenSoulTrial()
        {
            // The search includes inactive children, because the button may be hidden until the
            // system opens; the wait below then covers that.
            SystemButton button = System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == SystemType.Soultrial);
            Assert.True(TestGame.Until(() => button.gameObject.activeSelf));
            TestGame.Click(button);
            SoulTrialPanel panel = null;
            Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<SoulTrialPanel>()) != null));
            Assert.True(TestGame.Opened(panel));
            return panel;
        }

        // back from the battle, the Main scene opens the soul trial again
        static SoulTrialPanel BackInSoulTrial()
        {
            SoulTrialPanel panel = null;
            Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<SoulTrialPanel>()) != null && panel.GetComponent<OpenClosePanel>().IsOpened));
            // One more frame runs before the panel's controls are used.
            PlayerLoop.Update();
            return panel;
        }

        // to the drawn opponent's battle with the first character, from the battle preparation's fight (no hot spring bath before
        // it): won with auto battle, or lost by play (without it his character stands until it falls)
        static void Fight(SoulTrialPanel panel, SoulTrialMgr trial, bool win)
        {
            TestGame.Click(panel.transform.Find("prepareBtn")); // the battle preparation
            SingleBattlePanel prepare = null;
            Assert.True(TestGame.Until(() => (prepare = Object.FindObjectOfType<SingleBattlePanel>()) != null && TestGame.Opened(prepare)));
            // The preparation fields the trial's first character.
            Assert.Equal(trial.SoulTrialCharacters[0].charId, Singleton<GameManager>.Instance.BattlePrepareMgr.SelfFighterId);
            TestGame.Click(prepare.transform.Find("fightBtn"));
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            AlertMessage spring = null;
            // The fight either loads the level directly, or first asks about a hot spring bath;
            // both outcomes are awaited.
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == "SoulTrialLevel" || ((spring = Object.FindObjectOfType<AlertMessage>()) != null && spring.GetComponent<OpenClosePanel>().IsOpened)));
            // Declining the bath starts the fight without the spring buff.
            if (spring != null) TestGame.Click(spring.btnNoChoice);
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == "SoulTrialLevel" && levelMgr.GetLiveActorCount(Camp.Player) == 1 && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
            bool? won = null;
            // The handler is kept in a variable so the same delegate can be removed after the
            // fight.
            Callback<bool> onFinished = isSuccess => won = isSuccess;
            trial.OnSoulTrialFinishedEvent += onFinished;
            if (win)
            {
                TestGame.AutoBattle();
            }
            // Without auto battle the character only stands, so the fight ends in the loss.
            Assert.True(PlayerLoop.RunUntil(() => won != null, 3000));
            trial.OnSoulTrialFinishedEvent -= onFinished;
            // Auto battle is switched off so it does not carry into the next fight.
            Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
            // won has a value here, because RunUntil above asserted it.
            Assert.Equal(win, won.Value);
        }
    }
}
