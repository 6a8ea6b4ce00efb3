// Stands in for Unity's Application (web player): the data folder, the loaded level, LoadLevel (done at the end
// of the frame by EnginePlumbing), level streaming as the player reports it, and ExternalEval, which prints
// "ExternalEval: <js>" on standard output instead of running the page's JavaScript.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_dataPath;

        // <repo>/Assets: the repo is found by walking up from the current folder, then from the program's.
        public static string dataPath { get { return s_dataPath ??= FindDataPath(); } }
        public static string loadedLevelName { get; internal set; } = "";
        public static int targetFrameRate { get; set; } = -1;

        public static void LoadLevel(string name)
        {
            EnginePlumbing.s_pendingLevel = name;
        }

        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            return GetStreamProgressForLevel(levelName) >= 1f;
        }

        // 0 for a level that is not in the build.
        public static float GetStreamProgressForLevel(string levelName)
        {
            if (EnginePlumbing.BuildIndex(levelName) < 0)
                return 0f;
            return EnginePlumbing.StreamProgress == null ? 1f : EnginePlumbing.StreamProgress(levelName);
        }

        public static void ExternalEval(string script)
        {
            Console.WriteLine("ExternalEval: " + script);
        }

        /// <summary>
        /// This path is searched for and throws when no Assets/game_config.json is found, unlike
        /// Unity's dataPath, which the player fixes.
        /// </summary>
        static string FindDataPath()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    if (File.Exists(Path.Combine(dir.FullName, "Assets", "game_config.json")))
                        return Path.Combine(dir.FullName, "Assets").Replace('\\', '/');
            throw new DirectoryNotFoundException("Assets/game_config.json not found above " + Directory.GetCurrentDirectory() + " or " + AppContext.BaseDirectory);
        }

        internal static void Reset()
        {
            loadedLevelName = "";
            targetFrameRate = -1;
        }
    }
}
