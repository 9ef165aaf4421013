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
            // Every test runs inside Boot's callback, which hands it the login panel and the
            // server whose records the assertions read back.
            TestGame.Boot((init, login, server) =>
            {
                TestGame.CreateNewPlayer(login, "linfeng", "LinFeng");
                AutoBattlePanel auto = null;
                // Auto battle waits for the spawners' first wave: one player and two enemies. The
                // damage assertions further down count on both enemies being in the fight.
                Assert.True(TestGame.Until(() => (auto = Object.FindObjectOfType<AutoBattlePanel>()) != null));
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                Assert.True(TestGame.Until(() => levelMgr.GetLiveActorCount(Camp.Player) == 1 && levelMgr.GetLiveActorCount(Camp.Enemy) == 2));
                TestGame.Click(auto.autoSwitchButton);
                MissionMgr mission = Singleton<GameManager>.Instance.Mission;
                // Null means the level has not finished. False is a loss, so a plain bool could
                // not tell a loss from a level still being fought.
                bool? won = null;
                // The handler is kept in a variable so that the same delegate is removed later. A
                // second lambda written the same way would be a different delegate, and removing
                // it would leave this one attached.
                Callback<bool> onFinished = isSuccess => won = isSuccess;
                mission.OnLevelFinishedEvent += onFinished;
                // If the level has not finished within the 600 RunUntil is given, the assertion
                // fails.
                Assert.True(PlayerLoop.RunUntil(() => won != null, 600));
                mission.OnLevelFinishedEvent -= onFinished;
                Assert.True(won.Value);
                // Prints how many frames the win took. Nothing asserts on it.
                System.Console.WriteLine("frames " + Time.frameCount);
                MissionWinController settlement = Object.FindObjectOfType<MissionWinController>();
                Assert.True(TestGame.Opened(settlement.starsPanel));
                Assert.Equal(new[] { 0, 1, 2 }, mission.GetLevelClearInfo(101, LevelDifficulty.Normal).GetEvaluateStars()); // won quickly, little hurt
                // The second star's text is compared as shown, so it holds only while the game
                // shows these words.
                Assert.Equal("Clear the level within 60 seconds", settlement.starsPanel.starDesLabels[1].text);
                // Closing the stars panel is what brings up the reward and button panels that are
                // checked next.
                TestGame.Click(settlement.starsPanel.closeTrigger);
                Assert.True(TestGame.Opened(settlement.rewardExpPanel));
                Assert.True(TestGame.Opened(settlement.buttonAreaPanel));
                // the damage statistics: what each side's actors dealt
                ActorStatistics hero = BattleStatisticsManager.Instance.GetPlayerStatistics(levelMgr.MainPlayer.Id);
                ActorStatistics enemy = BattleStatisticsManager.Instance.GetBossStatistics(2001);
                // Damage above one enemy's max health means the hero's damage went past a single
                // enemy.
                Assert.True(hero.TotalDamage > enemy.Actor.MaxHealth && enemy.TotalDamage > 0); // he felled both
                TestGame.Click(settlement.buttonAreaPanel.btnDamage);
                DamageStatisticsPanel damage = Object.FindObjectOfType<DamageStatisticsPanel>();
                Assert.True(TestGame.Opened(damage));
                Assert.True(damage.playerWin.activeSelf);
                // The slider fills over frames, so it is polled rather than read once.
                Assert.True(TestGame.Until(() => damage.enemyList[0].damageSlider.value > 0.5f)); // the enemy's whole side's damage
                TestGame.Click(damage.transform.Find("closeBtn"));
                // The panel must finish closing before the home button underneath it is clicked.
                Assert.True(TestGame.Until(() => !damage.GetComponent<OpenClosePanel>().IsOpened));
                TestGame.Click(settlement.buttonAreaPanel.homeBtn);
                MainScenePanel main = null;
                Assert.True(TestGame.Until(() => (main = Object.FindObjectOfType<MainScenePanel>()) != null));
                Assert.True(mission.IsCompleteFirstLevel());
                Assert.Equal(101, mission.GetLastLevel(LevelDifficulty.Normal)); // the next level is open
                int serverId = Singleton<LoginManager>.Instance.CurServer.id;
                // The server keeps the stars under 1011, not the client's 101, and both must hold
                // the same three stars.
                Assert.Equal(new[] { 0, 1, 2 }, server.GetLevelStars(serverId, "LinFeng", 1011));
                // Gold arrives from the server later and is polled. It must equal the new player's
                // gold plus the level's fixed money and nothing more.
                Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold == GameServerState.NewPlayerGold + mission.LevelPassedReward.FixedRewardInfo.Money));
                // Auto battle was turned on by the click above and is turned off again on the
                // singleton.
                Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
            });
        }

        // the second level (opened by the first, won with auto battle), started from the level panel, is lost by play: the
        // player turns auto battle off, the character the level lends him falls, the lose panel shows
        [Fact]
        public void AStoryLevelIsLostWhenThePlayersCharacterFalls()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.CreateNewPlayer(login, "linfeng", "LinFeng");
                TestGame.AutoBattle();
                MissionMgr mission = Singleton<GameManager>.Instance.Mission;
                Assert.True(PlayerLoop.RunUntil(() => mission.IsCompleteFirstLevel(), 600));
                GoHome();
                bool? won = null;
                Callback<bool> onFinished = isSuccess => won = isSuccess;
                // The handler is attached before the level starts, so a finish can't come before
                // it is listening.
                mission.OnLevelFinishedEvent += onFinished;
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                StartLevel(1, "Level102");
                ActorBasicState player = levelMgr.MainPlayer;
                Assert.Equal(3002, player.Id); // the level's temporary character, with the attributes the server gives it
                Assert.Equal(149f, player.MaxHealth); // its pieces' 125 HP times its growth ratio 1.2, as the server computes it, rounded down
                AutoBattlePanel auto = Object.FindObjectOfType<AutoBattlePanel>();
                Assert.True(TestGame.Until(() => auto.autoSwitchButton.isEnabled));
                PlayerLoop.Update(); // it shows before the player clicks
                TestGame.Click(auto.autoSwitchButton); // auto battle off: he stands
                // The button toggles, and auto battle is still on from the first level, so this
                // click turns it off.
                Assert.False(Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled);
                // The limit is 3000 frames, not 600, because the enemies have to fell a character
                // that doesn't fight back.
                Assert.True(PlayerLoop.RunUntil(() => won != null, 3000));
                mission.OnLevelFinishedEvent -= onFinished;
                Assert.False(won.Value);
                Assert.False(player.IsAlive);
                Assert.Equal(0f, player.Health);
                Assert.Equal(101, mission.GetLastLevel(LevelDifficulty.Normal)); // the record stays
                MissionWinController settlement = Object.FindObjectOfType<MissionWinController>();
                Assert.True(TestGame.Opened(settlement.losePanel));
                // A lost level leaves no star record on the server at all: null, not an empty
                // list.
                Assert.Null(server.GetLevelStars(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", 1021));
            });
        }

        // the three story levels won in order by auto battle; the third is the first his own character fights: ranked up and its
        // weapon upgraded, it hits harder there than before, and the damage statistics show its name and damage
        [Fact]
        public void ARankedUpCharacterDealsMoreDamageInTheThirdLevel()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.CreateNewPlayer(login, "ranker", "Ranker");
                TestGame.AutoBattle();
                MissionMgr mission = Singleton<GameManager>.Instance.Mission;
                Assert.True(PlayerLoop.RunUntil(() => mission.IsCompleteFirstLevel(), 600));
                GoHome();
                StartLevel(1, "Level102");
                TestGame.AutoBattle();
                // This waits on the recorded last level rather than on the finished event.
                Assert.True(PlayerLoop.RunUntil(() => mission.GetLastLevel(LevelDifficulty.Normal) == 102, 3000));
                GoHome();
                // The first hit before the rank-up and the weapon upgrade, compared with the one
                // after them.
                float before = WinThirdLevel();
                Assert.Equal(103, mission.GetLastLevel(LevelDifficulty.Normal));

                // the character list's rank-up board and the weapon's upgrade (the equipment opens at level 10)
                MainPlayer me = Singleton<GameManager>.Instance.MainPlayer;
                // The level is set on the server, and the client learns of it only when the change
                // arrives, so it is polled.
                server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, "Ranker", PlayerAttributeType.Level, 10);
                Assert.True(TestGame.Until(() => me.PlayerInfo.PlayerLevel == 10));
                // Passing true also searches inactive children, so the button is found even while
                // it is hidden.
                TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(b => b.systemType == SystemType.Character));
                SelectCharacterPanel1 list = null;
                Assert.True(TestGame.Until(() => (list = Object.FindObjectOfType<SelectCharacterPanel1>()) != null) && TestGame.Opened(list));
                TestGame.Click(list.boardRoot.GetComponent<CharacterRankUpPanel>().btnRankUp);
                Assert.True(TestGame.Until(() => me.GetCharacterById(1001).Stage == 1));
                TestGame.Click(list.GetComponentsInChildren<SystemButton>(true).First(b => b.systemType == SystemType.Equip));
                EquipUpgradePanel equip = null;
                Assert.True(TestGame.Until(() => (equip = Object.FindObjectOfType<EquipUpgradePanel>()) != null) && TestGame.Opened(equip));
                TestGame.Click(equip.btnUpgrade);
                Assert.True(TestGame.Until(() => me.GetCharacterById(1001).EquipmentList[0].Level == 2));
                TestGame.Click(equip.transform.Find("backBtn"));
                Assert.True(TestGame.Opened(list));

                // Both runs' damage statistics show the same 72, so the totals can't differ. Only
                // the first hit can show the stronger character.
                Assert.True(WinThirdLevel() > before);
                Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
            });
        }

        // from the settlement's stars to its buttons, whose home button goes back to the Main scene
        internal static void GoHome()
        {
            MissionWinController settlement = Object.FindObjectOfType<MissionWinController>();
            Assert.True(TestGame.Opened(settlement.starsPanel));
            // The button panel opens only after the stars panel is closed.
            TestGame.Click(settlement.starsPanel.closeTrigger);
            Assert.True(TestGame.Opened(settlement.buttonAreaPanel));
            TestGame.Click(settlement.buttonAreaPanel.homeBtn);
            Assert.True(TestGame.Until(() => Object.FindObjectOfType<MainScenePanel>() != null));
        }

        // the level panel's level, fought from its battle preparation (no hot spring bath; a stronger enemy fought anyway)
        static void StartLevel(int index, string level)
        {
            // The index is zero-based on the level panel: 1 starts Level102 and 2 starts Level103.
            TestGame.Click(StoryLevelTests.OpenLevel(index).transform.Find("fightBtn"));
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            Assert.True(TestGame.Until(() =>
            {
                AlertMessage alert = Object.FindObjectOfType<AlertMessage>();
                // Any alert that opens during the start is answered: No when its text is language
                // string 4024, Yes otherwise. The loop goes on answering until the level is
                // running.
                if (alert != null && alert.GetComponent<OpenClosePanel>().IsOpened) TestGame.Click(alert.labChoice.text == LanUtil.GetLanStr(4024) ? alert.btnNoChoice : alert.btnYesChoice);
                // The main player must exist too, because callers read MainPlayer straight away.
                return levelMgr.CurLevel == level && levelMgr.MainPlayer != null;
            }));
        }

        // the third level won by auto battle with his fighting character: the damage of its first hit; the settlement's damage
        // statistics show its name and the whole damage it dealt (both enemies' HP); back to the Main scene
        static float WinThirdLevel()
        {
            StartLevel(2, "Level103");
            TestGame.AutoBattle();
            // 1001 is his own character, the one whose rank and weapon the third test raises.
            ActorStatistics hero = BattleStatisticsManager.Instance.GetPlayerStatistics(1001);
            Assert.True(PlayerLoop.RunUntil(() => hero.TotalDamage > 0, 600));
            // RunUntil stops at the first frame with any damage, so this holds only what was dealt
            // by then.
            float hit = hero.TotalDamage;
            MissionMgr mission = Singleton<GameManager>.Instance.Mission;
            // Here only a win ends the wait. A loss runs out the 3000 frames and then fails.
            bool won = false;
            Callback<bool> onFinished = isSuccess => won = isSuccess;
            mission.OnLevelFinishedEvent += onFinished;
            Assert.True(PlayerLoop.RunUntil(() => won, 3000));
            mission.OnLevelFinishedEvent -= onFinished;
            MissionWinController settlement = Object.FindObjectOfType<MissionWinController>();
            Assert.True(TestGame.Opened(settlement.starsPanel));
            TestGame.Click(settlement.starsPanel.closeTrigger);
            Assert.True(TestGame.Opened(settlement.buttonAreaPanel));
            TestGame.Click(settlement.buttonAreaPanel.btnDamage);
            DamageStatisticsPanel damage = Object.FindObjectOfType<DamageStatisticsPanel>();
            Assert.True(TestGame.Opened(damage));
            Assert.StartsWith("Kaito Lv.", damage.playerList[0].labelName.text);
            Assert.True(TestGame.Until(() => damage.playerList[0].labelDamage.GetComponent<UILabel>().text == "72"));
            TestGame.Click(settlement.buttonAreaPanel.homeBtn);
            Assert.True(TestGame.Until(() => Object.FindObjectOfType<MainScenePanel>() != null));
            return hit;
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
                // The enemies are copied into an array, so indexes 0 and 1 keep naming the same
                // two enemies whatever later happens to the level's list.
                ActorBasicState[] enemies = levelMgr.GetActorList(Camp.Enemy).ToArray();
                int cleared = 0;
                // 0 is read as no group cleared yet. The group expected here is 1.
                Callback<int> onCleared = id => cleared = id;
                Singleton<SpawnManager>.Instance.SpawnerGroupClearedEvent += onCleared;
                bool? won = null;
                Callback<bool> onFinished = isSuccess => won = isSuccess;
                MissionMgr mission = Singleton<GameManager>.Instance.Mission;
                mission.OnLevelFinishedEvent += onFinished;

                float health = enemies[0].Health;
                // The hurt is applied straight through the first enemy's OnHurt with the hero's
                // attack, outside any fight, and must return true.
                Assert.True(enemies[0].Attack.OnHurt(hero.Attack, true, new AttackBlock(), Vector3.zero, Vector3.zero));
                Assert.True(enemies[0].Health < health);
                // Health lost and the hero's recorded damage are floats, so they are compared to 3
                // decimal places.
                Assert.Equal(health - enemies[0].Health, BattleStatisticsManager.Instance.GetPlayerStatistics(hero.Id).TotalDamage, 3);
                // Taking the full max health removes whatever the hit above left.
                enemies[0].ModifyHealth(-enemies[0].MaxHealth);
                // Death shows after frames have run, so it is polled.
                Assert.True(TestGame.Until(() => !enemies[0].IsAlive));
                Assert.Equal(1, levelMgr.GetLiveActorCount(Camp.Enemy));
                // The group is not cleared while one of its two enemies still stands.
                Assert.Equal(0, cleared); // one enemy of the group stands
                enemies[1].ModifyHealth(-enemies[1].MaxHealth);
                // The second death must bring both the group's clear and the level's end.
                Assert.True(TestGame.Until(() => cleared == 1 && won != null));
                Assert.True(won.Value);
                Singleton<SpawnManager>.Instance.SpawnerGroupClearedEvent -= onCleared;
                mission.OnLevelFinishedEvent -= onFinished;
            });
        }
    }
}
