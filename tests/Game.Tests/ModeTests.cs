using System.Collections.Generic;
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
                TestGame.Click(OpenEventMenu().menuList.Find(m => m.systemType == SystemType.Destiny).btn);
                DestinyPanel panel = null;
                Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<DestinyPanel>()) != null));
                Assert.True(TestGame.Opened(panel)); // it asks for the day's destiny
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

        // from the event menu the advance trial panel lists the bosses; the first boss's first trial is won: a time is
        // used, its star and rewards recorded, and the player tops the boss's ranking
        [Fact]
        public void AnAdvanceTrialIsWonFromTheEventMenu()
        {
            TestGame.Boot((init, login, server) =>
            {
                GameManager gm = EnterMainAtLevel(login, server, "Trialer", 20);
                AdvanceTrialMgr trial = gm.AdvanceTrialMgr;
                Assert.Equal(2, trial.LeftFightTimes);
                EventMenuItem menu = OpenEventMenu().menuList.Find(m => m.systemType == SystemType.AdvanceTrial);
                TestGame.Click(menu.btn);
                AdvanceTrialPanel panel = null;
                Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<AdvanceTrialPanel>()) != null));
                Assert.True(TestGame.Opened(panel));
                AdvanceTrialItem[] items = panel.GetComponentsInChildren<AdvanceTrialItem>();
                Assert.True(items[0].bossUnLockRoot.activeSelf && items[1].bossLockRoot.activeSelf); // the second boss needs the first's last trial
                TestGame.Click(items[0]);
                Assert.Equal(1, trial.CurBossId);
                Assert.Equal(101, trial.CurAdvanceTrialId);
                Assert.Equal(StartAdvanceTrialResult.Success, trial.CanStartAdvanceTrial()); // as the battle preparation starts it
                trial.StartAdvanceTrial();
                WinByAutoBattle(() => gm.Battle.IsBattleSuccess);
                BackToMain(gm);
                Assert.True(TestGame.Until(() => trial.LeftFightTimes == 1 && trial.GetRankInfo(1) != null));
                Assert.Equal("Trialer", trial.GetRankInfo(1).PlayerName);
                Assert.Equal(1, trial.GetRewardedStarCount(1));
                Assert.Equal(102, trial.GetNewestAdvanceTrialId(1));
                Assert.False(trial.IsBossPassed(1));
                Assert.True(TestGame.Until(() => gm.ItemMgr.GetItemCount(4) == 2));
            });
        }

        // the memory road's first stage is won with auto battle (its settlement shows the stage's first reward; the road moves
        // on, a time is used); the unlimit boss is beaten with a free time, then mopped with the other: rewards each time, then no more
        [Fact]
        public void MemoryRoadMovesOnAndUnlimitIsWonThenMopped()
        {
            TestGame.Boot((init, login, server) =>
            {
                GameManager gm = EnterMainAtLevel(login, server, "Roader", 30);
                MemoryRoadMgr road = gm.MemoryRoadMgr;
                Assert.Equal(1, road.CurStageId);
                bool? won = null;
                Callback<bool> onFinished = isSuccess => won = isSuccess;
                road.MemoryRoadFinishedEvent += onFinished;
                Assert.Equal(StartMemoryRoadResult.Success, road.CanStartMemoryRoad());
                road.StartMemoryRoad();
                WinByAutoBattle(() => won != null);
                road.MemoryRoadFinishedEvent -= onFinished;
                Assert.True(won.Value);
                Assert.True(TestGame.Opened(Object.FindObjectOfType<MemoryRoadWinController>().rewardItemPanel));
                Assert.Equal(3, road.RewardItems[0].ItemCount);
                Assert.Equal(2, road.CurStageId);
                Assert.Equal(GameServerState.MemoryRoadTimesADay - 1, road.LeftTimes);
                BackToMain(gm);

                UnlimitMgr unlimit = gm.UnlimitMgr;
                unlimit.PrepareUnlimit(3301);
                Assert.Equal(MopUnlimitResult.NeverWinBoss, unlimit.MopUnlimit());
                won = null;
                unlimit.UnlimitFinishedEvent += onFinished;
                Assert.Equal(StartUnlimitResult.Success, unlimit.CanStartUnlimit());
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                unlimit.StartUnlimit();
                Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
                Assert.Equal(1002, levelMgr.GetActorList(Camp.Enemy)[0].Id); // the normal boss, a character
                gm.Battle.FinishBattle(true); // won, as the level's finish conditions decide it
                Assert.True(TestGame.Until(() => won != null));
                unlimit.UnlimitFinishedEvent -= onFinished;
                Assert.True(TestGame.Opened(Object.FindObjectOfType<UnlimitWinController>().rewardItemPanel));
                Assert.Equal(4, unlimit.RewardList[0].ItemId);
                Assert.Null(unlimit.GetSpecialReward()); // a normal boss
                BackToMain(gm);
                Assert.Equal(1, unlimit.CurUnlimitInfo.Pass);
                bool mopped = false;
                Callback onMopped = () => mopped = true;
                unlimit.MopFinishedEvent += onMopped;
                Assert.Equal(MopUnlimitResult.Success, unlimit.MopUnlimit());
                Assert.True(TestGame.Until(() => mopped));
                unlimit.MopFinishedEvent -= onMopped;
                Assert.Equal(4, unlimit.MopRewardList[0].itemId);
                Assert.Equal(0, unlimit.CurUnlimitInfo.FreeTimesLeft);
                Assert.Equal(2, unlimit.CurUnlimitInfo.FightTimes); // the lucky value fills
                Assert.Equal(MopUnlimitResult.CostItemNotEnougn, unlimit.MopUnlimit()); // no free time, no ticket
                Assert.True(TestGame.Until(() => gm.ItemMgr.GetItemCount(4) == 5));
            });
        }

        // who may start: not below the modes' levels, not a locked character or difficulty, not without times (lost fights
        // use them; bought ones give them back); mops only of what was won, with the VIP privilege; a story level not locked
        [Fact]
        public void ModesRefuseStartsWithoutLevelOrTimesAndMopOnlyWhatWasWon()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "rules", "Rules");
                GameManager gm = Singleton<GameManager>.Instance;
                DestinyMgr destiny = gm.DestinyMgr;
                destiny.ReqDestinyInfo();
                Assert.True(TestGame.Until(() => destiny.DestinyInfos.Count == 2));
                Assert.Equal(StartDestinyResult.NotOpen, destiny.CanStartDestiny());
                Assert.Equal(StartMemoryRoadResult.MemoryRoadLocked, gm.MemoryRoadMgr.CanStartMemoryRoad());
                Assert.Equal(StartAdvanceTrialResult.SystemLocked, gm.AdvanceTrialMgr.CanStartAdvanceTrial());
                MissionMgr mission = gm.Mission;
                mission.PrepareLevel(102, LevelDifficulty.Normal);
                Assert.Equal(StartLevelResult.LevelLocked, mission.CanStartLevel()); // the first level was left, not won
                mission.PrepareLevel(101, LevelDifficulty.Normal);
                Assert.Equal(StartLevelResult.Success, mission.CanStartLevel());
                int serverId = Singleton<LoginManager>.Instance.CurServer.id;
                server.SetPlayerAttribute(serverId, "Rules", PlayerAttributeType.Health, 0);
                server.SetPlayerAttribute(serverId, "Rules", PlayerAttributeType.Level, 30);
                Assert.True(TestGame.Until(() => gm.MainPlayer.PlayerInfo.PlayerLevel == 30));
                Assert.Equal(StartLevelResult.NoStamina, mission.CanStartLevel());

                Assert.Equal(StartDestinyResult.HealthNotEnough, destiny.CanStartDestiny());
                destiny.FightDifficult = 2;
                Assert.Equal(StartDestinyResult.DifficultyIsLocked, destiny.CanStartDestiny()); // the first not won yet
                Assert.Equal(StartDestinyResult.VipNotEnough, destiny.MopDestiny());
                destiny.CharacterId = 1002;
                destiny.FightDifficult = 1;
                Assert.Equal(StartDestinyResult.CharacterLock, destiny.CanStartDestiny());
                Assert.Equal(RefreshDestinyResult.NotEnoughTimesRefresh, destiny.ReqDestinyRefresh()); // no VIP refreshes

                AdvanceTrialMgr trial = gm.AdvanceTrialMgr;
                Assert.False(trial.SelectBoss(2)); // locked
                Assert.True(trial.SelectBoss(1));
                for (int times = 2; times > 0; times--)
                {
                    Decide(gm, trial.StartAdvanceTrial, false);
                    Assert.True(TestGame.Until(() => trial.LeftFightTimes == times - 1));
                }
                Assert.Equal(StartAdvanceTrialResult.NoTimes, trial.CanStartAdvanceTrial());
                Assert.Equal(0, trial.GetRewardedStarCount(1)); // lost
                Assert.Equal(BuyAdvanceTrialTimesResult.Success, trial.BuyAdvanceTrialTimes());
                Assert.True(TestGame.Until(() => trial.LeftFightTimes == 1 && gm.MainPlayer.PlayerInfo.Soul == GameServerState.NewPlayerSoul - 10));
                Assert.Equal(20, trial.BuyTimesCost);

                MemoryRoadMgr road = gm.MemoryRoadMgr;
                for (int times = GameServerState.MemoryRoadTimesADay; times > 0; times--)
                {
                    Decide(gm, road.StartMemoryRoad, false);
                    Assert.True(TestGame.Until(() => road.LeftTimes == times - 1));
                }
                Assert.Equal(StartMemoryRoadResult.NoTimes, road.CanStartMemoryRoad());
                Assert.Equal(1, road.CurStageId); // lost: no further

                UnlimitMgr unlimit = gm.UnlimitMgr;
                unlimit.PrepareUnlimit(3301);
                Assert.Equal(MopUnlimitResult.VipNotEnough, unlimit.CanFastMopUnlimit());
            });
        }

        // the Ichigo trial's falling balls: the stand-in drops a ball on each road asked; caught plus balls add their kind to
        // the score, reduction balls take off, bombs cut the run's time: the third ends it and the score is paid in Ichigo currency
        [Fact]
        public void IchigoTrialBallsScoreUntilBombsEndTheRun()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "ichigo", "Ichigo");
                GameManager gm = Singleton<GameManager>.Instance;
                TrialMgr trial = gm.TrialMgr;
                List<RoadBall> balls = null;
                bool over = false;
                Callback<List<RoadBall>, bool, bool, string> onBalls = (list, isTimeBall, isRight, uid) => balls = list;
                Callback onOver = () => over = true;
                trial.RefreshNormalBallEvent += onBalls;
                trial.OnRecieveGameOverEvnet += onOver;
                int score = 0, bombs = 0;
                for (int ask = 0; ask < 100 && bombs < 3; ask++)
                {
                    balls = null;
                    trial.ReqNormalBall(new List<int> { 0, 1, 2 }); // as IchigoTrialBallManager asks each second for the emptied roads
                    Assert.True(TestGame.Until(() => balls != null));
                    Assert.Equal(3, balls.Count);
                    foreach (RoadBall ball in balls)
                    {
                        trial.ReqNormalBallClick(ball.Uid, false);
                        score = ball.BallId <= 4 ? score + ball.BallId : ball.BallId <= 8 ? System.Math.Max(0, score - ball.BallId + 4) : score;
                        if (ball.BallId == 9 && ++bombs == 3) break;
                    }
                }
                Assert.True(TestGame.Until(() => over));
                trial.RefreshNormalBallEvent -= onBalls;
                trial.OnRecieveGameOverEvnet -= onOver;
                Assert.True(TestGame.Until(() => gm.MainPlayer.PlayerInfo.IchigoCurrency == score));
            });
        }

        // the Main scene's challenge button opens the event menu
        static EventMenuPanel OpenEventMenu()
        {
            TestGame.Click(System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == SystemType.Challenge));
            EventMenuPanel menus = null;
            Assert.True(TestGame.Until(() => (menus = Object.FindObjectOfType<EventMenuPanel>()) != null));
            Assert.True(TestGame.Opened(menus));
            return menus;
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

        // a battle decided at once (as its level's finish conditions decide it), back to the Main scene
        static void Decide(GameManager gm, System.Action start, bool win)
        {
            start();
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
            gm.Battle.FinishBattle(win);
            BackToMain(gm);
        }

        static void BackToMain(GameManager gm)
        {
            gm.Battle.EndBattle(true);
            Assert.True(TestGame.Until(() => Object.FindObjectOfType<MainScenePanel>() != null));
        }
    }
}
