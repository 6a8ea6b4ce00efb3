// Stands in for Unity's UnityEngine.Object: the base of scene objects and assets (name, Destroy deferred to the end
// of the frame, Instantiate, DontDestroyOnLoad, and "== null" being true for a destroyed object, as in Unity).
using System;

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

        public int GetInstanceID() { return m_id; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_destroyed, bNull = (object)b == null || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }
        public override int GetHashCode() { return m_id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // A shallow copy with its own id (assets; GameObject and Component clone their parts on top of it).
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

        public static Object Instantiate(Object original) { return Instantiate(original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, (Vector3?)position, rotation);
        }

        // Clones an asset; a GameObject (or a component's GameObject) is cloned with its children and components
        // into the scene, placed, then woken up (Awake).
        static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)source == null)
                return original.CloneObject();
            GameObject copy = source.CloneTree(null);
            copy.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            EnginePlumbing.AwakeTree(copy);
            return original is Component c ? copy.m_components[source.m_components.IndexOf(c)] : copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        // The object's root survives Application.LoadLevel.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
                go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }
    }
}
