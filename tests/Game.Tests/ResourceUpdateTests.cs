/*
 * Runs the resource update against an update folder built on disk and checks which files reach the
 * game's persistent data path. `Release` writes the source folder (version file, resource list,
 * file contents) and `Device` writes what an earlier update left locally. The first test boots
 * with the folder and follows the update from the start through the background download and the
 * reward. The second test drives `GameUpdateManager` directly to check partial and network
 * failures. Each test's `finally` block resets the `AppConst` update settings and deletes the
 * folder.
 */
using System.Collections.Generic;
using System.IO;
using GameUpdate;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the resource update against the stand-in's update source: the files that changed come down into the persistent data path
    public class ResourceUpdateTests
    {
        /// <summary>
        /// Item id the update reward grants; the first test expects exactly 3 of it after the
        /// reward is taken.
        /// </summary>
        const int Ore = 31001;

        // the update's source: the game version, its resource list and the files, in a new folder
        static string Release(string version, string list, params string[] files)
        {
            // A new GUID folder per call keeps one test's release files apart from another's.
            string folder = Path.Combine(Path.GetTempPath(), "game-update-test-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, GameServerHttp.GameVersionFile), "{\"Version\":\"" + version + "\",\"IsTest\":0}");
            // The list name is built from the same version as the version file, so the two stay
            // paired.
            File.WriteAllText(Path.Combine(folder, "ResourceList_" + version + ".txt"), list);
            // The `files` array holds pairs of relative path and content; an odd count would throw
            // at `files[i + 1]`.
            for (int i = 0; i < files.Length; i += 2)
            {
                // Creates nested folders such as Sub1 before writing a path inside them.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, files[i])));
                File.WriteAllText(Path.Combine(folder, files[i]), files[i + 1]);
            }
            return folder;
        }

        // what an earlier update left on the device: the local list and its files
        static string Device(string list, params string[] files)
        {
            string external = FileUtil.PersistentDataPath + FileUtil.externalDirectory;
            Directory.CreateDirectory(external);
            // The local list gives the versions already on the device; the update compares it with
            // the source's list to decide what to download.
            File.WriteAllText(external + ResourceUpdateManager.LOCAL_RESOURCE_LIST, list);
            // No subfolders are created here, so device files must sit directly in the external
            // directory.
            for (int i = 0; i < files.Length; i += 2)
            {
                File.WriteAllText(external + files[i], files[i + 1]);
            }
            return external;
        }

        // the job, as the player holds the update (GameSubPackManager): the start takes the first package's file, the login's
        // Main level the next package's in the background; its icon opens the update panel, finished, whose reward is taken
        // once; a second update finds nothing to take
        [Fact]
        public void UpdateDownloadsTheChangedFilesAndTheRewardIsTakenOnce()
        {
            // a.txt is at the root and b.txt is under Sub1; the checks below show the root file
            // arriving before the login screen and Sub1 only after entering Main.
            string folder = Release("2", "a.txt,2,5\nSub1/b.txt,2,5\n", "a.txt", "new a", "Sub1/b.txt", "new b");
            TestGame.Boot(server => server.SetResourceUpdateReward(new List<ItemInfo> { new ItemInfo { ItemId = Ore, ItemCount = 3 } }), (init, login, server) =>
            {
                try
                {
                    string external = FileUtil.PersistentDataPath + FileUtil.externalDirectory;
                    Assert.Equal("new a", File.ReadAllText(external + "a.txt")); // before the login screen
                    Assert.False(File.Exists(external + "Sub1/b.txt"));
                    TestGame.EnterMainAsNewPlayer(login, "updater", "Updater");
                    GameSubPackManager update = GameSubPackManager.Instance;
                    // Every download URL the update holds must use https.
                    Assert.All(update.DownloadURL, url => Assert.StartsWith("https://", url)); // its own sources, over TLS
                    Assert.True(TestGame.Until(() => update.AllResourceUpdateSuccessed && update.HasReward));
                    Assert.Equal("new b", File.ReadAllText(external + "Sub1/b.txt"));
                    ResourceUpdateIcon icon = Object.FindObjectOfType<ResourceUpdateIcon>();
                    // Spaces are stripped so only the value, 100%, is compared.
                    Assert.Equal("100%", icon.progressLab.text.Replace(" ", ""));
                    TestGame.Click(icon.openUpdatePanelBtn);
                    ResourceUpdatePanel panel = null;
                    Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<ResourceUpdatePanel>()) != null));
                    Assert.True(TestGame.Opened(panel));
                    Assert.Equal(panel.resourceUpdateStateDes[(int)ResourceUpdateState.Finished], panel.stateLab.text);
                    Assert.True(panel.rewardBtn.enabled);

                    TestGame.Click(panel.rewardBtn);
                    // Waits until the reward flag clears and the item count reaches exactly 3.
                    Assert.True(TestGame.Until(() => !update.HasReward && Singleton<GameManager>.Instance.ItemMgr.GetItemCount(Ore) == 3));
                    Assert.False(panel.rewardBtn.enabled);

                    update.BackgroundUpdate();
                    // After the first update the local list matches the source, so a second update
                    // needs 0 files and still finishes with Success.
                    Assert.True(TestGame.Until(() => ResourceUpdateManager.Instance.UpdateState == ResourceUpdateState.Finished && ResourceUpdateManager.Instance.NeedUpdateCount == 0));
                    Assert.Equal(ResourceUpdateResult.Success, ResourceUpdateManager.Instance.UpdateResult);
                    TestGame.Logout();
                }
                finally
                {
                    // These `AppConst` settings outlive the test, so they are cleared to keep a
                    // later boot from reusing this test's version or URLs.
                    AppConst.ServerGameVersionCache = null;
                    AppConst.GameVersionUrl = string.Empty;
                    AppConst.ResourceUrl = null;
                    Directory.Delete(folder, true);
                }
            }, folder);
        }

        // the rules: only the files whose version changed come down; a file the source lacks is reported as failed;
        // with the source stopped the update reports the network down
        [Fact]
        public void OnlyChangedFilesComeDownAndFailuresAreReported()
        {
            // Against the device list below, a.txt keeps version 1, b.txt goes from 1 to 3, and
            // lost.txt is new but has no file in the folder.
            string folder = Release("3", "a.txt,1,5\nb.txt,3,5\nlost.txt,3,4\n", "a.txt", "new a", "b.txt", "new b");
            TestGame.Boot((init, login, server) =>
            {
                try
                {
                    string external = Device("a.txt,1,5\nb.txt,1,5\n", "a.txt", "old a", "b.txt", "old b");
                    // The debug mode file points the game at the server list and at the URL
                    // serving this folder.
                    JsonUtility.Save(Global.DEBUG_MODE, new DebugMode { serverlistUrl = server.ServerListUrl, updateUrl = server.ServeUpdate(folder, 0) });
                    LhslGameUpdateConfig config = new LhslGameUpdateConfig();
                    config.InitConfig();
                    ResourceUpdateManager resources = ResourceUpdateManager.Instance;
                    Singleton<GameUpdateManager>.Instance.Init(config);
                    Singleton<GameUpdateManager>.Instance.StartGameUpdate(null);
                    // The count is 2: b.txt and lost.txt. a.txt is skipped because its version did
                    // not change.
                    Assert.True(TestGame.Until(() => resources.NeedUpdateCount == 2 && resources.UpdateState == ResourceUpdateState.Finished));
                    // One failed file makes the whole result a failure, even though b.txt was
                    // written.
                    Assert.Equal(ResourceUpdateResult.UpdatingResourceFailed, resources.UpdateResult);
                    Assert.Equal("old a", File.ReadAllText(external + "a.txt"));
                    Assert.Equal("new b", File.ReadAllText(external + "b.txt"));
                    // Exactly one error entry is expected, and it starts with the name of the
                    // missing file.
                    Assert.Single(resources.FileErrorMsgList);
                    Assert.StartsWith("lost.txt", resources.FileErrorMsgList[0]);

                    server.StopUpdate();
                    Singleton<GameUpdateManager>.Instance.StartGameUpdate(null);
                    // The update must reach the list-updating state before finishing, so the
                    // network failure comes from fetching the list.
                    Assert.True(TestGame.Until(() => resources.UpdateState == ResourceUpdateState.ReourceListUpdating));
                    Assert.True(TestGame.Until(() => resources.UpdateState == ResourceUpdateState.Finished));
                    Assert.Equal(ResourceUpdateResult.NetworkNotReachable, resources.UpdateResult);
                }
                finally
                {
                    AppConst.ServerGameVersionCache = null;
                    AppConst.GameVersionUrl = string.Empty;
                    AppConst.ResourceUrl = null;
                    Directory.Delete(folder, true);
                }
            });
        }
    }
}
