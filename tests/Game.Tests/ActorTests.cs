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
    public class ActorTests
    {
        static object F(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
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
                player.Wait(3f);
                log.AppendLine("click " + player.Click("btnNext"));
                GameDemo game = GuiGame.instance.game;
                for (int i = 0; i < 10; i++)
                {
                    player.Wait(0.5f);
                    log.AppendLine("t" + i + " lvl state " + F(game.level, "m_state") + " hudpopup " + game.hud.popup + " player state " + F(game.level.player, "m_state") + " z " + game.level.player.z + " actors " + game.actors.Count + " screen " + player.CurrentScreen);
                }
                var gun = (Handgun)((System.Collections.IList)F(game.level.player, "m_weapons"))[0];
                PlayerEndless pl = (PlayerEndless)game.level.player;
                Enemy enemy = new Enemy(game, pl, gun.x, pl.y, pl.z + 150f, GameDemo.settings.dataHazards[1]);
                game.AddActor(enemy);
                int returned = 0;
                gun.OnBulletReturned += w => returned++;
                log.AppendLine("range " + F(gun, "m_range") + " gun " + gun.position + " bounds " + gun.boundsBodyDepth + " enemy " + enemy.position + " " + enemy.boundsBodyDepth + " h " + enemy.health + " speedZ " + pl.speedZ);
                player.Hold("space");
                for (int i = 0; i < 60; i++)
                {
                    Bullet b = (Bullet)F(gun, "m_bulletRef");
                    log.AppendLine("f" + i + " gun st " + F(gun, "m_state") + " gun " + gun.position + " pl st " + F(pl, "m_state") + " bullet " + (b == null ? "-" : b.position + " " + b.boundsBodyDepth + " del " + b.isAwaitingDeletion) + " enemy " + enemy.position + " h " + enemy.health + " ret " + returned);
                    if (i == 0) player.Release("space"); else player.Frame();
                }
                foreach (var a in game.actors) log.AppendLine(a.GetType().Name + " " + a.position + " h " + a.health);
                log.AppendLine(string.Join("\n", player.Errors));
            }
            File.WriteAllText("/tmp/actortests.log", log.ToString());
        }
    }
}
