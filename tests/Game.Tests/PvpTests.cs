using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the player-versus-player modes as two players on the stand-in play them
    public class PvpTests
    {
        // XiaoYu enters the arena first; LinFeng finds her as his opponent, fights her character with auto battle, and the
        // ranks, his times left and her defence record follow the result
        [Fact]
        public void APlayerChallengesAnotherInTheArena()
        {
            TestGame.Boot((init, login, server) =>
            {
                ArenaMgr arena = EnterArenaAfterXiaoYu(login);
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
                ArenaMgr arena = EnterArenaAfterXiaoYu(login);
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

        // XiaoYu opens the escort, picks her characters, refreshes her cart's stars (shown lit), takes soul resonances along and
        // starts a transport whose cart moves on the road; LinFeng clicks the cart to rob it (the battle decided at once, as the
        // level's finish conditions decide it) and takes the robbed share; a cart is robbed once
        [Fact]
        public void APlayersCartIsRobbedOnceOnTheEscortRoad()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "xiaoyu", "XiaoYu");
                EscortMgr escort = Singleton<GameManager>.Instance.EscortMgr;
                MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
                server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, "XiaoYu", PlayerAttributeType.Level, 20); // soul resonance opens
                EscortShowTweenPanel cargo = OpenEscort();
                Assert.True(TestGame.Until(() => escort.EscortMainDetailInfo.StarNum == 1 && cargo.starList[0].CustomMaterial == null && cargo.starList[1].CustomMaterial != null));
                Assert.True(escort.RandomSelectCharacters());
                Assert.Equal(escort.EscortCharList, escort.SelectCharacters); // her one character
                TestGame.Click(cargo.onceBtn);
                AlertMessage alert = Object.FindObjectOfType<AlertMessage>();
                Assert.True(TestGame.Opened(alert));
                TestGame.Click(alert.btnYesChoice);
                Assert.True(TestGame.Until(() => escort.EscortMainDetailInfo.StarNum > 1 && player.PlayerInfo.Soul == GameServerState.NewPlayerSoul - escort.EscortMainDetailInfo.OnceCost));
                int star = escort.EscortMainDetailInfo.StarNum;
                Assert.True(TestGame.Until(() => cargo.starList.FindAll(s => s.CustomMaterial == null).Count == star));
                TestGame.Click(cargo.soulResonance);
                SelectSoulResonanceMgr select = Singleton<GameManager>.Instance.SelectSoulResonanceMgr;
                select.Select(1, true);
                select.Select(2, true);
                select.ConfirmSelect(true);
                Assert.Equal(new[] { 1, 2 }, escort.SoulResonanceIds);
                Assert.Equal(2, cargo.selfSoulResonanceIcoList.FindAll(ico => ico.icon.gameObject.activeSelf).Count);
                TestGame.Click(cargo.goEscort);
                long xiaoYu = player.PlayerInfo.PlayerId;
                Assert.True(TestGame.Until(() => escort.GetPlayerIndex(xiaoYu) == 0 && escort.EscortVitRestNum == 1));
                Assert.False(escort.RandomSelectCharacters()); // her only character escorts already
                EscorItem cart = null;
                Assert.True(TestGame.Until(() => (cart = Object.FindObjectOfType<EscorItem>()) != null && cart.PlayerId == xiaoYu));
                float x = cart.transform.position.x;
                Assert.True(TestGame.Until(() => cart.transform.position.x > x)); // the cart moves on the road
                login = TestGame.Logout();
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                OpenEscort();
                Assert.True(TestGame.Until(() => escort.GetPlayerIndex(xiaoYu) == 0 && (cart = Object.FindObjectOfType<EscorItem>()) != null));
                Assert.Equal(star, escort.CargoDetailInfo[0].Info.StarNum);
                TestGame.Click(cart); // no team to rob it with yet
                alert = Object.FindObjectOfType<AlertMessage>();
                Assert.True(TestGame.Opened(alert));
                Assert.Equal(LanUtil.GetLanStr(101534), alert.labMessage.text);
                Assert.True(escort.RandomSelectCharacters());
                bool? won = null;
                Callback<bool> onFinished = isSuccess => won = isSuccess;
                escort.EscortBattleFinishedEvent += onFinished;
                TestGame.Click(cart);
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
                BattleMgr battle = Singleton<GameManager>.Instance.Battle;
                battle.FinishBattle(true);
                Assert.True(TestGame.Until(() => won != null));
                escort.EscortBattleFinishedEvent -= onFinished;
                Assert.True(won.Value);
                int gold = 1000 * (10000 + (star - 1) * GameServerState.EscortStarRatio) / 10000 * GameServerState.EscortRobbedShare / 10000;
                Assert.Equal(gold, escort.RobReward[0].itemCount);
                Assert.True(TestGame.Opened(Object.FindObjectOfType<EscortWinController>().winPanel));
                Assert.True(TestGame.Until(() => player.PlayerInfo.Gold == GameServerState.NewPlayerGold + gold && escort.CargoDetailInfo[0].Info.IsRobbed == 1));
                battle.EndBattle(true);
                Assert.True(TestGame.Until(() => levelMgr.CurLevel == levelMgr.MainLevel && Object.FindObjectOfType<MainScenePanel>() != null));
                int refused = 0;
                Callback<int> onRefused = result => refused = result;
                escort.OnRobRefusedEvent += onRefused;
                escort.ReqCragoDetail(xiaoYu, true);
                Assert.True(TestGame.Until(() => refused == 2));
                escort.OnRobRefusedEvent -= onRefused;
            });
        }

        // the escort panel, opened as a jump to the escort opens it, with its cart's panel
        static EscortShowTweenPanel OpenEscort()
        {
            SceneSingleton<MainSceneUIManager>.Instance.OpenPanel(PanelType.EscortPanel, true);
            EscortPanel panel = null;
            Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<EscortPanel>()) != null));
            Assert.True(TestGame.Opened(panel));
            EscortShowTweenPanel cargo = panel.showTweenPanel.GetComponent<EscortShowTweenPanel>();
            Assert.True(TestGame.Opened(cargo));
            return cargo;
        }

        // XiaoYu enters the arena first (rank 1), then LinFeng (rank 2), who plays on with her as his opponent
        static ArenaMgr EnterArenaAfterXiaoYu(LoginPanel login)
        {
            TestGame.EnterMainAsNewPlayer(login, "xiaoyu", "XiaoYu");
            ArenaMgr arena = Singleton<GameManager>.Instance.ArenaMgr;
            arena.RequestArenaInfo();
            Assert.True(TestGame.Until(() => arena.Rank == 1));
            login = TestGame.Logout();
            TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
            arena.RequestArenaInfo();
            Assert.True(TestGame.Until(() => arena.Rank == 2 && arena.Opponents.Count == 1));
            return arena;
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
