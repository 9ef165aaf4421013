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
            Assert.True(PlayerLoop.RunUntil(() => Gangs.HasGang || Object.FindObjectOfType<MainScenePanel>() != null, 300));
            PlayerLoop.Update();
        }

        static void LevelTo10(GameServer server, string name)
        {
            server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, name, PlayerAttributeType.Level, 10);
            Assert.True(PlayerLoop.RunUntil(() => Singleton<GameManager>.Instance.SystemUnLockMgr.IsSystemUnlock(SystemType.Gang), 300));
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
                Assert.True(PlayerLoop.RunUntil(() => gangButton.gameObject.activeSelf, 300));
                TestGame.Click(gangButton);
                GangJoinPanel joinPanel = null;
                Assert.True(PlayerLoop.RunUntil(() => (joinPanel = Object.FindObjectOfType<GangJoinPanel>()) != null, 300));
                Assert.True(TestGame.Opened(joinPanel));
                GangJoinMgr join = Gangs.GangJoinMgr;
                Assert.Equal(GangJoinMgr.CheckGangNameResult.GangNameTooShort, join.CheckGangName(" "));
                GangOperationResult checkResult = GangOperationResult.SystemError;
                join.OnCheckGangNameResultEvent += result => checkResult = result;
                Assert.Equal(GangJoinMgr.CheckGangNameResult.OK, join.CheckGangName("Azure"));
                Assert.True(PlayerLoop.RunUntil(() => checkResult == GangOperationResult.Success, 300));
                join.CreateGang(1, "Azure");
                Assert.True(PlayerLoop.RunUntil(() => Gangs.HasGang, 300));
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
                Assert.True(PlayerLoop.RunUntil(() => found != null, 300));
                Assert.Equal("Azure", found.Name);
                GangOperationResult applyResult = GangOperationResult.SystemError;
                join.OnJoinGangResultEvent += result => applyResult = result;
                Assert.True(join.ApplyJoinGang(found.GangId));
                Assert.True(PlayerLoop.RunUntil(() => applyResult == GangOperationResult.Success, 300));
                login = TestGame.Logout();

                // LinFeng accepts her, renames the gang and makes her an elder; the log tells it
                EnterMain(login, "linfeng");
                Assert.True(PlayerLoop.RunUntil(() => Gangs.GangApplyerMgr.ApplyerInfoList.Count == 1, 300));
                long meiLanId = Gangs.GangApplyerMgr.ApplyerInfoList[0].PlayerId;
                Gangs.GangApplyerMgr.DealApplyer(true, meiLanId);
                Assert.True(PlayerLoop.RunUntil(() => Gangs.IsGangMemberExist(meiLanId), 300));
                Assert.Equal(ChangeGangNameResult.Success, Gangs.ChangeGangName("Azure Dragons"));
                Gangs.SetMemberJob(meiLanId, 3);
                Assert.True(PlayerLoop.RunUntil(() => Gangs.GangDetail.Info.Name == "Azure Dragons" && Gangs.GetGangMemberInfoByPlayerID(meiLanId).Job == 3, 300));
                string[] log = Gangs.GangLogMgr.GangLogList.Select(info => Gangs.GangLogMgr.GetLogString(info)).ToArray();
                Assert.Equal(new[] { "LinFeng founded the gang Azure.", "MeiLan joined the gang.", "LinFeng renamed the gang from Azure to Azure Dragons.", "LinFeng made MeiLan job 3." }, log);
                login = TestGame.Logout();

                // MeiLan sees both of them, worships LinFeng (once) and leaves
                EnterMain(login, "meilan");
                Assert.True(PlayerLoop.RunUntil(() => Gangs.HasGang, 300));
                Assert.Equal(new[] { "LinFeng", "MeiLan" }, Gangs.GangDetail.GetMembers().Select(member => member.Name).ToArray());
                long linFengId = Gangs.GangDetail.GetMembers().First(member => member.Name == "LinFeng").PlayerId;
                Assert.Equal(WorshipOpertaionResult.Success, Gangs.WorshipGangMember(linFengId));
                Assert.True(PlayerLoop.RunUntil(() => Gangs.CurWorshipedList.Contains(linFengId), 300));
                Assert.Equal(WorshipOpertaionResult.AlreadyWorshiped, Gangs.WorshipGangMember(linFengId));
                GangOperationResult quitResult = GangOperationResult.SystemError;
                Gangs.OnQuitGangResultEvent += (result, gangId) => quitResult = result;
                Gangs.ExitGang();
                Assert.True(PlayerLoop.RunUntil(() => quitResult == GangOperationResult.Success && !Gangs.HasGang, 300));
                login = TestGame.Logout();

                // LinFeng takes the worship reward; MeiLan is gone from his gang
                EnterMain(login, "linfeng");
                Assert.True(PlayerLoop.RunUntil(() => Gangs.HasBeWorshipedReward, 300));
                int gold = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
                Gangs.GetBeWorshipedReward();
                Assert.True(PlayerLoop.RunUntil(() => !Gangs.HasBeWorshipedReward, 300));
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
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                LevelTo10(server, "LinFeng");
                Gangs.GangJoinMgr.CreateGang(1, "Azure");
                Assert.True(PlayerLoop.RunUntil(() => Gangs.HasGang, 300));
                int queryId = Gangs.GangDetail.Info.QueryId;
                long linFengId = Gangs.SelfMemberInfo.PlayerId;
                login = TestGame.Logout();

                TestGame.EnterMainAsNewPlayer(login, "meilan", "MeiLan");
                LevelTo10(server, "MeiLan");
                GangInfo found = null;
                Gangs.GangJoinMgr.OnJoinableGangSearchResultEvent += gang => found = gang;
                Gangs.GangJoinMgr.ReqJoinableGangInfoById(queryId);
                Assert.True(PlayerLoop.RunUntil(() => found != null, 300));
                Gangs.GangJoinMgr.ApplyJoinGang(found.GangId);
                login = TestGame.Logout();

                EnterMain(login, "linfeng");
                Assert.True(Gangs.CanDealApplyer());
                Assert.True(PlayerLoop.RunUntil(() => Gangs.GangApplyerMgr.ApplyerInfoList.Count == 1, 300));
                Gangs.GangApplyerMgr.DealApplyer(true, -1); // all applications
                Assert.True(PlayerLoop.RunUntil(() => Gangs.GangDetail.GetMembers().Count == 2, 300));
                login = TestGame.Logout();

                // MeiLan, a plain member, may not deal with applications nor kick her captain
                EnterMain(login, "meilan");
                Assert.True(PlayerLoop.RunUntil(() => Gangs.HasGang, 300));
                Assert.False(Gangs.CanDealApplyer());
                GangOperationResult dealResult = GangOperationResult.Success, kickResult = GangOperationResult.Success;
                Gangs.GangApplyerMgr.OnDealApplyResultEvent += (result, gangId) => dealResult = result;
                Gangs.OnKickPlayerResultEvent += result => kickResult = result;
                Gangs.GangApplyerMgr.DealApplyer(true, -1);
                Gangs.KickOutMember(linFengId);
                Assert.True(PlayerLoop.RunUntil(() => dealResult == GangOperationResult.NoLimit && kickResult == GangOperationResult.NoLimit, 300));
                Assert.Equal(2, Gangs.GangDetail.GetMembers().Count);
            });
        }
    }
}
