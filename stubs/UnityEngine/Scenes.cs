// Stand-in for UnityEngine.SceneManagement: scenes are built from the table the host registers (PlayerLoop.RegisterScene).
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get { return 0; } }
        public bool isLoaded { get { return name == PlayerLoop.ActiveScene; } }
        public bool IsValid() { return !string.IsNullOrEmpty(name); }
        public GameObject[] GetRootGameObjects() { return PlayerLoop.SceneObjectsForScene(); }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static int sceneCount { get { return 1; } }

        public static Scene GetActiveScene() { return new Scene { name = PlayerLoop.ActiveScene }; }
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { PlayerLoop.RequestScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { PlayerLoop.RequestScene(PlayerLoop.SceneNames[sceneBuildIndex]); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            PlayerLoop.RequestScene(sceneName);
            var op = new AsyncOperation();
            sceneLoaded += Done;
            void Done(Scene s, LoadSceneMode m) { op.isDone = true; sceneLoaded -= Done; }
            return op;
        }
        internal static void RaiseLoaded(string name)
        {
            var s = new Scene { name = name };
            activeSceneChanged?.Invoke(s, s);
            sceneLoaded?.Invoke(s, LoadSceneMode.Single);
        }
    }
}

