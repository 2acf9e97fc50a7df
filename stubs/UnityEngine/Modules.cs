// Stand-in for Unity's UI, scene manager and ads service, as the game's scripts call them, with the scenes that the host
// registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scenes in the build, each with the host's builder.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string current { get; internal set; }
        internal static string next;

        // At the end of the frame.
        public static void LoadScene(string sceneName)
        {
            if (scenes.ContainsKey(sceneName)) next = sceneName;
            else Debug.LogError($"Scene '{sceneName}' is not in the build");
        }
    }
}

namespace UnityEngine.Advertisements
{
    // An ad is always ready; showing one writes a line and counts it.
    public static class Advertisement
    {
        public static int shown;

        public static bool IsReady() => true;

        public static void Show()
        {
            shown++;
            Console.WriteLine("ad shown");
        }
    }
}
