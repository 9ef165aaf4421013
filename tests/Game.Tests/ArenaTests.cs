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
    }
}
