/*
 * Starts the Login level through the LevelManager singleton and records its three events. The
 * loading event and the active scene are checked straight after StartLevel, the loaded event
 * within two frames, and the start event only after LevelStartResume.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class LevelTests
    {
        [Fact]
        public void StartsALevelThroughTheSceneManager()
        {
            Singleton<ConfigManager>.Instance.Preload();
            for (int i = 0; i < 30; i++) PlayerLoop.Update(); // what an earlier test was loading finishes first
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            string loadingLevel = null;
            int loaded = 0, started = 0;
            Callback<string> onLoading = level => loadingLevel = level;
            // The pause is called from inside the loaded handler, which holds the start event back
            // until the resume.
            Callback onLoaded = () => { loaded++; levelMgr.LevelStartPause(); };
            Callback onStart = () => started++;
            levelMgr.LevelStartLoadingEvent += onLoading;
            levelMgr.LevelLoadedEvent += onLoaded;
            levelMgr.LevelStartEvent += onStart;

            levelMgr.StartLevel("Login");

            Assert.Equal("Login", loadingLevel);
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
            Assert.True(levelMgr.IsLoginLevel);
            PlayerLoop.Update();
            PlayerLoop.Update();
            Assert.Equal(1, loaded);
            Assert.Equal(0, started); // a preload paused the start
            levelMgr.LevelStartResume();
            Assert.Equal(1, started);

            // LevelManager is shared by later tests, so the handlers are removed to stop them
            // writing into this test's locals.
            levelMgr.LevelStartLoadingEvent -= onLoading;
            levelMgr.LevelLoadedEvent -= onLoaded;
            levelMgr.LevelStartEvent -= onStart;
        }
    }
}
