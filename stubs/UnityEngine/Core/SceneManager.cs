// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are not written, so loading one by name gives an empty scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        internal Scene(string name, int handle)
        {
            this.name = name;
            this.handle = handle;
        }

        public string name { get; }

        public int handle { get; }

        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return Engine.LiveGameObjects().Where(g => g.transform.parent == null && g.m_Scene.handle == h).ToArray();
        }

        public override bool Equals(object obj) => obj is Scene s && s.handle == handle;

        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        private static int s_NextHandle = 2;
        private static Scene s_Active = new Scene("Main", 1);
        private static readonly List<(string name, AsyncOperation operation)> s_Pending = new List<(string, AsyncOperation)>();

        internal static readonly Scene DontDestroyOnLoadScene = new Scene("DontDestroyOnLoad", -1);

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => s_Active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation();
            s_Pending.Add((sceneName, operation));
            return operation;
        }

        // Loads, at the start of the next frame, the scenes asked for (those allowed to activate).
        internal static void ProcessPendingLoads()
        {
            foreach (var pending in s_Pending.ToArray())
            {
                if (!pending.operation.allowSceneActivation)
                {
                    pending.operation.progress = 0.9f;
                    continue;
                }
                s_Pending.Remove(pending);
                Load(pending.name);
                pending.operation.Complete();
            }
        }

        internal static void Load(string sceneName)
        {
            foreach (GameObject root in s_Active.GetRootGameObjects())
            {
                Engine.DestroyNow(root);
            }
            s_Active = new Scene(sceneName, s_NextHandle++);
            sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
        }

        internal static void ResetScenes()
        {
            s_Pending.Clear();
            sceneLoaded = null;
            s_Active = new Scene("Main", s_NextHandle++);
        }
    }
}
