// Stands in for Unity's Resources and TextAsset (a type the GuiManager lists; nothing loads one). The repo has none
// of the art that the game loads (prefabs, models, audio, materials, textures), so Resources.Load(path, type) gives
// a BLANK PLACEHOLDER of the asked type named after the path's last part (a GameObject for a prefab or model: see
// GameObject, Transform.Find and Animation for how it answers). The same path and type give the same asset. Assets
// are not in the scene: they get no messages and are not found by GameObject.Find; Object.Instantiate puts a clone
// in the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> s_loaded = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);

        public static Object Load(string path, Type systemTypeInstance)
        {
            List<Object> assets;
            if (!s_loaded.TryGetValue(path, out assets))
                s_loaded[path] = assets = new List<Object>();
            Object asset = assets.Find(a => systemTypeInstance.IsInstanceOfType(a));
            if ((object)asset == null)
            {
                asset = Placeholder(path, systemTypeInstance);
                assets.Add(asset);
            }
            return asset;
        }

        static Object Placeholder(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject))
                return PlaceChildren(new GameObject(name, true) { m_placeholder = true }, path);
            if (typeof(Texture).IsAssignableFrom(type))
                return new Texture2D(1, 1) { name = name };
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
