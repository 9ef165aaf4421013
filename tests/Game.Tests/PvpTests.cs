using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the player-versus-player modes as two players on the stand-in play them
    public class PvpTests
    {
        // XiaoYu enters the arena first; LinFeng's arena panel shows his rank and times and her as his opponent; he ranks his character
        // up from the character list's board, then clicks her row and his stronger character beats hers with auto battle: the ranks swap,
        // his times left and her defence record follow; after his battle she ranks hers up twice from the board and beats him back
        [Fact]
        public void APlayerChallengesAnotherInTheArena()
        {
            TestGame.Boot((init, login, server) =>
            {
                ArenaPanel panel = EnterArenaAfterXiaoYu(login);
                ArenaMgr arena = Singleton<GameManager>.Instance.ArenaMgr;
                Assert.Equal("Rank 2", panel.labelRank.text);
                Assert.Equal(string.Format(LanUtil.GetLanStr(45), 5), panel.labelLeftTimes.text);
                ArenaOpponent row = panel.opponentGrid.GetComponentInChildren<ArenaOpponent>();
                Assert.Equal("XiaoYu", row.opponentName.text);
                Assert.Equal("Rank 1", row.opponentRank.text);
                // His rank up has to come before the challenge so his character is the stronger
                // one.
                RankUp();
                panel = OpenMode<ArenaPanel>(SystemType.Arena);
                // The reopened panel builds its rows again, so the row is looked up anew rather
                // than reused.
                Assert.True(TestGame.Until(() => (row = panel.opponentGrid.GetComponentInChildren<ArenaOpponent>()) != null));
                bool? won = null;
                Callback<bool> onFinished = isSuccess => won = isSuccess;
                arena.OnArenaFinishedEvent += onFinished;
                TestGame.Click(row);
                PlayToTheEnd(() => won != null);
                arena.OnArenaFinishedEvent -= onFinished;
                Assert.True(won.Value);
                ArenaWinController settlement = Object.FindObjectOfType<ArenaWinController>();
                Assert.True(TestGame.Opened(settlement.winPanel));
                // A won challenge against rank 1 puts him at rank 1 and spends one of the day's
                // times.
                Assert.True(TestGame.Until(() => arena.Rank == 1 && arena.LeftTimes == GameServerState.ArenaTimesADay - 1));
                panel = LeaveSettlement<ArenaPanel>(settlement.buttonAreaPanel); // back to the arena
                // 4 is the 5 shown at the start less this one challenge.
                Assert.True(TestGame.Until(() => panel.labelRank.text == "Rank 1" && panel.labelLeftTimes.text == string.Format(LanUtil.GetLanStr(45), 4)));
                // The opponent row now shows XiaoYu at the rank he gave up.
                Assert.Equal("Rank 2", panel.opponentGrid.GetComponentInChildren<ArenaOpponent>().opponentRank.text); // XiaoYu's rank
                // XiaoYu's defence record
                login = TestGame.Logout();
                login.userName.value = "xiaoyu";
                login.passWord.value = "secret";
                TestGame.Click(login.loginButton);
                TestGame.LeaveFirstLevel(); // she lost it, as a new player does
                panel = OpenMode<ArenaPanel>(SystemType.Arena);
                ArenaDefendItem defend = null;
                Assert.True(TestGame.Until(() => (defend = panel.defendGrid.GetComponentInChildren<ArenaDefendItem>()) != null));
                Assert.Equal("LinFeng challenged you", defend.opponentName.text);
                Assert.Equal("Defense lost", defend.bSuccesLabel.text);
                PlayerBaseInfo player = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
                // With 1500 gold she can afford two rank ups.
                server.SetPlayerAttribute(player.ServerId, "XiaoYu", PlayerAttributeType.Gold, 1500); // the operators' gift: two rank ups' gold
                // The gold is set on the server side, so the test waits until the client's copy
                // shows it.
                Assert.True(TestGame.Until(() => player.Gold == 1500));
                RankUp(); // after his battle, twice: hers now the stronger
                RankUp();
                panel = OpenMode<ArenaPanel>(SystemType.Arena);
                // Her opponent row has to be LinFeng before she clicks it.
                Assert.True(TestGame.Until(() => (row = panel.opponentGrid.GetComponentInChildren<ArenaOpponent>()) != null && row.opponentName.text == "LinFeng"));
                won = null;
                arena.OnArenaFinishedEvent += onFinished;
                TestGame.Click(row);
                PlayToTheEnd(() => won != null);
                arena.OnArenaFinishedEvent -= onFinished;
                Assert.True(won.Value);
                Assert.True(TestGame.Until(() => arena.Rank == 1));
            });
        }

        // from the arena panel, a won challenge against a better ranked player swaps the two ranks (a lost one keeps them); the
        // challenges a day run out and the next is refused, as is one against a player who is no opponent; the next day brings the
        // times back
        [Fact]
        public void ArenaRanksSwapOnAWinAndChallengesRunOut()
        {
            TestGame.Boot((init, login, server) =>
            {
                EnterArenaAfterXiaoYu(login);
                ArenaMgr arena = Singleton<GameManager>.Instance.ArenaMgr;
                int refused = 0;
                Callback<int> onRefused = result => refused = result;
                arena.OnChallengeRefusedEvent += onRefused;
                arena.Challenge(Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId);
                // Her own player id is no opponent, and the challenge comes back through the
                // refusal event with result 2.
                Assert.True(TestGame.Until(() => refused == 2));
                arena.OnChallengeRefusedEvent -= onRefused;
                // Lose, win, lose, win, win. These five take all the day's times that the panel
                // showed at the start of the arena test.
                bool[] results = { false, true, false, true, true };
                for (int i = 0; i < results.Length; i++)
                {
                    ArenaPanel panel = Fight(results[i]);
                    // After challenge i (counting from 0), ArenaTimesADay - 1 - i are left. A lost
                    // challenge spends a time too.
                    Assert.True(TestGame.Until(() => panel.labelLeftTimes.text == string.Format(LanUtil.GetLanStr(45), GameServerState.ArenaTimesADay - 1 - i)));
                    // Only the win at i == 1 swaps the ranks. Once he is rank 1, his opponent is
                    // ranked worse, so later wins and losses keep the ranks.
                    Assert.Equal(i == 0 ? "Rank 2" : "Rank 1", panel.labelRank.text);
                    Assert.Equal(i == 0 ? "Rank 1" : "Rank 2", panel.opponentGrid.GetComponentInChildren<ArenaOpponent>().opponentRank.text);
                }
                ArenaPanel arenaPanel = OpenMode<ArenaPanel>(SystemType.Arena);
                // All the day's times are spent, so this click has to bring up the refusal alert.
                TestGame.Click(arenaPanel.opponentGrid.GetComponentInChildren<ArenaOpponent>()); // a sixth challenge today
                AlertMessage alert = null;
                Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null) && TestGame.Opened(alert));
                Assert.Equal(LanUtil.GetLanStr(2506), alert.labMessage.text);
                server.NextDay();
                arenaPanel = OpenMode<ArenaPanel>(SystemType.Arena);
                // After NextDay the full daily count is back.
                Assert.True(TestGame.Until(() => arenaPanel.labelLeftTimes.text == string.Format(LanUtil.GetLanStr(45), GameServerState.ArenaTimesADay)));
            });
        }

        // XiaoYu opens the escort from the event menu, picks her character in the character select panel beside it (shown in the heads),
        // refreshes her cart's stars (shown lit), picks the soul resonances to take along and starts a transport whose cart moves on the road;
        // LinFeng picks at random and clicks the cart to rob it (the battle decided at once, as the level's finish conditions decide it) and
        // takes the robbed share; back in the escort, a cart is robbed once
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
                // A lit star has no custom material. At one star only the first is lit.
                Assert.True(TestGame.Until(() => escort.EscortMainDetailInfo.StarNum == 1 && cargo.starList[0].CustomMaterial == null && cargo.starList[1].CustomMaterial != null));
                SelectCharacterPanel heads = null; // the character select panel beside it: her characters, picked by hand
                Assert.True(TestGame.Until(() => (heads = Object.FindObjectOfType<SelectCharacterPanel>()) != null && TestGame.Opened(heads)));
                TestGame.Click(heads.headGrid.GetComponentsInChildren<SelectHeadInfo>(true).First(head => head.Info.CharId == 1001));
                Assert.Equal(new[] { 1001 }, escort.SelectCharacters); // her one character
                Assert.Equal(new[] { 1001, 0, 0 }, cargo.selectCharacter.headList.ConvertAll(head => head.CharacterId));
                TestGame.Click(cargo.onceBtn);
                AlertMessage alert = Object.FindObjectOfType<AlertMessage>();
                Assert.True(TestGame.Opened(alert));
                TestGame.Click(alert.btnYesChoice);
                // The refresh has to raise the stars and take exactly OnceCost off a new player's
                // soul.
                Assert.True(TestGame.Until(() => escort.EscortMainDetailInfo.StarNum > 1 && player.PlayerInfo.Soul == GameServerState.NewPlayerSoul - escort.EscortMainDetailInfo.OnceCost));
                int star = escort.EscortMainDetailInfo.StarNum;
                // The panel lights as many stars as the cargo now has.
                Assert.True(TestGame.Until(() => cargo.starList.FindAll(s => s.CustomMaterial == null).Count == star));
                TestGame.Click(cargo.soulResonance);
                SoulResonanceSelectPanel select = null;
                Assert.True(TestGame.Until(() => (select = Object.FindObjectOfType<SoulResonanceSelectPanel>()) != null) && TestGame.Opened(select));
                // Only the toggles of her unlocked resonances are shown, three at level 20.
                Assert.Equal(3, select.toggleList.FindAll(toggle => toggle.gameObject.activeSelf).Count); // her unlocked ones
                TestGame.Click(select.toggleList[0]);
                TestGame.Click(select.toggleList[1]);
                TestGame.Click(select.btnConfirm);
                // The first two toggles map to resonance ids 1 and 2.
                Assert.Equal(new[] { 1, 2 }, escort.SoulResonanceIds);
                Assert.Equal(2, cargo.selfSoulResonanceIcoList.FindAll(ico => ico.icon.gameObject.activeSelf).Count);
                Assert.True(TestGame.Until(() => !select.GetComponent<OpenClosePanel>().IsOpened));
                TestGame.Click(cargo.soulResonance); // opened again, the escort's choice stands ticked
                Assert.True(TestGame.Opened(select));
                Assert.Equal(new[] { true, true, false }, select.toggleList.GetRange(0, 3).ConvertAll(toggle => toggle.value));
                TestGame.Click(select.btnConfirm);
                Assert.Equal(new[] { 1, 2 }, escort.SoulResonanceIds);
                TestGame.Click(cargo.goEscort);
                long xiaoYu = player.PlayerInfo.PlayerId;
                // She has to be the first player in the escort list before the cart is looked for.
                Assert.True(TestGame.Until(() => escort.GetPlayerIndex(xiaoYu) == 0 && escort.EscortVitRestNum == 1));
                TestGame.Click(cargo.selectCharacter.btnRandom); // her only character escorts already
                Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null) && TestGame.Opened(alert));
                Assert.Equal(LanUtil.GetLanStr(101524), alert.labMessage.text);
                EscorItem cart = null;
                // The cart found has to be hers, since the scene could hold others.
                Assert.True(TestGame.Until(() => (cart = Object.FindObjectOfType<EscorItem>()) != null && cart.PlayerId == xiaoYu));
                float x = cart.transform.position.x;
                // Checking that the cart moves sets a moving cart apart from one that is only
                // placed.
                Assert.True(TestGame.Until(() => cart.transform.position.x > x)); // the cart moves on the road
                TestGame.Click(Object.FindObjectOfType<EscortPanel>().transform.Find("backBtn")); // the select panel goes with the escort
                Assert.True(TestGame.Until(() => !heads.GetComponent<OpenClosePanel>().IsOpened));
                login = TestGame.Logout();
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", PlayerAttributeType.Level, 10); // the escort opens
                // The escort's menu item follows the client's level, so the level change has to
                // arrive first.
                Assert.True(TestGame.Until(() => player.PlayerInfo.PlayerLevel == 10));
                cargo = OpenEscort();
                Assert.True(TestGame.Until(() => escort.GetPlayerIndex(xiaoYu) == 0 && (cart = Object.FindObjectOfType<EscorItem>()) != null));
                // He sees her cart with the stars she refreshed to.
                Assert.Equal(star, escort.CargoDetailInfo[0].Info.StarNum);
                // He has picked no characters yet, so the rob is refused with an alert instead of
                // a battle.
                TestGame.Click(cart); // no team to rob it with yet
                alert = Object.FindObjectOfType<AlertMessage>();
                Assert.True(TestGame.Opened(alert));
                Assert.Equal(LanUtil.GetLanStr(101534), alert.labMessage.text);
                TestGame.Click(cargo.selectCharacter.btnRandom); // his pick at random, shown in the heads
                Assert.Equal(new[] { 1001 }, escort.SelectCharacters);
                Assert.Equal(new[] { 1001, 0, 0 }, cargo.selectCharacter.headList.ConvertAll(head => head.CharacterId));
                bool? won = null;
                Callback<bool> onFinished = isSuccess => won = isSuccess;
                escort.EscortBattleFinishedEvent += onFinished;
                TestGame.Click(cart);
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                // FinishBattle only acts on a battle that exists, so the test waits for the arena
                // level and its one enemy first.
                Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
                BattleMgr battle = Singleton<GameManager>.Instance.Battle;
                battle.FinishBattle(true);
                Assert.True(TestGame.Until(() => won != null));
                escort.EscortBattleFinishedEvent -= onFinished;
                Assert.True(won.Value);
                // Each / truncates and works left to right. For example, with star 3, a ratio of
                // 1000 and a share of 2000: 1000 * 12000 / 10000 = 1200, then 1200 * 2000 / 10000
                // = 240.
                int gold = 1000 * (10000 + (star - 1) * GameServerState.EscortStarRatio) / 10000 * GameServerState.EscortRobbedShare / 10000;
                Assert.Equal(gold, escort.RobReward[0].itemCount);
                EscortWinController settlement = Object.FindObjectOfType<EscortWinController>();
                Assert.True(TestGame.Opened(settlement.winPanel));
                // His gold is a new player's gold plus the share, and her cargo is marked robbed.
                Assert.True(TestGame.Until(() => player.PlayerInfo.Gold == GameServerState.NewPlayerGold + gold && escort.CargoDetailInfo[0].Info.IsRobbed == 1));
                Assert.True(TestGame.Opened(settlement.buttonAreaPanel));
                TestGame.Click(settlement.buttonAreaPanel.okBtn); // back to the escort, where her robbed cart is refused
                Assert.True(TestGame.Until(() => levelMgr.CurLevel == levelMgr.MainLevel && (cart = Object.FindObjectOfType<EscorItem>()) != null && cart.PlayerId == xiaoYu));
                // One frame passes after the cart is found and before it takes the click.
                PlayerLoop.Update();
                TestGame.Click(cart);
                // A cart already robbed refuses a second rob with its own alert.
                Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null && TestGame.Opened(alert) && alert.labMessage.text == LanUtil.GetLanStr(101528)));
            });
        }

        // the event menu's escort panel, with its cart's panel
        static EscortShowTweenPanel OpenEscort()
        {
            EscortPanel panel = OpenMode<EscortPanel>(SystemType.Escort);
            EscortShowTweenPanel cargo = panel.showTweenPanel.GetComponent<EscortShowTweenPanel>();
            Assert.True(TestGame.Opened(cargo));
            return cargo;
        }

        // from the Main scene the challenge button opens the event menu (the modes locked below their open level); LinFeng plays
        // the limit arena, warriors and butterfly from their panels against XiaoYu's character, his ranked up beating hers by auto battle
        // (the limit arena's losses lost at once): each settlement shows its result, the panels show the streak, score and robbed butterflies that follow, the limit arena's losses run out and the next challenge is refused;
        // XiaoYu, in after him with no opponent, sees no butterfly counts
        [Fact]
        public void LimitArenaWarriorsAndButterflyBattlesShowTheirResults()
        {
            TestGame.Boot((init, login, server) =>
            {
                EnterArenaAfterXiaoYu(login);
                RankUp(); // his character stronger than hers
                GameManager gameMgr = Singleton<GameManager>.Instance;
                PlayerBaseInfo player = gameMgr.MainPlayer.PlayerInfo;
                server.SetPlayerAttribute(player.ServerId, "XiaoYu", PlayerAttributeType.Butterfly, 10);
                // Below level 10 the limit arena's item shows its level limit.
                EventMenuItem locked = OpenEventMenu().menuList.Find(item => item.systemType == SystemType.LimitArena);
                Assert.True(locked.labLevelLimit.gameObject.activeSelf);
                TestGame.Click(locked.btn);
                AlertMessage alert = Object.FindObjectOfType<AlertMessage>();
                Assert.True(TestGame.Opened(alert));
                Assert.Equal("The limit arena opens at level 10.", alert.labMessage.text);
                server.SetPlayerAttribute(player.ServerId, "LinFeng", PlayerAttributeType.Level, 10);
                // The test waits for the client to see level 10 before the item is tried again.
                Assert.True(TestGame.Until(() => player.PlayerLevel == 10));

                LimitArenaMgr limit = gameMgr.LimitArenaMgr;
                LimitArenaPanel limitPanel = OpenMode<LimitArenaPanel>(SystemType.LimitArena);
                // The mode starts with 3 times and a list of characters he can fight with.
                Assert.True(TestGame.Until(() => limitPanel.labelLeftTimes.text == string.Format(LanUtil.GetLanStr(45), 3) && limit.ValidCharacterList.Count > 0));
                Assert.Equal("No opponent has been matched yet.", limitPanel.labelOpponent.text);
                Battle<LimitArenaWinController>(limitPanel.btnChallenge, true, settlement => settlement.winPanel, settlement => settlement.maxWinTimesHistoryPanel);
                // The win's first reward item is 31001.
                Assert.Equal(31001, limit.BattleRewards[0].ItemId);
                limitPanel = OpenMode<LimitArenaPanel>(SystemType.LimitArena);
                Assert.True(TestGame.Until(() => limitPanel.prepareInfo.selfInfo.text == "Best wins: 1" && limitPanel.labelOpponent.text == "Opponent: XiaoYu"));
                // Three losses bring the times from 3 to 0, so the win before them took none. The
                // best wins stay at 1.
                for (int i = 0; i < 3; i++)
                {
                    Battle<LimitArenaWinController>(OpenMode<LimitArenaPanel>(SystemType.LimitArena).btnChallenge, false, settlement => settlement.losePanel, settlement => settlement.buttonAreaPanel);
                }
                limitPanel = OpenMode<LimitArenaPanel>(SystemType.LimitArena);
                Assert.True(TestGame.Until(() => limitPanel.labelLeftTimes.text == string.Format(LanUtil.GetLanStr(45), 0) && limitPanel.prepareInfo.selfInfo.text == "Best wins: 1"));
                TestGame.Click(limitPanel.btnChallenge);
                Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null) && TestGame.Opened(alert));
                Assert.Equal(LanUtil.GetLanStr(2506), alert.labMessage.text);

                WarriorsMgr warriors = gameMgr.WarriorsMgr;
                Battle<WarriorsWinController>(OpenMode<WarriorsPanel>(SystemType.Warriors).btnChallenge, true, settlement => settlement.winPanel, settlement => settlement.battleTimesPanel);
                // The score right after one win equals WarriorsScore.
                Assert.Equal(GameServerState.WarriorsScore, warriors.CurScore); // (PreScore follows the info the reopened panel asks for)
                WarriorsPanel warriorsPanel = OpenMode<WarriorsPanel>(SystemType.Warriors);
                // The reopened panel shows the score and one win with no losses.
                Assert.True(TestGame.Until(() => warriorsPanel.labelScore.text == "Score " + GameServerState.WarriorsScore && warriorsPanel.labelBattleTimes.text == "1 won, 0 lost"));
                Assert.Equal(string.Format(LanUtil.GetLanStr(45), GameServerState.WarriorsTimesADay - 1), warriorsPanel.labelLeftTimes.text);

                Battle<ButterflyWinController>(OpenMode<ButterflyPanel>(SystemType.Butterfly).btnChallenge, true, settlement => settlement.winPanel, settlement => settlement.grabButterflyPanel);
                // He robs 2 of her 10 butterflies, and his own count follows.
                Assert.Equal(2, gameMgr.ButterflyMgr.RobButterflyCount);
                Assert.True(TestGame.Until(() => player.ButterflyCount == 2));
                ButterflyPanel butterflyPanel = OpenMode<ButterflyPanel>(SystemType.Butterfly);
                Assert.True(TestGame.Until(() => butterflyPanel.labelOpponent.text == "Opponent: XiaoYu" && butterflyPanel.prepareInfo.selfInfo.text == "2"));
                Assert.Equal("10", butterflyPanel.prepareInfo.enemyInfo.text); // hers before the robbery

                // XiaoYu back in, with no opponent yet: her butterfly screen shows no counts
                login = TestGame.Logout();
                login.userName.value = "xiaoyu";
                login.passWord.value = "secret";
                TestGame.Click(login.loginButton);
                TestGame.LeaveFirstLevel();
                // She has to reach level 10 before the butterfly mode opens to her.
                server.SetPlayerAttribute(player.ServerId, "XiaoYu", PlayerAttributeType.Level, 10);
                Assert.True(TestGame.Until(() => gameMgr.MainPlayer.PlayerInfo.PlayerLevel == 10));
                butterflyPanel = OpenMode<ButterflyPanel>(SystemType.Butterfly);
                Assert.True(TestGame.Until(() => butterflyPanel.labelOpponent.text == "No opponent has been matched yet."));
                // With no opponent, the counts panel stays hidden.
                Assert.False(butterflyPanel.prepareInfo.gameObject.activeSelf);
            });
        }

        // LinFeng opens the top arena from the event menu, finds XiaoYu's team in a search, picks it and fights it from the battle
        // preparation; the settlement shows the match, his score follows and the record panel lists the match
        [Fact]
        public void TopArenaSearchChallengeScoreAndRecord()
        {
            TestGame.Boot((init, login, server) =>
            {
                EnterArenaAfterXiaoYu(login);
                TopArenaMgr top = Singleton<GameManager>.Instance.TopArenaMgr;
                PlayerBaseInfo player = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
                // His level is raised to the mode's open level, so the menu item opens.
                server.SetPlayerAttribute(player.ServerId, player.PlayerName, PlayerAttributeType.Level, TopArenaMgr.GetTopArenaSetting().OpenLevel);
                Assert.True(TestGame.Until(() => player.PlayerLevel == TopArenaMgr.GetTopArenaSetting().OpenLevel)); // the menu item opens with the level
                TopArenaPanel panel = OpenMode<TopArenaPanel>(SystemType.TopArena);
                Assert.True(TestGame.Opened(panel.searchPanel));
                Assert.Equal("0", panel.searchPanel.labelScore.text);
                TestGame.Click(panel.searchPanel.btnOpponent);
                Assert.True(TestGame.Opened(panel.selectPanel));
                // The search finds XiaoYu and adds one undecided match until it is fought.
                Assert.True(top.HasOpponent && top.OpponentInfo.PlayerName == "XiaoYu" && top.GetCurBattleTimes().undecided == 1);
                // She has one team, so only the first slot is shown.
                Assert.True(panel.selectPanel.oppents[0].gameObject.activeSelf && !panel.selectPanel.oppents[1].gameObject.activeSelf); // her one team
                TestGame.Click(panel.selectPanel.oppents[0].btnSelect);
                MulitipleBattlePanel prepare = null;
                Assert.True(TestGame.Until(() => (prepare = Object.FindObjectOfType<MulitipleBattlePanel>()) != null) && TestGame.Opened(prepare));
                Assert.Equal("XiaoYu", prepare.enemyInfoShow.nameLab.text);
                Assert.Equal("LinFeng", prepare.selfInfoShow.nameLab.text);
                TestGame.Click(prepare.btnFight);
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                // FinishBattle is called only once the arena level holds its one enemy.
                Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
                TopArenaWinController settlement = Object.FindObjectOfType<TopArenaWinController>();
                BattleMgr battle = Singleton<GameManager>.Instance.Battle;
                battle.FinishBattle(true);
                Assert.True(TestGame.Opened(settlement.winPanel) && TestGame.Opened(settlement.battleTimesPanel));
                // The win clears the opponent and moves the score from 0 to WIN_SCORE.
                Assert.True(!top.HasOpponent && top.CurScore == TopArenaMgr.WIN_SCORE && top.PreScore == 0 && top.GetCurBattleTimes().win == 1);
                panel = LeaveSettlement<TopArenaPanel>(settlement.buttonAreaPanel);
                TestGame.Click(panel.btnRecord);
                TopArenaRecordPanel records = null;
                Assert.True(TestGame.Until(() => (records = Object.FindObjectOfType<TopArenaRecordPanel>()) != null));
                Assert.True(TestGame.Opened(records));
                // The record lists the single won match as 1:0.
                Assert.Equal("1:0", records.wrapRecord.GetComponentInChildren<TopArenaRecordItem>().labelScoreResult.text);
            });
        }

        // the player ranks his fighting character up from the character list's board (its cost within a new player's gold) and
        // closes the list
        static void RankUp()
        {
            TestGame.Click(System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(), b => b.systemType == SystemType.Character));
            SelectCharacterPanel1 list = null;
            Assert.True(TestGame.Until(() => (list = Object.FindObjectOfType<SelectCharacterPanel1>()) != null && TestGame.Opened(list)));
            MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
            Character character = player.GetCharacterById(Singleton<GameManager>.Instance.Mission.FightingCharacter);
            int stage = character.Stage;
            TestGame.Click(list.boardRoot.GetComponent<CharacterRankUpPanel>().btnRankUp);
            // Stage is read before the click, so the test waits for exactly one stage more.
            Assert.True(TestGame.Until(() => character.Stage == stage + 1));
            TestGame.Click(list.transform.Find("closeBtn"));
            Assert.True(TestGame.Until(() => !list.GetComponent<OpenClosePanel>().IsOpened));
        }

        // the challenged battle's level, where each side's character comes in and the player's fights with auto battle until the end
        static void PlayToTheEnd(System.Func<bool> finished)
        {
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Player) == 1 && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
            TestGame.AutoBattle();
            // The battle has to finish within the frame cap that RunUntil is given.
            Assert.True(PlayerLoop.RunUntil(finished, 3000));
            // Auto battle is switched off so the next battle does not start under it.
            Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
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

        // a challenge from the mode's panel, won by the stronger player's auto battle, or lost at once (as the level's finish conditions
        // decide it); its settlement shows the result and what follows it, then back to the Main scene
        static void Battle<T>(UIButton challenge, bool win, System.Func<T, Component> result, System.Func<T, Component> next) where T : Component
        {
            TestGame.Click(challenge);
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
            // The settlement is looked up while the level is loaded and before the battle ends, so
            // its panels can be checked after.
            T settlement = Object.FindObjectOfType<T>();
            BattleMgr battle = Singleton<GameManager>.Instance.Battle;
            if (win)
            {
                bool? won = null;
                Callback<bool> onFinished = isSuccess => won = isSuccess;
                // Subscribing before the battle runs makes sure its finish event is not missed.
                battle.OnBattleFinishedEvent += onFinished;
                PlayToTheEnd(() => won != null);
                battle.OnBattleFinishedEvent -= onFinished;
                Assert.True(won.Value);
            }
            else
            {
                battle.FinishBattle(false);
            }
            Assert.True(TestGame.Opened(settlement) && TestGame.Opened(result(settlement)) && TestGame.Opened(next(settlement)));
            // Passing true to GetComponentInChildren also finds the buttons while they are still
            // hidden.
            LeaveSettlement<MainScenePanel>(settlement.GetComponentInChildren<ButtonAreaPanel>(true));
        }

        // the settlement's panels clicked on, those that close by a click (their EnableCloseTrigger), until its buttons show, whose OK
        // goes back to the Main scene and the mode's panel
        static T LeaveSettlement<T>(ButtonAreaPanel buttons) where T : Component
        {
            Assert.True(TestGame.Until(() =>
            {
                foreach (OpenClosePanel shown in buttons.transform.parent.GetComponentsInChildren<OpenClosePanel>())
                {
                    // Any component with an EnableCloseTrigger property counts, found by name
                    // through reflection, since several panel types carry it.
                    MonoBehaviour part = shown.GetComponents<MonoBehaviour>().FirstOrDefault(each => each.GetType().GetProperty("EnableCloseTrigger") != null);
                    // Only open panels whose trigger is enabled are clicked. The others wait for
                    // the buttons.
                    if (shown.IsOpened && part != null && (bool)part.GetType().GetProperty("EnableCloseTrigger").GetValue(part)) TestGame.Click(shown.transform.Find("closeTrigger"));
                }
                // This is polled again each frame until the buttons' panel is opened.
                return buttons.OpenClosePanel.IsOpened;
            }));
            // The buttons get one frame after opening before OK is clicked.
            PlayerLoop.Update();
            TestGame.Click(buttons.okBtn);
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            T panel = null;
            // OK has to bring back the Main level with the mode's panel opened.
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == levelMgr.MainLevel && (panel = Object.FindObjectOfType<T>()) != null && TestGame.Opened(panel)));
            return panel;
        }

        // XiaoYu enters the arena first (rank 1), then LinFeng (rank 2), each opening its panel, where he plays on with her as his opponent
        static ArenaPanel EnterArenaAfterXiaoYu(LoginPanel login)
        {
            TestGame.EnterMainAsNewPlayer(login, "xiaoyu", "XiaoYu");
            ArenaMgr arena = Singleton<GameManager>.Instance.ArenaMgr;
            OpenMode<ArenaPanel>(SystemType.Arena);
            // She enters first, so she holds rank 1. He enters second and is ranked 2 with her as
            // his opponent.
            Assert.True(TestGame.Until(() => arena.Rank == 1));
            login = TestGame.Logout();
            TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
            ArenaPanel panel = OpenMode<ArenaPanel>(SystemType.Arena);
            Assert.True(TestGame.Until(() => arena.Rank == 2 && panel.opponentGrid.GetComponentInChildren<ArenaOpponent>() != null));
            return panel;
        }

        // the event menu's mode: its panel
        static T OpenMode<T>(SystemType mode) where T : Component
        {
            // The event menu is opened anew each time, because the earlier panel or settlement
            // closed it.
            TestGame.Click(OpenEventMenu().menuList.Find(item => item.systemType == mode).btn);
            T panel = null;
            Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<T>()) != null));
            Assert.True(TestGame.Opened(panel));
            return panel;
        }

        // a challenge of the first opponent in the arena panel, its battle decided at once (as the level's finish conditions decide
        // it), back by the settlement's OK to the arena panel
        static ArenaPanel Fight(bool win)
        {
            ArenaMgr arena = Singleton<GameManager>.Instance.ArenaMgr;
            ArenaPanel panel = OpenMode<ArenaPanel>(SystemType.Arena);
            ArenaOpponent row = null;
            Assert.True(TestGame.Until(() => (row = panel.opponentGrid.GetComponentInChildren<ArenaOpponent>()) != null));
            bool finished = false;
            // A lost battle counts as finished too, whatever its result.
            Callback<bool> onFinished = isSuccess => finished = true;
            arena.OnArenaFinishedEvent += onFinished;
            TestGame.Click(row);
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            // FinishBattle is called only once the level and its enemy are in.
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
            BattleMgr battle = Singleton<GameManager>.Instance.Battle;
            battle.FinishBattle(win);
            Assert.True(TestGame.Until(() => finished));
            arena.OnArenaFinishedEvent -= onFinished;
            return LeaveSettlement<ArenaPanel>(Object.FindObjectOfType<ArenaWinController>().buttonAreaPanel);
        }
    }
}
