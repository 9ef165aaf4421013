using CodeStage.AntiCheat.Detectors;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // what the game fetches and starts around the login: the download host's files, the managers
    public class StartupTests
    {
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
                TestGame.EnterMainAsNewPlayer(login, "qianmian", "QianMian");
                CheatDetectedPanel panel = GameObject.Find(Program.SHARED_ROOT).GetComponentInChildren<CheatDetectedPanel>(true);
                SpeedHackDetector.Detect();
                Assert.True(TestGame.Opened(panel));
                Assert.False(panel.confirmButton.isEnabled);
                Assert.True(TestGame.Until(() => server.CheatsOf(1, "QianMian").Count == 1));
                Assert.Equal(CheatType.SpeedHack, server.CheatsOf(1, "QianMian")[0]);
                Assert.True(TestGame.Until(() => panel.confirmButton.isEnabled, 60));
                TestGame.Click(panel.confirmButton);
                Assert.True(TestGame.Until(() => !panel.GetComponent<OpenClosePanel>().IsOpened));

                ObscuredCheatingDetector.Detect();
                Assert.True(TestGame.Until(() => server.CheatsOf(1, "QianMian").Count == 2));
                Assert.Equal(CheatType.ObscuredCheating, server.CheatsOf(1, "QianMian")[1]);
                Assert.False(panel.GetComponent<OpenClosePanel>().IsOpened);
            });
        }
    }
}
