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
            using (Player player = new Player("SceneGame", Path.GetTempFileName()))
            {
                player.Wait(2f);
                player.Click("btnNext");
                player.Wait(4f);
                GameDemo game = GuiGame.instance.game;
                var pl = game.level.player;
                var weapons = (System.Collections.IList)F(pl, "m_weapons");
                Action<string> dump = s => log.AppendLine(s + " pstate " + F(pl, "m_state") + " w0 " + F(weapons[0], "m_state") + " w1 " + F(weapons[1], "m_state") + " z " + pl.z);
                dump("start");
                player.Key("space");
                for (int i = 0; i < 30; i++) { player.Wait(0.1f); dump("t" + i); }
                player.Key("space");
                for (int i = 0; i < 30; i++) { player.Wait(0.1f); dump("u" + i); }
                log.AppendLine(string.Join("\n", player.Errors));
            }
            File.WriteAllText("/tmp/run/scratch.log", log.ToString());
        }
    }
}
