// Stands in for Unity's Component, Behaviour and MonoBehaviour: the parts of a GameObject. MonoBehaviours receive
// Unity's messages (Awake, Start, Update, LateUpdate, OnGUI, ...) from the frame loop (EnginePlumbing), looked up by
// name by reflection on their public and private methods, as Unity does.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public AudioSource audio { get { return m_gameObject.audio; } }
        public Renderer renderer { get { return m_gameObject.renderer; } }

        public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }

        internal override string GetName() { return (object)m_gameObject != null ? m_gameObject.name : base.GetName(); }
        internal override void SetName(string value)
        {
            if ((object)m_gameObject != null)
                m_gameObject.name = value;
            else
                base.SetName(value);
        }

        // A copy for a cloned GameObject (fields copied as Unity copies a prefab's values).
        internal Component CloneComponent()
        {
            Component copy = (Component)CloneObject();
            copy.m_gameObject = null;
            copy.OnCloned();
            return copy;
        }
        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        internal override void OnCloned() { m_awoken = false; m_started = false; }
    }
}
