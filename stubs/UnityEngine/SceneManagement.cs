// Stand-in for the Unity engine's scene manager, written for this project: a scene is a builder
// that host/ registers; LoadScene takes effect at the end of the frame (Engine.RunFrame).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pending, active;

        public static void LoadScene(string sceneName) { pending = sceneName; }

        public static Scene GetActiveScene() { return new Scene { name = active }; }
    }
}
