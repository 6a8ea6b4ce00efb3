using System;
using System.IO;
using System.Reflection;
using Game;
using Game.armory;
using Game.enemies;
using Gui;
using UnityPlayer;
using Player = UnityPlayer.Player;
using Xunit;

namespace Tests
{
    public class RunScratch
    {
        static object F(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                if (f != null) return f.GetValue(o);
            }
            throw new Exception(name);
        }

        [Fact]
        public void Explore()
        {
            var log = new System.Text.StringBuilder();
            string prefs = Path.GetTempFileName();
            using (Player player = new Player("SceneContent", prefs))
            {
                player.Wait(1f);
                Stats.instance.SetRegister(29, 1);
                Stats.instance.SetRegister(15, 1);
                Stats.instance.SetRegister(13, 50);
            }
            using (Player player = new Player("SceneGame", prefs))
            {
                player.Wait(2f);
                player.Click("btnNext");
                player.Wait(4f);
                GameDemo game = GuiGame.instance.game;
                var lvl = game.level;
                lvl.player.isInvulnerable = true;
                for (int i = 0; i < 120; i++)
                {
                    player.Wait(0.5f);
                    string show = player.Show();
                    int k = show.IndexOf("[mcGuiMessages04]");
                    int t = show.IndexOf("[mcGuPopupsNewtrophy");
                    log.AppendLine("t" + i + " d " + ((PlayerEndless)lvl.player).distanceTraveledMeters + " coins " + lvl.totalCoins + " rec " + lvl.newCoinRecord + "/" + lvl.newDistanceRecord + " msg " + (k >= 0 ? show.Substring(k, Math.Min(200, show.Length - k)).Replace("\n", "|") : "") + " trophy " + (t >= 0 ? show.Substring(t, Math.Min(60, show.Length - t)) : "") + " spz " + lvl.player.speedZ);
                }
                log.AppendLine(string.Join("\n", player.Errors));
            }
            File.WriteAllText("/tmp/run/scratch.log", log.ToString());
        }
    }
}
