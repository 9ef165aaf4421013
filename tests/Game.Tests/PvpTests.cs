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

        // from the Main scene the challenge button opens the event menu (the modes locked below their open level); LinFeng plays
        // the limit arena, warriors and butterfly against XiaoYu's character: each settlement shows its result, the streak, score
        // and robbed butterflies follow, the limit arena's losses run out and the next challenge is refused
        [Fact]
        public void LimitArenaWarriorsAndButterflyBattlesShowTheirResults()
        {
            TestGame.Boot((init, login, server) =>
            {
                EnterArenaAfterXiaoYu(login);
                GameManager gameMgr = Singleton<GameManager>.Instance;
                PlayerBaseInfo player = gameMgr.MainPlayer.PlayerInfo;
                server.SetPlayerAttribute(player.ServerId, "XiaoYu", PlayerAttributeType.Butterfly, 10);
                EventMenuPanel menu = OpenEventMenu();
                Assert.True(menu.menuList.Find(item => item.systemType == SystemType.LimitArena).labLevelLimit.gameObject.activeSelf);

                LimitArenaMgr limit = gameMgr.LimitArenaMgr;
                limit.RequestInfo();
                Assert.True(TestGame.Until(() => limit.LeftTimes == 3 && limit.ValidCharacterList.Count > 0));
                Battle<LimitArenaWinController>(limit, true, settlement => settlement.winPanel, settlement => settlement.maxWinTimesHistoryPanel);
                Assert.Equal(1, limit.CurMaxWinTimes);
                Assert.Equal(31001, limit.BattleRewards[0].ItemId);
                for (int i = 0; i < 3; i++)
                {
                    Battle<LimitArenaWinController>(limit, false, settlement => settlement.losePanel, settlement => settlement.buttonAreaPanel);
                }
                Assert.True(limit.LeftTimes == 0 && limit.CurMaxWinTimes == 1);
                int refused = 0;
                Callback<int> onRefused = result => refused = result;
                limit.OnChallengeRefusedEvent += onRefused;
                limit.Challenge();
                Assert.True(TestGame.Until(() => refused == 1));
                limit.OnChallengeRefusedEvent -= onRefused;

                WarriorsMgr warriors = gameMgr.WarriorsMgr;
                Battle<WarriorsWinController>(warriors, true, settlement => settlement.winPanel, settlement => settlement.battleTimesPanel);
                Assert.True(warriors.CurScore == GameServerState.WarriorsScore && warriors.PreScore == 0 && warriors.GetCurBattleTimes().win == 1);
                Assert.Equal(GameServerState.WarriorsTimesADay - 1, warriors.LeftTimes);

                Battle<ButterflyWinController>(gameMgr.ButterflyMgr, true, settlement => settlement.winPanel, settlement => settlement.grabButterflyPanel);
                Assert.Equal(2, gameMgr.ButterflyMgr.RobButterflyCount);
                Assert.True(TestGame.Until(() => player.ButterflyCount == 2));
                Assert.Equal("XiaoYu", gameMgr.ButterflyMgr.CurOpponentInfo.PlayerName);
            });
        }

        // LinFeng opens the top arena from the event menu, finds XiaoYu's team in a search and challenges it; the settlement shows
        // the match, his score follows and the record panel lists the match
        [Fact]
        public void TopArenaSearchChallengeScoreAndRecord()
        {
            TestGame.Boot((init, login, server) =>
            {
                EnterArenaAfterXiaoYu(login);
                TopArenaMgr top = Singleton<GameManager>.Instance.TopArenaMgr;
                PlayerBaseInfo player = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
                server.SetPlayerAttribute(player.ServerId, player.PlayerName, PlayerAttributeType.Level, TopArenaMgr.GetTopArenaSetting().OpenLevel);
                TopArenaPanel panel = OpenTopArena();
                Assert.True(TestGame.Opened(panel.searchPanel));
                Assert.Equal("0", panel.searchPanel.labelScore.text);
                TestGame.Click(panel.searchPanel.btnOpponent);
                Assert.True(TestGame.Opened(panel.selectPanel));
                Assert.True(top.HasOpponent && top.OpponentInfo.PlayerName == "XiaoYu" && top.GetCurBattleTimes().undecided == 1);
                Assert.True(panel.selectPanel.oppents[0].gameObject.activeSelf && !panel.selectPanel.oppents[1].gameObject.activeSelf); // her one team
                TestGame.Click(panel.selectPanel.oppents[0].btnSelect);
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
                TopArenaWinController settlement = Object.FindObjectOfType<TopArenaWinController>();
                BattleMgr battle = Singleton<GameManager>.Instance.Battle;
                battle.FinishBattle(true);
                Assert.True(TestGame.Opened(settlement.winPanel) && TestGame.Opened(settlement.battleTimesPanel));
                Assert.True(!top.HasOpponent && top.CurScore == TopArenaMgr.WIN_SCORE && top.PreScore == 0 && top.GetCurBattleTimes().win == 1);
                battle.EndBattle(true);
                Assert.True(TestGame.Until(() => levelMgr.CurLevel == levelMgr.MainLevel && Object.FindObjectOfType<MainScenePanel>() != null));
                panel = OpenTopArena();
                TestGame.Click(panel.btnRecord);
                TopArenaRecordPanel records = null;
                Assert.True(TestGame.Until(() => (records = Object.FindObjectOfType<TopArenaRecordPanel>()) != null));
                Assert.True(TestGame.Opened(records));
                Assert.Equal("1:0", records.wrapRecord.GetComponentInChildren<TopArenaRecordItem>().labelScoreResult.text);
            });
        }

        // the event menu's top arena
        static TopArenaPanel OpenTopArena()
        {
            TestGame.Click(OpenEventMenu().menuList.Find(item => item.systemType == SystemType.TopArena).btn);
            TopArenaPanel panel = null;
            Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<TopArenaPanel>()) != null));
            Assert.True(TestGame.Opened(panel));
            return panel;
        }

        // the Main scene's challenge button opens the event menu
        static EventMenuPanel OpenEventMenu()
        {
            SystemButton challenge = System.Array.Find(Object.FindObjectsOfType<SystemButton>(), b => b.systemType == SystemType.Challenge);
            Assert.True(challenge.gameObject.activeSelf);
            TestGame.Click(challenge);
            EventMenuPanel menu = null;
            Assert.True(TestGame.Until(() => (menu = Object.FindObjectOfType<EventMenuPanel>()) != null));
            Assert.True(TestGame.Opened(menu));
            return menu;
        }

        // a challenge of the mode decided at once (as the level's finish conditions decide it); its settlement shows the result
        // and what follows it, then back to the Main scene
        static void Battle<T>(PvpModeMgr mode, bool win, System.Func<T, Component> result, System.Func<T, Component> next) where T : Component
        {
            mode.Challenge();
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
            T settlement = Object.FindObjectOfType<T>();
            BattleMgr battle = Singleton<GameManager>.Instance.Battle;
            battle.FinishBattle(win);
            Assert.True(TestGame.Opened(settlement) && TestGame.Opened(result(settlement)) && TestGame.Opened(next(settlement)));
            battle.EndBattle(true);
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == levelMgr.MainLevel && Object.FindObjectOfType<MainScenePanel>() != null));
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
