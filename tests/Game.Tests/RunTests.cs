using System.IO;
using Game;
using Game.enemies;
using Game.utils;
using Gui;
using UnityPlayer;
using Player = UnityPlayer.Player;
using static Tests.Play;
using Xunit;

namespace Tests
{
    // The endless run (SceneGame: GuiGame -> GameDemo -> LevelEndless, PlayerEndless, ObjectsGenerator, ProceduralLevel)
    public class RunTests
    {
        static GameDemo Game { get { return GuiGame.instance.game; } }
        static PlayerEndless Hero { get { return (PlayerEndless)Game.level.player; } }
        /// <summary>
        /// How far the hero can steer past the outer columns. The left limit is INIT_COLUMN -
        /// LaneMargin and the right limit INIT_COLUMN + 3 * OFFSET_COLUMN + LaneMargin.
        /// </summary>
        static float LaneMargin { get { return 0.8f * GameDemo.settings.bonusFactorDistance; } }
        /// <summary>
        /// A private field of the level, read by reflection.
        /// </summary>
        static int NextPredefinedZone { get { return Field<int>(Game.level, "m_nextIndexZonePredef"); } }

        // A prefs file with these registers set (register, value, register, value...), as an earlier Player left them.
        static string Prefs(params int[] registers)
        {
            string file = Path.GetTempFileName();
            // The Player is disposed before the file is returned, so the run that opens the file
            // next starts from the registers set here.
            using (Player player = new Player("SceneContent", file))
            {
                player.Wait(0.5f);
                // Registers come in pairs; an odd count throws on registers[i + 1].
                for (int i = 0; i < registers.Length; i += 2)
                    Stats.instance.SetRegister(registers[i], registers[i + 1]);
            }
            return file;
        }

        // The text of the text field under the last GUI object of that name (the top popup's before the HUD's).
        static string Text(Player player, string name)
        {
            string show = player.Show();
            // 9 is the length of txtInfo followed by a space and a quote. The name must appear in
            // Show(): otherwise LastIndexOf gives -1 and IndexOf throws.
            int start = show.IndexOf("txtInfo \"", show.LastIndexOf(name + " ")) + 9;
            return show.Substring(start, show.IndexOf('"', start) - start);
        }

        static int EnergyFrame(Player player)
        {
            string show = player.Show();
            // 18 is the length of "mcPlayerEnergyBar "; the number before the '/' is read, so
            // "mcPlayerEnergyBar 73/…" gives 73.
            int start = show.IndexOf("mcPlayerEnergyBar ") + 18;
            return int.Parse(show.Substring(start, show.IndexOf('/', start) - start));
        }

        // A metal hazard (or another actor) straight ahead of the hero, as the generator places them.
        static Enemy Hazard(float ahead, int itemBonus = -1)
        {
            // Same x and y as the hero, so the hazard is in its lane whatever column it is in.
            Enemy hazard = new Enemy(Game, Hero, Hero.x, Hero.y, Hero.z + ahead, GameDemo.settings.dataHazards[0]);
            hazard.itemBonus = itemBonus;
            Game.AddActor(hazard);
            return hazard;
        }

        static void Coin(float ahead)
        {
            Game.AddActor(new Item(Game, Hero, Hero.x, Hero.y, Hero.z + ahead, GameDemo.settings.dataItems[0]));
        }

        // Hazards in the hero's way until the run ends and its first end popup opens.
        static void Die(Player player)
        {
            // At most 60 hazards, 1.2 s apart (72 s in all); the loop stops once any popup opens.
            for (int i = 0; i < 60 && GuiGame.instance.popup == null; i++)
            {
                // No more hazards once health is 0, so nothing is added after the death.
                if (Hero.health > 0)
                    Hazard(150f);
                player.Wait(1.2f);
            }
        }

        // Die, then Next on the missions popup if the objectives changed: the end-of-level screen.
        static void EndLevel(Player player)
        {
            Die(player);
            player.Wait(2f);
            if (GuiGame.instance.popup is GuiPopupObjectives)
            {
                player.Click("btnNext");
                player.Wait(2f);
            }
        }

        // Job (start): the game screen (its layers empty canvases), the missions popup, Next puts the player in,
        // READY/FIGHT to its end, then the generator starts and the player flies on (HUD distance)
        [Fact]
        public void StartOpensTheMissionsThenReadyFightThenTheRun()
        {
            using (Player player = new Player("SceneGame", Path.GetTempFileName()))
            {
                player.Wait(1f);
                Assert.Contains("[mcGuiPopupMissions]", player.Show());
                // Only one HUD instance is built.
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(player.Show(), @"\[mcGuiGame\]"));
                Assert.DoesNotContain("aniPlayer(Clone)", player.Objects());
                player.Click("btnNext");
                player.Wait(1f);
                Assert.Contains("\"READY?\"", player.Show());
                Assert.Contains("\"FLY!\"", player.Show());
                Assert.Contains("aniPlayer(Clone)", player.Objects());
                // Coins come only once the generator starts, after READY/FLY ends.
                Assert.DoesNotContain("bh6_coin(Clone)", player.Objects());
                player.Wait(2f);
                Assert.DoesNotContain("[mcGuiMessages02]", player.Show());
                Assert.Contains("bh6_coin(Clone)", player.Objects());
                float z = Hero.z;
                int meters = int.Parse(Text(player, "mcTxtDistance"));
                player.Wait(2f);
                // 2 s of flight must cover over 400 units of z and over 40 m on the HUD counter.
                Assert.True(Hero.z > z + 400f);
                Assert.True(int.Parse(Text(player, "mcTxtDistance")) > meters + 40);
                Assert.Empty(player.Errors);
            }
        }

        // Job (controls): steering stops at the lane limit, a double tap dashes, the attack key fires the fists in
        // turn, both come back
        [Fact]
        public void ControlsSteerDashAndFireTheFistsInTurn()
        {
            using (Player player = Run(Path.GetTempFileName()))
            {
                player.Hold("left");
                player.Wait(3f);
                player.Release("left");
                // The hero is held against the left limit; the check is to 1 decimal place.
                Assert.Equal(ObjectsGenerator.INIT_COLUMN - LaneMargin, Hero.x, 1);
                player.Wait(1f);
                float x = Hero.x;
                player.Key("right");
                player.Key("right");
                player.Wait(0.3f);
                Assert.Contains("baymax_evasive_right(Clone)", player.Objects());
                // The dash shows its effect and moves at least dashMinDistance within 0.3 s.
                Assert.True(Hero.x > x + PlayerData.dashMinDistance);

                player.Key("space");
                player.Wait(0.3f);
                // The first fire uses the right fist, which replaces the right hand.
                Assert.Contains("aniPlayerRocketHandR(Clone)", player.Objects());
                Assert.DoesNotContain("aniPlayerHandR(Clone)", player.Objects());
                // Bounded at 150 presses so the test ends even if the left fist never fires.
                for (int i = 0; i < 150 && !player.Objects().Contains("aniPlayerRocketHandL(Clone)"); i++)
                    player.Key("space");
                Assert.Contains("aniPlayerRocketHandL(Clone)", player.Objects());
                // After 3 s both fists must have returned and both hands must show again.
                player.Wait(3f);
                string objects = player.Objects();
                Assert.DoesNotContain("aniPlayerRocketHand", objects);
                Assert.Contains("aniPlayerHandL(Clone)", objects);
                Assert.Contains("aniPlayerHandR(Clone)", objects);
            }
        }

        // Job (spawning): zones, the ramp, predefined zones at their break, terrain and traffic ahead and removed behind;
        // a bridge terrain (a boss run's) takes its sea with it when it is freed
        [Fact]
        public void SpawningFollowsTheZonesAndTheTerrainMovesAhead()
        {
            using (Player player = Run(Path.GetTempFileName()))
            {
                // Invulnerable, so the run cannot end during the waits of up to 90 s below.
                Hero.isInvulnerable = true;
                ObjectsGenerator generator = ((LevelEndless)Game.level).objectsGenerator;
                // the first zone is the predefined warm-up (zone break 1): coins only
                Assert.True(Until(player, () => NextPredefinedZone == 1, 2f));
                Assert.DoesNotContain("hazard", player.Objects());
                float speed = Hero.speedZ;
                Until(player, () => generator.GetCountZonesCreated() >= 2, 60f);
                Assert.True(Hero.speedZ > speed);       // the ramp of the second zone
                Until(player, () => NextPredefinedZone >= 2, 30f);
                Assert.Equal(3, generator.GetCountZonesCreated());     // the next predefined zone comes at its break (4)

                // terrain: four city pieces, the one under the hero and three ahead; traffic ahead too
                string objects = player.Objects();
                Assert.DoesNotContain("_cell_1 ", objects);
                int pieces = 0, ahead = 0;
                foreach (string line in objects.Split('\n'))
                {
                    // z is the last number of the "(x, y, z)" position; lines without one count as
                    // 0.
                    float z = line.Contains("(") ? float.Parse(line.Substring(line.LastIndexOf(',') + 1).TrimEnd(')')) : 0f;
                    if (line.StartsWith("_cell_"))
                    {
                        pieces++;
                        // Terrain is kept within 1000 behind and 4000 ahead of the hero.
                        Assert.True(z > Hero.z - 1000f && z < Hero.z + 4000f);
                    }
                    ahead += line.StartsWith("bh6_car") && z > Hero.z ? 1 : 0;
                }
                Assert.Equal(4, pieces);
                Assert.True(ahead > 0);

                // The third argument makes a bridge piece; freeing it must also remove its water
                // plane by the next frame.
                ProceduralLevel bridge = new ProceduralLevel((LevelEndless)Game.level, Hero.position, true);
                Assert.Contains("water_plane2", player.Objects());
                bridge.Free();
                player.Frame();
                Assert.DoesNotContain("water_plane2", player.Objects());
                Assert.Empty(player.Errors);
            }
        }

        // Job (collisions): a coin scores, a missed coin resets the combo, a hazard lowers the HUD bar, a fist kills an
        // enemy that drops its bonus
        [Fact]
        public void CollisionsScoreHurtKillAndResetTheCombo()
        {
            using (Player player = Run(Path.GetTempFileName()))
            {
                Coin(100f);
                player.Wait(1f);
                Assert.Equal("1", Text(player, "mcStatTotalNumber"));
                Assert.Equal(1, Game.level.comboCoins);
                // One frame is enough for a coin left behind to reset the combo.
                Coin(-40f);     // a coin the hero flew past
                player.Frame();
                Assert.Equal(0, Game.level.comboCoins);

                Hazard(150f);
                player.Wait(2f);
                Assert.True(EnergyFrame(player) < 100);

                // itemBonus 1 gives this enemy a star to drop. At 300 ahead it is still far enough
                // for the fist to reach it first.
                Enemy enemy = Hazard(300f, 1);
                player.Key("space");
                player.Wait(2f);
                Assert.Equal(0f, enemy.health);
                Assert.True(Game.level.totalHazards >= 1);
                Assert.Equal(1, Game.level.totalStars);     // its bonus star, dropped and grabbed
            }
        }

        // Job (pause): stops the run; sound off/on, two-page help, trophies, Quit → Cancel stays; Continue resumes;
        // Quit → OK → main menu
        [Fact]
        public void PauseStopsTheRunWithHelpSoundTrophiesAndQuit()
        {
            using (Player player = Run(Path.GetTempFileName()))
            {
                // Started here so its AudioSource can be read; the dimming by the pause is
                // measured against it.
                UnityEngine.AudioSource music = AudioManager.instance.PlaySound("mus_bighero6_gameplay1", AudioManager.DEFAULT_FADE_TIME);
                player.Wait(0.5f);
                float volume = music.volume;
                player.Key("p");
                player.Wait(1f);
                Assert.Contains("[mcGuiPopupsPause]", player.Show());
                // The pause dims the music to a third. From 0.6 the volume must land between 0.2
                // and about 0.2033; the 0.01 allows a fade still in progress.
                Assert.InRange(music.volume, volume / 3f, (volume + 0.01f) / 3f);    // dimmed, the fade held while paused
                float z = Hero.z;
                player.Wait(1f);
                // z unchanged over a second: the run is stopped while paused.
                Assert.Equal(z, Hero.z);

                // The sound button swaps for its opposite, which turns the music back on.
                player.Click("btnSoundOn");
                Assert.True(AudioManager.muteBg);
                Assert.Contains("btnSoundOff", player.Show());
                player.Click("btnSoundOff");
                Assert.False(AudioManager.muteBg);

                player.Click("btnHelp");
                player.Wait(1f);
                Assert.Contains("[mcGuiScreensHelp]", player.Show());
                player.Click("mcGuiBtnDown");
                // Page changes are animated; 1.2 s lets them end before the next click.
                player.Wait(1.2f);
                Assert.Contains("mcGuiBtnUp", player.Show());
                Assert.DoesNotContain("mcGuiBtnDown", player.Show());
                player.Click("mcGuiBtnUp");
                player.Wait(1.2f);
                Assert.Contains("mcGuiBtnDown", player.Show());
                player.Click("btnBack");
                player.Wait(1.5f);
                Assert.DoesNotContain("[mcGuiScreensHelp]", player.Show());

                player.Click("btnTrophies");
                player.Wait(1f);
                Assert.Contains("[mcGuiScreensTrophies]", player.Show());
                player.Click("btnBack");
                player.Wait(1.5f);

                player.Click("btnQuit");
                player.Wait(1f);
                Assert.Contains("[mcGuiPopupConfirm]", player.Show());
                player.Click("btnCancel");
                player.Wait(1f);
                Assert.DoesNotContain("[mcGuiPopupConfirm]", player.Show());
                Assert.Contains("[mcGuiPopupsPause]", player.Show());
                player.Click("btnContinue");
                player.Wait(1f);
                Assert.Null(GuiGame.instance.popup);
                // Continue lets the hero fly on from the paused z.
                Assert.True(Hero.z > z);

                player.Click("btnPause");
                player.Wait(1f);
                player.Click("btnQuit");
                player.Wait(1f);
                player.Click("btnOk");
                player.Wait(3f);
                Assert.Equal("GuiMainMenu", player.CurrentScreen);
                // Quitting still records the first game as played.
                Assert.Equal(1, Stats.instance.GetRegister(Stats.REG_FIRST_GAME_EVER));
                Assert.Empty(player.Errors);
            }
        }

        // Job (tutorials): tutorial 1 waits for its key, closes, sets its bit and is not shown on the next run
        [Fact]
        public void TheFirstTutorialWaitsForItsKeyAndShowsOnce()
        {
            // Both runs share one prefs file, so the second sees the tutorial bit the first one
            // set.
            string prefs = Path.GetTempFileName();
            using (Player player = Run(prefs))
            {
                player.Wait(3f);
                Assert.Contains("[mcGuPopupsTutorial1]", player.Show());
                player.Key("left");
                player.Wait(4f);
                Assert.DoesNotContain("[mcGuPopupsTutorial1]", player.Show());
                // Tutorial n is bit n of REG_TUTORIAL: tutorial 1 is 2 and tutorial 3 is 8.
                Assert.Equal(2, Stats.instance.GetRegister(Stats.REG_TUTORIAL) & 2);
            }
            using (Player player = Run(prefs))
            {
                Assert.DoesNotContain("[mcGuPopupsTutorial1]", player.Show());
            }
        }

        // Rule (tutorials): 2-6 need the first one seen; 3-6 come with a full friend quota (one friend here: the others
        // take the same path, tutorial = friend + 3); each shows once.
        [Fact]
        public void FriendTutorialsComeWithAFullQuotaOnce()
        {
            using (Player player = new Player("SceneGame", Path.GetTempFileName()))
            {
                player.Wait(1f);
                LevelEndless level = (LevelEndless)Game.level;
                // Before Next the first tutorial has not been seen, so tutorial 3 must not open.
                level.CreateTutorial(3);
                Assert.Null(Game.hud.popup);
                player.Click("btnNext");
                player.Wait(3f);
                // A full quota for friend 0 leads to tutorial 0 + 3.
                level.AddFriendQuota(0, 100);
                player.Frame();
                Assert.Contains("[mcGuPopupsTutorial3]", player.Show());
                Assert.Equal(2 | 8, Stats.instance.GetRegister(Stats.REG_TUTORIAL) & (2 | 8));
                GuiScreen shown = Game.hud.popup;
                level.CreateTutorial(3);
                // A second call while tutorial 3 is up neither replaces nor reopens it.
                Assert.Same(shown, Game.hud.popup);
            }
        }

        // Job (records and trophies): a new coin record shows its message; the distance counter earns trophy 3,
        // whose HUD popup shows
        [Fact]
        public void RecordsAndTrophiesShowDuringTheRun()
        {
            // The registers are set by a separate run beforehand, so this run starts with them
            // already saved.
            using (Player player = Run(Prefs(Stats.REG_FIRST_GAME_EVER, 1, Stats.REG_ACHIEVEMENT_COUNTER_5, 1)))
            {
                Hero.isInvulnerable = true;
                Coin(100f);
                player.Wait(1f);
                Assert.Contains("\"NEW COIN RECORD!\"", player.Show());
                // 1010 m lands just past the 1000 that trophy 3 takes, so the counter is at or
                // over 1000.
                Until(player, () => Hero.distanceTraveledMeters >= 1010, 60f);
                Assert.Contains("[mcGuPopupsNewtrophy3]", player.Show());
                // Trophy n is bit n of REG_ACHIEVEMENT_OBTAINED.
                Assert.Equal(1 << 3, Stats.instance.GetRegister(Stats.REG_ACHIEVEMENT_OBTAINED) & (1 << 3));
                Assert.True(Stats.instance.GetRegister(Stats.REG_ACHIEVEMENT_COUNTER_3) >= 1000);
            }
        }

        // Rule: trophies earned together: the HUD shows one, then the next.
        [Fact]
        public void TrophiesEarnedTogetherShowInTurn()
        {
            using (Player player = Run(Path.GetTempFileName()))
            {
                // Both trophies are earned on the same frame, so the second has to wait its turn.
                Game.level.CheckAchievement(3, 1000);
                Game.level.CheckAchievement(8, 3000);
                player.Wait(0.2f);
                Assert.Contains("[mcGuPopupsNewtrophy3]", player.Show());
                Assert.DoesNotContain("[mcGuPopupsNewtrophy8]", player.Show());
                // The first popup's time on screen is less than 3.5 s; the second follows it.
                player.Wait(3.5f);
                Assert.DoesNotContain("[mcGuPopupsNewtrophy3]", player.Show());
                Assert.Contains("[mcGuPopupsNewtrophy8]", player.Show());
            }
        }

        // Job (end): defeat → missions popup when objectives changed → end-of-level stats and the score in the coin
        // register; on a new distance record the end-game screen first
        [Fact]
        public void TheEndShowsMissionsRecordAndTheStats()
        {
            string prefs = Path.GetTempFileName();
            using (Player player = Run(prefs))
            {
                Hero.isInvulnerable = true;
                Until(player, () => Hero.distanceTraveledMeters >= 500, 60f);
                Hero.isInvulnerable = false;
                Die(player);
                Assert.Contains("[mcGuiPopupMissions]", player.Show());    // objective 1: fly 500 m
                player.Wait(2f);
                player.Click("btnNext");
                player.Wait(2f);
                Assert.IsType<GuiEndlevel>(GuiGame.instance.popup);
                // The distance stat carries the " M" suffix.
                Assert.Equal(Hero.distanceTraveledMeters + " M", Text(player, "mcStatTotalNumber"));
                Assert.Equal(Game.level.totalCoins.ToString(), Text(player, "mcStat1Number"));
                Assert.Equal(Game.level.totalHazards.ToString(), Text(player, "mcStat4Number"));
                Assert.Equal(Game.hud.score, Stats.instance.GetRegister(Stats.REG_UPGRADE_POINTS));
                // A distance counter far below what any run reaches, so the next run sets a new
                // record.
                Stats.instance.SetRegister(Stats.REG_ACHIEVEMENT_COUNTER_3, 20);
            }
            using (Player player = Run(prefs))
            {
                Die(player);
                Assert.IsType<GuiEndGame>(GuiGame.instance.popup);     // a new distance record
                player.Wait(1f);
                Assert.Contains("\"New distance record:\"", player.Show());
                player.Click("btnNext");
                player.Wait(2f);
                Assert.IsType<GuiEndlevel>(GuiGame.instance.popup);
            }
        }

        // Job (end): the end-of-level buttons: Trailer, Trophies and Poster popups, Main menu, Resume, Shop
        [Fact]
        public void EndLevelButtonsLeadOn()
        {
            // A distance counter of 100000 cannot be beaten, so no end-game screen comes before
            // the end-of-level one.
            string prefs = Prefs(Stats.REG_OBJECTIVES_UNLOCKED, 30, Stats.REG_FIRST_GAME_EVER, 1, Stats.REG_ACHIEVEMENT_COUNTER_3, 100000);
            // A new run for each button, since each one leaves the scene.
            foreach (string button in new[] { "mcGuiBtnMainmenu", "mcGuiBtnResume", "mcGuiBtnShop" })
                using (Player player = Run(prefs))
                {
                    EndLevel(player);
                    Assert.IsType<GuiEndlevel>(GuiGame.instance.popup);
                    if (button == "mcGuiBtnMainmenu")
                    {
                        player.Click("mcGuiBtnTrailer");
                        // The trailer button shows only as a page redirect to hintMinigameWebsite
                        // in the log.
                        Assert.Contains("ExternalEval: window.top.location.href = '" + GameDemo.settings.hintMinigameWebsite + "';", player.Log);
                        player.Click("mcGuiBtnTrophies");
                        player.Wait(1f);
                        Assert.Contains("[mcGuiScreensTrophies]", player.Show());
                        player.Click("btnBack");
                        player.Wait(1.5f);
                        player.Click("mcGuiBtnPoster");
                        player.Wait(1f);
                        Assert.Contains("[mcGuiScreensUnlockeableposter]", player.Show());
                        player.Click("btnBack");
                        player.Wait(1.5f);
                    }
                    player.Click(button);
                    player.Wait(4f);
                    Assert.Equal(button == "mcGuiBtnMainmenu" ? "GuiMainMenu" : button == "mcGuiBtnResume" ? "GuiGame" : "GuiUpgrades", player.CurrentScreen);
                    Assert.Empty(player.Errors);
                }
        }

        // Level.OnEndLevel opens no screen when the objectives changed in boss states 2, 3, 5 and 6: a
        // run can't end so, because those states are reached only with objectives 1-6 (2, 3) or 1-8 (5, 6) earned, and
        // then no counter changes them (objectives 5-6 count only in state 1, 7-8 only in state 4). States 3 and 6 take
        // the same path in CheckObjective as 2 and 5.
        [Fact]
        public void ObjectivesDoNotChangeInTheBossStates()
        {
            using (Player player = Run(Path.GetTempFileName()))
            {
                foreach (int state in new[] { 2, 5 })
                {
                    // Objectives are bits from 1 up: bits 1-6 make 2 + 4 + ... + 64 = 126, and
                    // bits 1-8 make 126 + 128 + 256 = 510.
                    int earned = state < 5 ? 126 : 510;
                    Stats.instance.SetRegister(Stats.REG_BOSS_STATE, state);
                    Game.level.objectives = earned;
                    foreach (DataObjective objective in GameDemo.settings.dataObjectives)
                        Game.level.CheckObjective(objective.type, 100000);
                    Assert.Equal(earned, Game.level.objectives);
                }
            }
        }

        // Rule (controls): two taps the same way within 400 ms dash; the other way, or later, don't.
        [Fact]
        public void DashNeedsTwoQuickTapsTheSameWay()
        {
            int dashes = 0;
            DashControl dash = new DashControl(2, 400f);
            // Left adds 1 and right adds 10, so the total shows both the number of dashes and
            // their direction.
            dash.onActiveAction = toLeft => dashes += toLeft ? 1 : 10;
            // Two senses with no Unlock between them make one tap.
            dash.Sense(true); dash.Sense(true);         // held down: one tap
            // A second left tap 300 ms later, inside the 400 ms window, dashes.
            dash.Unlock(); dash.Update(300f);
            dash.Sense(true); dash.Unlock();
            Assert.Equal(1, dashes);
            // Right then left within 100 ms: opposite directions make no dash.
            dash.Sense(false); dash.Unlock(); dash.Update(100f);
            dash.Sense(true); dash.Unlock();
            Assert.Equal(1, dashes);
            // 500 ms is past the window, so this tap does not pair with the last left one.
            dash.Update(500f);
            dash.Sense(true); dash.Unlock();
            Assert.Equal(1, dashes);
            // The late tap starts a new pair, and the next left tap 100 ms later dashes.
            dash.Update(100f);
            dash.Sense(true); dash.Unlock();
            Assert.Equal(2, dashes);
        }

        // Rule (controls): at a lane limit a dash toward it does nothing.
        [Fact]
        public void NoDashBeyondTheLaneLimits()
        {
            using (Player player = Run(Path.GetTempFileName()))
            {
                player.Hold("right");
                player.Wait(3f);
                player.Release("right");
                player.Wait(1f);
                player.Key("right");
                player.Key("right");
                player.Wait(0.5f);
                Assert.DoesNotContain("baymax_evasive_right(Clone)", player.Objects());
                // The hero is held against the right limit: 3 column offsets past INIT_COLUMN plus
                // the margin, to 1 decimal place.
                Assert.Equal(ObjectsGenerator.INIT_COLUMN + 3f * ObjectsGenerator.OFFSET_COLUMN + LaneMargin, Hero.x, 1);
            }
        }
    }
}
