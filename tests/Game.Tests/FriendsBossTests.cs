using System;
using System.IO;
using System.Reflection;
using System.Text;
using Game;
using Game.armory;
using Game.enemies;
using Gui;
using UnityPlayer;
using Player = UnityPlayer.Player;
using Xunit;

namespace Tests
{
    public class FriendsBossTests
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

        static string Prefs(string regs)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "{\"ints\":{\"S_d\":20,\"S_gR_0\":1,\"S_gR_1\":255,\"S_gR_29\":1" + regs + "},\"floats\":{},\"strings\":{}}");
            return file;
        }

        [Fact]
        public void ExploreBoss1()
        {
            var log = new StringBuilder();
            using (Player player = new Player("SceneGame", Prefs(",\"S_gR_30\":2")))
            {
                GameDemo game = GuiGame.instance.game;
                for (int i = 0; i < 60; i++)
                {
                    player.Key("space");
                    player.Wait(0.25f);
                    EnemyBoss boss = null;
                    foreach (var a in game.actors) if (a is EnemyBoss) boss = (EnemyBoss)a;
                    log.AppendLine("t" + i + " lvl " + F(game.level, "m_state") + " pl " + game.level.player.position + " st " + F(game.level.player, "m_state") + " hp " + game.level.player.health
                        + (boss == null ? " noboss" : " boss " + boss.position + " act " + F(boss, "m_stateAction") + " tgt " + F(boss, "m_currentTarget") + " h " + boss.health + " rc " + F(boss, "m_stateRangeCollision") + " coll " + boss.isCollisionEnabled + " bc " + F(boss, "m_boundsTargetCentral") + " body " + boss.boundsBodyDepth));
                    foreach (var a in game.actors) if (a is Bullet) log.AppendLine("   bullet " + a.position + " " + a.boundsBodyDepth + " src " + ((Bullet)a).weaponSource.GetType().Name);
                }
                log.AppendLine(string.Join("\n", player.Errors));
            }
            File.WriteAllText("/tmp/bossx/boss1.log", log.ToString());
        }
    }
}
