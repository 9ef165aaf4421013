// Stand-in for Unity's SceneManager: loading a scene by name gives an empty scene (scenes are not
// written); the objects of the scene before are destroyed, those kept by DontDestroyOnLoad stay.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return true; } }
    }

    public static class SceneManager
    {
        static Scene _active = new Scene { name = "", buildIndex = 0 };
        static int _nextIndex = 1;
        internal static bool IsLoading;

        /// <summary>Raised once a scene has loaded, as Unity raises it.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return _active; }

        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in GameObject.All.ToArray())
                if (go.transform.parent == null && !go._dontDestroyOnLoad) Object.DestroyNow(go);
            _active = new Scene { name = sceneName, buildIndex = _nextIndex++ };
            Debug.Log("Scene loaded: " + sceneName);
            if (sceneLoaded != null) sceneLoaded(_active, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            bool done = false;
            int frame = Time.frameCount;
            IsLoading = true;
            op.Check = () =>
            {
                if (!done && op.allowSceneActivation && Time.frameCount > frame)
                {
                    done = true;
                    IsLoading = false;
                    LoadScene(sceneName);
                }
                return done;
            };
            PlayerLoop.Schedule(0f, () => PollUntilDone(op));
            return op;
        }

        static void PollUntilDone(AsyncOperation op)
        {
            if (!op.isDone) PlayerLoop.Schedule(0f, () => PollUntilDone(op));
        }
    }
}
