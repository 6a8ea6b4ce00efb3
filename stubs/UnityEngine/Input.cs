// Stands in for Unity's Input: keys and the mouse position as the player feeds them (EnginePlumbing.SetKey, ...).
// Keys go by KeyCode or by Unity's key names ("space", "left", "a", "1"...); KeyCode names ("Space", "LeftArrow",
// "Escape"...) are accepted too, in any case. GetKeyDown / GetKeyUp are true only in the frame the key went down /
// up. A web player has no touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; }
    }

    public static class Input
    {
        static readonly HashSet<string> s_held = new HashSet<string>(), s_down = new HashSet<string>(), s_up = new HashSet<string>();
        static readonly Dictionary<string, string> s_keyNames = KeyNames();

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key.ToString()); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key.ToString()); }
        public static bool GetKey(string name) { return s_held.Contains(KeyCodeName(name)); }
        public static bool GetKeyDown(string name) { return s_down.Contains(KeyCodeName(name)); }
        public static bool GetKeyUp(string name) { return s_up.Contains(KeyCodeName(name)); }

        public static Vector3 mousePosition { get; internal set; }

        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }

        // The KeyCode name of a key name; an unknown name throws, as in Unity.
        internal static string KeyCodeName(string name)
        {
            string keyCode;
            if (name == null || !s_keyNames.TryGetValue(name, out keyCode))
                throw new ArgumentException("Input Key named: " + name + " is unknown");
            return keyCode;
        }

        static Dictionary<string, string> KeyNames()
        {
            Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string[] pairs = { "up", "UpArrow", "down", "DownArrow", "left", "LeftArrow", "right", "RightArrow" };
            for (int i = 0; i < pairs.Length; i += 2)
                names[pairs[i]] = pairs[i + 1];
            for (char c = 'A'; c <= 'Z'; c++)
                names[c.ToString()] = c.ToString();
            for (int i = 0; i <= 9; i++)
                names[i.ToString()] = "Alpha" + i;
            foreach (string keyCode in Enum.GetNames(typeof(KeyCode)))
                names[keyCode] = keyCode;
            return names;
        }

        internal static void SetKey(string name, bool down)
        {
            string keyCode = KeyCodeName(name);
            if (down && s_held.Add(keyCode))
                s_down.Add(keyCode);
            else if (!down && s_held.Remove(keyCode))
                s_up.Add(keyCode);
        }

        // Called at the end of each frame: the downs and ups were that frame's.
        internal static void EndFrame()
        {
            s_down.Clear();
            s_up.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_held.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
