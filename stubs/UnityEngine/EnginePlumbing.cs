// Stand-in plumbing for the player, not Unity API: the scene's object lists and the frame loop that the player
// stand-in (stubs/UnityPlayer) drives, the scene swap of Application.LoadLevel, and the feed of keys and mouse.
// Unity's messages go to MonoBehaviours by reflection on their (public or private) instance methods of Unity's
// names, as Unity does. An exception thrown by a message is reported (ExceptionHandler, by default
// Debug.LogException) and the frame goes on, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EnginePlumbing
    {
        const float FixedStep = 0.02f;      // Unity's default Time.fixedDeltaTime

        // Creates the root objects of a scene (called by StartScene and by Application.LoadLevel at the frame's end).
        public static Action<string> SceneBuilder;
        // The scene's index in the build, -1 when it is not in the build; null: every scene is in the build (index 0).
        public static Func<string, int> SceneBuildIndex;
        // How much of a scene has streamed, 0..1 (Application.GetStreamProgressForLevel); null: all of it.
        public static Func<string, float> StreamProgress;
        // Gets the exceptions thrown by messages; null: Debug.LogException.
        public static Action<Exception> ExceptionHandler;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();      // scene objects, in creation order
        internal static readonly List<Component> s_components = new List<Component>();     // their components, in creation order
        internal static string s_pendingLevel;
        static readonly List<GameObject> s_pendingDestroy = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
        static float s_fixedTime;

        // Forgets every scene object (they become "== null"), loaded asset, time, input and setting; tests run several players in one process.
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
                go.m_destroyed = true;
            foreach (Component component in s_components)
                component.m_destroyed = true;
            s_objects.Clear();
            s_components.Clear();
            s_pendingDestroy.Clear();
            s_pendingLevel = null;
            s_fixedTime = 0f;
            SceneBuilder = null;
            SceneBuildIndex = null;
            StreamProgress = null;
            ExceptionHandler = null;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            GUI.Reset();
            RenderSettings.Reset();
        }

        // Builds the first scene (no OnLevelWasLoaded, as at Unity's start).
        public static void StartScene(string sceneName)
        {
            Application.loadedLevelName = sceneName;
            SceneBuilder?.Invoke(sceneName);
        }

        // One frame of deltaTime seconds (unscaled): Start, FixedUpdate, Update, animations, LateUpdate, OnPreRender,
        // OnGUI, OnPostRender, then the deferred destroys and a pending LoadLevel.
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            StartPending();
            for (s_fixedTime += Time.deltaTime; s_fixedTime >= FixedStep; s_fixedTime -= FixedStep)
                SendToAll("FixedUpdate", true);
            SendToAll("Update", true);
            foreach (Component component in s_components.ToArray())
                if (component is Animation animation && animation.enabled && IsAlive(animation) && animation.gameObject.activeInHierarchy)
                    animation.Advance(Time.deltaTime);
            SendToAll("LateUpdate", true);
            SendToAll("OnPreRender", true);
            SendToAll("OnGUI", true);
            SendToAll("OnPostRender", true);
            DestroyPending();
            if (s_pendingLevel != null)
                LoadPendingLevel();
            Input.EndFrame();
        }

        // A key by KeyCode name ("Space", "LeftArrow", "A") or Unity key name ("space", "left", "a"); unknown names throw.
        public static void SetKey(string name, bool down) { Input.SetKey(name, down); }

        // Screen pixels, origin at the bottom left (as Input.mousePosition).
        public static void SetMousePosition(float x, float y) { Input.mousePosition = new Vector3(x, y, 0f); }

        // Calls the method of that name (e.g. OnMouseDown, OnMouseDrag, OnMouseUp) on the object's MonoBehaviours.
        public static void SendMessage(GameObject target, string methodName)
        {
            if (target == null || !target.activeInHierarchy)
                return;
            foreach (Component component in target.m_components.ToArray())
                if (component is MonoBehaviour behaviour && IsAlive(behaviour))
                    Send(behaviour, methodName);
        }

        // The scene's root objects, in creation order (active or not).
        public static GameObject[] GetRootObjects()
        {
            return s_objects.FindAll(go => go.transform.m_parent == null).ToArray();
        }

        internal static int BuildIndex(string sceneName)
        {
            return SceneBuildIndex == null ? 0 : SceneBuildIndex(sceneName);
        }

        static bool IsAlive(Component component)
        {
            GameObject go = component.m_gameObject;
            return !component.m_destroyed && !go.m_pendingDestroy && !go.m_isAsset;
        }

        // The method of that name with no parameter.
        static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo method;
            if (s_messages.TryGetValue((type, name), out method))
                return method;
            for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == 0)
                    {
                        method = m;
                        break;
                    }
            return s_messages[(type, name)] = method;
        }

        static void Send(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), name);
            if (method == null)
                return;
            try
            {
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                if (ExceptionHandler != null)
                    ExceptionHandler(e.InnerException);
                else
                    Debug.LogException(e.InnerException);
            }
        }

        // To the live behaviours of active objects; running: only enabled ones that have started.
        static void SendToAll(string name, bool running)
        {
            foreach (Component component in s_components.ToArray())
                if (component is MonoBehaviour behaviour && IsAlive(behaviour) && behaviour.m_awoken && behaviour.gameObject.activeInHierarchy
                    && (!running || (behaviour.enabled && behaviour.m_started)))
                    Send(behaviour, name);
        }

        // Awake, once, when the component is in the scene on an active object.
        internal static void Awake(Component component)
        {
            if (component is MonoBehaviour behaviour && !behaviour.m_awoken && IsAlive(behaviour) && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.m_awoken = true;
                Send(behaviour, "Awake");
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (go.m_isAsset || !go.activeInHierarchy)
                return;
            foreach (Component component in go.m_components.ToArray())
                Awake(component);
            foreach (Transform child in go.transform.m_children.ToArray())
                AwakeTree(child.gameObject);
        }

        // Start, before the first Update of each enabled behaviour (also of those that a Start creates).
        static void StartPending()
        {
            for (bool started = true; started;)
            {
                started = false;
                foreach (Component component in s_components.ToArray())
                    if (component is MonoBehaviour behaviour && !behaviour.m_started && behaviour.m_awoken && behaviour.enabled
                        && IsAlive(behaviour) && behaviour.gameObject.activeInHierarchy)
                    {
                        behaviour.m_started = started = true;
                        Send(behaviour, "Start");
                    }
            }
        }

        // GameObjects are removed; other objects (a texture) hold nothing here to release.
        internal static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if ((object)go == null || go.m_destroyed)
                return;
            MarkPending(go);
            s_pendingDestroy.Add(go);
        }

        static void MarkPending(GameObject go)
        {
            go.m_pendingDestroy = true;
            foreach (Transform child in go.transform.m_children)
                MarkPending(child.gameObject);
        }

        static void DestroyPending()
        {
            while (s_pendingDestroy.Count > 0)
            {
                GameObject[] batch = s_pendingDestroy.ToArray();
                s_pendingDestroy.Clear();
                foreach (GameObject go in batch)
                    DestroyNow(go);
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.m_destroyed)
                return;
            go.transform.m_parent?.m_children.Remove(go.transform);
            DestroyTree(go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToArray())
                DestroyTree(child.gameObject);
            foreach (Component component in go.m_components.ToArray())
                DestroyComponent(component);
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        static void DestroyComponent(Component component)
        {
            if (component.m_destroyed)
                return;
            // Only OnDestroy is sent; Unity also sends OnDisable to an enabled behaviour before
            // it.
            if (component is MonoBehaviour behaviour && behaviour.m_awoken)
                Send(behaviour, "OnDestroy");
            component.m_destroyed = true;
            s_components.Remove(component);
        }

        // Application.LoadLevel: the old scene's roots go (but DontDestroyOnLoad ones), the player builds the new
        // scene, then every behaviour gets OnLevelWasLoaded.
        static void LoadPendingLevel()
        {
            string sceneName = s_pendingLevel;
            s_pendingLevel = null;
            int index = BuildIndex(sceneName);
            if (index < 0)
            {
                Debug.LogError("Level '" + sceneName + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject root in GetRootObjects())
                if (!root.m_dontDestroyOnLoad)
                    DestroyNow(root);
            DestroyPending();
            Application.loadedLevelName = sceneName;
            SceneBuilder?.Invoke(sceneName);
            SendToAll("OnLevelWasLoaded", false);
        }
    }
}
