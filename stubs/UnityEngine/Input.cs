// Stand-in for the Unity engine: Input as a device stand-in (the host presses buttons and keys and sets axes) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static HashSet<string> pressed = new HashSet<string>();
        // The pressed set as it was at the end of the last Host.Step.
        private static HashSet<string> previous = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Host: the number of connected pads that GetJoystickNames reports.
        public static int PadCount { get; set; }

        // Host: holds down a virtual button ("P1_Jump") or a key by its KeyCode name ("Escape", "JoystickButton0").
        public static void Press(string name)
        {
            pressed.Add(name);
        }

        // Host: lets go of a button or key.
        public static void Release(string name)
        {
            pressed.Remove(name);
        }

        // Host: sets an axis ("P1_Horizontal") until it is set again.
        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static bool GetButton(string buttonName)
        {
            return pressed.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return pressed.Contains(buttonName) && !previous.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return !pressed.Contains(buttonName) && previous.Contains(buttonName);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return GetButtonDown(key.ToString());
        }

        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static string[] GetJoystickNames()
        {
            string[] names = new string[PadCount];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = "Pad " + (i + 1);
            }
            return names;
        }

        internal static void EndFrame()
        {
            previous = new HashSet<string>(pressed);
        }

        internal static void ResetState()
        {
            pressed.Clear();
            previous.Clear();
            axes.Clear();
            PadCount = 0;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        J = 106,
        L = 108,
        O = 111,
        P = 112,
        JoystickButton0 = 330
    }
}
