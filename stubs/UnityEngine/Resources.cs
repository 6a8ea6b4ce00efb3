// Stands in for Unity's Resources and TextAsset. Resources.Load(path) reads a real file under
// Application.dataPath + "/Resources/" when the repo has one: a TextAsset from .txt/.json/.xml/.bytes/.csv/.html/.htm/
// .yaml/.fnt, a Texture2D from .png/.jpg (sized from its header). Art that the repo lacks (prefabs, models, audio,
// materials, textures...) comes back as a BLANK PLACEHOLDER of the asked type named after the path's last part
// (a GameObject for a prefab or model: see GameObject, Transform.Find and Animation for how it answers); a missing
// text gives null, as in Unity. The same path and type give the same asset. Assets are not in the scene: they get
// no messages and are not found by GameObject.Find; Object.Instantiate puts a clone in the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }

        public byte[] bytes { get { return m_bytes; } }

        // UTF-8 without its byte order mark.
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly string[] s_textExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] s_imageExtensions = { ".png", ".jpg", ".jpeg" };
        static readonly Dictionary<string, List<Object>> s_loaded = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            List<Object> assets;
            if (!s_loaded.TryGetValue(path, out assets))
                s_loaded[path] = assets = new List<Object>();
            Object asset = assets.Find(a => systemTypeInstance.IsInstanceOfType(a));
            if ((object)asset == null)
            {
                asset = LoadFile(path, systemTypeInstance) ?? Placeholder(path, systemTypeInstance);
                if ((object)asset != null)
                    assets.Add(asset);
            }
            return asset;
        }

        static Object LoadFile(string path, Type type)
        {
            bool text = type.IsAssignableFrom(typeof(TextAsset)), image = type.IsAssignableFrom(typeof(Texture2D));
            string file = Path.Combine(Application.dataPath, "Resources", path);
            string folder = Path.GetDirectoryName(file), name = Path.GetFileName(file);
            if (!(text || image) || !Directory.Exists(folder))
                return null;
            foreach (string candidate in Directory.GetFiles(folder))
            {
                string extension = Path.GetExtension(candidate).ToLowerInvariant();
                if (!string.Equals(Path.GetFileNameWithoutExtension(candidate), name, StringComparison.OrdinalIgnoreCase))
                    continue;
                if (text && Array.IndexOf(s_textExtensions, extension) >= 0)
                    return new TextAsset(File.ReadAllBytes(candidate)) { name = name };
                if (image && Array.IndexOf(s_imageExtensions, extension) >= 0)
                {
                    Texture2D texture = new Texture2D(0, 0) { name = name };
                    texture.LoadImage(File.ReadAllBytes(candidate));
                    return texture;
                }
            }
            return null;
        }

        static Object Placeholder(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset))
                return null;
            if (type == typeof(Object) || type == typeof(GameObject))
                return PlaceChildren(new GameObject(name, true) { m_placeholder = true }, path);
            if (typeof(Component).IsAssignableFrom(type))
                return ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
            if (typeof(Texture).IsAssignableFrom(type))
                return new Texture2D(1, 1) { name = name };
            if (type.IsAbstract)
                return null;
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        // A blank model has its bones at its origin, except the children that Resources/models.txt places ("model/path
        // child/path x y z" a line, local position): the points where the code measures a model (a terrain piece's end).
        static GameObject PlaceChildren(GameObject model, string path)
        {
            string file = Path.Combine(Application.dataPath, "Resources", "models.txt");
            foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
            {
                string[] part = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (part.Length == 5 && string.Equals(part[0], path, StringComparison.OrdinalIgnoreCase))
                    model.transform.Find(part[1]).localPosition = new Vector3(float.Parse(part[2], CultureInfo.InvariantCulture),
                        float.Parse(part[3], CultureInfo.InvariantCulture), float.Parse(part[4], CultureInfo.InvariantCulture));
            }
            return model;
        }

        internal static void Reset()
        {
            s_loaded.Clear();
        }
    }
}
