using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // the start as player/ does it: the first scene's GameInitializer, the Login scene's screens, frames until the login screen opens
    public class StartTests
    {
        [Fact]
        public void BootsToTheLoginScreen()
        {
            SceneManager.sceneLoaded += Program.OnSceneLoaded;
            GameInitializer init = Program.CreateFirstScene();
            LoginPanel login = null;
            try
            {
                Assert.True(PlayerLoop.RunUntil(() =>
                {
                    login = Object.FindObjectOfType<LoginPanel>();
                    return login != null && login.GetComponent<OpenClosePanel>().IsOpened;
                }, 300));
                Assert.True(init.IsGameLoaded);
                Assert.Equal("Login", SceneManager.GetActiveScene().name);
                Assert.Contains(login.GetComponent<OpenClosePanel>(), Singleton<UIManager>.Instance.CurOpenedPanelList);
            }
            finally
            {
                // the game ends: what outlives a scene goes too (the network listener and the screens' manager), so later tests start clean
                SceneManager.sceneLoaded -= Program.OnSceneLoaded;
                Object.DestroyImmediate(init.gameObject);
                if (login != null) Object.DestroyImmediate(login.transform.root.gameObject);
                foreach (MonoBehaviour mgr in new MonoBehaviour[] { Object.FindObjectOfType<LoginManager>(), Object.FindObjectOfType<UIManager>() })
                    if (mgr != null) Object.DestroyImmediate(mgr.gameObject);
            }
        }
    }
}
