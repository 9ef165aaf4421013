using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // story levels beyond the first fight: a level won with 3 stars is swept with sweep tickets, and the level record comes back at login
    public class StoryLevelTests
    {
        [Fact]
        public void AWonLevelIsSweptAndItsRecordComesBackAtLogin()
        {
            TestGame.Boot((init, login, server) =>
            {
                Assert.True(TestGame.Until(() => Singleton<LoginManager>.Instance.CurServer != null));
                login.userName.value = "linfeng";
                login.passWord.value = "secret";
                TestGame.Click(login.loginButton);
                CreateCharacterPanel creator = login.loginMainPanel.createCharacterPanel.GetComponent<CreateCharacterPanel>();
                Assert.True(TestGame.Opened(creator));
                creator.nameInput.value = "LinFeng";
                TestGame.Click(creator.createCharacterButton);
                AutoBattlePanel auto = null;
                Assert.True(TestGame.Until(() => (auto = Object.FindObjectOfType<AutoBattlePanel>()) != null));
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                Assert.True(TestGame.Until(() => levelMgr.GetLiveActorCount(Camp.Enemy) == 2));
                TestGame.Click(auto.autoSwitchButton);
                MissionMgr mission = Singleton<GameManager>.Instance.Mission;
                Assert.True(PlayerLoop.RunUntil(() => mission.IsCompleteFirstLevel(), 600));
                Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
                MissionWinController settlement = Object.FindObjectOfType<MissionWinController>();
                Assert.True(TestGame.Opened(settlement.starsPanel));
                TestGame.Click(settlement.starsPanel.closeTrigger);
                Assert.True(TestGame.Opened(settlement.buttonAreaPanel));
                TestGame.Click(settlement.buttonAreaPanel.homeBtn);
                Assert.True(TestGame.Until(() => Object.FindObjectOfType<MainScenePanel>() != null));
                Assert.Equal(LevelState.Passed, mission.GetLevelState(101, LevelDifficulty.Normal));
                Assert.Equal(LevelState.NewUnLocked, mission.GetLevelState(102, LevelDifficulty.Normal));
                Assert.Equal(LevelState.Locked, mission.GetLevelState(103, LevelDifficulty.Normal));

                // two sweeps with the two tickets the operators give; a third lacks its ticket, unless paid in soul
                PlayerBaseInfo me = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
                server.GiveItems(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", MissionMgr.SweepTicketId, 2);
                Assert.True(TestGame.Until(() => MissionMgr.SweepTickeCount == 2));
                int health = me.Health;
                int cleaned = 0;
                Callback<int> onCleaned = times => cleaned = times;
                mission.OnLevelCleanedEvent += onCleaned;
                mission.PrepareLevel(101, LevelDifficulty.Normal);
                Assert.True(mission.IsSweepOpen);
                Assert.Equal(SweepResult.SweepTicketNotEnough, mission.ReqCleanLevel(3));
                Assert.Equal(SweepResult.VipLvLess, mission.ReqCleanLevel(MissionMgr.HundredSweepTimes, true));
                Assert.Equal(SweepResult.Success, mission.ReqCleanLevel(2));
                Assert.True(TestGame.Until(() => cleaned == 2 && MissionMgr.SweepTickeCount == 0));
                mission.OnLevelCleanedEvent -= onCleaned;
                Assert.Equal(2, mission.LevelCleanedReward.Count);
                Assert.Equal(mission.DifficultyConfig.Money, mission.LevelCleanedReward[0].FixedRewardInfo.Money);
                Assert.True(TestGame.Until(() => me.Health == health - 2 * mission.DifficultyConfig.Cost));

                // back in, the record is kept: no first level again, and the stars are there
                login = TestGame.Logout();
                login.userName.value = "linfeng";
                login.passWord.value = "secret";
                TestGame.Click(login.loginButton);
                Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<MainScenePanel>() != null, 600));
                Assert.Null(Object.FindObjectOfType<ScenePause>());
                Assert.Equal(new[] { 0, 1, 2 }, mission.GetLevelClearInfo(101, LevelDifficulty.Normal).GetEvaluateStars());
                Assert.Equal(101, mission.GetLastLevel(LevelDifficulty.Normal));
                TestGame.Logout();
            });
        }
    }
}
