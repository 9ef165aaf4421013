using System;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // the start as player/ does it: the first scene's GameInitializer, the Login scene's screens, frames until the login screen opens
    public class StartTests
    {
        // boots the game pointed at a stand-in server, runs the test on it, then ends the game
        static void Boot(Action<GameInitializer, LoginPanel> test)
        {
            // a device the game never ran on: no account or server remembered
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-start-test-" + Guid.NewGuid().ToString("N")));
            GameServer server = GameServer.Start("127.0.0.1", 0, 0);
            JsonUtility.Save(Global.DEBUG_MODE, new DebugMode { serverlistUrl = server.ServerListUrl });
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
                test(init, login);
            }
            finally
            {
                // the game ends: what outlives a scene goes too (the network listener and the screens' manager), so later tests start clean
                SceneManager.sceneLoaded -= Program.OnSceneLoaded;
                Object.DestroyImmediate(init.gameObject);
                if (login != null) Object.DestroyImmediate(login.transform.root.gameObject);
                for (LoginPanel screen; (screen = Object.FindObjectOfType<LoginPanel>()) != null;) // the Login scene after a logout
                    Object.DestroyImmediate(screen.transform.root.gameObject);
                GameObject shared = GameObject.Find(Program.SHARED_ROOT);
                if (shared != null) Object.DestroyImmediate(shared);
                foreach (MonoBehaviour mgr in new MonoBehaviour[] { Object.FindObjectOfType<LoginManager>(), Object.FindObjectOfType<UIManager>() })
                    if (mgr != null) Object.DestroyImmediate(mgr.gameObject);
                server.Stop();
                Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
            }
        }

        [Fact]
        public void BootsToTheLoginScreen()
        {
            Boot((init, login) =>
            {
                Assert.True(init.IsGameLoaded);
                Assert.Equal("Login", SceneManager.GetActiveScene().name);
                Assert.Contains(login.GetComponent<OpenClosePanel>(), Singleton<UIManager>.Instance.CurOpenedPanelList);
            });
        }

        static bool Opened(Component screen)
        {
            bool opened = PlayerLoop.RunUntil(() => screen.GetComponent<OpenClosePanel>().IsOpened, 300);
            PlayerLoop.Update(); // the screen shows before the player clicks
            return opened;
        }

        static void Click(UIButton button)
        {
            button.SendMessage("OnClick");
        }

        // the login job: pick a server, log in with a new account, create the character, start the game in the first level, reach the main level, log out
        [Fact]
        public void LogsInCreatesACharacterStartsTheGameReachesTheMainLevelAndLogsOut()
        {
            Boot((init, login) =>
            {
                LoginManager loginMgr = Singleton<LoginManager>.Instance;
                Assert.True(PlayerLoop.RunUntil(() => loginMgr.CurServer != null, 300));
                PlayerLoop.Update();
                Click(login.browseServerButton);
                ServerListPanel servers = login.loginMainPanel.serverPanel.GetComponent<ServerListPanel>();
                Assert.True(Opened(servers));
                ServerInfoItem[] items = servers.serverListGrid.GetComponentsInChildren<ServerInfoItem>();
                Assert.Equal(2, items.Length);
                int otherServer = items[0].ServerId == loginMgr.CurServer.id ? items[1].ServerId : items[0].ServerId;
                Click(System.Array.Find(items, item => item.ServerId == otherServer).selectBtn);
                Assert.Equal(otherServer, loginMgr.CurServer.id);
                Assert.True(Opened(login));

                login.userName.value = "";
                login.passWord.value = "secret";
                Click(login.loginButton);
                for (int i = 0; i < 60; i++) PlayerLoop.Update();
                Assert.True(loginMgr.State < LoginState.Logining); // an empty account name is never sent

                login.userName.value = "dave";
                Click(login.loginButton);
                CreateCharacterPanel creator = login.loginMainPanel.createCharacterPanel.GetComponent<CreateCharacterPanel>();
                Assert.True(Opened(creator));
                Assert.Equal(LoginState.LoginSuccessNoPlayer, loginMgr.State);

                Click(creator.randomNameButton);
                Assert.False(string.IsNullOrEmpty(creator.nameInput.value));
                Click(creator.createCharacterButton);
                // a new player starts with the first level of the first scene
                Assert.True(PlayerLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Level101", 300));
                Assert.Equal(LoginState.GameStart, loginMgr.State);

                // he leaves it from the pause panel; the lost level's settlement takes him home to the main level
                ScenePause pause = null;
                Assert.True(PlayerLoop.RunUntil(() => (pause = Object.FindObjectOfType<ScenePause>()) != null, 300));
                PlayerLoop.Update();
                Click(pause.GetComponent<UIButton>());
                LevelPausePanel pausePanel = pause.transform.root.GetComponentInChildren<LevelPausePanel>(true); // the battle HUD's panels wait hidden
                Assert.True(Opened(pausePanel));
                Click(pausePanel.btnExit);
                AlertMessage alert = null;
                Assert.True(PlayerLoop.RunUntil(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null, 300));
                Assert.True(Opened(alert));
                Click(alert.btnYesChoice);
                ButtonAreaPanel buttons = pause.transform.root.GetComponentInChildren<ButtonAreaPanel>(true);
                Assert.True(Opened(buttons));
                Assert.False(Singleton<GameManager>.Instance.Mission.IsLevelSuccess);
                Click(buttons.homeBtn);
                MainScenePanel main = null;
                Assert.True(PlayerLoop.RunUntil(() => (main = Object.FindObjectOfType<MainScenePanel>()) != null, 300));
                Assert.True(Opened(main));
                Assert.Equal("Main", SceneManager.GetActiveScene().name);
                Assert.NotNull(SceneSingleton<MainSceneManager>.Instance);
                Assert.NotNull(SceneSingleton<MainSceneHUDRoot>.Instance);

                loginMgr.Logout("test");
                Assert.True(PlayerLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Login" && Object.FindObjectOfType<LoginPanel>() != null, 300));
                login = Object.FindObjectOfType<LoginPanel>();
                Assert.True(Opened(login));
            });
        }
    }
}
