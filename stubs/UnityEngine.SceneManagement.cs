// A plain stand-in for Unity's scene management (UnityEngine.SceneManagement). Not Unity's code; see
// README.md. The start registers each scene as the code that builds its objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pending;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // Replaces the scene at the start of the next frame, keeping the DontDestroyOnLoad objects.
        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void LoadPending()
        {
            string name = pending;
            pending = null;
            if (name != null)
            {
                Engine.Load(scenes[name]);
            }
        }
    }
}
