using UnityEngine;

namespace Obnotia.Core
{
    /// <summary>
    /// Application functions: log, resources and scenes
    /// </summary>
    public static class SApplication
    {
        /// <summary>
        /// Logs a warning
        /// </summary>
        public static void Warn(string message)
        {
            Debug.LogWarning(message);
        }

        /// <summary>
        /// Logs an error
        /// </summary>
        public static void Error(string message)
        {
            Debug.LogError(message);
        }

        /// <summary>
        /// Creates an instance of a prefab of the Resources folder
        /// </summary>
        /// <param name="resourcePath">Path of the prefab inside Resources, without extension</param>
        /// <returns>The instance, placed as the prefab</returns>
        public static GameObject Instantiate(string resourcePath)
        {
            return (GameObject)Object.Instantiate(Resources.Load(resourcePath, typeof(GameObject)));
        }

        /// <summary>
        /// Creates an instance of a prefab of the Resources folder at a position (rotation of the prefab)
        /// </summary>
        public static GameObject Instantiate(string resourcePath, Vector3 position)
        {
            GameObject clip = Instantiate(resourcePath);
            clip.transform.position = position;
            return clip;
        }

        /// <summary>
        /// Creates an instance of a prefab of the Resources folder at a position and rotation
        /// </summary>
        public static GameObject Instantiate(string resourcePath, Vector3 position, Quaternion rotation)
        {
            GameObject clip = Instantiate(resourcePath, position);
            clip.transform.rotation = rotation;
            return clip;
        }

        /// <summary>
        /// Destroys the object (if any) and clears the reference
        /// </summary>
        public static void DestroyAndNull(ref GameObject clip)
        {
            if (clip != null)
            {
                Object.Destroy(clip);
                clip = null;
            }
        }

        /// <summary>
        /// Finds a bone of a model
        /// </summary>
        /// <param name="root">Model</param>
        /// <param name="path">Path of the bone from the root, names separated by '/'</param>
        /// <returns>Transform of the bone, null if not found</returns>
        public static Transform FindBone(GameObject root, string path)
        {
            return root.transform.Find(path);
        }

        /// <summary>
        /// Checks if a scene is included in the build (streamed or streaming: a scene out of the build has no progress)
        /// </summary>
        public static bool CheckSceneInBuild(string sceneName)
        {
            return Application.GetStreamProgressForLevel(sceneName) > 0f;
        }
    }
}
