using System.Linq;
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
            // Each test boots its own game, with a login panel and a server it can change.
            TestGame.Boot((init, login, server) =>
            {
                // A new player is below the destiny's level (see the rules test); level 20 opens
                // it.
                GameManager gm = EnterMainAtLevel(login, server, "Destiny", 20);
                DestinyMgr destiny = gm.DestinyMgr;
                TestGame.Click(OpenEventMenu().menuList.Find(m => m.systemType == SystemType.Destiny).btn);
                DestinyPanel panel = null;
                Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<DestinyPanel>()) != null));
                Assert.True(TestGame.Opened(panel)); // it asks for the day's destiny
                // One destiny info per character; 1001 and 1002 are the two used here.
                Assert.True(TestGame.Until(() => destiny.DestinyInfos.Count == 2));
                Assert.Equal(1001, destiny.CharacterId);
                Assert.Equal(1, destiny.FightDifficult);
                Assert.Equal(StartDestinyResult.Success, destiny.CanStartDestiny());
                bool? won = null;
                Callback<bool> onFinished = isSuccess => won = isSuccess;
                destiny.DestinyFinishedEvent += onFinished;
                Fight(panel.btnGotoFight);
                WinByAutoBattle(() => won != null);
                destiny.DestinyFinishedEvent -= onFinished;
                Assert.True(won.Value);
                DestinyWinController settlement = Object.FindObjectOfType<DestinyWinController>();
                Assert.True(TestGame.Opened(settlement.rewardItemPanel));
                Assert.Equal(4, destiny.RewardItems[0].ItemId);
                Assert.Equal(2, destiny.RewardItems[0].ItemCount);
                Assert.True(TestGame.Opened(settlement.buttonAreaPanel));
                TestGame.Click(settlement.buttonAreaPanel.okBtn); // back to the destiny panel
                OpenedPanel<DestinyPanel>();
                Assert.True(TestGame.Until(() => destiny.GetDestinyInfo(1001).LastDifficulty == 1 && gm.ItemMgr.GetItemCount(4) == 2));
                // The win cost 6 of the new player's health.
                Assert.Equal(GameServerState.NewPlayerHealth - 6, gm.MainPlayer.PlayerInfo.Health);
                Assert.Equal(2, DestinyMgr.GetNewDifficulty(destiny.GetDestinyInfo(1001)));
                // With difficulty 1 won, the next open one is 2, but the character may not fight
                // again today.
                Assert.Equal(StartDestinyResult.IsFinished, destiny.CanStartDestiny()); // once a day
            });
        }

        // from the event menu the advance trial panel lists the bosses; the first boss's first trial, fought from the battle
        // preparation, is won: the settlement's OK lands back in Main on the advance trial, a time used, its star and
        // rewards recorded, and the player tops the boss's ranking
        [Fact]
        public void AnAdvanceTrialIsWonFromTheEventMenuAndEndsBackInMain()
        {
            TestGame.Boot((init, login, server) =>
            {
                GameManager gm = EnterMainAtLevel(login, server, "Trialer", 20);
                AdvanceTrialMgr trial = gm.AdvanceTrialMgr;
                Assert.Equal(2, trial.LeftFightTimes);
                AdvanceTrialPanel panel = OpenFromEventMenu<AdvanceTrialPanel>(SystemType.AdvanceTrial);
                AdvanceTrialItem[] items = panel.GetComponentsInChildren<AdvanceTrialItem>();
                // Only the first boss is open; the second shows its lock.
                Assert.True(items[0].bossUnLockRoot.activeSelf && items[1].bossLockRoot.activeSelf); // the second boss needs the first's last trial
                TestGame.Click(items[0]);
                Assert.Equal(101, trial.CurAdvanceTrialId);
                Fight(OpenedPanel<SingleBattlePanel>().transform.Find("fightBtn"));
                WinByAutoBattle(() => gm.Battle.IsBattleSuccess);
                MissionWinController settlement = null; // the battle HUD's: its buttons once the server has recorded the fight
                // The settlement is matched only once its button area is opened, because that
                // happens after the server records the fight.
                Assert.True(TestGame.Until(() => (settlement = Object.FindObjectOfType<MissionWinController>()) != null && settlement.buttonAreaPanel.OpenClosePanel.IsOpened));
                PlayerLoop.Update();
                TestGame.Click(settlement.buttonAreaPanel.okBtn);
                panel = OpenedPanel<AdvanceTrialPanel>();
                // The settlement's OK leaves the arena for the Main level, with the trial panel
                // opened over it.
                Assert.Equal(Singleton<LevelManager>.Instance.MainLevel, Singleton<LevelManager>.Instance.CurLevel);
                // One of the two daily times is used.
                Assert.Equal(1, trial.LeftFightTimes);
                Assert.Equal("Trialer", trial.GetRankInfo(1).PlayerName);
                Assert.Equal(1, trial.GetRewardedStarCount(1));
                // Winning trial 101 opens 102.
                Assert.Equal(102, trial.GetNewestAdvanceTrialId(1));
                // The reward items reach the item count only after the server answers, so they are
                // awaited.
                Assert.True(TestGame.Until(() => gm.ItemMgr.GetItemCount(4) == 2));
            });
        }

        // from the event menu the memory road shows its first stage; fought from the battle preparation and won with auto
        // battle, the settlement shows the stage's first reward and its OK returns to the memory road: the next stage, a time used
        [Fact]
        public void AMemoryRoadStageIsWonFromTheEventMenu()
        {
            TestGame.Boot((init, login, server) =>
            {
                GameManager gm = EnterMainAtLevel(login, server, "Roader", 30);
                MemoryRoadPanel panel = OpenFromEventMenu<MemoryRoadPanel>(SystemType.MemoryRoad);
                // These texts are read from the language table; a fresh player has three
                // challenges a day.
                Assert.Equal("Road of Memories", panel.labelStageName.text);
                Assert.Equal("Challenges left today: 3", panel.labelLeftTimes.text);
                TestGame.Click(panel.btnFight);
                Fight(OpenedPanel<SingleBattlePanel>().transform.Find("fightBtn"));
                MemoryRoadWinController settlement = null;
                WinByAutoBattle(() => (settlement = Object.FindObjectOfType<MemoryRoadWinController>()) != null && settlement.buttonAreaPanel.OpenClosePanel.IsOpened);
                Assert.True(settlement.rewardItemPanel.OpenClosePanel.IsOpened);
                Assert.Equal(3, gm.MemoryRoadMgr.RewardItems[0].ItemCount);
                TestGame.Click(settlement.buttonAreaPanel.okBtn);
                panel = OpenedPanel<MemoryRoadPanel>();
                // The won stage moves the road on to stage 2 and uses one time.
                Assert.Equal(2, gm.MemoryRoadMgr.CurStageId);
                Assert.Equal("Challenges left today: 2", panel.labelLeftTimes.text);
                Assert.True(TestGame.Until(() => gm.ItemMgr.GetItemCount(4) == 3));
            });
        }

        // once a won story level opened the assist skills (the girls' system), the memory road's battle preparation's assist
        // skill button opens AssistSkillPanel: the skill switched on there is among the fighter's skills in the level
        [Fact]
        public void AnAssistSkillChosenInThePreparationIsAmongTheFightersSkills()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                // Winning the first story level is what opens the assist skills; without it the
                // button below stays hidden.
                StoryLevelTests.WinFirstLevel(StoryLevelTests.OpenLevel(0));
                // Level 30 is what the memory road needs.
                server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", PlayerAttributeType.Level, 30);
                TestGame.Click(OpenFromEventMenu<MemoryRoadPanel>(SystemType.MemoryRoad).btnFight);
                SingleBattlePanel prepare = OpenedPanel<SingleBattlePanel>();
                Assert.True(prepare.assistSkill.gameObject.activeSelf);
                TestGame.Click(prepare.assistSkill.changeAssistSkillBtn);
                AssistSkillPanel skills = OpenedPanel<AssistSkillPanel>();
                AssistSkillConfig skill = Singleton<ConfigManager>.Instance.AssistSkill.ConfigList[0]; // its first level needs no girl
                // Single() also asserts that exactly one skill is offered at this point.
                TestGame.Click(skills.skillGrid.GetComponentsInChildren<UIToggle>().Single());
                Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.Assist.SelectedIds.Contains(skill.Id)));
                // logged in again, the switch is still on
                login = TestGame.Logout();
                // The same account logs in again, so the switch must have been kept by the server,
                // not only in the client.
                login.userName.value = "linfeng";
                login.passWord.value = "secret";
                TestGame.Click(login.loginButton);
                Assert.True(TestGame.Until(() => Object.FindObjectOfType<MainScenePanel>() != null));
                TestGame.Click(OpenFromEventMenu<MemoryRoadPanel>(SystemType.MemoryRoad).btnFight);
                prepare = OpenedPanel<SingleBattlePanel>();
                TestGame.Click(prepare.assistSkill.changeAssistSkillBtn);
                skills = OpenedPanel<AssistSkillPanel>();
                Assert.True(skills.skillGrid.GetComponentsInChildren<UIToggle>().Single().value);
                TestGame.Click(skills.transform.Find("closeBtn"));
                Fight(prepare.transform.Find("fightBtn"));
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Player) == 1 && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
                ActorInitializer fighter = Object.FindObjectsOfType<ActorInitializer>().First(actor => actor.GetComponent<ActorAttackState>().Camp == Camp.Player);
                // The chosen skill is compared by its skill id against the fighter's attack
                // skills.
                Assert.Contains(skill.SkillId, fighter.attack.skills.Select(each => each.id));
            });
        }

        // from the event menu the unlimit panel lists its boss; the battle preparation offers the fight, not the mop, until he
        // is beaten (auto battle); beaten with a free time, the settlement's OK returns to the panel, where the mop takes the other free
        // time and shows its rewards; with no free time and no ticket the mop is refused (the ticket is offered for sale)
        [Fact]
        public void AnUnlimitBossIsBeatenFromTheEventMenuThenMopped()
        {
            TestGame.Boot((init, login, server) =>
            {
                GameManager gm = EnterMainAtLevel(login, server, "Unlimiter", 30);
                UnlimitPanel panel = OpenFromEventMenu<UnlimitPanel>(SystemType.Unlimit);
                // The boss entries are found by their name prefix under the template's parent, and
                // the first is taken.
                TestGame.Click(panel.templateItem.transform.parent.GetComponentsInChildren<UIButton>().First(b => b.name.StartsWith("templateItem")));
                UnlimitBattle unlimit = OpenedPanel<SingleBattlePanel>().GetComponentInChildren<UnlimitBattle>();
                Assert.True(TestGame.Opened(unlimit));
                // The mop stays hidden until the boss has been beaten once.
                Assert.False(unlimit.btnSweep.gameObject.activeSelf);
                Fight(unlimit.btnFight);
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
                // Id 1002 is the boss whose battle attributes come from the server.
                Assert.Equal(1002, levelMgr.GetActorList(Camp.Enemy)[0].Id); // the normal boss, with the battle attributes the server gives him
                UnlimitWinController settlement = null;
                WinByAutoBattle(() => (settlement = Object.FindObjectOfType<UnlimitWinController>()) != null && settlement.buttonAreaPanel.OpenClosePanel.IsOpened);
                Assert.Equal(4, gm.UnlimitMgr.RewardList[0].ItemId);
                TestGame.Click(settlement.buttonAreaPanel.okBtn);
                panel = OpenedPanel<UnlimitPanel>();
                TestGame.Click(panel.templateItem.transform.parent.GetComponentsInChildren<UIButton>().First(b => b.name.StartsWith("templateItem")));
                unlimit = OpenedPanel<SingleBattlePanel>().GetComponentInChildren<UnlimitBattle>();
                Assert.True(TestGame.Opened(unlimit));
                // Beaten now, the mop is offered.
                Assert.True(unlimit.btnSweep.gameObject.activeSelf);
                TestGame.Click(unlimit.btnSweep);
                OpenedPanel<RewardPanel>();
                Assert.Equal(4, gm.UnlimitMgr.MopRewardList[0].itemId);
                // The fight took one free time and the mop the other.
                Assert.Equal(0, gm.UnlimitMgr.CurUnlimitInfo.FreeTimesLeft);
                // The items held are the fight's reward plus the mop's.
                int won = gm.UnlimitMgr.RewardList[0].ItemCount + gm.UnlimitMgr.MopRewardList[0].itemCount;
                Assert.True(TestGame.Until(() => gm.ItemMgr.GetItemCount(4) == won));
                TestGame.Click(unlimit.btnSweep);
                // The refused mop opens an alert and changes neither the free times nor the items.
                OpenedPanel<AlertMessage>(); // no free time, no ticket: buy one?
                Assert.Equal(0, gm.UnlimitMgr.CurUnlimitInfo.FreeTimesLeft);
                Assert.Equal(won, gm.ItemMgr.GetItemCount(4));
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
                // A new player is below every mode's level, so each refuses before any other
                // check.
                Assert.Equal(StartDestinyResult.NotOpen, destiny.CanStartDestiny());
                Assert.Equal(StartMemoryRoadResult.MemoryRoadLocked, gm.MemoryRoadMgr.CanStartMemoryRoad());
                Assert.Equal(StartAdvanceTrialResult.SystemLocked, gm.AdvanceTrialMgr.CanStartAdvanceTrial());
                MissionMgr mission = gm.Mission;
                mission.PrepareLevel(102, LevelDifficulty.Normal);
                Assert.Equal(StartLevelResult.LevelLocked, mission.CanStartLevel()); // the first level was left, not won
                mission.PrepareLevel(101, LevelDifficulty.Normal);
                Assert.Equal(StartLevelResult.Success, mission.CanStartLevel());
                int serverId = Singleton<LoginManager>.Instance.CurServer.id;
                // With health 0 and level 30, the level is no longer the reason for a refusal; the
                // missing health or stamina is.
                server.SetPlayerAttribute(serverId, "Rules", PlayerAttributeType.Health, 0);
                server.SetPlayerAttribute(serverId, "Rules", PlayerAttributeType.Level, 30);
                // The server's change reaches the client asynchronously, so the checks wait for
                // it.
                Assert.True(TestGame.Until(() => gm.MainPlayer.PlayerInfo.PlayerLevel == 30));
                Assert.Equal(StartLevelResult.NoStamina, mission.CanStartLevel());

                Assert.Equal(StartDestinyResult.HealthNotEnough, destiny.CanStartDestiny());
                destiny.FightDifficult = 2;
                Assert.Equal(StartDestinyResult.DifficultyIsLocked, destiny.CanStartDestiny()); // the first not won yet
                // The mop is refused for missing VIP before anything else.
                Assert.Equal(StartDestinyResult.VipNotEnough, destiny.MopDestiny());
                destiny.CharacterId = 1002;
                destiny.FightDifficult = 1;
                Assert.Equal(StartDestinyResult.CharacterLock, destiny.CanStartDestiny());
                // A new player has no VIP refreshes.
                Assert.Equal(RefreshDestinyResult.NotEnoughTimesRefresh, destiny.ReqDestinyRefresh()); // no VIP refreshes

                AdvanceTrialMgr trial = gm.AdvanceTrialMgr;
                Assert.False(trial.SelectBoss(2)); // locked
                // The trial starts with two times a day; each loss uses one.
                for (int times = 2; times > 0; times--)
                {
                    TestGame.Click(OpenFromEventMenu<AdvanceTrialPanel>(SystemType.AdvanceTrial).GetComponentsInChildren<AdvanceTrialItem>()[0]);
                    Lose(OpenedPanel<SingleBattlePanel>().transform.Find("fightBtn"));
                    Assert.True(TestGame.Until(() => trial.LeftFightTimes == times - 1));
                }
                Assert.Equal(StartAdvanceTrialResult.NoTimes, trial.CanStartAdvanceTrial());
                Assert.Equal(0, trial.GetRewardedStarCount(1)); // lost
                TestGame.Click(OpenFromEventMenu<AdvanceTrialPanel>(SystemType.AdvanceTrial).btnBuyTimes);
                TestGame.Click(OpenedPanel<AlertMessage>().btnYesChoice);
                // The first bought time costs 10 soul, and the next one costs 20.
                Assert.True(TestGame.Until(() => trial.LeftFightTimes == 1 && gm.MainPlayer.PlayerInfo.Soul == GameServerState.NewPlayerSoul - 10));
                Assert.Equal(20, trial.BuyTimesCost);

                MemoryRoadMgr road = gm.MemoryRoadMgr;
                // Every memory road time is lost, which leaves none.
                for (int times = GameServerState.MemoryRoadTimesADay; times > 0; times--)
                {
                    TestGame.Click(OpenFromEventMenu<MemoryRoadPanel>(SystemType.MemoryRoad).btnFight);
                    Lose(OpenedPanel<SingleBattlePanel>().transform.Find("fightBtn"));
                    Assert.True(TestGame.Until(() => road.LeftTimes == times - 1));
                }
                Assert.Equal(StartMemoryRoadResult.NoTimes, road.CanStartMemoryRoad());
                Assert.Equal(1, road.CurStageId); // lost: no further

                UnlimitMgr unlimit = gm.UnlimitMgr;
                unlimit.PrepareUnlimit(3301);
                // The mop is checked for VIP before whether the boss was won.
                Assert.Equal(MopUnlimitResult.VipNotEnough, unlimit.CanFastMopUnlimit());
            });
        }

        // the Ichigo trial from its button in Main: its start loads the trial's level, where balls fall on its roads; two plus
        // balls tapped add their kinds to the score shown, one left to fall counts nothing, bombs tapped cut the run's time
        // until it ends: the score and the Ichigo currency it paid are shown, and its home button goes back to Main
        [Fact]
        public void IchigoTrialBallsAreCaughtUntilBombsEndTheRun()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "ichigo", "Ichigo");
                TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>().First(b => b.systemType == SystemType.IchigoTrial));
                TestGame.Click(OpenedPanel<IchigoTrialPanel>().btnStart);
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                // The trial's level has loaded and its player has spawned.
                Assert.True(TestGame.Until(() => levelMgr.CurLevel == TrialMgr.TRIAL_LEVEL && levelMgr.MainPlayer != null));
                IchigoTrialPanel hud = OpenedPanel<IchigoTrialPanel>(); // under the UI group IchigoTrial
                TrialMgr trial = Singleton<GameManager>.Instance.TrialMgr;
                HashSet<string> tapped = new HashSet<string>();
                // A ball qualifies only if it is on a road, is of the asked kind, was not tapped
                // before, and is between heights 2 and 5.
                System.Func<System.Func<int, bool>, IchigoTrialBall> falling = kind => Object.FindObjectsOfType<IchigoTrialBall>().FirstOrDefault(b =>
                    b.RoadId >= 0 && kind(b.BallId) && !tapped.Contains(b.UId) && b.transform.position.y < 5f && b.transform.position.y > 2f);
                System.Func<System.Func<int, bool>, IchigoTrialBall> tap = kind =>
                {
                    IchigoTrialBall ball = null;
                    Assert.True(TestGame.Until(() => (ball = falling(kind)) != null));
                    tapped.Add(ball.UId);
                    TestGame.Click(ball);
                    return ball;
                };
                // Kinds 1 to 4 add their own kind to the score. With 3 and 1 tapped, for example,
                // the score is 4.
                int score = tap(k => k <= 4).BallId;
                score += tap(k => k <= 4).BallId;
                Assert.True(TestGame.Until(() => trial.Score == score && hud.labelScore.text == score.ToString()));

                IchigoTrialBall missed = null; // left to fall: gone below the roads, nothing counted
                Assert.True(TestGame.Until(() => (missed = falling(k => k <= 4)) != null));
                string missedUid = missed.UId;
                // A ball object may come back as a new ball, so a changed UId also means the
                // missed one is gone.
                Assert.True(TestGame.Until(() => !missed.gameObject.activeInHierarchy || missed.UId != missedUid));
                // Once a new ball is on the same road and time is still left, the miss has had
                // every chance to count.
                Assert.True(TestGame.Until(() => trial.LeftTime > 0 && Object.FindObjectsOfType<IchigoTrialBall>().Any(b => b.RoadId == missed.RoadId && b.UId != missedUid)));
                Assert.Equal(score, trial.Score);

                bool over = false;
                Callback onOver = () => over = true;
                trial.OnRecieveGameOverEvnet += onOver;
                int left = trial.LeftTime;
                tap(k => k == 9);
                // One second of slack lets the clock tick between the tap and the check.
                Assert.True(TestGame.Until(() => over || trial.LeftTime <= left - GameServerState.IchigoBombSeconds + 1)); // its toll
                // Bombs keep being tapped until the server reports the run over.
                while (!over)
                {
                    IchigoTrialBall bomb = null;
                    Assert.True(TestGame.Until(() => over || (bomb = falling(k => k == 9)) != null));
                    if (bomb != null) { tapped.Add(bomb.UId); TestGame.Click(bomb); }
                }
                trial.OnRecieveGameOverEvnet -= onOver;
                // The new player had no Ichigo currency, so after the run it equals the score.
                Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.IchigoCurrency == score));
                Assert.Equal(score.ToString(), hud.labelScore.text);
                // The currency label shows one frame after the value arrives.
                PlayerLoop.Update();
                Assert.Equal(score.ToString(), hud.labelCurrency.text);
                Assert.Empty(Object.FindObjectsOfType<IchigoTrialBall>()); // the manager took them in
                TestGame.Click(hud.btnHome);
                Assert.True(TestGame.Until(() => levelMgr.CurLevel == levelMgr.MainLevel && Object.FindObjectOfType<MainScenePanel>() != null));
                Assert.Equal(score.ToString(), OpenedPanel<IchigoTrialPanel>().labelScore.text); // back on the trial's screen
            });
        }

        // the Main scene's challenge button opens the event menu
        static EventMenuPanel OpenEventMenu()
        {
            // Inactive buttons are searched too, so the challenge button is found even when it is
            // not shown.
            TestGame.Click(System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == SystemType.Challenge));
            EventMenuPanel menus = null;
            Assert.True(TestGame.Until(() => (menus = Object.FindObjectOfType<EventMenuPanel>()) != null));
            Assert.True(TestGame.Opened(menus));
            return menus;
        }

        /// <summary>
        /// The account name is the lowercased shown name. The level is set on the server, and the
        /// client's copy is awaited.
        /// </summary>
        internal static GameManager EnterMainAtLevel(LoginPanel login, GameServer server, string name, int level)
        {
            TestGame.EnterMainAsNewPlayer(login, name.ToLower(), name);
            GameManager gm = Singleton<GameManager>.Instance;
            server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, name, PlayerAttributeType.Level, level);
            Assert.True(TestGame.Until(() => gm.MainPlayer.PlayerInfo.PlayerLevel == level));
            return gm;
        }

        // the Main scene's challenge button opens the event menu, whose item opens the mode's panel
        static T OpenFromEventMenu<T>(SystemType system) where T : Component
        {
            TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>().First(b => b.systemType == SystemType.Challenge));
            TestGame.Click(OpenedPanel<EventMenuPanel>().menuList.Find(m => m.systemType == system).btn);
            return OpenedPanel<T>();
        }

        static T OpenedPanel<T>() where T : Component
        {
            T panel = null;
            // The panel must be found and also report itself opened; a found but closing panel is
            // not enough.
            Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<T>()) != null && panel.GetComponent<OpenClosePanel>().IsOpened));
            PlayerLoop.Update(); // the screen shows before the player clicks
            return panel;
        }

        // the battle preparation's fight: no bath before it; if the enemy is much stronger, he fights anyway
        static void Fight(Component fightButton)
        {
            TestGame.Click(fightButton);
            AlertMessage alert = null;
            bool asked = false;
            // The fight either loads the arena directly or first opens an alert.
            Assert.True(TestGame.Until(() => Singleton<LevelManager>.Instance.CurLevel == "ArenaLevel" || (asked = (alert = Object.FindObjectOfType<AlertMessage>()) != null && alert.GetComponent<OpenClosePanel>().IsOpened)));
            // Without the spring buff, the first alert offers the bath, and No declines it. Any
            // alert opened after that is the strength warning.
            if (asked && !Singleton<GameManager>.Instance.HotSpringMgr.HasSpringBuff)
            {
                PlayerLoop.Update();
                bool reopened = false;
                // The listener is attached before the click, so an alert reopened at once is not
                // missed.
                alert.GetComponent<OpenClosePanel>().OnOpenStartEvent += param => reopened = true;
                TestGame.Click(alert.btnNoChoice);
                Assert.True(TestGame.Until(() => reopened || Singleton<LevelManager>.Instance.CurLevel == "ArenaLevel"));
                asked = reopened;
            }
            if (asked)
            {
                Assert.True(TestGame.Opened(alert));
                TestGame.Click(alert.btnYesChoice);
            }
        }

        // the mode's battle level comes up with both sides; auto battle fights it out
        static void WinByAutoBattle(System.Func<bool> finished)
        {
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            // Both sides have their one fighter alive before auto battle starts.
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Player) == 1 && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
            TestGame.AutoBattle();
            // The wait is bounded, so a battle that never ends fails the test rather than hanging.
            Assert.True(PlayerLoop.RunUntil(finished, 3000));
            // Auto battle is switched off again because Lose asserts that it is off.
            Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
        }

        // a battle from the battle preparation's fight, lost by play: without auto battle his character stands until it falls; the
        // settlement's OK (or home) button goes back to the Main scene
        static void Lose(Component fightButton)
        {
            Fight(fightButton);
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == "ArenaLevel" && levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
            Assert.False(Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled);
            ButtonAreaPanel buttons = null;
            // The settlement's buttons are searched under the root of the battle's pause object,
            // and the first opened one is taken.
            Assert.True(TestGame.Until(() => (buttons = Object.FindObjectOfType<ScenePause>().transform.root.GetComponentsInChildren<ButtonAreaPanel>().FirstOrDefault(b => b.OpenClosePanel.IsOpened)) != null));
            PlayerLoop.Update();
            // The OK button may be hidden; the home button then leads back instead.
            TestGame.Click(buttons.okBtn.gameObject.activeSelf ? buttons.okBtn : buttons.homeBtn);
            Assert.True(TestGame.Until(() => levelMgr.CurLevel == levelMgr.MainLevel && Object.FindObjectOfType<MainScenePanel>() != null));
        }

        // on the destiny panel the character picked (its difficulty panel next) and a harder difficulty picked there show
        // that difficulty's recommended power
        [Fact]
        public void ADestinyDifficultyPickedShowsItsRecommendedPower()
        {
            TestGame.Boot((init, login, server) =>
            {
                GameManager gm = EnterMainAtLevel(login, server, "Picker", 20);
                DestinyPanel panel = OpenFromEventMenu<DestinyPanel>(SystemType.Destiny);
                Assert.True(TestGame.Until(() => gm.DestinyMgr.DestinyInfos.Count == 2));
                Assert.True(TestGame.Opened(panel.characterPanel));
                // Text 3838 is formatted with the recommended power: 100 for the first difficulty.
                Assert.Equal(string.Format(LanUtil.GetLanStr(3838), 100), panel.recommendFightPowerLabel.text);
                TestGame.Click(panel.characterPanel.GetComponentsInChildren<DestinyCharacterItem>().First(item => item.CharId == 1001));
                Assert.True(TestGame.Opened(panel.difficultyPanel));
                // The second difficulty item is difficulty 2, whose recommended power is 150.
                TestGame.Click(panel.difficultyPanel.GetComponentsInChildren<DestinyDifficultyItem>()[1]);
                Assert.True(TestGame.Until(() => panel.recommendFightPowerLabel.text == string.Format(LanUtil.GetLanStr(3838), 150)));
                Assert.Equal(2, gm.DestinyMgr.FightDifficult);
            });
        }
    }
}
