using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the Main scene's hub as a player reaches it after login: his own record in the head, the system buttons and the announcements
    public class HubTests
    {
        [Fact]
        public void ThePlayersOwnRecordShowsInTheHeadAfterLogin()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                MainPlayerInfo head = Object.FindObjectOfType<MainPlayerInfo>();
                Assert.Equal("LinFeng", head.labPlayerName.text);
                Assert.Equal(string.Format(LanUtil.GetLanStr(4101), GameServerState.NewPlayerLevel), head.labLevel.text);
                Assert.Equal(GameServerState.NewPlayerGold, Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold);
            });
        }

        // a system button opens its system's panel through MainSceneUIManager and UIManager's prefab config; its close button returns to the main panel
        [Fact]
        public void ASystemButtonOpensItsPanelAndItsCloseButtonReturnsToTheMainPanel()
        {
            TestGame.Boot((init, login, server) =>
            {
                server.AddServerAnnouncement("Maintenance at midnight");
                MainScenePanel main = TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                ServerAnnouncementPanel notice = null;
                Assert.True(PlayerLoop.RunUntil(() => (notice = Object.FindObjectOfType<ServerAnnouncementPanel>()) != null, 300));
                Assert.True(TestGame.Opened(notice));
                Assert.Contains("Maintenance at midnight", notice.serverAnnounceText.textLabel.text);

                SystemButton[] buttons = Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true);
                SystemUnlockMgr unlockMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
                Assert.All(buttons, button => Assert.Equal(unlockMgr.IsSystemUnlock(button.systemType), button.gameObject.activeSelf));
                Assert.Contains(buttons, button => !button.gameObject.activeSelf); // a new player's locked systems stay hidden

                TestGame.Click(buttons.First(button => button.systemType == SystemType.FriendRelationship));
                FriendsRelationshipPanel friends = null;
                Assert.True(PlayerLoop.RunUntil(() => (friends = Object.FindObjectOfType<FriendsRelationshipPanel>()) != null, 300));
                Assert.True(TestGame.Opened(friends));
                friends.ClosePanel();
                Assert.True(PlayerLoop.RunUntil(() => !friends.GetComponent<OpenClosePanel>().IsOpened, 300));
                Assert.True(main.GetComponent<OpenClosePanel>().IsOpened);

                // the operators' rolling announcement reaches the player online
                server.Announce("Double exp tonight");
                AnnounceRollingPanel rolling = main.transform.root.GetComponentInChildren<AnnounceRollingPanel>(true);
                Assert.True(TestGame.Opened(rolling));
                Assert.Contains("Double exp tonight", rolling.rollingTitle.titleLabel.text);
            });
        }
    }
}
