using CodeStage.AntiCheat.Detectors;
using DarkTonic.MasterAudio;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // what the game fetches and starts around the login: the download host's files, the managers
    public class StartupTests
    {
        /// <summary>
        /// The announcement is put on the server in the set-up, which runs before the game's first
        /// scene, because the game fetches it at start. LoginManager must keep the text unchanged.
        /// The panel's label is only required to contain its second line.
        /// </summary>
        [Fact]
        public void StartShowsTheAnnouncementTheDownloadHostServes()
        {
            TestGame.Boot(server => server.SetLoginAnnouncement("Welcome\nServer 2 opens at noon"), (init, login, server) =>
            {
                LoginAnnouncementPanel panel = login.loginMainPanel.GetComponentInChildren<LoginAnnouncementPanel>(true);
                Assert.True(TestGame.Opened(panel));
                Assert.Equal("Welcome\nServer 2 opens at noon", Singleton<LoginManager>.Instance.Announcement);
                Assert.Contains("Server 2 opens at noon", panel.announcementText.textLabel.text);
            });
        }
    

        // a speed hack the detector catches opens the cheat screen, whose confirm waits out the forbid time, and is
        // reported to the server; obscured values tampered with are reported without the screen
        [Fact]
        public void ADetectedSpeedHackOpensTheCheatScreenAndIsReported()
        {
            TestGame.Boot((init, login, server) =>
            {
                // This comes first because the cheat screen and the report need a player in Main;
                // the report is filed under his name.
                TestGame.EnterMainAsNewPlayer(login, "qianmian", "QianMian");
                CheatDetectedPanel panel = GameObject.Find(Program.SHARED_ROOT).GetComponentInChildren<CheatDetectedPanel>(true);
                SpeedHackDetector.Detect();
                Assert.True(TestGame.Opened(panel));
                // The confirm button is disabled at once because the forbid time has only just
                // begun.
                Assert.False(panel.confirmButton.isEnabled);
                // The report reaches the server on its threads, so the count is polled rather than
                // read once.
                Assert.True(TestGame.Until(() => server.CheatsOf(1, "QianMian").Count == 1));
                Assert.Equal(CheatType.SpeedHack, server.CheatsOf(1, "QianMian")[0]);
                // This waits up to 60 seconds, so the forbid time must end within that.
                Assert.True(TestGame.Until(() => panel.confirmButton.isEnabled, 60));
                TestGame.Click(panel.confirmButton);
                Assert.True(TestGame.Until(() => !panel.GetComponent<OpenClosePanel>().IsOpened));

                // The cheat screen is already closed here, so the check below shows this detection
                // does not reopen it.
                ObscuredCheatingDetector.Detect();
                // The second report is appended after the speed hack's, so index 1 is the obscured
                // one.
                Assert.True(TestGame.Until(() => server.CheatsOf(1, "QianMian").Count == 2));
                Assert.Equal(CheatType.ObscuredCheating, server.CheatsOf(1, "QianMian")[1]);
                Assert.False(panel.GetComponent<OpenClosePanel>().IsOpened);
            });
        }
    

        // more than the preload wait passes between connecting and game start (the new player takes his time over his name):
        // the game-start managers are built a second time; a speed hack detected later still opens the cheat screen and is reported
        [Fact]
        public void ASpeedHackDetectedAfterASlowLoginOpensTheCheatScreenAndIsReported()
        {
            TestGame.Boot((init, login, server) =>
            {
                Assert.True(TestGame.Until(() => Singleton<LoginManager>.Instance.CurServer != null));
                login.userName.value = "qianmian";
                login.passWord.value = "secret";
                TestGame.Click(login.loginButton);
                CreateCharacterPanel creator = login.loginMainPanel.createCharacterPanel.GetComponent<CreateCharacterPanel>();
                Assert.True(TestGame.Opened(creator));
                float connected = Time.realtimeSinceStartup;
                while (Time.realtimeSinceStartup - connected <= init.preloadOnGameInitWaitTime) PlayerLoop.Update();
                creator.nameInput.value = "QianMian";
                TestGame.Click(creator.createCharacterButton);
                TestGame.LeaveFirstLevel();

                CheatDetectedPanel panel = GameObject.Find(Program.SHARED_ROOT).GetComponentInChildren<CheatDetectedPanel>(true);
                SpeedHackDetector.Detect();
                Assert.True(TestGame.Opened(panel));
                Assert.True(TestGame.Until(() => server.CheatsOf(1, "QianMian").Count == 1));
                Assert.Equal(CheatType.SpeedHack, server.CheatsOf(1, "QianMian")[0]);
            });
        }

        // the settings a player saved (here on another device: music at half, sound at a quarter, notifications off)
        // are given back at his next game start and applied: MasterAudio's volumes, the notification manager's switch
        [Fact]
        public void ThePlayersSavedSettingsAreAppliedAtTheNextStart()
        {
            TestGame.Boot((init, login, server) =>
            {
                // Disposing the socket player ends that session before the game logs the same
                // player in.
                using (SocketPlayer device = SocketPlayer.Enter(server, 1, "yueer", "YueEr"))
                {
                    // Volumes are sent scaled by 10000: 5000 comes back as 0.5 and 2500 as 0.25
                    // below.
                    device.Send(new ReqPlayerSettingMessage { Operation = (int)GameSettingMgr.OperationType.Changed, BackgroundVolume = 5000, EffectVolume = 2500, ShowNotification = 1 });
                }
                Assert.True(TestGame.Until(() => Singleton<LoginManager>.Instance.CurServer != null));
                login.userName.value = "yueer";
                login.passWord.value = "secret";
                TestGame.Click(login.loginButton);
                TestGame.LeaveFirstLevel();
                // The settings arrive from the server after Main loads, so the switch is polled.
                Assert.True(TestGame.Until(() => !Singleton<NotificationManager>.Instance.IsShowNotification));
                Assert.Equal(0.5f, PersistentAudioSettings.MusicVolume);
                Assert.Equal(0.25f, PersistentAudioSettings.MixerVolume);
            });
        }
    }
}
