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
        static void Boot(Action<GameInitializer, LoginPanel> test)
        {
            TestGame.Boot((init, login, server) => test(init, login));
        }

        static bool Opened(Component screen) { return TestGame.Opened(screen); }

        static void Click(UIButton button) { TestGame.Click(button); }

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

        // the login job: pick a server, log in with a new account, create the character, start the game in the first level, reach the main level, log out
        [Fact]
        public void LogsInCreatesACharacterStartsTheGameReachesTheMainLevelAndLogsOut()
        {
            Boot((init, login) =>
            {
                LoginManager loginMgr = Singleton<LoginManager>.Instance;
                Assert.True(TestGame.Until(() => loginMgr.CurServer != null));
                int left = Object.FindObjectsOfType<SkillPrefabConfig>().Length, again = 0; // a game before this one left its own
                Application.LogCallback onLog = (text, stack, type) => { if (text.StartsWith("Duplicate singleton SkillPrefabConfig")) again++; };
                Application.logMessageReceived += onLog;
                float shown = Time.realtimeSinceStartup; // he reads the login screen while the game-start preload begins
                while (Time.realtimeSinceStartup - shown <= init.preloadOnGameInitWaitTime) PlayerLoop.Update();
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
                Assert.True(TestGame.Until(() => SceneManager.GetActiveScene().name == "Level101"));
                Assert.Equal(LoginState.GameStart, loginMgr.State);
                Application.logMessageReceived -= onLog;
                Assert.Equal(left, again); // the game-start preloads made once

                // he leaves it from the pause panel; the lost level's settlement takes him home to the main level
                MainScenePanel main = TestGame.LeaveFirstLevel();
                Assert.False(Singleton<GameManager>.Instance.Mission.IsLevelSuccess);
                Assert.Equal("Main", SceneManager.GetActiveScene().name);
                Assert.NotNull(SceneSingleton<MainSceneManager>.Instance);
                Assert.NotNull(SceneSingleton<MainSceneHUDRoot>.Instance);

                TestGame.Logout();
            });
        }

        // the stand-in game server goes down under a player in the Main level: the reconnect panel shows while the game tries
        // again, then its button; once the server is up again the button brings the player back in, and the panel closes;
        // a logout and a login click then start the game
        [Fact]
        public void ADroppedConnectionShowsTheReconnectPanelWhoseButtonBringsThePlayerBack()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "erin", "Erin");
                ReconnectPanel reconnect = GameObject.Find(Program.SHARED_ROOT).GetComponentInChildren<ReconnectPanel>(true);
                server.StopGame();
                Assert.True(Opened(reconnect));
                Assert.True(reconnect.connectingPanel.gameObject.activeSelf);
                Assert.True(TestGame.Until(() => reconnect.reconnectPanel.gameObject.activeSelf, 60)); // the game's own tries failed
                Assert.Equal("Reconnect", reconnect.confirmBtnLabel.text);

                server.StartGame();
                Click(reconnect.confirmBtn);
                Assert.True(TestGame.Until(() => !reconnect.GetComponent<OpenClosePanel>().IsOpened));
                Assert.Equal(LoginState.GameStart, Singleton<LoginManager>.Instance.State);
                Assert.Equal("Main", SceneManager.GetActiveScene().name);
                Assert.Equal("Erin", Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerName);

                // after a logout one login click starts the game again: his first level, not yet won
                login = TestGame.Logout();
                login.userName.value = "erin";
                login.passWord.value = "secret";
                Click(login.loginButton);
                Assert.True(TestGame.Until(() => SceneManager.GetActiveScene().name == "Level101"));
            });
        }

        // LinFeng starts the game on a second device: the first is told the account logged in elsewhere, and its alert's
        // button logs it out to the login screen
        [Fact]
        public void TheAccountStartedOnASecondDeviceLogsTheFirstOut()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                using (SocketPlayer second = SocketPlayer.Enter(server, Singleton<LoginManager>.Instance.CurServer.id, "linfeng", "LinFeng"))
                {
                    AlertMessage alert = null;
                    Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null && Opened(alert)));
                    Assert.Equal(LanUtil.GetLanStr(5626), alert.labHint.text);
                    Click(alert.btnYesHint);
                    Assert.True(TestGame.Until(() => SceneManager.GetActiveScene().name == "Login" && (login = Object.FindObjectOfType<LoginPanel>()) != null && Opened(login)));
                }
            });
        }
    }
}
