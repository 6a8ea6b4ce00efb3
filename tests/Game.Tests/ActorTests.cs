using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using Game.armory;
using Game.enemies;
using Game.utils;
using Gui;
using UnityEngine;
using UnityPlayer;
using Xunit;
using Player = UnityPlayer.Player;
using static Tests.Play;

namespace Tests
{
    // The actors (GameActor, Weapon, Bullet, Handgun) in a running SceneGame
    public class ActorTests
    {
        /// <summary>
        /// Reads the private m_state, so these tests break if that field is renamed or its state
        /// numbers change.
        /// </summary>
        static int State(GameActor actor) { return Field<int>(actor, "m_state"); }

        /// <summary>
        /// Puts the enemy at the player's height, at the given x and z, with the settings of hazard
        /// index `hazard`. The cast fails if the level's player is not a PlayerEndless.
        /// </summary>
        static Enemy AddEnemy(GameDemo game, int hazard, float x, float z)
        {
            Enemy enemy = new Enemy(game, (PlayerEndless)game.level.player, x, game.level.player.y, z, GameDemo.settings.dataHazards[hazard]);
            game.AddActor(enemy);
            return enemy;
        }

        /// <summary>
        /// Relies on the right fist being the first entry of m_weapons.
        /// </summary>
        static Handgun RightFist(PlayerEndless hiro) { return Field<List<Handgun>>(hiro, "m_weapons")[0]; }

        // Job (state machine): the player's appear state (4) plays a one-shot animation and notifies its end:
        // OnEndAnimation sends him to stand (1).
        [Fact]
        public void PlayerAppearsThenStandsWhenTheAnimationEnds()
        {
            // A new, empty temporary prefs file, so each test starts without saved prefs.
            using (Player player = new Player("SceneGame", Path.GetTempFileName()))
            {
                player.Wait(3f);
                player.Click("btnNext");
                PlayerEndless hiro = (PlayerEndless)GuiGame.instance.game.level.player;
                Assert.True(Until(player, () => State(hiro) == 4, 3f));
                // Timed from the frame on which Until saw state 4. It is still 4 at BlankLength −
                // 0.1 s and is 1 by BlankLength + 0.1 s, so the 0.1 s margins absorb the frame
                // steps of both checks.
                player.Wait(Animation.BlankLength - 0.1f);      // the model is a blank placeholder: its animations last BlankLength
                Assert.Equal(4, State(hiro));
                player.Wait(0.2f);
                Assert.Equal(1, State(hiro));
            }
        }

        // Job (bounds): the player's bounds miss the enemy beside his lane and meet the one in it (both are hurt); his
        // hit state plays its animation once and goes on to its next state, stand.
        [Fact]
        public void PlayerCollidesOnlyWithTheEnemyInItsLane()
        {
            using (Player player = Run(Path.GetTempFileName()))
            {
                GameDemo game = GuiGame.instance.game;
                PlayerEndless hiro = (PlayerEndless)game.level.player;
                DataHazard turbine = GameDemo.settings.dataHazards[DataHazard.HAZARD_TURBINE];
                // Both enemies lie ahead. The one beside is 40 units off his x, which the test
                // takes as outside his bounds. It is also reached first (150 before 250).
                Enemy beside = AddEnemy(game, DataHazard.HAZARD_TURBINE, hiro.x + 40f, hiro.z + 150f);
                Enemy inLane = AddEnemy(game, DataHazard.HAZARD_TURBINE, hiro.x, hiro.z + 250f);
                // 50 units past the in-lane enemy means both have been passed.
                Assert.True(Until(player, () => hiro.z > inLane.z + 50f, 3f));
                Assert.Equal(0f, inLane.health);
                Assert.Equal(turbine.health, beside.health);
                // Exactly one turbine's damage: the overlap with the in-lane enemy counts once,
                // however many frames it lasts.
                Assert.Equal(PlayerData.health - turbine.damage, hiro.GetHealth());
                Assert.Equal(6, State(hiro));
                Assert.True(Until(player, () => State(hiro) == 1, Animation.BlankLength));
            }
        }

        // Job (Handgun): Space fires the right fist: it flies out, hits the enemy in front once (the way back passes it
        // again), comes back to the hand (OnBulletReturned) and is ready again.
        [Fact]
        public void HandgunShotHitsTheEnemyInFrontAndTheFistComesBack()
        {
            using (Player player = Run(Path.GetTempFileName()))
            {
                GameDemo game = GuiGame.instance.game;
                PlayerEndless hiro = (PlayerEndless)game.level.player;
                Handgun fist = RightFist(hiro);
                int returned = 0;
                fist.OnBulletReturned += weapon => returned++;
                // In the fist's lane (fist.x, not hiro.x), 200 units ahead.
                Enemy enemy = AddEnemy(game, DataHazard.HAZARD_TURBINE, fist.x, hiro.z + 200f);
                player.Key("space");
                Assert.True(Until(player, () => !fist.IsReady(), 1f));
                // Single throws unless this fist has exactly one bullet in flight.
                Bullet shot = game.actors.OfType<Bullet>().Single(b => b.weaponSource == fist);
                Assert.True(Until(player, () => returned == 1, 2f));
                // One hit's damage, although the fist passes the enemy both going out and coming
                // back.
                Assert.Equal(GameDemo.settings.dataHazards[DataHazard.HAZARD_TURBINE].health - fist.damage, enemy.health);
                Assert.True(shot.isAwaitingDeletion);
                Assert.True(fist.IsReady());
            }
        }

        // Rule: a fist that defeats its target does not turn back there: it flies on to its range, then comes back.
        [Fact]
        public void FistThatDefeatsItsTargetFliesOnToItsRange()
        {
            using (Player player = Run(Path.GetTempFileName()))
            {
                GameDemo game = GuiGame.instance.game;
                PlayerEndless hiro = (PlayerEndless)game.level.player;
                Handgun fist = RightFist(hiro);
                int returned = 0;
                fist.OnBulletReturned += weapon => returned++;
                Enemy enemy = AddEnemy(game, DataHazard.HAZARD_METAL, fist.x, hiro.z + 200f);
                // Premise of the test: one hit defeats a metal hazard. If the settings change,
                // this fails here rather than further on.
                Assert.True(GameDemo.settings.dataHazards[DataHazard.HAZARD_METAL].health <= fist.damage);
                player.Key("space");
                Assert.True(Until(player, () => !fist.IsReady(), 1f));
                Bullet shot = game.actors.OfType<Bullet>().Single(b => b.weaponSource == fist);
                float farthest = 0f;
                // farthest is sampled only on the frames Until checks, so the shot must be at or
                // past m_range on one of them.
                Assert.True(Until(player, () => { farthest = Math.Max(farthest, shot.z - fist.z); return returned == 1; }, 3f));
                Assert.Equal(0f, enemy.health);
                Assert.True(farthest >= Field<float>(fist, "m_range"));
            }
        }

        // Rule: a bullet hits only actors of its target mask: a bot's shot (player only) passes the enemy in between.
        // A shooting metal hazard that has appeared neither reloads nor shoots again once its competition ends.
        [Fact]
        public void EnemyShotPassesOtherEnemiesAndHitsThePlayer()
        {
            using (Player player = Run(Path.GetTempFileName()))
            {
                GameDemo game = GuiGame.instance.game;
                PlayerEndless hiro = (PlayerEndless)game.level.player;
                // The shooter is 600 ahead and the turbine 400 ahead in the same lane, between it
                // and the player.
                Enemy shooter = AddEnemy(game, DataHazard.HAZARD_SHOOTER, hiro.x, hiro.z + 600f);
                Enemy between = AddEnemy(game, DataHazard.HAZARD_TURBINE, hiro.x, hiro.z + 400f);
                shooter.OnEvent(2);     // Enemy.EV_NEXT_SHOOT: fires now
                Assert.True(Until(player, () => hiro.GetHealth() < PlayerData.health, 2f));
                Assert.Equal(GameDemo.settings.dataHazards[DataHazard.HAZARD_TURBINE].health, between.health);

                // 40 units off his lane, like `beside` above.
                Enemy metal = AddEnemy(game, DataHazard.HAZARD_METAL2, hiro.x + 40f, hiro.z + 900f);
                metal.OnEvent(2);       // EV_NEXT_SHOOT: appears 0.8 s later and shoots, reloads 0.75 s after that
                // 1 s is more than the 0.8 s delay, so it has appeared.
                player.Wait(1f);
                Assert.True(metal.clip.activeSelf);
                metal.OnEndCompetition();
                // This wait covers the time the reload would fall (0.8 + 0.75 = 1.55 s after
                // OnEvent; the wait ends at 2 s). Still, no shoot event is left pending.
                player.Wait(1f);
                Assert.True(metal.clip.activeSelf);
                Assert.Equal(0f, Field<Obnotia.Core.SEventGenerator>(metal, "m_events").GetRemainingTime(2));
            }
        }

        // Rule (the movement of the moving hazards and bosses): a move from where an earlier one ended runs to its new
        // target; a reversible loop toward a lower target turns there and comes back.
        [Fact]
        public void LinearMoveRunsEachLegToItsEnd()
        {
            int ends = 0, cycles = 0;
            // 0.01 units/ms at 10 ms a step gives 0.1 unit a step. 10 units need 100 steps; the 10
            // extra steps check that it stops and ends only once.
            LinearMove move = new LinearMove(Vector3.zero, 0.01f);        // units a millisecond
            move.endCallback = m => ends++;
            move.GotoPosition(new Vector3(10f, 0f, 0f));
            for (int i = 0; i < 110; i++)
                move.Update(10f);
            Assert.Equal(1, ends);
            move.GotoPosition(new Vector3(5f, 0f, 0f));
            // One step from where the first leg ended gives 10 − 0.1 = 9.9, not a move from the
            // start.
            move.Update(10f);
            Assert.Equal(9.9f, move.x, 3);
            // 5 units need 50 steps; it stops exactly on 5, not beyond.
            for (int i = 0; i < 60; i++)
                move.Update(10f);
            Assert.Equal(2, ends);
            Assert.Equal(5f, move.x);

            LinearMove loop = new LinearMove(Vector3.zero, 0.01f, false, true, true);
            loop.cycleCallback = m => cycles++;
            loop.GotoPosition(new Vector3(-10f, 0f, 0f));
            // 150 steps cover 15 units: 10 out to −10, then about 5 back, so it ends near −5.
            for (int i = 0; i < 150; i++)
                loop.Update(10f);
            Assert.Equal(1, cycles);
            Assert.InRange(loop.x, -5.5f, -4.5f);
        }
    }
}
