using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the world boss event that the stand-in's operators open, with two players in its fight
    public class WorldBossTests
    {
        /// <summary>
        /// This HP is opened on the server and must equal the boss's MaxHealth in the level.
        /// </summary>
        const int BossHp = 20000;

        // the event menu's world boss is locked below its level and closed until the operators open it; XiaoYu (another device) and
        // LinFeng enter the fight during the countdown, LinFeng from the menu's entrance and the battle preparation: his level shows
        // XiaoYu and the boss with the stand-in's HP; once the fight starts both hurt the boss, whose HP left the stand-in computes
        // from both players' damage; XiaoYu's blow kills it, the level is won, LinFeng's reward (by his damage) shows and is paid,
        // and its submit takes him back to the Main scene
        [Fact]
        public void TwoPlayersHurtTheSharedWorldBoss()
        {
            TestGame.Boot((init, login, server) =>
            {
                GameManager game = Singleton<GameManager>.Instance;
                WorldBossMgr worldBoss = game.WorlBossMgr;
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                // The second device and the attribute changes both go through this server id.
                int serverId = Singleton<LoginManager>.Instance.CurServer.id;
                int level = WorldBossMgr.GetWorldBossSetting().NeedLevel;
                using (SocketPlayer xiaoYu = SocketPlayer.Enter(server, serverId, "xiaoyu", "XiaoYu"))
                {
                    // refused below the level it needs and while the event is closed
                    EventMenuItem item = OpenEventMenu().menuList.Find(menu => menu.systemType == SystemType.WorldBoss);
                    // A new player is below NeedLevel, so the limit label shows.
                    Assert.True(item.labLevelLimit.gameObject.activeSelf);
                    TestGame.Click(item.btn);
                    Assert.Equal("The world boss opens at level " + level + ".", Tips());
                    server.SetPlayerAttribute(serverId, "LinFeng", PlayerAttributeType.Level, level);
                    // The entrance only opens after the server's level push has arrived.
                    Assert.True(TestGame.Until(() => game.MainPlayer.PlayerInfo.PlayerLevel == level));
                    WorldBossPrePanel entrance = OpenEntrance();
                    Assert.Equal(LanUtil.GetLanStr(4206), entrance.labelState.text);
                    TestGame.Click(entrance.btnChallenge);
                    Assert.Equal(LanUtil.GetLanStr(4206), Tips());
                    // Only now does the event open; entering before this would be refused as
                    // closed rather than by level.
                    server.OpenWorldBoss(BossHp, 10);
                    xiaoYu.Send(new ReqWorldBossEnterMessage { CharacterId = 1001 });
                    Assert.NotNull(xiaoYu.WaitFor<ResWorldBossEnterMessage>(m => m.Result == 2)); // the stand-in refuses her level too
                    server.SetPlayerAttribute(serverId, "XiaoYu", PlayerAttributeType.Level, level);
                    xiaoYu.Send(new ReqWorldBossEnterMessage { CharacterId = 1001 });
                    // After her level is raised, the server lets her into the fight.
                    xiaoYu.WaitFor<ResWorldBossEnterMessage>(m => m.Result == 0);

                    // OpenLeftTime stays at float.MaxValue until the countdown is known.
                    Assert.True(TestGame.Until(() => worldBoss.OpenLeftTime < float.MaxValue && entrance.labelState.text.StartsWith("The world boss fight starts in")));
                    TestGame.Click(entrance.btnChallenge);
                    SingleBattlePanel prepare = null;
                    Assert.True(TestGame.Until(() => (prepare = Object.FindObjectOfType<SingleBattlePanel>()) != null) && TestGame.Opened(prepare));
                    Assert.Equal(BattleSystemType.WorldBoos, game.BattlePrepareMgr.SystemType);
                    TestGame.Click(prepare.transform.Find("fightBtn"));
                    AlertMessage alert = Object.FindObjectOfType<AlertMessage>();
                    Assert.True(TestGame.Opened(alert));
                    Assert.Equal(string.Format(LanUtil.GetLanStr(101194), game.BattlePrepareMgr.SelfGroup.GroupName), alert.labChoice.text); // change the fighter first?
                    TestGame.Click(alert.btnNoChoice); // no: fight
                    // The same AlertMessage is reused for the second question.
                    Assert.True(TestGame.Opened(alert)); // the hot spring is open and he has no bath's buff: he fights without it
                    Assert.Equal(LanUtil.GetLanStr(4024), alert.labChoice.text);
                    TestGame.Click(alert.btnNoChoice);
                    LevelManager levelMgr = Singleton<LevelManager>.Instance;
                    ActorBasicStateLite shown = null; // XiaoYu's character, among the level's other players
                    Assert.True(TestGame.Until(() => levelMgr.CurLevel == "WorldBossLevel" && (shown = Object.FindObjectOfType<ActorBasicStateLite>()) != null));
                    // Only the other player is synced; LinFeng is not in his own list.
                    Assert.Equal(xiaoYu.PlayerId, worldBoss.SyncPlayerInfo.Single().player.PlayerId);
                    // Her character is the 1001 she entered with.
                    Assert.Equal(1001, worldBoss.SyncPlayerInfo[0].character.CharacterId);
                    Assert.False(worldBoss.IsFightStart);

                    // the fight starts: XiaoYu's report and LinFeng's hits (auto battle) take the boss's HP down
                    Assert.True(TestGame.Until(() => worldBoss.IsFightStart, 30));
                    xiaoYu.Send(new ReqCharatorDamageMessage { CharatorId = 1001, BossHurt = 1000 });
                    TestGame.AutoBattle();
                    ActorBasicState boss = Object.FindObjectsOfType<ActorBasicState>().First(a => a.MiscType == ActorMiscType.FinalBoss);
                    // MaxHealth comes from the HP the event was opened with.
                    Assert.Equal(BossHp, boss.MaxHealth); // the stand-in's, not the monster table's
                    // both see the same HP left, below what XiaoYu's report alone leaves
                    Assert.True(TestGame.Until(() => xiaoYu.Heard<ResWorldBossHPLeftMessage>(m => m.HpLeft == (int)boss.Health && m.HpLeft < BossHp - 1000) != null));
                    // Auto battle is turned off so LinFeng's damage stops growing before his
                    // reward is computed.
                    Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;

                    // XiaoYu's blow kills it: the level is won, LinFeng's damage is paid
                    xiaoYu.Send(new ReqCharatorDamageMessage { CharatorId = 1001, BossHurt = BossHp });
                    Assert.True(TestGame.Until(() => worldBoss.Reward.Count == 1 && !boss.IsAlive && game.Battle.IsBattleSuccess));
                    // Health stops at 0 even though the blow overshot.
                    Assert.Equal(0f, boss.Health);
                    // Integer division drops the remainder; for example, 2599 damage at 100 per
                    // gold adds 25 to the kill gold.
                    int gold = GameServerState.WorldBossKillGold + worldBoss.Damage / GameServerState.WorldBossDamagePerGold;
                    Assert.True(worldBoss.Damage > 0);
                    Assert.Equal(gold, worldBoss.Reward[0].ItemCount);
                    // This holds only if nothing else changed his gold since he was created.
                    Assert.True(TestGame.Until(() => game.MainPlayer.PlayerInfo.Gold == GameServerState.NewPlayerGold + gold));
                    RewardPanel rewardPanel = Object.FindObjectOfType<RewardPanel>();
                    Assert.True(TestGame.Opened(rewardPanel));
                    // The gold reward shows as the item whose id is the Gold attribute.
                    Assert.Equal((int)PlayerAttributeType.Gold, rewardPanel.GetComponentInChildren<ItemIconInfo>().ItemId);
                    TestGame.Click(rewardPanel.transform.Find("btnSubmit"));
                    // The submit leaves the boss level for the Main scene.
                    Assert.True(TestGame.Until(() => levelMgr.CurLevel == levelMgr.MainLevel && Object.FindObjectOfType<MainScenePanel>() != null));
                }
            });
        }

        // the tips that the last click opened
        static string Tips()
        {
            AlertMessage alert = Object.FindObjectOfType<AlertMessage>();
            // This fails if the last click opened no alert.
            Assert.True(TestGame.Opened(alert));
            return alert.labMessage.text;
        }

        // the event menu's world boss entrance
        static WorldBossPrePanel OpenEntrance()
        {
            // Each call goes back through the event menu.
            TestGame.Click(OpenEventMenu().menuList.Find(menu => menu.systemType == SystemType.WorldBoss).btn);
            WorldBossPrePanel entrance = null;
            Assert.True(TestGame.Until(() => (entrance = Object.FindObjectOfType<WorldBossPrePanel>()) != null) && TestGame.Opened(entrance));
            return entrance;
        }

        // the Main scene's challenge button opens the event menu
        static EventMenuPanel OpenEventMenu()
        {
            // In the Main scene the Challenge system button is the one that opens the event menu.
            TestGame.Click(System.Array.Find(Object.FindObjectsOfType<SystemButton>(), b => b.systemType == SystemType.Challenge));
            EventMenuPanel menu = null;
            Assert.True(TestGame.Until(() => (menu = Object.FindObjectOfType<EventMenuPanel>()) != null) && TestGame.Opened(menu));
            return menu;
        }
    }
}
