// Stand-in for the Unity engine: Time, Application and Debug.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        private static string dataPathValue;

        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; } = -1;

        // Settable by the host; by default the "Assets" folder under the current directory.
        public static string dataPath
        {
            get
            {
                if (dataPathValue == null)
                {
                    dataPathValue = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
                }
                return dataPathValue;
            }
            set { dataPathValue = value; }
        }

        // Takes effect at the end of the current frame.
        public static void LoadLevel(string name)
        {
            if (Host.SceneIndex(name) < 0)
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Host.RequestLoad(name);
        }

        public static void LoadLevel(int index)
        {
            string name = Host.SceneName(index);
            if (name == null)
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Host.RequestLoad(name);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + (message == null ? "Null" : message.ToString()));
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + (message == null ? "Null" : message.ToString()));
        }

        /// <summary>
        /// Empty in this stub, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }
}
