using System;
using System.Reflection;
using Gui;
using UnityPlayer;

namespace Tests
{
    // What several test files do alike: start a run, wait on the game, read its private state and the Show() output.
    static class Play
    {
        // SceneGame over that prefs file, Next on the missions popup if it opens (boss states 0, 1, 4), until the run is on.
        public static Player Run(string prefs)
        {
            Player player = new Player("SceneGame", prefs);
            player.Wait(1f);
            // The missions popup opens only in some boss states; Next is clicked only when it is
            // there.
            if (GuiGame.instance.popup is GuiPopupObjectives)
                player.Click("btnNext");
            Until(player, () => GuiGame.instance.game.level.isGameInProgress, 10f);
            return player;
        }

        // Runs frames until cond holds (true) or the time is up (false).
        public static bool Until(Player player, Func<bool> cond, float seconds)
        {
            // The frame budget is seconds / FrameTime, truncated. With a FrameTime of 0.02, 10 s
            // gives 500 frames. cond is checked before each frame, so it can end early.
            for (int i = (int)(seconds / Player.FrameTime); i > 0 && !cond(); i--)
                player.Frame();
            // Rechecked after the last frame, so false means cond still did not hold when time ran
            // out.
            return cond();
        }

        // A field of the object or of one of its bases, private ones too.
        public static T Field<T>(object o, string name)
        {
            // GetField on a type does not return private fields declared on its bases, so each
            // base type is searched in turn.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            // An unknown name throws rather than returning a default value.
            throw new ArgumentException(name);
        }

        public static string Part(Player player, string name) { return Part(player.Show(), name); }

        // The line of the first visible object of that name in Show() and the lines under it; null when none.
        public static string Part(string show, string name)
        {
            string[] lines = show.Split('\n');
            // The trailing space keeps a name from matching a longer one that starts with it.
            int i = Array.FindIndex(lines, l => l.TrimStart().StartsWith(name + " "));
            if (i < 0)
                return null;
            // Lines indented deeper than the matched line are its children; the first line at the
            // same or a lesser indent ends the part.
            int indent = lines[i].Length - lines[i].TrimStart().Length;
            string part = lines[i].Trim();
            for (int j = i + 1; j < lines.Length && lines[j].Length - lines[j].TrimStart().Length > indent; j++)
                part += "\n" + lines[j].Trim();
            return part;
        }
    }
}
