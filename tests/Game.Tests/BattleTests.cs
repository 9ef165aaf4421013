using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // a story level as a player plays it: its spawners bring in the actors, auto battle fights it out, the level is won or lost
    public class BattleTests
    {
        [Fact]
        public void ANewPlayerWinsTheFirstLevelWithAutoBattle()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.CreateNewPlayer(login, "linfeng", "LinFeng");
                AutoBattlePanel auto = null;
                Assert.True(TestGame.Until(() => (auto = Object.FindObjectOfType<AutoBattlePanel>()) != null));
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                Assert.True(TestGame.Until(() => levelMgr.GetLiveActorCount(Camp.Player) == 1 && levelMgr.GetLiveActorCount(Camp.Enemy) == 2));
                TestGame.Click(auto.autoSwitchButton);
                MissionMgr mission = Singleton<GameManager>.Instance.Mission;
                bool? won = null;
                Callback<bool> onFinished = isSuccess => won = isSuccess;
                mission.OnLevelFinishedEvent += onFinished;
                Assert.True(PlayerLoop.RunUntil(() => won != null, 600));
                mission.OnLevelFinishedEvent -= onFinished;
                Assert.True(won.Value);
                System.Console.WriteLine("frames " + Time.frameCount);
                MissionWinController settlement = Object.FindObjectOfType<MissionWinController>();
                Assert.True(TestGame.Opened(settlement.starsPanel));
                Assert.Equal(new[] { 0, 1, 2 }, mission.GetLevelClearInfo(101, LevelDifficulty.Normal).GetEvaluateStars()); // won quickly, little hurt
                Assert.Equal("Clear the level within 60 seconds", settlement.starsPanel.starDesLabels[1].text);
                TestGame.Click(settlement.starsPanel.closeTrigger);
                Assert.True(TestGame.Opened(settlement.rewardExpPanel));
                Assert.True(TestGame.Opened(settlement.buttonAreaPanel));
                // the damage statistics: what each side's actors dealt
                ActorStatistics hero = BattleStatisticsManager.Instance.GetPlayerStatistics(levelMgr.MainPlayer.Id);
                ActorStatistics enemy = BattleStatisticsManager.Instance.GetBossStatistics(2001);
                Assert.True(hero.TotalDamage > enemy.Actor.MaxHealth && enemy.TotalDamage > 0); // he felled both
                TestGame.Click(settlement.buttonAreaPanel.btnDamage);
                DamageStatisticsPanel damage = Object.FindObjectOfType<DamageStatisticsPanel>();
                Assert.True(TestGame.Opened(damage));
                Assert.True(damage.playerWin.activeSelf);
                Assert.True(TestGame.Until(() => damage.enemyList[0].damageSlider.value > 0.5f)); // the enemy's whole side's damage
                TestGame.Click(settlement.buttonAreaPanel.homeBtn);
                MainScenePanel main = null;
                Assert.True(TestGame.Until(() => (main = Object.FindObjectOfType<MainScenePanel>()) != null));
                Assert.True(mission.IsCompleteFirstLevel());
                Assert.Equal(101, mission.GetLastLevel(LevelDifficulty.Normal)); // the next level is open
                int serverId = Singleton<LoginManager>.Instance.CurServer.id;
                Assert.Equal(new[] { 0, 1, 2 }, server.GetLevelStars(serverId, "LinFeng", 1011));
                Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold == GameServerState.NewPlayerGold + mission.LevelPassedReward.FixedRewardInfo.Money));
                Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
            });
        }

        // the second level (opened by the first, won with auto battle) lends the player a character too weak for its boss: started
        // from the level panel, he falls, the level is lost and the lose panel shows
        [Fact]
        public void AStoryLevelIsLostWhenThePlayersCharacterFalls()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.CreateNewPlayer(login, "linfeng", "LinFeng");
                TestGame.AutoBattle();
                MissionMgr mission = Singleton<GameManager>.Instance.Mission;
                Assert.True(PlayerLoop.RunUntil(() => mission.IsCompleteFirstLevel(), 600));
                MissionWinController first = Object.FindObjectOfType<MissionWinController>();
                Assert.True(TestGame.Opened(first.starsPanel));
                TestGame.Click(first.starsPanel.closeTrigger);
                Assert.True(TestGame.Opened(first.buttonAreaPanel));
                TestGame.Click(first.buttonAreaPanel.homeBtn);
                Assert.True(TestGame.Until(() => Object.FindObjectOfType<MainScenePanel>() != null));
                bool? won = null;
                Callback<bool> onFinished = isSuccess => won = isSuccess;
                mission.OnLevelFinishedEvent += onFinished;
                TestGame.Click(StoryLevelTests.OpenLevel(1).transform.Find("fightBtn")); // no hot spring bath; the stronger enemy fought anyway
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                Assert.True(TestGame.Until(() =>
                {
                    AlertMessage alert = Object.FindObjectOfType<AlertMessage>();
                    if (alert != null && alert.GetComponent<OpenClosePanel>().IsOpened) TestGame.Click(alert.labChoice.text == LanUtil.GetLanStr(4024) ? alert.btnNoChoice : alert.btnYesChoice);
                    return levelMgr.CurLevel == "Level102" && levelMgr.MainPlayer != null;
                }));
                ActorBasicState player = levelMgr.MainPlayer;
                Assert.Equal(100f, player.MaxHealth); // the level's temporary character
                Assert.True(PlayerLoop.RunUntil(() => won != null, 600));
                mission.OnLevelFinishedEvent -= onFinished;
                Assert.False(won.Value);
                Assert.False(player.IsAlive);
                Assert.Equal(0f, player.Health);
                Assert.Equal(101, mission.GetLastLevel(LevelDifficulty.Normal)); // the record stays
                MissionWinController settlement = Object.FindObjectOfType<MissionWinController>();
                Assert.True(TestGame.Opened(settlement.losePanel));
                Assert.Null(server.GetLevelStars(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", 1021));
                Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
            });
        }

        // the rules the fight rests on: a hit takes the attacker's damage off the sufferer's health and counts to the
        // attacker's statistics; an actor at 0 HP is dying; a spawner group is cleared when all its enemies are down,
        // not before; the cleared required group wins the level
        [Fact]
        public void AHitDamagesAnActorAtZeroHealthDiesAndTheClearedGroupWinsTheLevel()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.CreateNewPlayer(login, "rules", "Rules");
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                Assert.True(TestGame.Until(() => levelMgr.GetLiveActorCount(Camp.Player) == 1 && levelMgr.GetLiveActorCount(Camp.Enemy) == 2));
                ActorBasicState hero = levelMgr.MainPlayer;
                ActorBasicState[] enemies = levelMgr.GetActorList(Camp.Enemy).ToArray();
                int cleared = 0;
                Callback<int> onCleared = id => cleared = id;
                Singleton<SpawnManager>.Instance.SpawnerGroupClearedEvent += onCleared;
                bool? won = null;
                Callback<bool> onFinished = isSuccess => won = isSuccess;
                MissionMgr mission = Singleton<GameManager>.Instance.Mission;
                mission.OnLevelFinishedEvent += onFinished;

                float health = enemies[0].Health;
                Assert.True(enemies[0].Attack.OnHurt(hero.Attack, true, new AttackBlock(), Vector3.zero, Vector3.zero));
                Assert.True(enemies[0].Health < health);
                Assert.Equal(health - enemies[0].Health, BattleStatisticsManager.Instance.GetPlayerStatistics(hero.Id).TotalDamage, 3);
                enemies[0].ModifyHealth(-enemies[0].MaxHealth);
                Assert.True(TestGame.Until(() => !enemies[0].IsAlive));
                Assert.Equal(1, levelMgr.GetLiveActorCount(Camp.Enemy));
                Assert.Equal(0, cleared); // one enemy of the group stands
                enemies[1].ModifyHealth(-enemies[1].MaxHealth);
                Assert.True(TestGame.Until(() => cleared == 1 && won != null));
                Assert.True(won.Value);
                Singleton<SpawnManager>.Instance.SpawnerGroupClearedEvent -= onCleared;
                mission.OnLevelFinishedEvent -= onFinished;
            });
        }
    }
}
