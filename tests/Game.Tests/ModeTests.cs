using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the single-player modes beside the story levels as a player plays them: each battle starts through its manager,
    // auto battle wins it, the stand-in records it and pays, the mode's settlement shows the rewards
    public class ModeTests
    {
        // a level 20 player fights his character's first destiny difficulty: won, it pays its items and health, the
        // character is done for the day and the next difficulty opens
        [Fact]
        public void ADestinyDifficultyIsWonOnceADayAndOpensTheNext()
        {
            TestGame.Boot((init, login, server) =>
            {
                GameManager gm = EnterMainAtLevel(login, server, "Destiny", 20);
                DestinyMgr destiny = gm.DestinyMgr;
                destiny.ReqDestinyInfo();
                Assert.True(TestGame.Until(() => destiny.DestinyInfos.Count == 2));
                Assert.Equal(1001, destiny.CharacterId);
                Assert.Equal(1, destiny.FightDifficult);
                Assert.Equal(StartDestinyResult.Success, destiny.CanStartDestiny());
                gm.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.Destiny, 1001, 2001, null); // as the destiny panel prepares it
                bool? won = null;
                Callback<bool> onFinished = isSuccess => won = isSuccess;
                destiny.DestinyFinishedEvent += onFinished;
                destiny.StartDestiny();
                WinByAutoBattle(() => won != null);
                destiny.DestinyFinishedEvent -= onFinished;
                Assert.True(won.Value);
                DestinyWinController settlement = Object.FindObjectOfType<DestinyWinController>();
                Assert.True(TestGame.Opened(settlement.rewardItemPanel));
                Assert.Equal(4, destiny.RewardItems[0].ItemId);
                Assert.Equal(2, destiny.RewardItems[0].ItemCount);
                BackToMain(gm);
                Assert.True(TestGame.Until(() => destiny.GetDestinyInfo(1001).LastDifficulty == 1 && gm.ItemMgr.GetItemCount(4) == 2));
                Assert.Equal(GameServerState.NewPlayerHealth - 6, gm.MainPlayer.PlayerInfo.Health);
                Assert.Equal(2, DestinyMgr.GetNewDifficulty(destiny.GetDestinyInfo(1001)));
                Assert.Equal(StartDestinyResult.IsFinished, destiny.CanStartDestiny()); // once a day
            });
        }

        internal static GameManager EnterMainAtLevel(LoginPanel login, GameServer server, string name, int level)
        {
            TestGame.EnterMainAsNewPlayer(login, name.ToLower(), name);
            GameManager gm = Singleton<GameManager>.Instance;
            server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, name, PlayerAttributeType.Level, level);
            Assert.True(TestGame.Until(() => gm.MainPlayer.PlayerInfo.PlayerLevel == level));
            return gm;
        }

        // the mode's battle level comes up with both sides; auto battle fights it out
        static void WinByAutoBattle(System.Func<bool> finished)
        {
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Player) == 1 && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
            Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = true;
            Assert.True(PlayerLoop.RunUntil(finished, 3000));
            Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
        }

        static void BackToMain(GameManager gm)
        {
            gm.Battle.EndBattle(true);
            Assert.True(TestGame.Until(() => Object.FindObjectOfType<MainScenePanel>() != null));
        }
    }
}
