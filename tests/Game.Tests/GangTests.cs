/*
 * Plays the gang features end to end through the game's panels and managers against a GameServer.
 * Two accounts take turns on one client by logging out and back in, or the second account uses its
 * own SocketPlayer connection. Shared helpers build the common setup: LevelTo10 unlocks the gang
 * system, FoundGang and ApplyTo go through the gang button's join panel, and AcceptApplicant goes
 * through the settings' application list. MakeGangOfTwo and MakeGangWithMeiLan chain these helpers
 * into a two-member gang. Server replies and panel changes arrive over later frames, so every
 * check waits through TestGame.Until or PlayerLoop.RunUntil, and managers are fetched again after
 * each login.
 */
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // gangs as two players on one stand-in server play them, one after the other on the same device
    public class GangTests
    {
        /// <summary>
        /// Reads through the GameManager singleton on every access, so it always reflects the
        /// player who is logged in now rather than one held from before a logout.
        /// </summary>
        static GangManager Gangs { get { return Singleton<GameManager>.Instance.GangMgr; } }

        // logs an existing character in again, to the Main scene (through the first level when the game sends him there)
        static void EnterMain(LoginPanel login, string account)
        {
            // Account and password fields are filled in and the login button is clicked, the same
            // path a player takes.
            login.userName.value = account;
            login.passWord.value = "secret";
            TestGame.Click(login.loginButton);
            // Either the Main panel or the level's ScenePause ends the wait, because after login
            // the game may send the character into the first level instead of the Main scene.
            Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<MainScenePanel>() != null || Object.FindObjectOfType<ScenePause>() != null, 600));
            // Finding no Main panel here means the character landed in the first level, and
            // LeaveFirstLevel brings the player back out.
            if (Object.FindObjectOfType<MainScenePanel>() == null)
            {
                TestGame.LeaveFirstLevel();
            }
            // Gang data or the Main panel ends the wait; the one extra Update then gives a frame
            // before the caller starts clicking.
            Assert.True(TestGame.Until(() => Gangs.HasGang || Object.FindObjectOfType<MainScenePanel>() != null));
            PlayerLoop.Update();
        }

        static void LevelTo10(GameServer server, string name)
        {
            // The level is raised on the server, so the client learns of it only by message; the
            // wait below holds until SystemUnLockMgr has taken it in and reports the gang system
            // unlocked.
            server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, name, PlayerAttributeType.Level, 10);
            Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.SystemUnLockMgr.IsSystemUnlock(SystemType.Gang)));
        }

        static T Opened<T>() where T : Component
        {
            T panel = null;
            // The lambda assigns panel on each try, so once the wait succeeds, the instance it
            // found, already open, is the one returned.
            Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<T>()) != null && TestGame.Opened(panel)));
            return panel;
        }

        // the gang button's join panel founds a gang of that name for its soul, once confirmed
        static void FoundGang(string name)
        {
            // The gang button is looked up among all SystemButtons, inactive ones included, by its
            // systemType.
            TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(each => each.systemType == SystemType.Gang));
            TestGame.Click(Opened<GangJoinPanel>().createGangBtn);
            CreateGangPanel create = Opened<CreateGangPanel>();
            create.gangName.value = name;
            TestGame.Click(create.createBtn);
            // The confirmation alert that follows the create click is answered with its yes
            // choice, which lets the server found the gang.
            TestGame.Click(Opened<AlertMessage>().btnYesChoice);
            // HasGang turns true only after the server's reply arrives, so later helpers can rely
            // on GangDetail being filled.
            Assert.True(TestGame.Until(() => Gangs.HasGang));
        }

        // the join panel's search finds the gang by its number; its join button applies
        static JoinableGangSearchPanel ApplyTo(int queryId)
        {
            TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(each => each.systemType == SystemType.Gang));
            TestGame.Click(Opened<GangJoinPanel>().searchBtn);
            JoinableGangSearchPanel search = Opened<JoinableGangSearchPanel>();
            // The search uses the gang's QueryId, the number shown to players, not GangId, which
            // only the raw apply message in MakeGangWithMeiLan uses.
            search.gangIdInput.value = queryId.ToString();
            TestGame.Click(search.searchBtn);
            // Both the result area and its join button must be active before the click, because
            // the search result comes back from the server over later frames.
            Assert.True(TestGame.Until(() => search.contentObj.activeSelf && search.joinBtn.gameObject.activeSelf));
            TestGame.Click(search.joinBtn);
            // The application is sent only when the alert shows the language entry this test
            // expects after a join click; any other text fails here.
            Assert.Equal(LanUtil.GetLanStr(4713), Opened<AlertMessage>().labMessage.text); // applied
            return search;
        }

        // the gang settings' application list: the first applicant accepted
        static void AcceptApplicant()
        {
            // Opens the gang panel, then its settings, then the deal-applications button, in one
            // chain through OpenFromGangPanel.
            TestGame.Click(OpenFromGangPanel<GangSettingPanel>(detail => detail.openSettingPanelBtn).dealApplyBtn);
            GangApplyListPanel list = Opened<GangApplyListPanel>();
            GangApplyerInfoPanel row = null;
            // Applicant rows are filled from the server's list, so the loop waits until a
            // GangApplyerInfoPanel row exists before taking the first one.
            Assert.True(TestGame.Until(() => (row = list.GetComponentInChildren<GangApplyerInfoPanel>()) != null));
            // Only the accept is clicked here; callers wait on the member count themselves to see
            // the server's answer.
            TestGame.Click(row.acceptBtn);
        }

        // LinFeng founds Azure, MeiLan applies and LinFeng accepts her (who stays logged in)
        static LoginPanel MakeGangOfTwo(LoginPanel login, GameServer server)
        {
            TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
            LevelTo10(server, "LinFeng");
            FoundGang("Azure");
            // The QueryId is read before the logout, since Gangs reflects whichever player is
            // logged in.
            int queryId = Gangs.GangDetail.Info.QueryId;
            login = TestGame.Logout();

            TestGame.EnterMainAsNewPlayer(login, "meilan", "MeiLan");
            LevelTo10(server, "MeiLan");
            // The second player applies while the captain is offline; the application waits on the
            // server until he logs in again.
            ApplyTo(queryId);
            login = TestGame.Logout();

            EnterMain(login, "linfeng");
            AcceptApplicant();
            // Two members, the captain and the accepted applicant, mark the end of setup. The
            // captain stays logged in, and the login panel from the last logout is returned for
            // further switches.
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
                TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(button => button.systemType == SystemType.Gang));
                TestGame.Click(Opened<GangJoinPanel>().createGangBtn);
                CreateGangPanel create = Opened<CreateGangPanel>();
                // A name of one space counts as empty and is refused by the client before any
                // request goes to the server.
                create.gangName.value = " ";
                TestGame.Click(create.createBtn);
                AlertMessage alert = Opened<AlertMessage>();
                Assert.Equal(LanUtil.GetLanStr(4625), alert.labMessage.text);
                // This refusal is a hint alert, so btnYesHint dismisses it. The soul confirmation
                // later on is a choice alert, answered with btnYesChoice.
                TestGame.Click(alert.btnYesHint);
                create.gangName.value = "Azure";
                TestGame.Click(create.createBtn);
                // The same AlertMessage instance opens again, now asking to confirm the soul cost
                // once the server has found the name free.
                Assert.True(TestGame.Until(() => alert.GetComponent<OpenClosePanel>().IsOpened)); // the server finds the name free: found it for the soul?
                TestGame.Click(alert.btnYesChoice);
                Assert.True(TestGame.Until(() => Gangs.HasGang));
                Assert.True(TestGame.Opened(Object.FindObjectOfType<GangDetailPanel>())); // the gang's main panel shows the gang now
                Assert.True(Gangs.SelfIsCaptain());
                // Founding costs GangCreateSoul out of a new player's NewPlayerSoul; for example,
                // 1000 and 200 would leave 800.
                Assert.Equal(GameServerState.NewPlayerSoul - GameServerState.GangCreateSoul, Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul);
                int queryId = Gangs.GangDetail.Info.QueryId;
                TestGame.Click(Object.FindObjectOfType<GangDetailPanel>().openSettingPanelBtn);
                TestGame.Click(Opened<GangSettingPanel>().captainSettingBtn);
                Opened<CaptainSettingPanel>(); // its rename screen, made now, outlives the level change
                login = TestGame.Logout();

                // MeiLan finds it by its number and applies
                TestGame.EnterMainAsNewPlayer(login, "meilan", "MeiLan");
                LevelTo10(server, "MeiLan");
                Assert.Contains("Azure", ApplyTo(queryId).gangNameAndMemberCountLab.text);
                login = TestGame.Logout();

                // LinFeng accepts her, renames the gang and makes her an elder in his captain setting; the log tells it
                EnterMain(login, "linfeng");
                AcceptApplicant();
                long meiLanId = 0;
                // Until re-runs the lambda until the member list holds an id other than the
                // captain's. FirstOrDefault yields 0 while he is still the only member, so 0 keeps
                // the wait going.
                Assert.True(TestGame.Until(() => (meiLanId = Gangs.GangDetail.GetMembers().Select(member => member.PlayerId).FirstOrDefault(id => id != Gangs.SelfMemberInfo.PlayerId)) != 0));
                int renameCard = Singleton<ConfigManager>.Instance.GangSetting.GangNameChangeItemID;
                // The rename card comes from the server, and the rename below takes it, so the
                // wait holds until the bag shows exactly one.
                server.GiveItems(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", renameCard, 1);
                Assert.True(TestGame.Until(() => ItemUtil.GetItemCount(renameCard) == 1));
                GangSettingPanel settings = OpenFromGangPanel<GangSettingPanel>(detail => detail.openSettingPanelBtn);
                TestGame.Click(settings.captainSettingBtn);
                CaptainSettingPanel captain = Opened<CaptainSettingPanel>();
                TestGame.Click(captain.transform.Find("renameBtn"));
                GangNamePanel rename = Opened<GangNamePanel>();
                rename.gangNameInput.value = "Azure Dragons";
                TestGame.Click(rename.changeNameBtn); // it takes the rename card
                // Single requires exactly one label in the member grid; only the new member is
                // listed there for the captain to pick.
                TestGame.Click(captain.memberGrid.GetComponentsInChildren<UILabel>().Single());
                // The job is picked by the label that matches the language entry for it, and the
                // wait below expects job 3.
                TestGame.Click(captain.jobGrid.GetComponentsInChildren<UILabel>().Single(job => job.text == LanUtil.GetLanStr(4634)));
                // The rename and the job change are two separate server replies, so the wait holds
                // until both show in GangDetail.
                Assert.True(TestGame.Until(() => Gangs.GangDetail.Info.Name == "Azure Dragons" && Gangs.GetGangMemberInfoByPlayerID(meiLanId).Job == 3));
                string[] log = Gangs.GangLogMgr.GangLogList.Select(info => Gangs.GangLogMgr.GetLogString(info)).ToArray();
                // The gang log keeps the events in order: founding, joining, rename and job
                // change. GetLogString turns each entry into its sentence.
                Assert.Equal(new[] { "LinFeng founded the gang Azure.", "MeiLan joined the gang.", "LinFeng renamed the gang from Azure to Azure Dragons.", "LinFeng made MeiLan job 3." }, log);
                login = TestGame.Logout();

                // MeiLan sees both of them in her gang's panel, worships LinFeng (once) and leaves
                EnterMain(login, "meilan");
                Assert.True(TestGame.Until(() => Gangs.HasGang));
                GangDetailPanel gangPanel = OpenGangPanel();
                // The rows are ordered by their label text so the captain's row comes first.
                // Split(' ')[0] drops everything after the name, such as the level.
                GangMemberInfoPanel[] members = gangPanel.memberContent.GetComponentsInChildren<GangMemberInfoPanel>().OrderBy(row => row.playerNameAndLevel.text).ToArray();
                Assert.Equal(new[] { "LinFeng", "MeiLan" }, members.Select(row => row.playerNameAndLevel.text.Split(' ')[0]).ToArray());
                long linFengId = members[0].PlayerId;
                TestGame.Click(members[0].worshipBtn);
                Assert.True(TestGame.Until(() => Gangs.CurWorshipedList.Contains(linFengId)));
                // The worship button hides once the server has recorded the worship, so it cannot
                // be pressed twice.
                Assert.True(TestGame.Until(() => !members[0].worshipBtn.gameObject.activeSelf)); // once
                // A second worship through the manager is refused locally with AlreadyWorshiped,
                // because the target is already in CurWorshipedList.
                Assert.Equal(WorshipOpertaionResult.AlreadyWorshiped, Gangs.WorshipGangMember(linFengId));
                TestGame.Click(OpenFromGangPanel<GangSettingPanel>(detail => detail.openSettingPanelBtn).exitGangBtn);
                TestGame.Click(Opened<AlertMessage>().btnYesChoice);
                // Confirming the exit alert removes her gang, and HasGang falls to false on the
                // server's reply.
                Assert.True(TestGame.Until(() => !Gangs.HasGang));
                login = TestGame.Logout();

                // LinFeng's gang panel takes the worship reward; MeiLan is gone from his gang
                EnterMain(login, "linfeng");
                // The worship left a reward pending for the captain, and it is flagged as soon as
                // he is back in.
                Assert.True(TestGame.Until(() => Gangs.HasBeWorshipedReward));
                int gold = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
                OpenGangPanel();
                // Opening the gang panel claims the pending reward; the flag clears and his gold
                // rises by exactly GangWorshipRewardGold.
                Assert.True(TestGame.Until(() => !Gangs.HasBeWorshipedReward));
                Assert.Equal(gold + GameServerState.GangWorshipRewardGold, Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold);
                // Her exit is seen from his side, with only his own name left among the members.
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
                // The captain's job passes CanDealApplyer; the plain member's check follows after
                // the switch.
                Assert.True(Gangs.CanDealApplyer());
                login = TestGame.Logout();

                // MeiLan, a plain member, may not deal with applications nor kick her captain
                EnterMain(login, "meilan");
                Assert.True(TestGame.Until(() => Gangs.HasGang));
                Assert.False(Gangs.CanDealApplyer());
                // Both results start as Success, so the wait below ends only once each server
                // reply has replaced it with NoLimit.
                GangOperationResult dealResult = GangOperationResult.Success, kickResult = GangOperationResult.Success;
                Gangs.GangApplyerMgr.OnDealApplyResultEvent += (result, gangId) => dealResult = result;
                Gangs.OnKickPlayerResultEvent += result => kickResult = result;
                // The request goes out even though the client check fails, using applicant id -1;
                // the refusal comes back through OnDealApplyResultEvent.
                Gangs.GangApplyerMgr.DealApplyer(true, -1);
                // Kicking the captain is refused because her job is not higher than his.
                Gangs.KickOutMember(linFengId);
                Assert.True(TestGame.Until(() => dealResult == GangOperationResult.NoLimit && kickResult == GangOperationResult.NoLimit));
                // Neither refused request changed the gang; both members remain.
                Assert.Equal(2, Gangs.GangDetail.GetMembers().Count);
            });
        }
    

        // a gang bag is given once a type a day (again after midnight) and each other member receives it once
        [Fact]
        public void AGangBagIsGivenAndReceivedOnce()
        {
            TestGame.Boot((init, login, server) =>
            {
                login = MakeGangOfTwo(login, server);
                GangBagMgr bags = Gangs.GangBagMgr;
                // The give information for bag type 1 arrives from the server after login, and the
                // panel's send button depends on it.
                Assert.True(TestGame.Until(() => bags.GetGangBagGiveInfo(1) != null));
                GiveGangBagInstance give = OpenFromGangPanel<GangBagPanel>(detail => detail.gangBagBtn).giveBags[0]; // LinFeng's gang bags: the first type given
                TestGame.Click(give.sendBtn);
                // The detail panel hangs off the give row's giveBagDetailPanel object, and the
                // send click opens it.
                GiveBagDetailPanel giveDetail = give.giveBagDetailPanel.GetComponent<GiveBagDetailPanel>();
                Assert.True(TestGame.Opened(giveDetail));
                TestGame.Click(giveDetail.sendGangBagBtn);
                TestGame.Click(Opened<AlertMessage>().btnYesChoice); // for its soul
                // The given bag shows in the captain's own list once the server confirms it.
                Assert.True(TestGame.Until(() => bags.SelfGangBagInfoList.Count == 1));
                TestGame.Click(give.sendBtn);
                // A second send on the same day is refused with the language entry for a bag
                // already given today.
                Assert.Equal(LanUtil.GetLanStr(4835), Opened<AlertMessage>().labMessage.text); // already given today
                login = TestGame.Logout();

                // MeiLan opens the gang bags from her gang's panel and receives LinFeng's bag
                EnterMain(login, "meilan");
                TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(button => button.systemType == SystemType.Gang));
                GangDetailPanel detail = null;
                Assert.True(TestGame.Until(() => (detail = Object.FindObjectOfType<GangDetailPanel>()) != null && TestGame.Opened(detail)));
                TestGame.Click(detail.gangBagBtn);
                BagInfoInstance bag = null;
                // Only a bag instance that is active in the hierarchy counts, which skips any
                // inactive copy such as a row template.
                Assert.True(TestGame.Until(() => (bag = Object.FindObjectsOfType<BagInfoInstance>().FirstOrDefault(each => each.gameObject.activeInHierarchy)) != null));
                // The bag manager is fetched again after the login switch instead of keeping the
                // captain's reference.
                bags = Gangs.GangBagMgr;
                int gold = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
                TestGame.Click(bag.getBtn);
                // After receiving, IsCanReceiveGangBag answers AlreadyGetGangBag for this bag; her
                // gold rises and the bag's ReceivedCopy counts 1.
                Assert.True(TestGame.Until(() => bags.IsCanReceiveGangBag(bag.BagId) == GangBagGetBagResult.AlreadyGetGangBag));
                Assert.True(Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold > gold);
                Assert.Equal(1, bags.OthersGangBagInfoList[0].BagInfo.ReceivedCopy);

                // the server gives no bag twice: a second request is refused
                GangBagErrorId error = 0;
                // The cast maps the raw errorId from ErrorMgr onto GangBagErrorId so it can be
                // compared with the expected refusal.
                Singleton<GameManager>.Instance.ErrorMgr.OnErrorEvent += (type, operation, errorId) => error = (GangBagErrorId)errorId;
                ReqGangReceiveBagMessage again = new ReqGangReceiveBagMessage();
                again.BagId = bag.BagId;
                // A raw receive request skips the client's own check, which shows that the server
                // itself refuses the repeat.
                Singleton<UnityNetWork>.Instance.SendMessage(again, false);
                Assert.True(TestGame.Until(() => error == GangBagErrorId.GetBag_OtherGetCompleted));
                // The same button now opens the bag's details, and its get-info list holds a
                // single entry for her.
                TestGame.Click(bag.getBtn); // now the bag's details: who received what
                Assert.True(TestGame.Until(() => bags.FindGangBagGetInfoById(bag.BagId) != null));
                Assert.Equal("MeiLan", bags.FindGangBagGetInfoById(bag.BagId).InfoList.Single().MemberName);

                // LinFeng back in sees his bag given today; at midnight, online, he may give it again
                EnterMain(TestGame.Logout(), "linfeng");
                give = OpenFromGangPanel<GangBagPanel>(each => each.gangBagBtn).giveBags[0];
                Assert.True(give.alreadySendHint.activeSelf);
                // Midnight passes while he is online; the already-given hint hides and the
                // buy-times area shows again, with no new login.
                server.NextDay();
                Assert.True(TestGame.Until(() => !give.alreadySendHint.activeSelf && give.buyTimesObj.activeSelf));
            });
        }

        // opens the gang's panel from the Main scene's gang button
        static GangDetailPanel OpenGangPanel()
        {
            TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(each => each.systemType == SystemType.Gang));
            GangDetailPanel detail = null;
            // The wait requires the detail panel to be both found and open, since panel opening
            // runs over several frames.
            Assert.True(TestGame.Until(() => (detail = Object.FindObjectOfType<GangDetailPanel>()) != null && TestGame.Opened(detail)));
            return detail;
        }

        // then one of its panels by its button
        static T OpenFromGangPanel<T>(System.Func<GangDetailPanel, UIButton> button) where T : Component
        {
            // The selector picks which of the gang panel's buttons to click, so one helper reaches
            // settings, bags, assist, activity and wish screens.
            TestGame.Click(button(OpenGangPanel()));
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
                // Instance 1's config drives the expected numbers below: the active points needed
                // to open it and its rewards.
                GangInstanceConfig config = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(1);
                GangActivityInstance instance = OpenFromGangPanel<GangActivityPanel>(detail => detail.gangAcitivityBtn).template_instance;
                Assert.True(instance.openBtn.gameObject.activeSelf);
                TestGame.Click(instance.openBtn);
                // Clicking open with too few active points only raises the alert with the language
                // entry for this refusal; nothing is opened.
                Assert.Equal(LanUtil.GetLanStr(4622), Opened<AlertMessage>().labMessage.text); // not active enough
                long linFengId = Gangs.SelfMemberInfo.PlayerId;
                login = TestGame.Logout();

                // MeiLan's worship (from her gang's panel) gives the gang an active point, but her job may not open the activity: no
                // open button, and the server refuses her
                EnterMain(login, "meilan");
                TestGame.Click(OpenGangPanel().memberContent.GetComponentsInChildren<GangMemberInfoPanel>().First(row => row.PlayerId == linFengId).worshipBtn);
                // Her single worship brings the gang's Active exactly up to config.Open, the
                // amount the activity needs.
                Assert.True(TestGame.Until(() => Gangs.GangDetail.Info.Active == config.Open));
                Assert.False(GangActivityMgr.CheckCanOpenActivityByJob(Gangs.SelfMemberInfo.Job));
                GangOperationResult opened = GangOperationResult.Success;
                Gangs.OnOpenActivityResultEvent += result => opened = result;
                // The manager's own call returns Success and sends the request, even though
                // CheckCanOpenActivityByJob is false for her job. The refusal shows only in the
                // server's NoLimit reply.
                Assert.Equal(OpenGangActivityResult.Success, Singleton<GameManager>.Instance.GangActivityMgr.OpenGangActivity(1));
                Assert.True(TestGame.Until(() => opened == GangOperationResult.NoLimit));
                login = TestGame.Logout();

                EnterMain(login, "linfeng");
                instance = OpenFromGangPanel<GangActivityPanel>(detail => detail.gangAcitivityBtn).template_instance;
                TestGame.Click(instance.openBtn);
                GangActivityMgr activities = Singleton<GameManager>.Instance.GangActivityMgr;
                // Opening spends the gang's active points: Active goes from config.Open to 0, and
                // the enter button shows for the members.
                Assert.True(TestGame.Until(() => activities.IsActivityOpened(1) && Gangs.GangDetail.Info.Active == 0 && instance.enterBtn.gameObject.activeSelf));
                login = TestGame.Logout();

                // MeiLan enters it and fights with her character (the battle preparation's start)
                EnterMain(login, "meilan");
                // The activity manager is fetched again after the switch rather than kept from the
                // captain's session.
                activities = Singleton<GameManager>.Instance.GangActivityMgr;
                instance = OpenFromGangPanel<GangActivityPanel>(detail => detail.gangAcitivityBtn).template_instance;
                Assert.True(TestGame.Until(() => instance.enterBtn.gameObject.activeSelf));
                TestGame.Click(instance.enterBtn);
                SingleBattlePanel prepare = null;
                Assert.True(TestGame.Until(() => (prepare = Object.FindObjectOfType<SingleBattlePanel>()) != null && TestGame.Opened(prepare)));
                // Her first character is chosen in the select panel, and FightingCharacter must
                // then hold its id once the panel closes.
                int character = Singleton<GameManager>.Instance.MainPlayer.CharacterList[0].Info.CharId;
                TestGame.Click(prepare.selfInfoShow); // her fighter, picked in the character select panel
                SelectCharacterPanel select = null;
                Assert.True(TestGame.Until(() => (select = Object.FindObjectOfType<SelectCharacterPanel>()) != null && TestGame.Opened(select)));
                TestGame.Click(select.headGrid.GetComponentsInChildren<SelectHeadInfo>(true).First(head => head.Info.CharId == character));
                TestGame.Click(select.closeBtn);
                Assert.True(TestGame.Until(() => activities.FightingCharacter == character));
                int gold = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
                TestGame.Click(prepare.transform.Find("fightBtn"));
                AlertMessage spring = null; // the hot spring's question: she fights without its buff
                Assert.True(TestGame.Until(() => (spring = Object.FindObjectOfType<AlertMessage>()) != null && TestGame.Opened(spring)));
                // Declining the spring alert's buff starts the fight without it.
                TestGame.Click(spring.btnNoChoice);
                LevelManager levelMgr = Singleton<LevelManager>.Instance;
                // The fight has begun once the level holds one live enemy and a main player; the
                // main player's id must then be her chosen character.
                Assert.True(TestGame.Until(() => levelMgr.GetLiveActorCount(Camp.Enemy) == 1 && levelMgr.MainPlayer != null));
                Assert.Equal(character, levelMgr.MainPlayer.Id);
                bool settled = false;
                // The handler is attached before the battle starts, so the settlement event cannot
                // be missed.
                activities.OnGangActivityBattleFinishedEvent += () => settled = true;
                TestGame.AutoBattle();
                // Auto battle plays the fight; the wait allows up to 3000 as its bound on
                // PlayerLoop.RunUntil.
                Assert.True(PlayerLoop.RunUntil(() => settled, 3000));
                // Auto battle is turned off again once the battle has settled.
                Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled = false;
                GangActivityFinishedController settlement = Object.FindObjectOfType<GangActivityFinishedController>();
                Assert.True(TestGame.Opened(settlement.winPanel));
                Assert.Equal(new[] { config.Reward }, activities.ResourceReward.Select(item => item.ItemCount).ToArray());
                Assert.Equal(new[] { config.KillReward }, activities.KillReward.Select(item => item.ItemCount).ToArray());
                Assert.Equal(config.RewardItem, activities.RewardItems.Select(item => item.ItemId).ToArray());
                // Her gold rises by both reward parts; for example, a Reward of 100 and a
                // KillReward of 50 add 150.
                Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold == gold + config.Reward + config.KillReward));
                // A second start of the same activity is refused, because it finished with the
                // boss down.
                Assert.Equal(StartGangActivityResult.ActivityAlreadyFinished, activities.StartGangActivity());
                // a click on each of the settlement's panels to its buttons, whose OK goes back to the gang activity
                Assert.True(TestGame.Opened(settlement.challengePanel));
                TestGame.Click(settlement.challengePanel.closeTrigger);
                Assert.True(TestGame.Opened(settlement.rewardExpPanel));
                TestGame.Click(settlement.rewardExpPanel.closeTrigger);
                Assert.True(TestGame.Opened(settlement.rewardItemPanel));
                TestGame.Click(settlement.rewardItemPanel.closeTrigger);
                Assert.True(TestGame.Opened(settlement.buttonAreaPanel));
                TestGame.Click(settlement.buttonAreaPanel.okBtn);
                // OK leaves the level, and the Main scene comes back with the gang activity panel
                // open again.
                Assert.True(TestGame.Until(() => Object.FindObjectOfType<MainScenePanel>() != null && Object.FindObjectOfType<GangActivityPanel>() != null));
                Assert.True(TestGame.Opened(Object.FindObjectOfType<GangActivityPanel>()));

                // the activity screen's ranking button: her damage, the boss's whole HP, first
                GangActivityPanel activityPanel = OpenFromGangPanel<GangActivityPanel>(detail => detail.gangAcitivityBtn);
                TestGame.Click(activityPanel.transform.Find("rankingBtn"));
                DamageRankingPanel ranking = activityPanel.GetComponentInChildren<DamageRankingPanel>(true);
                Assert.True(TestGame.Opened(ranking));
                // The row with Index 0 is the top of the ranking; its label fills from the server,
                // so the wait holds until it names her.
                DamageRankingInfo first = ranking.GetComponentsInChildren<DamageRankingInfo>(true).First(row => row.Index == 0);
                Assert.True(TestGame.Until(() => first.playerNameAndLevelLabel.text.StartsWith("MeiLan")));
                GangInstanceDamageInfo damage = activities.GetDamageInfoByPlayerId(Gangs.SelfMemberInfo.PlayerId);
                // She fought the boss alone and killed it, so her recorded damage equals the boss
                // monster's full Hp from its config.
                Assert.Equal(Singleton<ConfigManager>.Instance.MonsterConfig.GetConfigById(GangActivityMgr.GetActivityBoss(1)).Hp, damage.Hp);
                Assert.Equal(1, damage.ChallengeNum);
                Assert.Equal(character, damage.CharacterId); // fought with her character
                TestGame.Click(first); // her row opens her fight's details
                Assert.True(TestGame.Opened(first.singlePanel));
                // The detail label is language entry 4856 formatted with the character's name and
                // level 10.
                Assert.Equal(string.Format(LanUtil.GetLanStr(4856), LanUtil.GetLanStr(Singleton<ConfigManager>.Instance.Character.GetConfigById(character).Name), 10), first.singlePanel.GetComponent<DamageRankingSingleInfo>().characterNameAndLevel.text);
            });
        }

        // LinFeng puts his character in support of the gang from the assist panel: it shows his support, its income and cool-down
        // (no stop before it ends); MeiLan finds his character among her assist characters (from the gang activity's battle
        // preparation, once she has two characters); a day on he stops it and takes the income
        [Fact]
        public void AMemberSupportsTheGangWithACharacterAndStopsItAfterTheCoolDown()
        {
            TestGame.Boot((init, login, server) =>
            {
                login = MakeGangOfTwo(login, server);
                long linFengId = Gangs.SelfMemberInfo.PlayerId;
                GangAssistPanel assist = OpenFromGangPanel<GangAssistPanel>(detail => detail.assistBtn);
                // The send button opens the character select panel, and the chosen head, once
                // confirmed in the alert, starts the support.
                TestGame.Click(assist.sendAssistBtn);
                int character = Singleton<GameManager>.Instance.MainPlayer.CharacterList[0].Info.CharId;
                SelectCharacterPanel select = null; // the character select panel: his unlocked characters, his pick handed back
                Assert.True(TestGame.Until(() => (select = Object.FindObjectOfType<SelectCharacterPanel>()) != null && TestGame.Opened(select)));
                TestGame.Click(select.headGrid.GetComponentsInChildren<SelectHeadInfo>(true).First(head => head.Info.CharId == character));
                AlertMessage alert = null;
                Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null && TestGame.Opened(alert)));
                TestGame.Click(alert.btnYesChoice);
                MyAssistCharacterInfo mine = assist.myAssistInfoPanel.GetComponent<MyAssistCharacterInfo>();
                Assert.True(TestGame.Until(() => Gangs.IsSupporting && TestGame.Opened(mine)));
                // A new support has earned nothing yet, so the income label reads 0 gold.
                Assert.Equal("Income 0 gold", mine.totalIncome.text);
                Assert.Equal(linFengId, assist.template_assitInfo.PlayerId); // the gang's supporting characters: his
                // The end button stays disabled during the support cool-down.
                Assert.False(mine.endAssistBtn.isEnabled);
                Assert.Equal(SupportOperationResult.Supporting, Gangs.StartSupport(character));
                // The manager refuses locally: a second start returns Supporting and a stop
                // returns InSupportCD, both without going to the server.
                Assert.Equal(SupportOperationResult.InSupportCD, Gangs.StopSupport());
                login = TestGame.Logout();

                // MeiLan unlocks a second character from its pieces in the character list, and her worship gives the gang the
                // active point that LinFeng opens its activity with; its battle preparation opens her assist characters, the gang's tab
                server.GiveItems(ServerId, "MeiLan", 21002, 30);
                EnterMain(login, "meilan");
                TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(each => each.systemType == SystemType.Character));
                SelectCharacterPanel1 list = Opened<SelectCharacterPanel1>();
                TestGame.Click(list.headGrid.GetComponentsInChildren<SelectHeadInfo1>(true).First(head => head.Info.CharId == 1002).btnSelect);
                TestGame.Click(list.GetComponentInChildren<LockCharacterInfo>(true).unlockBtn);
                Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.MainPlayer.IsCharacterUnlocked(1002)));
                TestGame.Click(OpenGangPanel().memberContent.GetComponentsInChildren<GangMemberInfoPanel>().First(row => row.PlayerId == linFengId).worshipBtn);
                // Her worship raises the gang's Active above zero, and the captain opens the
                // activity with it.
                Assert.True(TestGame.Until(() => Gangs.GangDetail.Info.Active > 0));
                login = TestGame.Logout();
                EnterMain(login, "linfeng");
                GangActivityInstance instance = OpenFromGangPanel<GangActivityPanel>(detail => detail.gangAcitivityBtn).template_instance;
                TestGame.Click(instance.openBtn);
                Assert.True(TestGame.Until(() => instance.enterBtn.gameObject.activeSelf));
                login = TestGame.Logout();
                EnterMain(login, "meilan");
                instance = OpenFromGangPanel<GangActivityPanel>(detail => detail.gangAcitivityBtn).template_instance;
                Assert.True(TestGame.Until(() => instance.enterBtn.gameObject.activeSelf));
                TestGame.Click(instance.enterBtn);
                // The battle preparation's assist slot opens her assist characters, with the
                // gang's supporting characters under the gang toggle.
                TestGame.Click(Opened<SingleBattlePanel>().assistFightCharacter);
                AssistCharacterPanel assistCharacters = Opened<AssistCharacterPanel>();
                TestGame.Click(assistCharacters.gangToggle);
                AssistCharacterItem item = null;
                // Rows without an AssistCharacter are skipped, and the wait holds until a filled
                // one appears.
                Assert.True(TestGame.Until(() => (item = assistCharacters.GetComponentsInChildren<AssistCharacterItem>().FirstOrDefault(each => each.AssistCharacter != null)) != null));
                Assert.Equal(linFengId, item.AssistCharacter.PlayerId);
                Assert.Equal(character, item.AssistCharacter.CharacterId);
                // The supporting character's fight power is shown, so the label is not the zero
                // reading.
                Assert.NotEqual("Power 0", item.fightPowerLabel.text);
                login = TestGame.Logout();

                // a day on: past the cool-down, the income at its most; he stops and takes it
                server.NextDay();
                EnterMain(login, "linfeng");
                GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
                // SupportTime must reach at least SupportCd, and the income has then reached
                // MaxSupportMoney, its highest.
                Assert.True(TestGame.Until(() => Gangs.IsSupporting && Gangs.SupportTime >= setting.SupportCd));
                Assert.Equal(setting.MaxSupportMoney, Gangs.TotalSupportIncome);
                int gold = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
                mine = OpenFromGangPanel<GangAssistPanel>(detail => detail.assistBtn).myAssistInfoPanel.GetComponent<MyAssistCharacterInfo>();
                Assert.True(TestGame.Until(() => TestGame.Opened(mine) && mine.endAssistBtn.isEnabled));
                TestGame.Click(mine.endAssistBtn);
                // Stopping pays out the income: his gold rises by exactly MaxSupportMoney and
                // IsSupporting clears.
                Assert.True(TestGame.Until(() => !Gangs.IsSupporting && Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold == gold + setting.MaxSupportMoney));
            });
        }

        /// <summary>
        /// Read on each use, so it follows the server the client is logged in to now.
        /// </summary>
        static int ServerId { get { return Singleton<LoginManager>.Instance.CurServer.id; } }

        // LinFeng founds Azure; MeiLan, on a device of her own, applies and LinFeng accepts her
        static SocketPlayer MakeGangWithMeiLan(LoginPanel login, GameServer server)
        {
            TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
            LevelTo10(server, "LinFeng");
            FoundGang("Azure");
            // The second player logs in over her own SocketPlayer connection while the captain's
            // client stays in the game, so no logout is needed.
            SocketPlayer meiLan = SocketPlayer.Enter(server, ServerId, "meilan", "MeiLan");
            server.SetPlayerAttribute(ServerId, "MeiLan", PlayerAttributeType.Level, 10);
            // The raw apply message takes the gang's GangId, not the QueryId that the search panel
            // uses.
            meiLan.Send(new ReqGangApplyMessage { GangId = Gangs.GangDetail.Info.GangId });
            AcceptApplicant();
            Assert.True(TestGame.Until(() => Gangs.GangDetail.GetMembers().Count == 2));
            // The connection is returned open; callers wrap it in using so it is disposed when the
            // test ends.
            return meiLan;
        }

        // MeiLan's Jade applies to the gang battle first, then LinFeng, logged in again, from his gang's battle entrance; the stand-in fights it out:
        // his battle info shows the result's score and rank, the scores decide them, and the gang battle ranking lists both gangs
        [Fact]
        public void AGangSignsUpForTheGangBattleAndSeesItsResult()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                LevelTo10(server, "LinFeng");
                FoundGang("Azure");
                // Her connection lives only until her gang exists and has applied to the battle;
                // the using block disposes it after that.
                using (SocketPlayer meiLan = SocketPlayer.Enter(server, ServerId, "meilan", "MeiLan"))
                {
                    server.SetPlayerAttribute(ServerId, "MeiLan", PlayerAttributeType.Level, 10);
                    meiLan.Send(new ReqCreateGangMessage { Flag = 1, Name = "Jade" });
                    meiLan.WaitFor<ResGangDetailMessage>(m => m.GangDetail != null);
                    meiLan.Send(new ReqGangBattleApplyMessage());
                    // Her own battle info, showing one applicant for her gang, confirms the server
                    // took her application.
                    meiLan.WaitFor<ResGangBattleInfoMessage>(m => m.GetApplyedInfos().Count == 1);
                }
                EnterMain(TestGame.Logout(), "linfeng"); // the entrance opens with the gang panel after a level change

                GangBattlePanel entrance = OpenGangPanel().GetComponentInChildren<GangBattlePanel>(); // the gang battle's entrance
                TestGame.Click(entrance.gangBattleBtn);
                GangBattleApplyPanel apply = null;
                Assert.True(TestGame.Until(() => (apply = Object.FindObjectOfType<GangBattleApplyPanel>()) != null && TestGame.Opened(apply)));
                GangBattleMgr battle = Singleton<GameManager>.Instance.GangBattleMgr;
                GangBattleSetting setting = GangBattleMgr.GetGangBattleSetting();
                // The counter shows this gang's applicants out of RegistrationNum; for example,
                // "0/5" becomes "1/5" after his apply.
                Assert.Equal("0/" + setting.RegistrationNum, apply.applyedNum.text);
                TestGame.Click(apply.applyBtn);
                Assert.True(TestGame.Until(() => battle.IsApplyed && apply.applyedNum.text == "1/" + setting.RegistrationNum));
                // The apply button is disabled once he has applied.
                Assert.False(apply.applyBtn.isEnabled);
                TestGame.Click(apply.closeBtn);

                // The server fights the battle out on request; the client then sees the Finish
                // period and a rank above zero.
                server.FinishGangBattle(ServerId);
                Assert.True(TestGame.Until(() => battle.BattlePeriod == GangBattleMgr.Period.Finish && battle.Rank > 0));
                TestGame.Click(entrance.gangBattleBtn);
                GangBattleInfoPanel info = null;
                Assert.True(TestGame.Until(() => (info = Object.FindObjectOfType<GangBattleInfoPanel>()) != null && TestGame.Opened(info)));
                Assert.StartsWith("Jade", info.opponentGangLab.text);
                Assert.Equal(battle.Score.ToString(), info.scoreLab.text);
                Assert.Equal(battle.Rank.ToString(), info.rankLab.text);

                // each of his challenges against her; the scores decide the result and the rank (a tie ranks the earlier applicant first)
                GangBattleFighterInfo self = battle.ApplyedInfos.Single(), opponent = battle.OppoApplyedInfos.Single();
                Assert.Equal(setting.ChallengeTimes, self.FightTimes);
                // The gang's score is his fighter's score, and he used every challenge in
                // ChallengeTimes.
                Assert.Equal(GangBattleMgr.GetFightScore(self), battle.Score);
                Assert.Equal(GangBattleMgr.GetFightScore(self) > GangBattleMgr.GetFightScore(opponent), battle.IsGangBattleSuccess);
                // Only a strictly higher score ranks first. With equal scores, for example 30 and
                // 30, IsGangBattleSuccess is false and the rank is 2.
                Assert.Equal(GangBattleMgr.GetFightScore(self) > GangBattleMgr.GetFightScore(opponent) ? 1 : 2, battle.Rank);

                TestGame.Click(info.closeBtn);
                TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(button => button.systemType == SystemType.Ranking));
                RankingPanel ranking = null;
                Assert.True(TestGame.Until(() => (ranking = Object.FindObjectOfType<RankingPanel>()) != null && TestGame.Opened(ranking)));
                TestGame.Click(ranking.gangBattleToggle);
                GangBattleRankPanel gangs = ranking.gangBattlePanel.GetComponent<GangBattleRankPanel>();
                Assert.True(TestGame.Opened(gangs));
                string[] listed = gangs.rankContent.GetComponentsInChildren<GangBattleRankItem>().Select(row => row.gangNameLab.text).ToArray();
                // The ranking lists both gangs in the order of his rank.
                Assert.Equal(battle.Rank == 1 ? new[] { "Azure", "Jade" } : new[] { "Jade", "Azure" }, listed);
            });
        }

        // LinFeng, the captain, makes MeiLan vice captain in his captain setting: she may open the gang's activity now
        [Fact]
        public void TheCaptainPromotesAMemberWhoThenOpensAnActivity()
        {
            TestGame.Boot((init, login, server) =>
            {
                using (SocketPlayer meiLan = MakeGangWithMeiLan(login, server))
                {
                    GangSettingPanel settings = OpenFromGangPanel<GangSettingPanel>(detail => detail.openSettingPanelBtn);
                    TestGame.Click(settings.captainSettingBtn);
                    CaptainSettingPanel captain = null;
                    Assert.True(TestGame.Until(() => (captain = Object.FindObjectOfType<CaptainSettingPanel>()) != null && TestGame.Opened(captain)));
                    // Single requires exactly one entry, the new member, shown as her name and her
                    // current job.
                    UILabel member = captain.memberGrid.GetComponentsInChildren<UILabel>().Single();
                    Assert.Equal("MeiLan Member", member.text);
                    TestGame.Click(member);
                    TestGame.Click(captain.jobGrid.GetComponentsInChildren<UILabel>().Single(job => job.text == "Vice captain"));
                    Assert.True(TestGame.Until(() => member.text == "MeiLan Vice captain"));
                    // Vice captain is the job GangActivityMgr allows to open activities.
                    Assert.Equal(GangActivityMgr.OPEN_ACTIVITY_JOB, Gangs.GetGangMemberInfoByPlayerID(meiLan.PlayerId).Job);

                    // Her worship goes as a raw message over her socket, and she waits for its
                    // operation result before asking to open.
                    meiLan.Send(new ReqGangWorshipMessage { PlayerId = Gangs.SelfMemberInfo.PlayerId }); // the gang's active point to open it
                    meiLan.WaitFor<ResGangOperationResultMessage>(m => m.Operation == (int)GangOperation.Worship);
                    meiLan.Send(new ReqGangInstanceOpenMessage { InstanceId = 1 });
                    ResGangOperationResultMessage opened = meiLan.WaitFor<ResGangOperationResultMessage>(m => m.Operation == (int)GangOperation.OpenActivity);
                    Assert.Equal((int)GangOperationResult.Success, opened.Result);
                    // The captain's client learns of the opening from the server, without any
                    // action on his side.
                    Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.GangActivityMgr.IsActivityOpened(1)));
                }
            });
        }

        // LinFeng's line in the chat's gang channel reaches MeiLan, and hers comes back to him
        [Fact]
        public void AGangChatLineReachesTheOtherMember()
        {
            TestGame.Boot((init, login, server) =>
            {
                using (SocketPlayer meiLan = MakeGangWithMeiLan(login, server))
                {
                    TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(button => button.systemType == SystemType.Chat));
                    ChatPanel chat = null;
                    Assert.True(TestGame.Until(() => (chat = Object.FindObjectOfType<ChatPanel>()) != null && TestGame.Opened(chat)));
                    TestGame.Click(chat.gangChannelToggle);
                    chat.gangMsgContentInput.value = "Azure meets at nine";
                    TestGame.Click(chat.sendMsgBtn);
                    // WaitFor returns her received gang message, and its PlayerName must be the
                    // captain's.
                    Assert.Equal("LinFeng", meiLan.WaitFor<ResSendGangMessage>(m => m.Content == "Azure meets at nine").PlayerName);

                    meiLan.Send(new ReqSendGangMessage { Content = "I'll be there" });
                    // A line in the client's gang channel is matched by Contains, so it need not
                    // equal the sent text exactly.
                    Assert.True(TestGame.Until(() => Singleton<GameManager>.Instance.ChatMgr.GetChatMsgList(ChatChannel.Gang).Exists(line => line.Content.Contains("I'll be there"))));
                }
            });
        }

        // the gang screen's home button closes it with its join panel, and once a gang is founded from there, with the gang's panel;
        // the gang level screen closes by its own button
        [Fact]
        public void TheGangScreensHomeButtonClosesItsPanelsBackToMain()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                LevelTo10(server, "LinFeng");
                SystemButton gangButton = Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(button => button.systemType == SystemType.Gang);
                TestGame.Click(gangButton);
                GangJoinPanel join = null;
                Assert.True(TestGame.Until(() => (join = Object.FindObjectOfType<GangJoinPanel>()) != null && TestGame.Opened(join)));
                // GangMainPanel is the container that holds the gang screens, and its home button
                // closes it with them.
                GangMainPanel gang = Object.FindObjectOfType<GangMainPanel>();
                TestGame.Click(gang.goHomeBtn);
                // The home button hides the container and, with it, the join panel inside.
                Assert.True(TestGame.Until(() => !gang.gameObject.activeSelf && !join.gameObject.activeInHierarchy));

                TestGame.Click(gangButton);
                // A second press shows the join panel open at once, with no frames waited.
                Assert.True(TestGame.Opened(join));
                TestGame.Click(join.createGangBtn);
                CreateGangPanel create = null;
                Assert.True(TestGame.Until(() => (create = Object.FindObjectOfType<CreateGangPanel>()) != null && TestGame.Opened(create)));
                create.gangName.value = "Azure";
                TestGame.Click(create.createBtn);
                AlertMessage confirm = null;
                Assert.True(TestGame.Until(() => (confirm = Object.FindObjectOfType<AlertMessage>()) != null && TestGame.Opened(confirm)));
                TestGame.Click(confirm.btnYesChoice);
                GangDetailPanel detail = null;
                Assert.True(TestGame.Until(() => (detail = Object.FindObjectOfType<GangDetailPanel>()) != null && TestGame.Opened(detail)));
                // the gang level screen, opened over the gang's panel, closes by its own button
                TestGame.Click(detail.gangLevelBtn);
                GangLevelPanel level = null;
                Assert.True(TestGame.Until(() => (level = Object.FindObjectOfType<GangLevelPanel>()) != null && TestGame.Opened(level)));
                TestGame.Click(level.transform.Find("closeBtn"));
                // Closing the level screen leaves the gang's detail panel open under it.
                Assert.True(TestGame.Until(() => !level.GetComponent<OpenClosePanel>().IsOpened && TestGame.Opened(detail)));
                TestGame.Click(gang.goHomeBtn);
                // The home button also hides the detail panel and the create panel used earlier.
                Assert.True(TestGame.Until(() => !gang.gameObject.activeSelf && !detail.gameObject.activeInHierarchy && !create.gameObject.activeSelf));
            });
        }

        // MeiLan wishes for Rina's soul pieces from the gang's wish screen; LinFeng, who has some, grants her one from it:
        // the piece leaves his bag for hers, and her wish shows the one given
        [Fact]
        public void AMemberWishesForAnItemAndAnotherGrantsIt()
        {
            TestGame.Boot((init, login, server) =>
            {
                login = MakeGangOfTwo(login, server);
                login = TestGame.Logout();
                EnterMain(login, "meilan");
                GangWishPanel wish = OpenFromGangPanel<GangWishPanel>(detail => detail.gangWishBtn);
                // The wish button shows only while she has no wish of her own.
                Assert.True(TestGame.Until(() => wish.wishBtn.gameObject.activeSelf)); // no wish of hers yet
                TestGame.Click(wish.wishBtn);
                Assert.True(wish.selectItemPanel.activeSelf);
                // Exactly one selectable item carries id 21002, and Single takes it.
                TestGame.Click(wish.selectItemGrid.GetComponentsInChildren<SelectWishItem>().Single(item => item.ItemId == 21002).btnSelect);
                GangMemberWishInfoPanel row = null;
                Assert.True(TestGame.Until(() => (row = wish.wishGrid.GetComponentInChildren<GangMemberWishInfoPanel>()) != null));
                // The progress label counts pieces received against the wish's total, starting at
                // "0/10".
                Assert.Equal("0/10", row.labelProgress.text);
                Assert.False(wish.wishBtn.gameObject.activeSelf);
                Assert.False(row.giveBtn.gameObject.activeSelf); // her own wish
                login = TestGame.Logout();

                // Three pieces are given while the captain is offline, so he holds them when he
                // logs in.
                server.GiveItems(ServerId, "LinFeng", 21002, 3);
                EnterMain(login, "linfeng");
                wish = OpenFromGangPanel<GangWishPanel>(detail => detail.gangWishBtn);
                Assert.True(TestGame.Until(() => (row = wish.wishGrid.GetComponentInChildren<GangMemberWishInfoPanel>()) != null && row.giveBtn.gameObject.activeSelf));
                Assert.StartsWith("MeiLan", row.playerNameAndLevel.text);
                TestGame.Click(row.giveBtn);
                // One grant moves one piece: the wish reads "1/10" and his three pieces drop to 2.
                Assert.True(TestGame.Until(() => row.labelProgress.text == "1/10"));
                Assert.Equal(2, Singleton<GameManager>.Instance.ItemMgr.GetItemCount(21002));
                login = TestGame.Logout();

                EnterMain(login, "meilan");
                // After her next login the granted piece is in her bag, a count of 1.
                Assert.Equal(1, Singleton<GameManager>.Instance.ItemMgr.GetItemCount(21002));
            });
        }
    }
}
