using System;
using System.IO;
using System.Reflection;
using Game;
using Game.armory;
using Game.enemies;
using Gui;
using Xunit;
using Player = UnityPlayer.Player;
using static Tests.Play;

namespace Tests
{
    // Friend power-ups, frenzy, missions and the boss state, the two boss fights, through runs in the player
    public class FriendsBossTests
    {
        // A saved game (PlayerPrefs file) past the first game, tutorials seen, with these registers ("30:3,28:30").
        static string Prefs(string regs)
        {
            string ints = "\"S_d\":20,\"S_gR_0\":1,\"S_gR_1\":255,\"S_gR_29\":1";
            // RemoveEmptyEntries is needed because QuietRun always passes a trailing comma
            // ("30:3,28:30," plus an empty string). An empty pair would otherwise make
            // Split(':')[1] throw.
            foreach (string pair in regs.Split(',', StringSplitOptions.RemoveEmptyEntries))
                ints += ",\"S_gR_" + pair.Split(':')[0] + "\":" + pair.Split(':')[1];
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "{\"ints\":{" + ints + "},\"floats\":{},\"strings\":{}}");
            return file;
        }

        // A plain run (boss state 3, friends unlocked) with no new objects: the generator paused and what it made gone.
        static Player QuietRun(string regs = "")
        {
            // Boss state 3 and friends unlocked come first; the caller's registers follow.
            Player player = Run(Prefs("30:3,28:30," + regs));
            // The generator is paused before the objects are removed, so none are made in between.
            Level.objectsGenerator.SetPaused(true);
            Level.DisappearAllObjects();
            player.Wait(0.5f);
            return player;
        }

        /// <summary>
        /// These are read anew on each use because each test's Player makes a new game. The casts
        /// throw if the level is not the endless one.
        /// </summary>
        static GameDemo Game { get { return GuiGame.instance.game; } }
        static LevelEndless Level { get { return (LevelEndless)Game.level; } }
        static PlayerEndless Hero { get { return (PlayerEndless)Game.level.player; } }
        static int Reg(int register) { return Stats.instance.GetRegister(register); }

        static EnemyBoss Boss()
        {
            // Returns the first boss among the actors, or null when none is out.
            foreach (GameActor actor in Game.actors)
                if (actor is EnemyBoss)
                    return (EnemyBoss)actor;
            return null;
        }

        // A hazard of the game data (as the generator places one) beside the player's body, dz ahead.
        static Enemy Hazard(string name, float dz, float dx = 26f)
        {
            // The default dx of 26 sets the hazard beside the player, out of its path. A dx of 0
            // puts it in the path.
            Enemy enemy = new Enemy(Game, Hero, Hero.x + dx, Hero.y, Hero.z + dz, GameDemo.settings.GetDataHazard(name));
            Game.AddActor(enemy);
            return enemy;
        }

        // ---- friend power-ups

        // Job (friend power-ups): stars fill the friend's HUD quota; at 100% its key summons it; it leaves after its
        // time and the HUD shows the power-up spent and inactive
        [Fact]
        public void StarsFillTheQuotaTheKeySummonsTheFriendAndItLeavesAfterItsTime()
        {
            using (Player player = QuietRun())
            {
                // Three stars show 60/100, so Wasabi's quota is 5 stars (3/5 = 60%). Two more fill
                // it.
                Hero.OnItemGrabbed(1, 3);
                Assert.Contains("mcFill 60/100", Part(player, "stat01"));
                Hero.OnItemGrabbed(1, 2);
                // A frame lets the HUD show the new quota before it is read.
                player.Frame();
                Assert.StartsWith("stat01 2/2", Part(player, "stat01"));
                Assert.NotNull(Part(player, "mcGuiFxKey01"));

                player.Key("1");
                Assert.IsType<FriendWasabi>(Hero.currentFriend);
                Assert.Contains(Hero.currentFriend, Game.actors);
                Assert.Contains("bh6_wasabi(Clone)", player.Objects());
                Assert.StartsWith("stat01 1/2", Part(player, "stat01"));
                Assert.Null(Part(player, "mcGuiFxKey01"));

                Assert.False(Until(player, () => Hero.currentFriend == null, 10f));
                Assert.True(Until(player, () => Hero.currentFriend == null, 4f));
                // One more frame for the friend's actor and object to be removed.
                player.Frame();
                Assert.DoesNotContain(Game.actors, a => a is FriendPlayer);
                Assert.DoesNotContain("bh6_wasabi(Clone)", player.Objects());
                Assert.Null(Part(player, "mcGuiFx01"));
                Assert.Empty(player.Errors);
            }
        }

        // Rule (TryActivateFriend): the key does nothing below a full quota, while another friend is out, or once the
        // run is over; the level refuses a summon outside play (its intro)
        [Fact]
        public void NoSummonWithoutAFullQuotaWhileAFriendIsOutOrOutsidePlay()
        {
            // The scene is opened directly so the level is still in its intro (state 1) when the
            // summon is tried.
            using (Player player = new Player("SceneGame", Prefs("30:3,28:30")))
            {
                player.Wait(0.5f);
                Assert.Equal(1, Field<int>(Game.level, "m_state"));
                // The quota is filled during the intro. The refused summon does not spend it, so
                // key 1 still summons Wasabi later without any stars grabbed for it.
                Level.AddFriendQuota(0, 5);
                Assert.Null(Level.TryActivateFriend(0));

                Until(player, () => Game.level.isGameInProgress, 5f);
                Hero.OnItemGrabbed(2, 4);
                player.Key("2");
                Assert.Null(Hero.currentFriend);
                player.Key("1");
                Assert.IsType<FriendWasabi>(Hero.currentFriend);
                // A fifth star fills friend 2's quota, so the refusal that follows comes from
                // Wasabi being out, not from the quota.
                Hero.OnItemGrabbed(2, 1);
                player.Key("2");
                Assert.IsType<FriendWasabi>(Hero.currentFriend);

                // A hit of 1000 ends the run; the friend leaves within 6 s of it.
                Hero.OnHit(null, 1000f);
                Assert.True(Until(player, () => Hero.currentFriend == null, 6f));
                player.Key("2");
                Assert.Null(Hero.currentFriend);
                // Refused keys leave friend 2's quota full. CheckFriendQuota takes the index (1),
                // while the key and OnItemGrabbed take the number (2).
                Assert.True(Level.CheckFriendQuota(1));
            }
        }

        // Job: Wasabi slashes, Fred's flame burns and Tomago's discs hit the hazard that overlaps them (hazards are
        // enemies too); Honey heals the player
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        public void EachFriendDoesItsWork(int friend)
        {
            using (Player player = QuietRun())
            {
                int hazards = Game.level.totalHazards;
                Enemy enemy = Hazard("metal", 800f);
                Hero.OnItemGrabbed(friend, 5);
                if (friend == 4)
                    Hero.SetHealth(40f);
                player.Key(friend.ToString());
                if (friend == 4)
                {
                    player.Wait(3f);
                    Assert.True(Hero.health > 45f);
                    return;
                }
                Assert.True(Until(player, () => enemy.health == 0f, 4f));
                Assert.Equal(hazards + 1, Game.level.totalHazards);
                // Full health shows the hazard beside the player never hit it.
                Assert.Equal(100f, Hero.health);
            }
        }
        // Job (upgrade registers): Wasabi's upgrade level 2 lowers its quota to 4 stars (x0.8) and level 1 makes it
        // stay 1.5 times as long
        [Fact]
        public void WasabiUpgradeLowersItsQuotaAndLengthensItsTime()
        {
            using (Player player = QuietRun("6:2"))
            {
                // Four stars suffice here: 5 x 0.8 = 4.
                Hero.OnItemGrabbed(1, 4);
                player.Key("1");
                Assert.IsType<FriendWasabi>(Hero.currentFriend);
                // Still out at 14 s and gone by 20 s. This is 1.5 times the base stay checked in
                // the first test (over 10 s, under 14 s).
                Assert.False(Until(player, () => Hero.currentFriend == null, 14f));
                Assert.True(Until(player, () => Hero.currentFriend == null, 6f));
            }
        }

        // Job (upgrade registers): at upgrade level 3 Fred sets the fists on fire (twice the damage) and Honey shields
        // the player: what hits it is destroyed and the health stays
        [Theory]
        [InlineData(2, "7:3", "baymax_fire_fist(Clone)")]
        [InlineData(4, "9:3", "baymax_shield(Clone)")]
        public void LevelThreeUpgradesAddFireFistsOrAShield(int friend, string regs, string fx)
        {
            using (Player player = QuietRun(regs))
            {
                Hero.OnItemGrabbed(friend, 5);
                player.Key(friend.ToString());
                Assert.True(Until(player, () => player.Objects().Contains(fx), 4f));
                if (friend == 2)
                {
                    // With the fire fists the first weapon does 20, twice its damage.
                    Assert.Equal(20f, Field<System.Collections.Generic.List<Handgun>>(Hero, "m_weapons")[0].damage);
                    return;
                }
                // In the path and 100 ahead, the hazard reaches the shield within the second
                // waited.
                Enemy enemy = Hazard("metal", 100f, 0f);
                player.Wait(1f);
                Assert.Equal(0f, enemy.health);
                Assert.Equal(100f, Hero.health);
            }
        }

        // Job: each summon advances the poster progress; at the piece's requirement (2 summons for the first) the piece
        // is earned, and the poster screen uncovers it
        [Fact]
        public void SummonsEarnAPosterPieceAtItsRequirement()
        {
            // Both Players open the same file, so the content scene sees what the run saved.
            string prefs = Prefs("30:3,28:30");
            using (Player player = Run(prefs))
            {
                Hero.OnItemGrabbed(1, 5);
                player.Key("1");
                Assert.Equal(1, Reg(Stats.REG_CURRENT_PIECE_COUNTER));
                Assert.Equal(0, Reg(Stats.REG_PIECES_TO_SHOW));
                // Wasabi must leave first: no summon while another friend is out.
                Assert.True(Until(player, () => Hero.currentFriend == null, 14f));
                Hero.OnItemGrabbed(2, 5);
                player.Key("2");
                Assert.Equal(0, Reg(Stats.REG_CURRENT_PIECE_COUNTER));
                Assert.Equal(1, Reg(Stats.REG_CURRENT_PIECE));
                Assert.Equal(1, Reg(Stats.REG_PIECES_TO_SHOW));
            }
            using (Player player = new Player("SceneContent", prefs))
            {
                player.Wait(3f);
                player.Click("btnPoster");
                player.Wait(1.5f);
                Assert.StartsWith("mcGuiPoster01Piece01 3/3", Part(player, "mcGuiPoster01Piece01"));
                Assert.Equal(1 << 1, Reg(Stats.REG_PUZZLE_PIECES));
            }
        }

        // Job (achievement 6): summoning all four friends in one run earns trophy 6 (the summons setter checks it),
        // not three
        [Fact]
        public void FourFriendsInOneRunEarnTheTeamTrophy()
        {
            using (Player player = QuietRun())
            {
                for (int friend = 1; friend <= 4; friend++)
                {
                    // The trophy bit is still clear before each summon, so three friends do not
                    // earn it.
                    Assert.Equal(0, Reg(Stats.REG_ACHIEVEMENT_OBTAINED) & (1 << 6));
                    Hero.OnItemGrabbed(friend, 5);
                    player.Key(friend.ToString());
                    Assert.NotNull(Hero.currentFriend);
                    Assert.Equal(friend, Reg(Stats.REG_ACHIEVEMENT_COUNTER_6));
                    Assert.True(Until(player, () => Hero.currentFriend == null, 20f));
                }
                Assert.Equal(1 << 6, Reg(Stats.REG_ACHIEVEMENT_OBTAINED) & (1 << 6));
            }
        }
        // ---- frenzy

        static int HeroState { get { return Field<int>(Hero, "m_state"); } }

        // Job (frenzy): shields up to the quota (3) play the frenzy message with the game stopped, then the player runs
        // 1.8 times as fast and what touches it is destroyed; at the end the enemies ahead within the explosion radius
        // explode
        [Fact]
        public void ShieldsAtTheQuotaStartAFrenzyThatEndsInAnExplosion()
        {
            using (Player player = QuietRun())
            {
                // The speed is read before the frenzy to check the 1.8 factor and its return.
                float speed = Hero.forwardSpeed;
                Hero.OnItemGrabbed(5, 1);
                Hero.OnItemGrabbed(5, 1);
                Assert.False(Hero.isInFrenzyMode);
                Hero.OnItemGrabbed(5, 1);
                // Reaching the quota spends the shields.
                Assert.Equal(0, Game.level.shields);
                Assert.True(Hero.isInFrenzyMode);
                // The game stands still while the frenzy message plays. A frame is drawn next so
                // the message is on screen anyway.
                Assert.Equal(0f, UnityEngine.Time.timeScale);
                player.Frame();
                Assert.Contains(GuiManager.instance.GetText("STR_FRENZY_MODE"), Part(player, "mcGuiMessage05"));

                Assert.True(Until(player, () => HeroState == 100, 5f));
                Assert.Equal(1f, UnityEngine.Time.timeScale);
                Assert.Equal(speed * GameDemo.settings.playerFrenzySpeedFactor, Hero.forwardSpeed, 3);
                Enemy touched = Hazard("turbine", 150f, 0f);
                player.Wait(1f);
                Assert.Equal(0f, touched.health);
                Assert.Equal(100f, Hero.health);

                Assert.True(Until(player, () => Field<Obnotia.Core.SEventGenerator>(Hero, "m_events").GetRemainingTime(3) < 600f, 8f));
                // Placed beside the path (dx 26), the hazard is not touched, so its death comes
                // from the end explosion. It is placed only near the frenzy's end so it is still
                // ahead then.
                Enemy ahead = Hazard("turbine", 450f);
                Assert.True(Until(player, () => HeroState == 102, 2f));
                Assert.Equal(0f, ahead.health);
                Assert.True(Until(player, () => !Hero.isInFrenzyMode, 3f));
                Assert.Equal(speed, Hero.forwardSpeed, 3);
            }
        }
        // Rule (frenzy): a frenzy earned during an attack waits for the stand state; it sends the friend away; no
        // summon during it
        [Fact]
        public void AFrenzyWaitsForTheStandStateSendsTheFriendAwayAndBlocksSummons()
        {
            using (Player player = QuietRun())
            {
                Hero.OnItemGrabbed(1, 5);
                // Fred's quota is full before the frenzy, so the refused summon at key 2 is due to
                // the frenzy.
                Hero.OnItemGrabbed(2, 5);
                player.Key("1");
                player.Key("space");
                // Space starts an attack (state 52). The shields below are grabbed while it lasts.
                Assert.Equal(52, HeroState);
                for (int i = 0; i < 3; i++)
                    Hero.OnItemGrabbed(5, 1);
                // The frenzy does not start at once during the attack. It comes once the player is
                // back in the stand state.
                Assert.False(Hero.isInFrenzyMode);
                Assert.True(Until(player, () => Hero.isInFrenzyMode, 3f));
                Assert.True(Until(player, () => Hero.currentFriend == null, 5f));
                player.Key("2");
                Assert.Null(Hero.currentFriend);
                Assert.True(Level.CheckFriendQuota(1));
            }
        }

        // Job (frenzy): a minigame win sets the flag that makes the next run start with a boost: frenzy for the bonus
        // time (5 s, not the frenzy's 8 s), with the boost effect
        [Fact]
        public void AMinigameWinStartsTheNextRunWithABoostForTheBonusTime()
        {
            using (Player player = MinigameTests.StartMinigame(Prefs("30:3,28:30")))
            {
                foreach (string piece in MinigameTests.InOrder())
                    MinigameTests.Drop(player, piece);
                player.Wait(9f);
                player.Click("btnContinue");
                // Each part is checked for null because the screen and game change while the
                // minigame's result leads into the run.
                Assert.True(Until(player, () => GuiGame.instance != null && GuiGame.instance.game != null && Game.level != null && Hero.isInFrenzyMode, 10f));
                Assert.True(Until(player, () => HeroState == 100, 5f));
                Assert.Contains("baymax_boost_mode(Clone)", player.Objects());
                // The boost outlasts 3.5 s and ends within 2 s more, about 5 s rather than the
                // frenzy's 8 s.
                Assert.False(Until(player, () => HeroState != 100, 3.5f));
                Assert.True(Until(player, () => HeroState != 100, 2f));
                // The flag is cleared once used, so only the run right after the win gets the
                // boost.
                Assert.False(PlayerEndless.initFlagFrenzyMode);
            }
        }
        // ---- missions and the boss state

        static string Popup { get { return GuiGame.instance.popup == null ? null : GuiGame.instance.popup.GetType().Name; } }

        // Job (missions): in the first boss's mission state, 10 stars and a frenzy complete its two missions: the popup
        // at the run's end shows them completed and saves their bits; with six missions done the end screen brings the
        // first boss (1 -> 2)
        [Fact]
        public void CompletedMissionsAreSavedShownAndBringTheFirstBoss()
        {
            using (Player player = Run(Prefs("30:1,28:30,13:99999")))
            {
                Hero.OnItemGrabbed(1, 10);
                // Objectives 30 already marks four missions (bits 1-4). Ten stars add bit 5: 30 |
                // 32 = 62.
                Assert.Equal(30 | 1 << 5, Game.level.objectives);
                for (int i = 0; i < 3; i++)
                    Hero.OnItemGrabbed(5, 1);
                Assert.Equal(30 | 1 << 5 | 1 << 6, Game.level.objectives);
                Assert.True(Until(player, () => !Hero.isInFrenzyMode, 15f));
                // The register keeps 30 while the run goes on. The completed bits are saved only
                // when the run ends, giving 126 (bits 1-6).
                Assert.Equal(30, Reg(Stats.REG_OBJECTIVES_UNLOCKED));
                Hero.OnHit(null, 1000f);
                Assert.True(Until(player, () => Popup == "GuiPopupObjectives", 10f));
                Assert.Equal(126, Reg(Stats.REG_OBJECTIVES_UNLOCKED));
                player.Wait(3f);
                Assert.StartsWith("mcMission1 1/5", Part(player, "mcMission1"));
                Assert.Contains(GuiManager.instance.GetText("STR_OBJECTIVE_BOSS1_INFO_2_1"), Part(player, "mcMission2"));
                player.Click("btnNext");
                Assert.True(Until(player, () => Popup == "GuiEndlevel", 5f));
                Assert.Equal(2, Reg(Stats.REG_BOSS_STATE));
                Assert.Empty(player.Errors);
            }
        }

        // Job (boss state), a case per branch of GuiEndlevel.ManageBossUnlock: the end of a run moves the boss state on
        // by the missions done: 4 -> mission state of boss 1, 6 (after boss 1) -> mission state of boss 2, 8 -> boss 2;
        // fewer leave it
        [Theory]
        [InlineData("30:0,28:30", 1)]
        [InlineData("30:0,28:14", 0)]
        [InlineData("30:3,28:126", 4)]
        [InlineData("30:4,28:510", 5)]
        public void TheEndLevelScreenAdvancesTheBossStateByMissionsDone(string regs, int state)
        {
            using (Player player = Run(Prefs(regs + ",13:99999")))
            {
                Hero.OnHit(null, 1000f);
                Assert.True(Until(player, () => Popup == "GuiEndlevel", 10f));
                Assert.Equal(state, Reg(Stats.REG_BOSS_STATE));
            }
        }

        // ---- bosses

        // Job (bosses): a run in a boss state starts with the warning message, then the boss (1 or 2) and its HUD
        // health bar; boss 2 brings 5 stars to every friend
        [Theory]
        [InlineData(2, 1)]
        [InlineData(5, 2)]
        public void ABossRunStartsWithTheWarningThenTheBossAndItsBar(int state, int boss)
        {
            using (Player player = new Player("SceneGame", Prefs("28:510,30:" + state)))
            {
                player.Wait(0.5f);
                Assert.Contains(GuiManager.instance.GetText("STR_WARNING"), Part(player, "mcGuiMessage03"));
                // The bar is absent until the boss itself arrives.
                Assert.Null(Part(player, "bossHpBar"));
                Assert.True(Until(player, () => Boss() != null, 5f));
                Assert.Equal(boss, Boss().fightLevel);
                Assert.StartsWith("bossHpBar 100/100", Part(player, "bossHpBar"));
                // Boss 2 fills friend 4's quota (index 3); boss 1 does not.
                Assert.Equal(boss == 2, Level.CheckFriendQuota(3));
            }
        }

        // Job (bosses): in the endless state after both bosses, flying distanceBossFight brings boss 1 or 2 (its bar as
        // above); the generator stops (the player is made invulnerable so the flight does not depend on dodging)
        [Fact]
        public void ReachingTheBossDistanceAfterBothBossesBringsABoss()
        {
            using (Player player = Run(Prefs("30:6,28:510")))
            {
                // The player is invulnerable so the flight reaches the distance without dodging.
                Hero.isInvulnerable = true;
                Assert.True(Until(player, () => Boss() != null, 90f));
                // The boss comes within 50 past distanceBossFight.
                Assert.InRange(Hero.distanceTraveled, GameDemo.settings.distanceBossFight, GameDemo.settings.distanceBossFight + 50f);
                Assert.Equal(2, Field<int>(Level.objectsGenerator, "m_state"));
            }
        }
        static int Action(EnemyBoss boss) { return Field<int>(boss, "m_stateAction"); }

        // Fights the boss as a player does: steers under it and fires the fists, until cond holds (true) or the time is up.
        static bool Fight(Player player, Func<bool> cond, float seconds)
        {
            string held = null;
            // Each step is counted as one frame at 60 per second. The condition is checked before
            // each step.
            for (int i = (int)(seconds * 60); i > 0 && !cond(); i--)
            {
                EnemyBoss boss = Boss();
                // Within 8 units no key is held. This keeps steering from flipping left and right
                // under the boss.
                string steer = boss == null || Math.Abs(boss.x - Hero.x) < 8f ? null : boss.x > Hero.x ? "right" : "left";
                // Keys change only when the direction changes, so a held key stays held across
                // steps.
                if (steer != held)
                {
                    if (held != null)
                        player.Release(held);
                    if (steer != null)
                        player.Hold(steer);
                    held = steer;
                }
                else if (i % 10 == 0)
                    player.Key("space");
                else
                    player.Frame();
            }
            // The held key is released so it does not carry into the caller's next steps.
            if (held != null)
                player.Release(held);
            return cond();
        }

        // Job (boss 1): its lit target takes the fists' hits (22.5 with the strength upgrade); after 3 hits it answers
        // with the weak attack (alternate shots), at half health (or after wrong hits) with the strong one (charged
        // dual shots)
        [Fact]
        public void BossOneTakesFistHitsOnItsTargetAndAnswersWithWeakAndStrongAttacks()
        {
            using (Player player = Run(Prefs("30:2,28:126,4:3,5:3")))
            {
                Assert.True(Until(player, () => Boss() != null && Action(Boss()) == 3, 5f));
                EnemyBoss boss = Boss();
                Assert.True(Fight(player, () => boss.health < 400f, 10f));
                // Exactly one hit: 400 - 22.5 = 377.5.
                Assert.Equal(400f - 22.5f, boss.health);
                Assert.True(Fight(player, () => Action(boss) == 8, 15f));
                Weapon primary = Field<Weapon>(boss, "m_weapon");
                Assert.True(Until(player, () => Game.actors.Exists(a => a is Bullet && ((Bullet)a).weaponSource == primary), 3f));
                Assert.True(Until(player, () => Hero.health < 100f, 5f));

                Assert.True(Fight(player, () => Action(boss) == 7, 40f));
                Weapon secondary = Field<Weapon>(boss, "m_secondaryWeapon");
                // Two bullets of the secondary weapon at once make the dual shot.
                Assert.True(Until(player, () => Game.actors.FindAll(a => a is Bullet && ((Bullet)a).weaponSource == secondary).Count == 2, 5f));
                Assert.Contains("boss_charge_bullet(Clone)", player.Objects());
            }
        }

        // Job (boss 2), a case per phase (each its own code in EnemyBoss): boss 2 picks a friend phase by its health when
        // hit enough: its target's colour, its rows (metal2, metal, shooter2), full damage only from the matching friend;
        // below a quarter the green phase charges the beam that sweeps over the player, then the boss shoots again. (The
        // boss's health is set for the phase; the player is invulnerable until the beam.)
        [Theory]
        [InlineData(13, "1", 0.9f, "boss_target_lightblue(Clone)", 4)]
        [InlineData(11, "2", 0.6f, "boss_target_yellow(Clone)", 0)]
        [InlineData(14, "3", 0.4f, "boss_target_orange(Clone)", 3)]
        [InlineData(12, null, 0.2f, "boss_target_green(Clone)", -1)]
        public void BossTwoFriendPhasesTakeTheMatchingFriendsDamageAndEndInTheBeam(int phase, string key, float health, string target, int row)
        {
            using (Player player = Run(Prefs("30:5,28:510,5:3")))
            {
                Hero.isInvulnerable = true;
                // Wait for action 16 before setting the health.
                Assert.True(Until(player, () => Boss() != null && Action(Boss()) == 16, 8f));
                EnemyBoss boss = Boss();
                // Boss 2's health is written straight into GameActor's private field. It is scaled
                // from the 600 it starts with, e.g. 0.9 -> 540, so that hits pick the wanted
                // phase.
                typeof(GameActor).GetField("m_health", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(boss, health * 600f);
                Assert.True(Fight(player, () => Action(boss) == phase, 20f));
                Assert.Contains(target, player.Objects());
                if (phase == 12)
                {
                    Hero.isInvulnerable = false;
                    Assert.True(Until(player, () => player.Objects().Contains("boss_beam(Clone)"), 4f));
                    Assert.True(Until(player, () => Hero.health < 100f, 5f));
                    Assert.True(Until(player, () => Action(boss) == 16, 10f));
                    Assert.DoesNotContain("boss_beam(Clone)", player.Objects());
                    return;
                }
                player.Key(key);
                Assert.True(Until(player, () => Game.actors.Exists(a => a is Enemy && !(a is EnemyBoss) && ((Enemy)a).typeHazard == row), 6f));
                float before = boss.health;
                // The matching friend's hits take at least 20.
                Assert.True(Until(player, () => boss.health <= before - 20f, 12f));
            }
        }

        // Job (bosses): a defeated boss counts the kill, advances the boss state, grants its poster piece (second
        // poster) and ends the run as won: the end-game screen offers Resume (a new run, now in the next mission state)
        // and Main menu
        [Theory]
        [InlineData("30:2,28:126", 4, 1, "mcGuiBtnResume", "GuiGame")]
        [InlineData("30:5,28:510,31:1", 6, 2, "btnMainmenu", "GuiMainMenu")]
        public void ADefeatedBossWinsTheRunAndMovesTheGameOn(string regs, int state, int kills, string button, string screen)
        {
            using (Player player = Run(Prefs(regs + ",13:99999")))
            {
                Assert.True(Until(player, () => Boss() != null && Field<int>(Boss(), "m_stateRangeCollision") == 2, 8f));
                int pieces = Reg(Stats.REG_PIECES_TO_SHOW);
                Game.level.OnCheatBossDefeated();
                Assert.Equal(kills, Reg(Stats.REG_BOSS_COUNT));
                // The piece bit is 6 + current puzzle-2 piece - 1, e.g. piece 1 -> bit 6. Bits
                // below keep what was pending before.
                Assert.Equal(pieces | 1 << (6 + Reg(Stats.REG_CURRENT_PIECE_PUZZLE2) - 1), Reg(Stats.REG_PIECES_TO_SHOW));
                // The trophy bit 9 comes only with the second kill.
                Assert.Equal(kills == 2, (Reg(Stats.REG_ACHIEVEMENT_OBTAINED) & 1 << 9) != 0);
                Assert.True(Until(player, () => Popup == "GuiEndGame", 15f));
                Assert.True(Game.level.gameWon);
                Assert.Equal(state, Reg(Stats.REG_BOSS_STATE));
                player.Wait(1f);
                Assert.NotNull(Part(player, "mcGuiBtnResume"));
                Assert.NotNull(Part(player, "btnMainmenu"));
                // A won run's end screen has no Next button.
                Assert.Null(Part(player, "btnNext"));
                player.Click(button);
                player.Wait(4f);
                Assert.Equal(screen, player.CurrentScreen);
                if (screen == "GuiGame")
                    Assert.Equal("GuiPopupObjectives", Popup);
                Assert.Empty(player.Errors);
            }
        }
    }
}
