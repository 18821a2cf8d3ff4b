// Stands in for the Unity engine: scenes, which the start registers by name and builds in code
// (written here, not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pending;

        // The host's build settings: the action makes the scene's objects
        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;

        // Takes effect at the end of the frame
        public static void LoadSceneAsync(string sceneName, LoadSceneMode mode) => pending = sceneName;

        // Removes every object not kept with DontDestroyOnLoad, then builds and wakes the scene
        internal static void LoadPending()
        {
            if (pending == null) return;
            var build = scenes[pending];
            pending = null;
            foreach (var g in Engine.live.Where(g => g.transform.parent == null && !g.keep).ToList()) Engine.Kill(g);
            Engine.loading = new List<GameObject>();
            try { build(); }
            finally
            {
                var built = Engine.loading;
                Engine.loading = null;
                Engine.Enter(built);
            }
        }
    }
}
