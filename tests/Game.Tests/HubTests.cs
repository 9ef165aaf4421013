using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the Main scene's hub as a player reaches it after login: his own record in the head, the system buttons and the announcements
    public class HubTests
    {
        // the record shows after login; a change to it on the server reaches the head and the systems that wait for it
        [Fact]
        public void ThePlayersOwnRecordShowsInTheHeadAfterLoginAndFollowsItsChanges()
        {
            // a login before the server list arrives has no server to go to; EnterMainAsNewPlayer
            // is left to wait for it
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                MainPlayerInfo head = Object.FindObjectOfType<MainPlayerInfo>();
                Assert.Equal("LinFeng", head.labPlayerName.text);
                Assert.Equal(string.Format(LanUtil.GetLanStr(4101), GameServerState.NewPlayerLevel), head.labLevel.text);
                Assert.Equal(GameServerState.NewPlayerGold, Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold);

                // true includes inactive buttons: a locked system's button is inactive and would
                // otherwise not be found at all
                SystemButton gang = Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(button => button.systemType == SystemType.Gang);
                Assert.False(gang.gameObject.activeSelf); // the gangs open at level 10
                // the level is raised on the server; the client learns of it only through the
                // server's update, hence the waits below
                server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", PlayerAttributeType.Level, 10);
                // the head's new level marks the update's arrival, so the gang button is checked
                // only after it
                Assert.True(TestGame.Until(() => head.labLevel.text == string.Format(LanUtil.GetLanStr(4101), 10)));
                Assert.True(gang.gameObject.activeSelf);
                TestGame.Click(gang);
                GangMainPanel gangPanel = null;
                // the panel is kept by assignment inside the wait; FindObjectOfType finds only
                // active objects, so a found panel was activated
                Assert.True(TestGame.Until(() => (gangPanel = Object.FindObjectOfType<GangMainPanel>()) != null));
                Assert.True(TestGame.Opened(gangPanel));
            });
        }

        // MeiLan, online on the same server (on a device of her own), walks in LinFeng's Main scene with her character
        [Fact]
        public void AnotherPlayerOnlineWalksInTheMainScene()
        {
            TestGame.Boot((init, login, server) =>
            {
                // MeiLan needs the server id before LinFeng logs in, so the list must be there
                // first
                Assert.True(TestGame.Until(() => Singleton<LoginManager>.Instance.CurServer != null)); // the server list, over HTTP
                // using ends her connection when the block ends, even when an assertion throws
                using (SocketPlayer meiLan = SocketPlayer.Enter(server, Singleton<LoginManager>.Instance.CurServer.id, "meilan", "MeiLan"))
                {
                    TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                    MainSceneMgr sceneMgr = Singleton<GameManager>.Instance.MainSceneMgr;
                    // both conditions in one wait: the list entry and her character may appear on
                    // different frames
                    Assert.True(TestGame.Until(() => sceneMgr.OtherPlayerList.Count == 1 && Object.FindObjectsOfType<ActorBasicStateLite>().Length == 2)); // his character and hers
                    Assert.Equal(meiLan.PlayerId, sceneMgr.OtherPlayerList[0].player.PlayerId);
                    // a new player fights with config 1's default character, so hers is that one
                    Assert.Equal(Singleton<ConfigManager>.Instance.CharacterSetting.GetConfigById(1).DefaultFightCharacter, sceneMgr.OtherPlayerList[0].character.CharacterId);
                }
            });
        }

        // a system button opens its system's panel through MainSceneUIManager and UIManager's prefab config; its close button returns to the main panel
        [Fact]
        public void ASystemButtonOpensItsPanelAndItsCloseButtonReturnsToTheMainPanel()
        {
            TestGame.Boot((init, login, server) =>
            {
                // added before login, so the announcement is waiting for him when he enters
                server.AddServerAnnouncement("Maintenance at midnight");
                MainScenePanel main = TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                ServerAnnouncementPanel notice = null;
                // the announcement panel opens by itself on entering; it must be closed before the
                // buttons are clicked
                Assert.True(TestGame.Until(() => (notice = Object.FindObjectOfType<ServerAnnouncementPanel>()) != null));
                Assert.True(TestGame.Opened(notice));
                Assert.Contains("Maintenance at midnight", notice.serverAnnounceText.textLabel.text);
                TestGame.Click(notice.transform.Find("closeBtn"));
                Assert.True(TestGame.Until(() => !notice.GetComponent<OpenClosePanel>().IsOpened));

                SystemButton[] buttons = Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true);
                SystemUnlockMgr unlockMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
                Assert.All(buttons, button => Assert.Equal(unlockMgr.IsSystemUnlock(button.systemType, (int)button.campEntranceType), button.gameObject.activeSelf)); // an activity button's offset is its entrance
                Assert.Contains(buttons, button => !button.gameObject.activeSelf); // a new player's locked systems stay hidden

                // every system the new player has: its button opens its panel, whose own close (or back) button leaves the main panel
                MainSceneUIManager systems = SceneSingleton<MainSceneUIManager>.Instance;
                foreach (SystemButton button in buttons.Where(button => button.gameObject.activeSelf))
                {
                    // the camp buttons share one system type; their panel comes from the entrance,
                    // not from the system info
                    PanelType panelType = button.systemType == SystemType.Camp ? CampMgr.GetPanelType(button.campEntranceType) : systems.GetSystemInfo(button.systemType).panelType;
                    TestGame.Click(button);
                    OpenClosePanel panel = null;
                    Assert.True(TestGame.Until(() => (panel = Singleton<UIManager>.Instance.GetPanel(panelType)) != null && panel.IsOpened), button.systemType + " opens " + panelType);
                    PlayerLoop.Update();
                    // panels name their close button differently; the names are tried in this
                    // order and the first found is clicked
                    Transform close = new[] { "closeBtn", "btnClose", "backBtn", "btnBack", "homeBtn", "btnHome", "goHomeBtn" }.Select(name => panel.transform.Find(name)).FirstOrDefault(found => found != null);
                    Assert.True(close != null, panelType + " has a close button");
                    TestGame.Click(close);
                    // closed means both: no longer counted as opened and no longer active
                    Assert.True(TestGame.Until(() => !panel.IsOpened && !panel.gameObject.activeSelf), panelType + " closes");
                    Assert.All(Singleton<UIManager>.Instance.CurOpenedPanelList, open => Assert.True(open.panelType == PanelType.None || !open.gameObject.activeInHierarchy, open.panelType + " left open")); // back to the main panel (a closed screen's own boards aside)
                }

                // the operators' rolling announcement reaches the player online
                server.Announce("Double exp tonight");
                // true finds the rolling panel from the root even while it is still inactive,
                // before the announcement arrives
                AnnounceRollingPanel rolling = main.transform.root.GetComponentInChildren<AnnounceRollingPanel>(true);
                Assert.True(TestGame.Opened(rolling));
                Assert.Contains("Double exp tonight", rolling.rollingTitle.titleLabel.text);
            });
        }

        // the settings button opens the settings: the music and the notifications turned off there take effect, and after
        // a restart of the game (logged out, logged in again: the settings come from the server at game start) they are kept
        [Fact]
        public void TheMusicAndNotificationsTurnedOffInTheSettingsAreKeptAfterARestart()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                GameSettingPanel settings = OpenSettings();
                // a new player's defaults: full music, notifications on
                Assert.Equal(1f, settings.musicSlider.value);
                Assert.True(settings.notificationToggle.value);
                settings.musicSlider.value = 0f; // dragged to the left
                TestGame.Click(settings.notificationToggle);
                Assert.Equal(0f, DarkTonic.MasterAudio.PersistentAudioSettings.MusicVolume);
                Assert.False(Singleton<NotificationManager>.Instance.IsShowNotification);
                TestGame.Click(settings.closeBtn);
                Assert.True(TestGame.Until(() => !settings.GetComponent<OpenClosePanel>().IsOpened));

                // Logout hands back the login panel to use from here on; the one given to Boot is
                // not used again
                login = TestGame.Logout();
                login.userName.value = "linfeng";
                login.passWord.value = "secret";
                TestGame.Click(login.loginButton);
                TestGame.LeaveFirstLevel(); // his first level was lost: the game starts there again
                Assert.Equal(0f, DarkTonic.MasterAudio.PersistentAudioSettings.MusicVolume);
                Assert.False(Singleton<NotificationManager>.Instance.IsShowNotification);
                settings = OpenSettings();
                Assert.Equal(0f, settings.musicSlider.value);
                Assert.False(settings.notificationToggle.value);
                // the untouched sound slider keeps its default: only what was changed is kept as
                // changed
                Assert.Equal(1f, settings.soundSlider.value);
            });
        }

        /// <summary>
        /// only active buttons are searched here; a new player's settings button is active
        /// </summary>
        static GameSettingPanel OpenSettings()
        {
            TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>().First(button => button.systemType == SystemType.GameSetting));
            GameSettingPanel settings = null;
            Assert.True(TestGame.Until(() => (settings = Object.FindObjectOfType<GameSettingPanel>()) != null));
            Assert.True(TestGame.Opened(settings));
            return settings;
        }

        // a level up opens the level-up panel over the main panel with the new level; its close button returns to the main panel
        [Fact]
        public void ALevelUpOpensTheLevelUpPanelWhichClosesByItsButton()
        {
            TestGame.Boot((init, login, server) =>
            {
                MainScenePanel main = TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                OpenClosePanel panel = null;
                // this wait only finds the panel; the level up below is what opens it
                Assert.True(TestGame.Until(() => (panel = Singleton<UIManager>.Instance.GetPanel(PanelType.LevelUpPanel)) != null)); // preloaded with the Main level
                LevelUpPanel levelUp = panel.GetComponent<LevelUpPanel>();
                server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", PlayerAttributeType.Level, 10);
                Assert.True(TestGame.Until(() => levelUp.GetComponent<OpenClosePanel>().IsOpened));
                Assert.True(TestGame.Opened(levelUp));
                Assert.Equal(string.Format(LanUtil.GetLanStr(2419), 10), levelUp.labCurLevel.text);
                TestGame.Click(levelUp.transform.Find("closeBtn"));
                Assert.True(TestGame.Until(() => !levelUp.gameObject.activeSelf));
                // the main panel stays opened under the level-up panel
                Assert.True(main.GetComponent<OpenClosePanel>().IsOpened);
            });
        }
    }
}
