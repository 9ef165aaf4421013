using System.Collections.Generic;
using System.IO;
using GameUpdate;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // the resource update against the stand-in's update source: the files that changed come down into the persistent data path
    public class ResourceUpdateTests
    {
        const int Ore = 31001;

        // the update's source: the game version, its resource list and the files, in a new folder
        static string Release(string version, string list, params string[] files)
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-update-test-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, GameServerHttp.GameVersionFile), "{\"Version\":\"" + version + "\",\"IsTest\":0}");
            File.WriteAllText(Path.Combine(folder, "ResourceList_" + version + ".txt"), list);
            for (int i = 0; i < files.Length; i += 2)
            {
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
            File.WriteAllText(external + ResourceUpdateManager.LOCAL_RESOURCE_LIST, list);
            for (int i = 0; i < files.Length; i += 2)
            {
                File.WriteAllText(external + files[i], files[i + 1]);
            }
            return external;
        }

        // the job: after the login a background update takes the two files newer than the device's, the reward is taken
        // once; a second update finds nothing to take
        [Fact]
        public void UpdateDownloadsTheChangedFilesAndTheRewardIsTakenOnce()
        {
            string folder = Release("2", "a.txt,2,5\nSub1/b.txt,2,5\n", "a.txt", "new a", "Sub1/b.txt", "new b");
            TestGame.Boot((init, login, server) =>
            {
                try
                {
                    string external = Device("a.txt,1,5\nSub1/b.txt,1,5\n", "a.txt", "old a");
                    server.SetResourceUpdateReward(new List<ItemInfo> { new ItemInfo { ItemId = Ore, ItemCount = 3 } });
                    TestGame.EnterMainAsNewPlayer(login, "updater", "Updater");
                    GameManager game = Singleton<GameManager>.Instance;
                    AllResourceUpdateManager update = game.AllResourceUpdateMgr;
                    Assert.True(TestGame.Until(() => update.HasReward));
                    List<ResourceUpdateResult> results = new List<ResourceUpdateResult>();
                    ResourceUpdateManager.Instance.OnResourUpdateStateChangedEvent += state =>
                    {
                        if (state == ResourceUpdateState.Finished) results.Add(ResourceUpdateManager.Instance.UpdateResult);
                    };

                    new LhslGameUpdateConfig().InitConfig(); // the update's address, as the game's start reads it (GameManager outlives this game)
                    update.BackgroundUpdate();
                    Assert.True(TestGame.Until(() => results.Count == 1));
                    Assert.Equal(ResourceUpdateResult.Success, results[0]);
                    Assert.True(update.AllResourceUpdateSuccessed);
                    Assert.Equal(2, ResourceUpdateManager.Instance.UpdateSuccessCount);
                    Assert.Equal("new a", File.ReadAllText(external + "a.txt"));
                    Assert.Equal("new b", File.ReadAllText(external + "Sub1/b.txt"));

                    update.ReqReward();
                    Assert.True(TestGame.Until(() => !update.HasReward && game.ItemMgr.GetItemCount(Ore) == 3));

                    update.BackgroundUpdate();
                    Assert.True(TestGame.Until(() => results.Count == 2));
                    Assert.Equal(ResourceUpdateResult.Success, results[1]);
                    Assert.Equal(0, ResourceUpdateManager.Instance.NeedUpdateCount);
                    TestGame.Logout();
                }
                finally
                {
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
            string folder = Release("3", "a.txt,1,5\nb.txt,3,5\nlost.txt,3,4\n", "a.txt", "new a", "b.txt", "new b");
            TestGame.Boot((init, login, server) =>
            {
                try
                {
                    string external = Device("a.txt,1,5\nb.txt,1,5\n", "a.txt", "old a", "b.txt", "old b");
                    LhslGameUpdateConfig config = new LhslGameUpdateConfig();
                    config.InitConfig();
                    ResourceUpdateManager resources = ResourceUpdateManager.Instance;
                    Singleton<GameUpdateManager>.Instance.Init(config);
                    Singleton<GameUpdateManager>.Instance.StartGameUpdate(null);
                    Assert.True(TestGame.Until(() => resources.NeedUpdateCount == 2 && resources.UpdateState == ResourceUpdateState.Finished));
                    Assert.Equal(ResourceUpdateResult.UpdatingResourceFailed, resources.UpdateResult);
                    Assert.Equal("old a", File.ReadAllText(external + "a.txt"));
                    Assert.Equal("new b", File.ReadAllText(external + "b.txt"));
                    Assert.Single(resources.FileErrorMsgList);
                    Assert.StartsWith("lost.txt", resources.FileErrorMsgList[0]);

                    server.StopUpdate();
                    Singleton<GameUpdateManager>.Instance.StartGameUpdate(null);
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
            }, folder);
        }
    }
}
