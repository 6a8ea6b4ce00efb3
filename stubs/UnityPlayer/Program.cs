// Stand-in for the Unity web player: the program's start. It starts a Player on the scene given (SceneContent by
// default) and reads commands from standard input, one a line; the end of the input quits (PlayerPrefs saved).
using System;
using System.Globalization;

namespace UnityPlayer
{
    public static class Program
    {
        const string Usage = "usage: UnityPlayer [SceneName] [--prefs FILE] [--stream SECONDS]\n"
            + "commands: wait SECONDS | key NAME | hold NAME | release NAME | click NAME | hover NAME | drag OBJECT X Y | add TYPE OBJECT | show | objects | quit";

        public static int Main(string[] args)
        {
            string scene = "SceneContent", prefs = null;
            float stream = 0f;
            for (int i = 0; i < args.Length; i++)
            {
                // A flag without its value, or a --stream value that does not parse as a number,
                // falls through to the usage error.
                if (args[i] == "--prefs" && i + 1 < args.Length)
                    prefs = args[++i];
                else if (args[i] == "--stream" && i + 1 < args.Length && float.TryParse(args[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out stream))
                    i++;
                else if (!args[i].StartsWith("-"))
                    scene = args[i];
                else
                {
                    Console.Error.WriteLine(Usage);
                    return 1;
                }
            }
            Player player;
            try
            {
                player = new Player(scene, prefs, stream, true);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            using (player)
            {
                string line;
                while ((line = Console.In.ReadLine()) != null && Run(player, line.Trim()))
                {
                }
            }
            return 0;
        }

        // One command; false: quit.
        static bool Run(Player player, string line)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            string rest = line.Substring(words[0].Length).Trim();
            try
            {
                switch (words[0])
                {
                    case "wait":
                        player.Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                        break;
                    case "key":
                        player.Key(rest);
                        break;
                    case "hold":
                        player.Hold(rest);
                        break;
                    case "release":
                        player.Release(rest);
                        break;
                    case "click":
                        if (!player.Click(rest))
                            Console.WriteLine("click: no visible, clickable '" + rest + "'");
                        break;
                    case "hover":
                        if (!player.Hover(rest))
                            Console.WriteLine("hover: no visible, clickable '" + rest + "'");
                        break;
                    case "drag":
                        if (words.Length < 4)
                            throw new FormatException("drag OBJECT X Y");
                        // Object names may contain spaces: every word between the command and the
                        // last two words, which are X and Y, is joined with single spaces.
                        string name = string.Join(" ", words, 1, words.Length - 3);
                        if (!player.Drag(name, float.Parse(words[^2], CultureInfo.InvariantCulture), float.Parse(words[^1], CultureInfo.InvariantCulture)))
                            Console.WriteLine("drag: no active object '" + name + "'");
                        break;
                    case "add":
                        if (words.Length < 3)
                            throw new FormatException("add TYPE OBJECT");
                        player.Add(words[1], rest.Substring(words[1].Length).Trim());
                        break;
                    case "show":
                        Console.Write(player.Show());
                        break;
                    case "objects":
                        Console.Write(player.Objects());
                        break;
                    case "quit":
                        return false;
                    default:
                        Console.WriteLine("unknown command '" + words[0] + "'\n" + Usage);
                        break;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
                // A bad number or an unknown name is reported, and reading goes on. Any other
                // exception leaves Run and ends the program.
                Console.WriteLine(words[0] + ": " + e.Message);
            }
            return true;
        }
    }
}
