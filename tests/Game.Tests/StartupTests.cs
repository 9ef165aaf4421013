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
    }
}
