// Stand-in for UnityEngine.SceneManagement (Unity is not available here). There are no scene
// files: the host fills the table with a build action per scene name. A load finishes at the end
// of the frame: objects not kept with DontDestroyOnLoad go, the scene is built and woken, then
// sceneLoaded is raised.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>Filled by the host: scene name to the action that builds that scene.</summary>
        public static readonly Dictionary<string, Action> table = new Dictionary<string, Action>();

        static Scene active;
        static string pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            if (!table.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pending = sceneName;
        }

        internal static void FinishLoad()
        {
            if (pending == null) return;
            string sceneName = pending;
            pending = null;
            foreach (GameObject go in Engine.objects.ToArray())
                if (go && go.transform.parent == null && !go.keepOnLoad && !go.prefab) Engine.DestroyNow(go);
            active = new Scene { name = sceneName };
            Engine.Build(table[sceneName]);
            if (sceneLoaded == null) return;
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try { handler(active, LoadSceneMode.Single); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
