using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the player-versus-player modes as two players on the stand-in play them
    public class ArenaTests
    {
        // XiaoYu enters the arena first; LinFeng finds her as his opponent, fights her character with auto battle, and the
        // ranks, his times left and her defence record follow the result
        [Fact]
        public void APlayerChallengesAnotherInTheArena()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "xiaoyu", "XiaoYu");
                ArenaMgr arena = Singleton<GameManager>.Instance.ArenaMgr;
                arena.RequestArenaInfo();
                Assert.True(TestGame.Until(() => arena.Rank == 1));
                login = TestGame.Logout();
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                arena.RequestArenaInfo();
                Assert.True(TestGame.Until(() => arena.Rank == 2 && arena.Opponents.Count == 1));
                ArenaOpponentInfo opponent = arena.Opponents[0];
                Assert.Equal("XiaoYu", opponent.PlayerName);
                Assert.Equal(1, opponent.Rank);
                bool? won = null;
                Callback<bool> onFinished = isSuccess => won = isSuccess;
                arena.OnArenaFinishedEvent += onFinished;
                arena.Challenge(opponent.PlayerId);
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Player) == 1 && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
                Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = true;
                Assert.True(PlayerLoop.RunUntil(() => won != null, 3000));
                arena.OnArenaFinishedEvent -= onFinished;
                Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
                ArenaWinController settlement = Object.FindObjectOfType<ArenaWinController>();
                Assert.True(TestGame.Opened(won.Value ? (Component)settlement.winPanel : settlement.losePanel));
                int rank = won.Value ? 1 : 2;
                Assert.True(TestGame.Until(() => arena.Rank == rank && arena.LeftTimes == GameServerState.ArenaTimesADay - 1));
                Assert.Equal(3 - rank, arena.Opponents[0].Rank); // XiaoYu's rank
                Singleton<GameManager>.Instance.Battle.EndBattle(true);
                Assert.True(TestGame.Until(() => Object.FindObjectOfType<MainScenePanel>() != null));
            });
        }

        // a won challenge against a better ranked player swaps the two ranks (a lost one keeps them); the challenges a day run
        // out and the next is refused, as is one against a player who is no opponent; the next day brings the times back
        [Fact]
        public void ArenaRanksSwapOnAWinAndChallengesRunOut()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "xiaoyu", "XiaoYu");
                ArenaMgr arena = Singleton<GameManager>.Instance.ArenaMgr;
                arena.RequestArenaInfo();
                Assert.True(TestGame.Until(() => arena.Rank == 1));
                login = TestGame.Logout();
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                arena.RequestArenaInfo();
                Assert.True(TestGame.Until(() => arena.Opponents.Count == 1));
                long xiaoYu = arena.Opponents[0].PlayerId;
                int refused = 0;
                Callback<int> onRefused = result => refused = result;
                arena.OnChallengeRefusedEvent += onRefused;
                arena.Challenge(Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId);
                Assert.True(TestGame.Until(() => refused == 2));
                bool[] results = { false, true, false, true, true };
                for (int i = 0; i < results.Length; i++)
                {
                    Fight(arena, xiaoYu, results[i]);
                    Assert.True(TestGame.Until(() => arena.LeftTimes == GameServerState.ArenaTimesADay - 1 - i));
                    Assert.Equal(i == 0 ? 2 : 1, arena.Rank);
                    Assert.Equal(i == 0 ? 1 : 2, arena.Opponents[0].Rank);
                }
                refused = 0;
                arena.Challenge(xiaoYu);
                Assert.True(TestGame.Until(() => refused == 1));
                server.NextDay();
                arena.RequestArenaInfo();
                Assert.True(TestGame.Until(() => arena.LeftTimes == GameServerState.ArenaTimesADay));
                arena.OnChallengeRefusedEvent -= onRefused;
            });
        }

        // a challenge whose battle is decided at once (as the level's finish conditions decide it), back to the Main scene
        static void Fight(ArenaMgr arena, long opponentId, bool win)
        {
            bool finished = false;
            Callback<bool> onFinished = isSuccess => finished = true;
            arena.OnArenaFinishedEvent += onFinished;
            arena.Challenge(opponentId);
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
            BattleMgr battle = Singleton<GameManager>.Instance.Battle;
            battle.FinishBattle(win);
            Assert.True(TestGame.Until(() => finished));
            arena.OnArenaFinishedEvent -= onFinished;
            battle.EndBattle(true);
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == levelMgr.MainLevel && Object.FindObjectOfType<MainScenePanel>() != null));
        }
    }
}
