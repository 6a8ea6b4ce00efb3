// Stand-in for the Unity web player: the build's four scenes (it creates the root objects that the scene files
// held and the code looks up), the frame loop at 60 fps of game time, level streaming (streamSeconds), PlayerPrefs
// in a file, and the user: keys, clicks on the GUI, mouse drags on objects. Tests drive it in-process (one Player
// after another: each one starts from a clean engine, GUI and game state, as a new page would); Program drives it
// from standard input. What the game prints (Debug logs, ExternalEval) is kept in Log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace UnityPlayer
{
    public class Player : IDisposable
    {
        public const float FrameTime = 1f / 60f;
        public static readonly string[] Scenes = { "SceneContent", "SceneGui", "SceneGame", "SceneMinigame" };   // the build, by index
        const int DragFrames = 5;

        static readonly Assembly s_game = Assembly.Load("Game");
        static readonly TextWriter s_stdout = Console.Out;
        static readonly List<(FieldInfo, object)> s_gameStatics = GameStatics();
        static Player s_current;

        public readonly List<Exception> Exceptions = new List<Exception>();     // thrown by the game's messages and event handlers
        readonly LogWriter m_log;
        readonly string m_firstScene;
        readonly float m_streamSeconds;

        // Starts the player on a scene. prefsFile null: PlayerPrefs in the user's home folder. streamSeconds > 0: the
        // other scenes stream in over that many seconds. echo: the game's output also goes to the console.
        public Player(string sceneName = "SceneContent", string prefsFile = null, float streamSeconds = 0f, bool echo = false)
        {
            if (Array.IndexOf(Scenes, sceneName) < 0)
                throw new ArgumentException("Scene '" + sceneName + "' is not in the build (" + string.Join(", ", Scenes) + ")");
            m_log = new LogWriter(echo ? s_stdout : null);
            Console.SetOut(m_log);
            s_current = this;
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            EnginePlumbing.Reset();
            UniSwfPlumbing.Reset();
            foreach ((FieldInfo field, object value) in s_gameStatics)
                field.SetValue(null, value);
            if (prefsFile != null)
                PlayerPrefs.filePath = prefsFile;
            m_firstScene = sceneName;
            m_streamSeconds = streamSeconds;
            EnginePlumbing.SceneBuilder = BuildScene;
            EnginePlumbing.SceneBuildIndex = name => Array.IndexOf(Scenes, name);
            if (streamSeconds > 0f)
                EnginePlumbing.StreamProgress = StreamProgress;
            EnginePlumbing.ExceptionHandler = Report;
            EnginePlumbing.StartScene(sceneName);
        }

        public string Log { get { return m_log.Text; } }

        // The logged errors and exceptions, one a line.
        public string[] Errors
        {
            get { return Array.FindAll(Log.Split('\n'), line => line.StartsWith("Error: ") || line.StartsWith("Exception: ")); }
        }

        // The class name of GuiManager's current screen (e.g. "GuiMainMenu"), null when there is none.
        public string CurrentScreen
        {
            get
            {
                Type manager = s_game.GetType("Gui.GuiManager");
                UnityEngine.Object instance = (UnityEngine.Object)manager.GetField("instance").GetValue(null);
                return instance == null ? null : manager.GetProperty("currentScreen").GetValue(instance)?.GetType().Name;
            }
        }

        public void Frame()
        {
            EnginePlumbing.RunFrame(FrameTime);
        }

        public void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
                Frame();
        }

        // Key names as Input knows them ("space", "left", "a", "Escape"...): down this frame, up the next.
        public void Key(string name)
        {
            Hold(name);
            Release(name);
        }

        public void Hold(string name)
        {
            EnginePlumbing.SetKey(name, true);
            Frame();
        }

        public void Release(string name)
        {
            EnginePlumbing.SetKey(name, false);
            Frame();
        }

        // Clicks the first visible GUI object of that instance name, then runs a frame; false when there is none.
        public bool Click(string instanceName)
        {
            bool found = true;
            try
            {
                found = UniSwfPlumbing.Click(instanceName);
            }
            catch (Exception e)
            {
                Report(e);
            }
            Frame();
            return found;
        }

        // The mouse moves over the first visible GUI object of that instance name and stays there (until the next
        // Hover or Click), then runs a frame; false when there is none.
        public bool Hover(string instanceName)
        {
            bool found = true;
            try
            {
                found = UniSwfPlumbing.Hover(instanceName);
            }
            catch (Exception e)
            {
                Report(e);
            }
            Frame();
            return found;
        }

        // Mouse down on the object (found by name, children too) where the main camera shows it, drag to the screen
        // point (pixels, origin bottom left) over a few frames, mouse up; false when there is no such object.
        public bool Drag(string objectName, float x, float y)
        {
            GameObject target = GameObject.Find(objectName);
            if (target == null)
                return false;
            Vector3 from = Camera.main != null ? Camera.main.WorldToScreenPoint(target.transform.position) : Input.mousePosition;
            EnginePlumbing.SetMousePosition(from.x, from.y);
            EnginePlumbing.SendMessage(target, "OnMouseDown");
            Frame();
            for (int i = 1; i <= DragFrames; i++)
            {
                EnginePlumbing.SetMousePosition(from.x + (x - from.x) * i / DragFrames, from.y + (y - from.y) * i / DragFrames);
                EnginePlumbing.SendMessage(target, "OnMouseDrag");
                Frame();
            }
            EnginePlumbing.SendMessage(target, "OnMouseUp");
            Frame();
            return true;
        }

        // Attaches a component (a type of the game, or of the stand-ins, by simple or full name) to the object of
        // that name, or to a new object so named, as a scene would.
        public Component Add(string typeName, string objectName)
        {
            Type type = null;
            foreach (Assembly assembly in new[] { s_game, typeof(GameObject).Assembly, typeof(MovieClipOverlayCameraBehaviour).Assembly })
                foreach (Type t in assembly.GetTypes())
                    if (type == null && (t.FullName == typeName || t.Name == typeName) && typeof(Component).IsAssignableFrom(t))
                        type = t;
            if (type == null)
                throw new ArgumentException("No component type '" + typeName + "'");
            GameObject target = GameObject.Find(objectName) ?? new GameObject(objectName);
            return target.AddComponent(type);
        }

        // The visible display list of the GUI.
        public string Show()
        {
            return UniSwfPlumbing.Dump();
        }

        // The active objects, one a line, children indented: "name [tag] (x, y, z)", and "offset (u, v)" of a renderer's texture.
        public string Objects()
        {
            StringBuilder text = new StringBuilder();
            foreach (GameObject root in EnginePlumbing.GetRootObjects())
                DumpObject(root.transform, 0, text);
            return text.ToString();
        }

        // The application quits (PlayerPrefs are saved, as Unity does) and gives the console back.
        public void Dispose()
        {
            PlayerPrefs.Save();
            if (s_current == this)
                Console.SetOut(s_stdout);
        }

        void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.WriteLine("Exception: " + e);
        }

        // The web player streams the first scene before it starts, the others reach 1 at streamSeconds (a little
        // more than 0 at the start: they are in the build and streaming).
        float StreamProgress(string sceneName)
        {
            return sceneName == m_firstScene ? 1f : Math.Clamp(Time.unscaledTime / m_streamSeconds, 0.01f, 1f);
        }

        // The root objects that the scene file holds.
        void BuildScene(string sceneName)
        {
            bool hud = sceneName == "SceneGame" || sceneName == "SceneMinigame";
            new GameObject(hud ? "CameraHud" : "CameraGui", typeof(Camera), typeof(MovieClipOverlayCameraBehaviour));
            GameObject main = new GameObject("MainCamera", typeof(Camera));
            main.tag = "MainCamera";
            if (sceneName == "SceneGame")
            {
                // The player placeholder (replaced by PlayerEndless) with the camera where LevelEndless keeps it: 80 behind, 40 above.
                GameObject player = new GameObject("Player");
                player.tag = "Player";
                main.transform.position = new Vector3(0f, 40f, -80f);
                new GameObject("scene1").tag = "scene";
                new GameObject("scene2").tag = "scene";
            }
            else if (sceneName == "SceneMinigame")
            {
                // The minigame's pieces are placed in pixels of the 1024x768 screen around its centre: one unit a pixel.
                main.GetComponent<Camera>().orthographicSize = Screen.height * 0.5f;
                main.transform.position = new Vector3(0f, 0f, -100f);
            }
            new GameObject("GuiManager", s_game.GetType("Gui.GuiManager", true));
        }

        static void DumpObject(Transform transform, int depth, StringBuilder text)
        {
            GameObject go = transform.gameObject;
            if (!go.activeSelf)
                return;
            Vector3 p = transform.position;
            text.Append(' ', depth * 2).Append(go.name);
            if (go.tag != "Untagged")
                text.Append(" [" + go.tag + "]");
            text.Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z));
            if (go.GetComponent("Renderer") is Renderer renderer)
                text.Append(string.Format(CultureInfo.InvariantCulture, " offset ({0:0.##}, {1:0.##})", renderer.material.mainTextureOffset.x, renderer.material.mainTextureOffset.y));
            text.Append('\n');
            foreach (Transform child in transform)
                DumpObject(child, depth + 1, text);
        }

        // The game's static fields as they start (a new page); readonly ones can't be set again and are left as they are.
        static List<(FieldInfo, object)> GameStatics()
        {
            List<(FieldInfo, object)> fields = new List<(FieldInfo, object)>();
            foreach (Type type in s_game.GetTypes())
                if (!type.ContainsGenericParameters)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!field.IsLiteral && !field.IsInitOnly)
                            fields.Add((field, field.GetValue(null)));
            return fields;
        }

        // Keeps what is written to the console (and echoes it when asked).
        class LogWriter : TextWriter
        {
            readonly StringBuilder m_text = new StringBuilder();
            readonly TextWriter m_echo;

            public LogWriter(TextWriter echo) { m_echo = echo; }
            public override Encoding Encoding { get { return Encoding.UTF8; } }
            public string Text { get { return m_text.ToString(); } }
            public override void Write(char value) { m_text.Append(value); m_echo?.Write(value); }
            public override void Write(string value) { m_text.Append(value); m_echo?.Write(value); }
            public override void Write(char[] buffer, int index, int count) { m_text.Append(buffer, index, count); m_echo?.Write(buffer, index, count); }
        }
    }
}
