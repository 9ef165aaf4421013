using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // the game as player/ starts it, against a stand-in server, and the steps a player takes in it
    public static class TestGame
    {
        // boots the game pointed at a stand-in server (and its update source serving updateFolder, if given), runs the test on it, then ends the game
        public static void Boot(Action<GameInitializer, LoginPanel, GameServer> test, string updateFolder = null)
        {
            // This boots with no set-up, on an empty server.
            Boot(null, test, updateFolder);
        }

        /// <summary>Boots the game after the operators' set-up of the stand-in server (what it holds when the game starts).</summary>
        public static void Boot(Action<GameServer> setUp, Action<GameInitializer, LoginPanel, GameServer> test, string updateFolder = null)
        {
            // a device the game never ran on: no account or server remembered
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-start-test-" + Guid.NewGuid().ToString("N")));
            // The HTTP port is read back from the server below, so no test fixes one.
            GameServer server = GameServer.Start("127.0.0.1", 0, 0);
            // The set-up runs before the game starts, so what it fetches at start is already
            // there.
            if (setUp != null) setUp(server);
            // The download host's name is mapped to this server's HTTP port.
            Environment.SetEnvironmentVariable("GAME_HTTP_HOSTS", Program.DOWNLOAD_HOST + "=127.0.0.1:" + server.HttpPort);
            // This is saved before the first scene, whose start reads it. Without an update
            // folder, no update URL is given.
            JsonUtility.Save(Global.DEBUG_MODE, new DebugMode { serverlistUrl = server.ServerListUrl, updateUrl = updateFolder != null ? server.ServeUpdate(updateFolder, 0) : null });
            SceneManager.sceneLoaded += Program.OnSceneLoaded;
            // The handler is subscribed before the first scene is created and removed in finally,
            // so tests never stack handlers.
            GameInitializer init = Program.CreateFirstScene();
            if (updateFolder != null) new GameObject("GameSubPackManager").AddComponent<GameSubPackManager>(); // as the player holds it
            LoginPanel login = null;
            try
            {
                // The test only starts once the login screen is open.
                Assert.True(Until(() =>
                {
                    login = Object.FindObjectOfType<LoginPanel>();
                    return login != null && login.GetComponent<OpenClosePanel>().IsOpened;
                }));
                test(init, login, server);
            }
            finally
            {
                // the game ends: what outlives a scene goes too (the network listener and the screens' manager), so later tests start clean
                SceneManager.sceneLoaded -= Program.OnSceneLoaded;
                UnityNetWork net = Object.FindObjectOfType<UnityNetWork>();
                if (net != null) net.StopNetWork(); // the game leaves the server before it stops, so the next game hears nothing of it
                // The initializer goes before the end scene loads.
                Object.DestroyImmediate(init.gameObject);
                SceneManager.LoadScene("TestEnd"); // the last scene's objects go
                GameObject shared = GameObject.Find(Program.SHARED_ROOT);
                if (shared != null) Object.DestroyImmediate(shared);
                // These managers are found by type because they survive scene loads.
                foreach (MonoBehaviour mgr in new MonoBehaviour[] { Object.FindObjectOfType<LoginManager>(), Object.FindObjectOfType<UIManager>(),
                    Object.FindObjectOfType<AntiCheatManager>(), Object.FindObjectOfType<MemoryOptimizeManager>(), Object.FindObjectOfType<MemoryManager>(), Object.FindObjectOfType<GameSubPackManager>() })
                    if (mgr != null) Object.DestroyImmediate(mgr.gameObject);
                // The server stops only after the game has left it.
                server.Stop();
                for (int i = 0; i < 30; i++) PlayerLoop.Update(); // a level the ended game was still loading finishes now, not in the next test
                // These are cleared so nothing later in the run sees this game's data folder or
                // host map.
                Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
                Environment.SetEnvironmentVariable("GAME_HTTP_HOSTS", null);
                // GameSubPackManager drew an anti-cheat key for its game; the next game starts with the stand-in's, as a new process does
                if (updateFolder != null) CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.SetNewCryptoKey(0x5A3C);
            }
        }

        /// <summary>Runs frames until the condition holds, for some seconds of real time at most: the stand-in server answers on its own threads.</summary>
        public static bool Until(Func<bool> condition, double seconds = 20)
        {
            // This is real time, so slow frames count against the limit.
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                // False is returned rather than thrown, so callers assert on the step they waited
                // for.
                if (clock.Elapsed.TotalSeconds > seconds) return false;
                PlayerLoop.Update();
                // Sleeping gives the server's threads time to answer.
                Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>
        /// This waits for the screen to open, then runs one frame. It returns the wait's result and
        /// never throws.
        /// </summary>
        public static bool Opened(Component screen)
        {
            bool opened = Until(() => screen.GetComponent<OpenClosePanel>().IsOpened);
            PlayerLoop.Update(); // the screen shows before the player clicks
            return opened;
        }

        public static void Click(Component button)
        {
            // Unity's SendMessage calls OnClick on every component of the object, and by default
            // it reports an error if none has one.
            button.SendMessage("OnClick");
        }

        /// <summary>The battle HUD's auto battle switch turned on, clicked once it answers (not while the level's start holds the actors).</summary>
        public static void AutoBattle()
        {
            AutoBattlePanel auto = null;
            Assert.True(Until(() => (auto = Object.FindObjectOfType<AutoBattlePanel>()) != null && auto.autoSwitchButton.isEnabled));
            PlayerLoop.Update(); // it shows before the player clicks
            // A click toggles the switch, so it is clicked only when off.
            if (!Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled) Click(auto.autoSwitchButton);
            Assert.True(Singleton<BattleConfigManager>.Instance.IsAutoBattleEnabled);
        }

        /// <summary>Logs in with a new account from the login screen, creates the character and plays the first
        /// level as a new player does, leaving it from the pause panel, to the Main scene's main panel.</summary>
        public static MainScenePanel EnterMainAsNewPlayer(LoginPanel login, string account, string playerName)
        {
            CreateNewPlayer(login, account, playerName);
            return LeaveFirstLevel();
        }

        /// <summary>Logs in with a new account from the login screen and creates the character: the game takes him into the first level.</summary>
        public static void CreateNewPlayer(LoginPanel login, string account, string playerName)
        {
            // the server list comes over HTTP; a login before it has a server to connect to fails
            Assert.True(Until(() => Singleton<LoginManager>.Instance.CurServer != null));
            login.userName.value = account;
            login.passWord.value = "secret";
            Click(login.loginButton);
            CreateCharacterPanel creator = login.loginMainPanel.createCharacterPanel.GetComponent<CreateCharacterPanel>();
            Assert.True(Opened(creator));
            creator.nameInput.value = playerName;
            Click(creator.createCharacterButton);
        }

        /// <summary>From the first level a new player starts in, through the pause panel and the lost level's settlement, to the Main scene.</summary>
        public static MainScenePanel LeaveFirstLevel()
        {
            ScenePause pause = null;
            Assert.True(Until(() => (pause = Object.FindObjectOfType<ScenePause>()) != null));
            // One frame runs so the pause button shows before the click.
            PlayerLoop.Update();
            Click(pause.GetComponent<UIButton>());
            LevelPausePanel pausePanel = pause.transform.root.GetComponentInChildren<LevelPausePanel>(true); // the battle HUD's panels wait hidden
            Assert.True(Opened(pausePanel));
            Click(pausePanel.btnExit);
            AlertMessage alert = null;
            Assert.True(Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null));
            Assert.True(Opened(alert));
            // "Yes" leaves the level, which then settles as lost.
            Click(alert.btnYesChoice);
            ButtonAreaPanel buttons = pause.transform.root.GetComponentInChildren<ButtonAreaPanel>(true);
            Assert.True(Opened(buttons));
            Click(buttons.homeBtn);
            MainScenePanel main = null;
            Assert.True(Until(() => (main = Object.FindObjectOfType<MainScenePanel>()) != null));
            Assert.True(Opened(main));
            return main;
        }

        /// <summary>Logs out back to the login screen.</summary>
        public static LoginPanel Logout()
        {
            Singleton<LoginManager>.Instance.Logout("test");
            LoginPanel login = null;
            // The Login scene can be active before its panel exists, so both are awaited.
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "Login" && (login = Object.FindObjectOfType<LoginPanel>()) != null));
            Assert.True(Opened(login));
            return login;
        }
    }
}
