// Stands in for Unity's GameObject: name, tag, active state, components (AddComponent honours RequireComponent,
// GetComponent generic / by Type / by type name), Find by name or path and by tag (active scene objects only).
// A blank placeholder (art that the repo lacks, from Resources.Load) answers GetComponent of a component it lacks
// with a blank one of that type, made once and then the same one (as Transform.Find does with bones).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isAsset;            // loaded by Resources: not in the scene, gets no messages
        internal bool m_placeholder;        // blank stand-in for missing art
        internal bool m_dontDestroyOnLoad;
        internal bool m_pendingDestroy;
        readonly Transform m_transform;

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type type in components)
                AddComponent(type);
        }
        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            m_isAsset = isAsset;
            if (!isAsset)
                EnginePlumbing.s_objects.Add(this);
            m_transform = (Transform)Attach(new Transform());
        }

        public Transform transform { get { return m_transform; } }
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            m_activeSelf = value;
            if (value)
                EnginePlumbing.AwakeTree(this);
        }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.m_Type0) == null)
                    AddComponent(required.m_Type0);
            Component component = Attach((Component)Activator.CreateInstance(componentType, true));
            EnginePlumbing.Awake(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_components)
                if (type.IsInstanceOfType(component))
                    return component;
            if (m_placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return AddComponent(type);
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        // By the component's class name (a component the game lacks, e.g. an image effect, gives null).
        public Component GetComponent(string type)
        {
            foreach (Component component in m_components)
                if (component.GetType().Name == type)
                    return component;
            return null;
        }

        // "name" finds any active object so named; "a/b/c" finds b/c under an active object named a.
        public static GameObject Find(string name)
        {
            string[] parts = name.Split(new[] { '/' }, 2);
            foreach (GameObject go in EnginePlumbing.s_objects.ToArray())
            {
                if (go.name != parts[0] || !go.activeInHierarchy)
                    continue;
                Transform found = parts.Length == 1 ? go.m_transform : go.m_transform.Find(parts[1]);
                if (found != null && found.gameObject.activeInHierarchy)
                    return found.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EnginePlumbing.s_objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }

        internal Component Attach(Component component)
        {
            component.m_gameObject = this;
            m_components.Add(component);
            if (!m_isAsset)
                EnginePlumbing.s_components.Add(component);
            return component;
        }

        // A blank placeholder child (a bone of a placeholder model).
        internal Transform AddBlankChild(string childName)
        {
            GameObject child = new GameObject(childName, m_isAsset);
            child.m_placeholder = true;
            child.m_transform.SetParent(m_transform, false);
            return child.m_transform;
        }

        // Copies this object, its components and its children into the scene (no Awake yet).
        internal GameObject CloneTree(Transform parent)
        {
            GameObject copy = new GameObject(name, false);
            copy.tag = tag;
            copy.isStatic = isStatic;
            copy.m_activeSelf = m_activeSelf;
            copy.m_placeholder = m_placeholder;
            copy.m_transform.localPosition = m_transform.localPosition;
            copy.m_transform.localRotation = m_transform.localRotation;
            copy.m_transform.localScale = m_transform.localScale;
            if (parent != null)
                copy.m_transform.SetParent(parent, false);
            foreach (Component component in m_components)
                if (!(component is Transform))
                    copy.Attach(component.CloneComponent());
            foreach (Transform child in m_transform.m_children)
                child.gameObject.CloneTree(copy.m_transform);
            return copy;
        }
    }
}
