// Stand-in for Unity's engine API: UnityEngine.SceneManagement.SceneManager (scenes are builders the start registers).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static string s_Pending;

        /// <summary>How the start makes a scene loadable: its builder creates the scene's objects.</summary>
        public static void Register(string name, Action build) => s_Builders[name] = build;

        /// <summary>At the end of the current frame: EngineLoop.Unload(), then the scene's builder.</summary>
        public static void LoadScene(string sceneName)
        {
            if (s_Builders.ContainsKey(sceneName)) s_Pending = sceneName;
            else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
        }

        internal static void RunPending()
        {
            if (s_Pending == null) return;
            var build = s_Builders[s_Pending];
            s_Pending = null;
            EngineLoop.Unload();
            EngineLoop.Build(build);
        }
    }
}
