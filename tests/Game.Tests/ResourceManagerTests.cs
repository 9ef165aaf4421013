/*
 * Exercises ResourceManager through its singleton. The tests cover four paths: instancing a prefab
 * by name, an asynchronous prefab load that frames of the player loop drive to completion, a text
 * file saved to and read back from the persistent data path, and the language strings that a
 * loaded prefab brings.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ResourceManagerTests
    {
        [Fact]
        public void CreatesAnInstanceOfAPlaceholderPrefab()
        {
            ResourceManager resourceMgr = Singleton<ResourceManager>.Instance;

            GameObject instance = resourceMgr.CreateInstance<GameObject>("ResourceListProxy");

            Assert.NotNull(instance.GetComponent<ResourceListProxy>());
            Assert.Equal("ResourceListProxy", instance.name);
            // The created object is a separate object from the prefab that GetPrefab returns for
            // the same name.
            Assert.NotSame(resourceMgr.GetPrefab<GameObject>("ResourceListProxy"), instance);
            Assert.True(resourceMgr.IsInFinishedList("ResourceListProxy"));
            // An unknown prefab name yields null, not an exception.
            Assert.Null(resourceMgr.CreateInstance<GameObject>("No Such Prefab"));
            Object.DestroyImmediate(instance);
        }

        [Fact]
        public void LoadsAPrefabAsyncAndCallsBack()
        {
            ResourceManager resourceMgr = Singleton<ResourceManager>.Instance;
            Object loaded = null;

            Assert.True(resourceMgr.LoadPrefabAsync<Transform>("OpenClosePanel", ResourcePriority.High, false, (prefab, param) => loaded = prefab));
            // The load is still pending right after the call. Three frames of the player loop are
            // all the test allows it to finish in.
            Assert.False(resourceMgr.IsFinishLoad("OpenClosePanel"));
            for (int i = 0; i < 3; i++) PlayerLoop.Update();

            Assert.True(resourceMgr.IsFinishLoad("OpenClosePanel"));
            Assert.NotNull(((Transform)loaded).GetComponent<OpenClosePanel>());
            Assert.NotNull(resourceMgr.GetPrefab<OpenClosePanel>("OpenClosePanel"));
        }

        [Fact]
        public void ReadsBackATextFileItSaved()
        {
            string name = "Cache/ResourceManagerTest" + System.Guid.NewGuid().ToString("N");

            ResourceManager.SaveTextFile(name, "{\"count\":3}", ".txt");

            // The last argument is passed as true.
            Assert.Equal("{\"count\":3}", ResourceManager.LoadTextFile(name, ".txt", true));
            ResourceManager.DeleteFile(ResourceManager.PersistentDataPath + name + ".txt");
            // Once the file is deleted, reading it gives an empty string rather than an error.
            Assert.Equal(string.Empty, ResourceManager.LoadTextFile(name, ".txt", true));
        }

        [Fact]
        public void LoadsTheLanguageStringsFromTheDataFile()
        {
            LanUtil lanUtil = Singleton<ResourceManager>.Instance.LoadPrefab<LanUtil>("GlobalStringObj", false);

            Assert.NotNull(lanUtil);
            Assert.Equal("Connecting...", LanUtil.GetLanStr(5617));
            // A negative key gives an empty string.
            Assert.Equal(string.Empty, LanUtil.GetLanStr(-1));
        }
    }
}
