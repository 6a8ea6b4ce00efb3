// Stands in for Unity's Input: keys, mouse and touches as the player feeds them (EnginePlumbing.SetKey, ...).
// Keys go by KeyCode or by Unity's key names ("space", "left", "a", "1", "[1]", "f1", "left shift"...); KeyCode
// names ("Space", "LeftArrow", "A", "Alpha1"...) are accepted too, in any case. GetKeyDown / GetKeyUp are true only
// in the frame the key went down / up. A web player has no touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<string> s_held = new HashSet<string>(), s_down = new HashSet<string>(), s_up = new HashSet<string>();
        static readonly bool[] s_mouseHeld = new bool[3], s_mouseDown = new bool[3], s_mouseUp = new bool[3];
        static readonly Dictionary<string, string> s_keyNames = KeyNames();

        public static bool GetKey(KeyCode key) { return s_held.Contains(key.ToString()); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key.ToString()); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key.ToString()); }
        public static bool GetKey(string name) { return s_held.Contains(KeyCodeName(name)); }
        public static bool GetKeyDown(string name) { return s_down.Contains(KeyCodeName(name)); }
        public static bool GetKeyUp(string name) { return s_up.Contains(KeyCodeName(name)); }

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButton(int button) { return s_mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return s_mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_mouseUp[button]; }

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
            string[] pairs = { "up", "UpArrow", "down", "DownArrow", "left", "LeftArrow", "right", "RightArrow",
                "space", "Space", "escape", "Escape", "return", "Return", "enter", "KeypadEnter", "backspace", "Backspace",
                "tab", "Tab", "delete", "Delete", "insert", "Insert", "home", "Home", "end", "End", "page up", "PageUp",
                "page down", "PageDown", "left shift", "LeftShift", "right shift", "RightShift", "left ctrl", "LeftControl",
                "right ctrl", "RightControl", "left alt", "LeftAlt", "right alt", "RightAlt", ",", "Comma", ".", "Period",
                "/", "Slash", ";", "Semicolon", "'", "Quote", "[", "LeftBracket", "]", "RightBracket", "-", "Minus",
                "=", "Equals", "`", "BackQuote", "\\", "Backslash" };
            for (int i = 0; i < pairs.Length; i += 2)
                names[pairs[i]] = names[pairs[i + 1]] = pairs[i + 1];
            for (char c = 'A'; c <= 'Z'; c++)
                names[c.ToString()] = c.ToString();
            for (int i = 0; i <= 9; i++)
            {
                names[i.ToString()] = names["Alpha" + i] = "Alpha" + i;
                names["[" + i + "]"] = names["Keypad" + i] = "Keypad" + i;
            }
            for (int i = 1; i <= 15; i++)
                names["F" + i] = "F" + i;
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

        internal static void SetMouseButton(int button, bool down)
        {
            if (s_mouseHeld[button] == down)
                return;
            s_mouseHeld[button] = down;
            (down ? s_mouseDown : s_mouseUp)[button] = true;
        }

        // Called at the end of each frame: the downs and ups were that frame's.
        internal static void EndFrame()
        {
            s_down.Clear();
            s_up.Clear();
            Array.Clear(s_mouseDown, 0, 3);
            Array.Clear(s_mouseUp, 0, 3);
        }

        internal static void Reset()
        {
            EndFrame();
            s_held.Clear();
            Array.Clear(s_mouseHeld, 0, 3);
            mousePosition = Vector3.zero;
        }
    }
}
