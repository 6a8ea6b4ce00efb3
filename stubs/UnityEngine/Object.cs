// Stands in for Unity's UnityEngine.Object: the base of scene objects and assets (name, Destroy deferred to the end
// of the frame, Instantiate, DontDestroyOnLoad, and "== null" being true for a destroyed object, as in Unity).
namespace UnityEngine
{
    public class Object
    {
        static int s_nextId = 1;
        int m_id = s_nextId++;
        string m_name = "";
        internal bool m_destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_destroyed, bNull = (object)b == null || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }
        public override int GetHashCode() { return m_id; }

        // A shallow copy with its own id (a component of a cloned GameObject).
        internal Object CloneObject()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_id = s_nextId++;
            copy.m_destroyed = false;
            return copy;
        }

        // Removes the object at the end of the frame (a GameObject with its children and components).
        public static void Destroy(Object obj)
        {
            EnginePlumbing.Destroy(obj);
        }

        // Clones a GameObject with its children and components into the scene, then wakes it up (Awake).
        public static Object Instantiate(Object original)
        {
            GameObject source = (GameObject)original;
            GameObject copy = source.CloneTree(null);
            copy.name = source.name + "(Clone)";
            EnginePlumbing.AwakeTree(copy);
            return copy;
        }

        // The object's root survives Application.LoadLevel.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go != null)
                go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }
    }
}
