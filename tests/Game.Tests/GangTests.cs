using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // gangs as two players on one stand-in server play them, one after the other on the same device
    public class GangTests
    {
        static GangManager Gangs { get { return Singleton<GameManager>.Instance.GangMgr; } }

        // logs an existing character in again, to the Main scene (through the first level when the game sends him there)
        static void EnterMain(LoginPanel login, string account)
        {
            login.userName.value = account;
            login.passWord.value = "secret";
            TestGame.Click(login.loginButton);
            Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<MainScenePanel>() != null || Object.FindObjectOfType<ScenePause>() != null, 600));
            if (Object.FindObjectOfType<MainScenePanel>() == null)
            {
                TestGame.LeaveFirstLevel();
            }
            Assert.True(TestGame.Until(() => Gangs.HasGang || Object.FindObjectOfType<MainScenePanel>() != null));
            PlayerLoop.Update();
        }

        static void LevelTo10(GameServer server, string name)
        {
            server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, name, PlayerAttributeType.Level, 10);
            Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.SystemUnLockMgr.IsSystemUnlock(SystemType.Gang)));
        }

        // LinFeng founds Azure, MeiLan applies and LinFeng accepts her (who stays logged in)
        static LoginPanel MakeGangOfTwo(LoginPanel login, GameServer server)
        {
            TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
            LevelTo10(server, "LinFeng");
            Gangs.GangJoinMgr.CreateGang(1, "Azure");
            Assert.True(TestGame.Until(() => Gangs.HasGang));
            int queryId = Gangs.GangDetail.Info.QueryId;
            login = TestGame.Logout();

            TestGame.EnterMainAsNewPlayer(login, "meilan", "MeiLan");
            LevelTo10(server, "MeiLan");
            GangInfo found = null;
            Gangs.GangJoinMgr.OnJoinableGangSearchResultEvent += gang => found = gang;
            Gangs.GangJoinMgr.ReqJoinableGangInfoById(queryId);
            Assert.True(TestGame.Until(() => found != null));
            Gangs.GangJoinMgr.ApplyJoinGang(found.GangId);
            login = TestGame.Logout();

            EnterMain(login, "linfeng");
            Assert.True(TestGame.Until(() => Gangs.GangApplyerMgr.ApplyerInfoList.Count == 1));
            Gangs.GangApplyerMgr.DealApplyer(true, -1); // all applications
            Assert.True(TestGame.Until(() => Gangs.GangDetail.GetMembers().Count == 2));
            return login;
        }

        [Fact]
        public void TwoPlayersMakeAGangJoinItRenameItWorshipAndLeaveIt()
        {
            TestGame.Boot((init, login, server) =>
            {
                // LinFeng: the gang button opens the join panel; an empty name is refused before asking the server
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                LevelTo10(server, "LinFeng");
                SystemButton gangButton = Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(button => button.systemType == SystemType.Gang);
                Assert.True(TestGame.Until(() => gangButton.gameObject.activeSelf));
                TestGame.Click(gangButton);
                GangJoinPanel joinPanel = null;
                Assert.True(TestGame.Until(() => (joinPanel = Object.FindObjectOfType<GangJoinPanel>()) != null));
                Assert.True(TestGame.Opened(joinPanel));
                GangJoinMgr join = Gangs.GangJoinMgr;
                Assert.Equal(GangJoinMgr.CheckGangNameResult.GangNameTooShort, join.CheckGangName(" "));
                GangOperationResult checkResult = GangOperationResult.SystemError;
                join.OnCheckGangNameResultEvent += result => checkResult = result;
                Assert.Equal(GangJoinMgr.CheckGangNameResult.OK, join.CheckGangName("Azure"));
                Assert.True(TestGame.Until(() => checkResult == GangOperationResult.Success));
                join.CreateGang(1, "Azure");
                Assert.True(TestGame.Until(() => Gangs.HasGang));
                Assert.True(TestGame.Opened(Object.FindObjectOfType<GangDetailPanel>())); // the gang's main panel shows the gang now
                Assert.True(Gangs.SelfIsCaptain());
                Assert.Equal(GameServerState.NewPlayerSoul - GameServerState.GangCreateSoul, Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul);
                int queryId = Gangs.GangDetail.Info.QueryId;
                login = TestGame.Logout();

                // MeiLan finds it by its number and applies
                TestGame.EnterMainAsNewPlayer(login, "meilan", "MeiLan");
                LevelTo10(server, "MeiLan");
                GangInfo found = null;
                join = Gangs.GangJoinMgr;
                join.OnJoinableGangSearchResultEvent += gang => found = gang;
                join.ReqJoinableGangInfoById(queryId);
                Assert.True(TestGame.Until(() => found != null));
                Assert.Equal("Azure", found.Name);
                GangOperationResult applyResult = GangOperationResult.SystemError;
                join.OnJoinGangResultEvent += result => applyResult = result;
                Assert.True(join.ApplyJoinGang(found.GangId));
                Assert.True(TestGame.Until(() => applyResult == GangOperationResult.Success));
                login = TestGame.Logout();

                // LinFeng accepts her, renames the gang and makes her an elder; the log tells it
                EnterMain(login, "linfeng");
                Assert.True(TestGame.Until(() => Gangs.GangApplyerMgr.ApplyerInfoList.Count == 1));
                long meiLanId = Gangs.GangApplyerMgr.ApplyerInfoList[0].PlayerId;
                Gangs.GangApplyerMgr.DealApplyer(true, meiLanId);
                Assert.True(TestGame.Until(() => Gangs.IsGangMemberExist(meiLanId)));
                Assert.Equal(ChangeGangNameResult.Success, Gangs.ChangeGangName("Azure Dragons"));
                Gangs.SetMemberJob(meiLanId, 3);
                Assert.True(TestGame.Until(() => Gangs.GangDetail.Info.Name == "Azure Dragons" && Gangs.GetGangMemberInfoByPlayerID(meiLanId).Job == 3));
                string[] log = Gangs.GangLogMgr.GangLogList.Select(info => Gangs.GangLogMgr.GetLogString(info)).ToArray();
                Assert.Equal(new[] { "LinFeng founded the gang Azure.", "MeiLan joined the gang.", "LinFeng renamed the gang from Azure to Azure Dragons.", "LinFeng made MeiLan job 3." }, log);
                login = TestGame.Logout();

                // MeiLan sees both of them, worships LinFeng (once) and leaves
                EnterMain(login, "meilan");
                Assert.True(TestGame.Until(() => Gangs.HasGang));
                Assert.Equal(new[] { "LinFeng", "MeiLan" }, Gangs.GangDetail.GetMembers().Select(member => member.Name).ToArray());
                long linFengId = Gangs.GangDetail.GetMembers().First(member => member.Name == "LinFeng").PlayerId;
                Assert.Equal(WorshipOpertaionResult.Success, Gangs.WorshipGangMember(linFengId));
                Assert.True(TestGame.Until(() => Gangs.CurWorshipedList.Contains(linFengId)));
                Assert.Equal(WorshipOpertaionResult.AlreadyWorshiped, Gangs.WorshipGangMember(linFengId));
                GangOperationResult quitResult = GangOperationResult.SystemError;
                Gangs.OnQuitGangResultEvent += (result, gangId) => quitResult = result;
                Gangs.ExitGang();
                Assert.True(TestGame.Until(() => quitResult == GangOperationResult.Success && !Gangs.HasGang));
                login = TestGame.Logout();

                // LinFeng takes the worship reward; MeiLan is gone from his gang
                EnterMain(login, "linfeng");
                Assert.True(TestGame.Until(() => Gangs.HasBeWorshipedReward));
                int gold = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
                Gangs.GetBeWorshipedReward();
                Assert.True(TestGame.Until(() => !Gangs.HasBeWorshipedReward));
                Assert.Equal(gold + GameServerState.GangWorshipRewardGold, Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold);
                Assert.Equal(new[] { "LinFeng" }, Gangs.GangDetail.GetMembers().Select(member => member.Name).ToArray());
            });
        }

        // only a high job (GangSetting.DealApplyer) deals with applications, and a member kicks only lower jobs
        [Fact]
        public void OnlyAHighJobDealsWithApplicationsAndKicksLowerJobs()
        {
            TestGame.Boot((init, login, server) =>
            {
                login = MakeGangOfTwo(login, server);
                long linFengId = Gangs.SelfMemberInfo.PlayerId;
                Assert.True(Gangs.CanDealApplyer());
                login = TestGame.Logout();

                // MeiLan, a plain member, may not deal with applications nor kick her captain
                EnterMain(login, "meilan");
                Assert.True(TestGame.Until(() => Gangs.HasGang));
                Assert.False(Gangs.CanDealApplyer());
                GangOperationResult dealResult = GangOperationResult.Success, kickResult = GangOperationResult.Success;
                Gangs.GangApplyerMgr.OnDealApplyResultEvent += (result, gangId) => dealResult = result;
                Gangs.OnKickPlayerResultEvent += result => kickResult = result;
                Gangs.GangApplyerMgr.DealApplyer(true, -1);
                Gangs.KickOutMember(linFengId);
                Assert.True(TestGame.Until(() => dealResult == GangOperationResult.NoLimit && kickResult == GangOperationResult.NoLimit));
                Assert.Equal(2, Gangs.GangDetail.GetMembers().Count);
            });
        }
    

        // a gang bag is given once a type a day and each other member receives it once
        [Fact]
        public void AGangBagIsGivenAndReceivedOnce()
        {
            TestGame.Boot((init, login, server) =>
            {
                login = MakeGangOfTwo(login, server);
                GangBagMgr bags = Gangs.GangBagMgr;
                Assert.True(TestGame.Until(() => bags.GetGangBagGiveInfo(1) != null));
                Assert.Equal(GangBagGiveBagResult.Success, bags.RequestGiveGangBag(1));
                Assert.True(TestGame.Until(() => bags.SelfGangBagInfoList.Count == 1));
                Assert.Equal(GangBagGiveBagResult.AlreadySendBagType, bags.RequestGiveGangBag(1));
                login = TestGame.Logout();

                // MeiLan opens the gang bags from her gang's panel and receives LinFeng's bag
                EnterMain(login, "meilan");
                TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(button => button.systemType == SystemType.Gang));
                GangDetailPanel detail = null;
                Assert.True(TestGame.Until(() => (detail = Object.FindObjectOfType<GangDetailPanel>()) != null && TestGame.Opened(detail)));
                TestGame.Click(detail.gangBagBtn);
                BagInfoInstance bag = null;
                Assert.True(TestGame.Until(() => (bag = Object.FindObjectsOfType<BagInfoInstance>().FirstOrDefault(each => each.gameObject.activeInHierarchy)) != null));
                bags = Gangs.GangBagMgr;
                int gold = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
                TestGame.Click(bag.getBtn);
                Assert.True(TestGame.Until(() => bags.IsCanReceiveGangBag(bag.BagId) == GangBagGetBagResult.AlreadyGetGangBag));
                Assert.True(Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold > gold);
                Assert.Equal(1, bags.OthersGangBagInfoList[0].BagInfo.ReceivedCopy);

                // the server gives no bag twice: a second request is refused
                GangBagErrorId error = 0;
                Singleton<GameManager>.Instance.ErrorMgr.OnErrorEvent += (type, operation, errorId) => error = (GangBagErrorId)errorId;
                ReqGangReceiveBagMessage again = new ReqGangReceiveBagMessage();
                again.BagId = bag.BagId;
                Singleton<UnityNetWork>.Instance.SendMessage(again, false);
                Assert.True(TestGame.Until(() => error == GangBagErrorId.GetBag_OtherGetCompleted));
                TestGame.Click(bag.getBtn); // now the bag's details: who received what
                Assert.True(TestGame.Until(() => bags.FindGangBagGetInfoById(bag.BagId) != null));
                Assert.Equal("MeiLan", bags.FindGangBagGetInfoById(bag.BagId).InfoList.Single().MemberName);
            });
        }

        // opens the gang's panel from the Main scene's gang button, then one of its panels by its button
        static T OpenFromGangPanel<T>(System.Func<GangDetailPanel, UIButton> button) where T : Component
        {
            TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(each => each.systemType == SystemType.Gang));
            GangDetailPanel detail = null;
            Assert.True(TestGame.Until(() => (detail = Object.FindObjectOfType<GangDetailPanel>()) != null && TestGame.Opened(detail)));
            TestGame.Click(button(detail));
            T panel = null;
            Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<T>()) != null && TestGame.Opened(panel)));
            return panel;
        }

        // LinFeng, the captain, opens the gang activity once the gang has the active points (MeiLan's job may not); MeiLan
        // fights its boss down: the settlement shows her rewards, her damage heads the ranking, the activity is over
        [Fact]
        public void TheCaptainOpensAGangActivityAndAMembersDamageRanks()
        {
            TestGame.Boot((init, login, server) =>
            {
                login = MakeGangOfTwo(login, server);
                GangInstanceConfig config = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(1);
                GangActivityInstance instance = OpenFromGangPanel<GangActivityPanel>(detail => detail.gangAcitivityBtn).template_instance;
                Assert.True(instance.openBtn.gameObject.activeSelf);
                Assert.Equal(OpenGangActivityResult.NotEnoughActive, Singleton<GameManager>.Instance.GangActivityMgr.OpenGangActivity(1));
                long linFengId = Gangs.SelfMemberInfo.PlayerId;
                login = TestGame.Logout();

                // MeiLan's worship gives the gang an active point, but her job may not open the activity: the server refuses
                EnterMain(login, "meilan");
                Gangs.WorshipGangMember(linFengId);
                Assert.True(TestGame.Until(() => Gangs.GangDetail.Info.Active == config.Open));
                Assert.False(GangActivityMgr.CheckCanOpenActivityByJob(Gangs.SelfMemberInfo.Job));
                GangOperationResult opened = GangOperationResult.Success;
                Gangs.OnOpenActivityResultEvent += result => opened = result;
                Assert.Equal(OpenGangActivityResult.Success, Singleton<GameManager>.Instance.GangActivityMgr.OpenGangActivity(1));
                Assert.True(TestGame.Until(() => opened == GangOperationResult.NoLimit));
                login = TestGame.Logout();

                EnterMain(login, "linfeng");
                instance = OpenFromGangPanel<GangActivityPanel>(detail => detail.gangAcitivityBtn).template_instance;
                TestGame.Click(instance.openBtn);
                GangActivityMgr activities = Singleton<GameManager>.Instance.GangActivityMgr;
                Assert.True(TestGame.Until(() => activities.IsActivityOpened(1) && Gangs.GangDetail.Info.Active == 0 && instance.enterBtn.gameObject.activeSelf));
                login = TestGame.Logout();

                // MeiLan enters it and fights with her character (the battle preparation's start)
                EnterMain(login, "meilan");
                activities = Singleton<GameManager>.Instance.GangActivityMgr;
                instance = OpenFromGangPanel<GangActivityPanel>(detail => detail.gangAcitivityBtn).template_instance;
                Assert.True(TestGame.Until(() => instance.enterBtn.gameObject.activeSelf));
                activities.FightingCharacter = Singleton<GameManager>.Instance.Mission.FightingCharacter;
                TestGame.Click(instance.enterBtn);
                SingleBattlePanel prepare = null;
                Assert.True(TestGame.Until(() => (prepare = Object.FindObjectOfType<SingleBattlePanel>()) != null && TestGame.Opened(prepare)));
                int gold = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
                TestGame.Click(prepare.transform.Find("fightBtn"));
                AlertMessage spring = null; // the hot spring's question: she fights without its buff
                Assert.True(TestGame.Until(() => (spring = Object.FindObjectOfType<AlertMessage>()) != null && TestGame.Opened(spring)));
                TestGame.Click(spring.btnNoChoice);
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                Assert.True(TestGame.Until(() => levelMgr.GetLiveActorCount(Camp.Enemy) == 1));
                bool settled = false;
                activities.OnGangActivityBattleFinishedEvent += () => settled = true;
                Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = true;
                Assert.True(PlayerLoop.RunUntil(() => settled, 3000));
                Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
                GangActivityFinishedController settlement = Object.FindObjectOfType<GangActivityFinishedController>();
                Assert.True(TestGame.Opened(settlement.winPanel));
                Assert.Equal(new[] { config.Reward }, activities.ResourceReward.Select(item => item.ItemCount).ToArray());
                Assert.Equal(new[] { config.KillReward }, activities.KillReward.Select(item => item.ItemCount).ToArray());
                Assert.Equal(config.RewardItem, activities.RewardItems.Select(item => item.ItemId).ToArray());
                Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold == gold + config.Reward + config.KillReward));
                Assert.Equal(StartGangActivityResult.ActivityAlreadyFinished, activities.StartGangActivity());
                Singleton<GameManager>.Instance.Battle.EndBattle(true);
                Assert.True(TestGame.Until(() => Object.FindObjectOfType<MainScenePanel>() != null));

                // the activity screen's ranking button: her damage, the boss's whole HP, first
                GangActivityPanel activityPanel = OpenFromGangPanel<GangActivityPanel>(detail => detail.gangAcitivityBtn);
                TestGame.Click(activityPanel.transform.Find("rankingBtn"));
                DamageRankingPanel ranking = activityPanel.GetComponentInChildren<DamageRankingPanel>(true);
                Assert.True(TestGame.Opened(ranking));
                DamageRankingInfo first = ranking.GetComponentsInChildren<DamageRankingInfo>(true).First(row => row.Index == 0);
                Assert.True(TestGame.Until(() => first.playerNameAndLevelLabel.text.StartsWith("MeiLan")));
                GangInstanceDamageInfo damage = activities.GetDamageInfoByPlayerId(Gangs.SelfMemberInfo.PlayerId);
                Assert.Equal(Singleton<ConfigManager>.Instance.MonsterConfig.GetConfigById(GangActivityMgr.GetActivityBoss(1)).Hp, damage.Hp);
                Assert.Equal(1, damage.ChallengeNum);
                TestGame.Click(first); // her row opens her fight's details
                Assert.True(TestGame.Opened(first.singlePanel));
                Assert.EndsWith("Lv.10", first.singlePanel.GetComponent<DamageRankingSingleInfo>().characterNameAndLevel.text);
            });
        }

        // LinFeng puts his character in support of the gang from the assist panel: it shows his support, its income and cool-down
        // (no stop before it ends); MeiLan finds his character among her assist characters; a day on he stops it and takes the income
        [Fact]
        public void AMemberSupportsTheGangWithACharacterAndStopsItAfterTheCoolDown()
        {
            TestGame.Boot((init, login, server) =>
            {
                login = MakeGangOfTwo(login, server);
                long linFengId = Gangs.SelfMemberInfo.PlayerId;
                GangAssistPanel assist = OpenFromGangPanel<GangAssistPanel>(detail => detail.assistBtn);
                TestGame.Click(assist.sendAssistBtn);
                int character = Singleton<GameManager>.Instance.MainPlayer.CharacterList[0].Info.CharId;
                Singleton<GameManager>.Instance.SelectCharacterMgr.SelectCharacter(character); // his pick in the character select panel
                AlertMessage alert = null;
                Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null && TestGame.Opened(alert)));
                TestGame.Click(alert.btnYesChoice);
                MyAssistCharacterInfo mine = assist.myAssistInfoPanel.GetComponent<MyAssistCharacterInfo>();
                Assert.True(TestGame.Until(() => Gangs.IsSupporting && TestGame.Opened(mine)));
                Assert.Equal("Income 0 gold", mine.totalIncome.text);
                Assert.Equal(linFengId, assist.template_assitInfo.PlayerId); // the gang's supporting characters: his
                Assert.False(mine.endAssistBtn.isEnabled);
                Assert.Equal(SupportOperationResult.Supporting, Gangs.StartSupport(character));
                Assert.Equal(SupportOperationResult.InSupportCD, Gangs.StopSupport());
                login = TestGame.Logout();

                // MeiLan's assist characters panel, the gang's tab
                EnterMain(login, "meilan");
                Singleton<UIManager>.Instance.OpenPanel(PanelType.AssistCharacterPanel, false);
                AssistCharacterPanel assistCharacters = null;
                Assert.True(TestGame.Until(() => (assistCharacters = Object.FindObjectOfType<AssistCharacterPanel>()) != null && TestGame.Opened(assistCharacters)));
                TestGame.Click(assistCharacters.gangToggle);
                AssistCharacterItem item = null;
                Assert.True(TestGame.Until(() => (item = assistCharacters.GetComponentsInChildren<AssistCharacterItem>().FirstOrDefault(each => each.AssistCharacter != null)) != null));
                Assert.Equal(linFengId, item.AssistCharacter.PlayerId);
                Assert.Equal(character, item.AssistCharacter.CharacterId);
                login = TestGame.Logout();

                // a day on: past the cool-down, the income at its most; he stops and takes it
                server.NextDay();
                EnterMain(login, "linfeng");
                GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
                Assert.True(TestGame.Until(() => Gangs.IsSupporting && Gangs.SupportTime >= setting.SupportCd));
                Assert.Equal(setting.MaxSupportMoney, Gangs.TotalSupportIncome);
                int gold = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
                Assert.Equal(SupportOperationResult.Success, Gangs.StopSupport());
                Assert.True(TestGame.Until(() => !Gangs.IsSupporting && Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold == gold + setting.MaxSupportMoney));
            });
        }

        // two gangs apply to the gang battle; the stand-in fights it out and each side sees its fighters, score, rank and result
        [Fact]
        public void TwoGangsApplyToTheGangBattleAndSeeTheResult()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                LevelTo10(server, "LinFeng");
                Gangs.GangJoinMgr.CreateGang(1, "Azure");
                Assert.True(TestGame.Until(() => Gangs.HasGang));
                GangBattleMgr battle = Singleton<GameManager>.Instance.GangBattleMgr;
                Assert.True(TestGame.Until(() => battle.IsOpen && battle.IsSystemUnlock));
                Assert.Equal(GangBattleMgr.Period.Apply, battle.BattlePeriod);
                battle.RequestApply();
                Assert.True(TestGame.Until(() => battle.IsApplyed));
                login = TestGame.Logout();

                TestGame.EnterMainAsNewPlayer(login, "meilan", "MeiLan");
                LevelTo10(server, "MeiLan");
                Gangs.GangJoinMgr.CreateGang(1, "Jade");
                Assert.True(TestGame.Until(() => Gangs.HasGang));
                battle = Singleton<GameManager>.Instance.GangBattleMgr;
                battle.RequestApply();
                Assert.True(TestGame.Until(() => battle.IsApplyed));
                bool? success = null;
                battle.GangBattleFinishedEvent += isSuccess => success = isSuccess;
                server.FinishGangBattle(Singleton<LoginManager>.Instance.CurServer.id);
                Assert.True(TestGame.Until(() => success != null && battle.Rank > 0));

                // MeiLan's gang fought LinFeng's: the scores decide the result and the rank
                GangBattleSetting setting = GangBattleMgr.GetGangBattleSetting();
                GangBattleFighterInfo self = battle.ApplyedInfos.Single(), opponent = battle.OppoApplyedInfos.Single();
                Assert.Equal("Azure", battle.OpponentGangBaseInfo.GangName);
                Assert.Equal(setting.ChallengeTimes, self.FightTimes); // her own challenges
                Assert.Equal(self.FightTimes, opponent.FightTimes);
                Assert.Equal(GangBattleMgr.GetFightScore(self), battle.Score);
                Assert.Equal(GangBattleMgr.GetFightScore(self) > GangBattleMgr.GetFightScore(opponent), success.Value);
                Assert.Equal(GangBattleMgr.GetFightScore(self) > GangBattleMgr.GetFightScore(opponent) ? 1 : 2, battle.Rank); // a tie ranks the earlier applicant first

                // the applied list shows her as the gang's fighter
                Singleton<UIManager>.Instance.OpenPanel(PanelType.GangBattleApplyedInfoPanel, false, true, null);
                GangBattleApplyedItem item = null;
                Assert.True(TestGame.Until(() => (item = Object.FindObjectsOfType<GangBattleApplyedItem>().FirstOrDefault(each => each.gameObject.activeInHierarchy && each.labelPlayerName.text.Length > 0)) != null));
                Assert.Contains("MeiLan", item.labelPlayerName.text);
            });
        }
    }
}
