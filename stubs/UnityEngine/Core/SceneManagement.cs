// Stand-in for UnityEngine.SceneManagement (the engine is not here): the host registers a builder per
// scene name; LoadScene runs it at once (Single first destroys the roots not kept by DontDestroyOnLoad).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Scene active;

        /// <summary>Host: the code that builds the scene of that name.</summary>
        public static void Register(string name, Action build) => builders[name] = build;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.TryGetValue(sceneName, out var build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var t in EngineHost.roots.ToArray()) if (!t.go.dontDestroy) EngineHost.DestroyNow(t.go);
                active = new Scene { name = sceneName };
                Time.LevelLoaded();
            }
            build();
        }
        internal static void Reset() { builders.Clear(); active = default; }
    }
}
