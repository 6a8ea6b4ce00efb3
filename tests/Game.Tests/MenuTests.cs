using System;
using System.IO;
using pumpkin.display;
using UnityPlayer;
using Xunit;
using static Tests.Play;

namespace Tests
{
    // The menus and screens between runs, driven as a player does
    public class MenuTests
    {
        // The player on the main menu at its main frame.
        static Player Menu(string prefs = null, float streamSeconds = 0f)
        {
            // streamSeconds is the time the scene takes to stream in, where 0 means it is already
            // there. Three seconds passes the intro, which reaches the main frame in about two.
            Player player = new Player("SceneContent", prefs ?? Path.GetTempFileName(), streamSeconds);
            player.Wait(3f);
            return player;
        }

        static void SetReg(int register, int value) { Game.Stats.instance.SetRegister(register, value); }
        static int Reg(int register) { return Game.Stats.instance.GetRegister(register); }
        static string T(string id) { return Gui.GuiManager.instance.GetText(id); }

        // The text of the named text clip (its txtInfo).
        static string Text(string show, string name)
        {
            string part = Part(show, name);
            // 9 is the length of the prefix txtInfo " up to and including the quote. The text ends
            // at the next quote, so a text holding a quote comes back cut.
            int start = part.IndexOf("txtInfo \"") + 9;
            return part.Substring(start, part.IndexOf('"', start) - start);
        }

        // ---- main menu

        // Job: hovering a button shows its tooltip and plays the over sound; leaving it for another swaps the tooltip
        [Fact]
        public void HoverShowsTheTooltipAndPlaysTheOverSound()
        {
            using (Player player = Menu())
            {
                Assert.True(player.Hover("btnPoster"));
                Assert.Equal(T("STR_TOOLTIP_POSTER"), Text(player.Show(), "mcInfoTooltip"));
                Assert.Contains("snd_bighero6_over", player.Objects());
                // The pointer moves straight to another button, which must replace the tooltip
                // text.
                player.Hover("btnReset");
                Assert.Equal(T("STR_TOOLTIP_RESET"), Text(player.Show(), "mcInfoTooltip"));
                Assert.Empty(player.Errors);
            }
        }

        // Job: Play on a first run (register 0 is 0) fades to SceneGui and the intro cutscene
        [Fact]
        public void PlayOnAFirstRunStartsTheIntro()
        {
            using (Player player = Menu())
            {
                player.Click("btnPlay");
                player.Wait(3f);
                Assert.Equal("GuiCutscene", player.CurrentScreen);
                Assert.Empty(player.Errors);
            }
        }

        // Job: on a later run the skip key (Play) opens the upgrades shop for returning players
        [Fact]
        public void SkipKeyOnALaterRunOpensTheShop()
        {
            using (Player player = Menu())
            {
                // The register is set once the menu is up, and it takes effect when Play is
                // pressed. Space at the main frame presses Play.
                SetReg(0, 1);
                player.Key("space");
                player.Wait(3f);
                Assert.Equal("GuiUpgrades", player.CurrentScreen);
                Assert.Empty(player.Errors);
            }
        }

        // Job: Trailer sends the page to the minigame hint URL of the settings, and the menu stays
        [Fact]
        public void TrailerRedirectsToTheHintUrl()
        {
            using (Player player = Menu())
            {
                player.Click("mcGuiBtnTrailer");
                player.Wait(1f);
                Assert.Contains("ExternalEval: window.top.location.href = '" + Game.GameDemo.settings.hintMinigameWebsite + "';", player.Log);
                Assert.Equal("GuiMainMenu", player.CurrentScreen);
            }
        }

        // Job: Reset → OK clears the saved data (memory and file) and goes on to the intro
        [Fact]
        public void ResetOkClearsTheSavedDataAndStartsTheIntro()
        {
            string prefs = Path.GetTempFileName();
            using (Player player = Menu(prefs))
            {
                SetReg(0, 1);
                SetReg(2, 500);
                player.Click("btnReset");
                player.Wait(1f);
                Assert.NotNull(Part(player, "[mcGuiPopupReset]"));
                player.Click("btnOk");
                player.Wait(3f);
                Assert.Equal("GuiCutscene", player.CurrentScreen);
                Assert.Equal(0, Reg(0) + Reg(2));
                // After the reset, the key the file used for register 2 must be gone from the file
                // itself, not only from memory.
                Assert.DoesNotContain("S_gR_2", File.ReadAllText(prefs));
                Assert.Empty(player.Errors);
            }
        }

        // Job: Cancel, and Escape, close the reset popup and keep the data; the menu stays
        [Fact]
        public void ResetCancelOrEscapeKeepsTheData()
        {
            using (Player player = Menu())
            {
                SetReg(2, 500);
                // Both ways of closing run the same sequence, reopening the popup each time.
                foreach (Action cancel in new Action[] { () => player.Click("btnCancel"), () => player.Key("escape") })
                {
                    player.Click("btnReset");
                    player.Wait(1f);
                    cancel();
                    player.Wait(1f);
                    Assert.Null(Part(player, "[mcGuiPopupReset]"));
                }
                // The extra wait lets any transition started by mistake finish before the screen
                // is checked.
                player.Wait(2f);
                Assert.Equal("GuiMainMenu", player.CurrentScreen);
                Assert.Equal(500, Reg(2));
            }
        }

        // ---- intro cutscene

        // Job: part 1 pages the settings' dialogs with the speaker's name and stroke; Back goes a page back (hidden on
        // the first page); the last page leads to part 2, whose Back on its first page returns to part 1
        [Fact]
        public void IntroPagesHighlightTheSpeakerAndLeadToPartTwo()
        {
            using (Player player = new Player("SceneGui", Path.GetTempFileName()))
            {
                player.Wait(3f);
                string show = player.Show();
                Assert.Equal(T("STR_CUTSCENE_1_1"), Text(show, "mcCutsceneInfo2"));
                Assert.Null(Part(show, "btnBack"));
                player.Click("btnNext");
                player.Click("btnNext");           // page 3: Wasabi speaks (slot 1)
                show = player.Show();
                Assert.Equal(T("STR_CUTSCENE_NAME_WASABI"), Text(show, "mcCutsceneName1"));
                Assert.NotNull(Part(show, "mcGuiCutsceneStroke01"));
                Assert.Null(Part(show, "mcGuiCutsceneStroke00"));
                player.Click("btnBack");           // page 2: Baymax (slot 0)
                show = player.Show();
                Assert.Equal(T("STR_CUTSCENE_NAME_BAYMAX"), Text(show, "mcCutsceneName0"));
                Assert.Null(Part(show, "mcGuiCutsceneStroke01"));
                // From page 2, six clicks reach page 8 and the seventh leaves part 1.
                for (int i = 2; i <= 8; i++)
                    player.Click("btnNext");
                player.Wait(1f);
                show = player.Show();
                Assert.NotNull(Part(show, "[mcGuiScreensCutscene2]"));
                Assert.Equal(T("STR_CUTSCENE_2_1"), Text(show, "mcCutsceneInfo2"));
                player.Click("btnBack");
                player.Wait(1f);
                Assert.NotNull(Part(player, "[mcGuiScreensCutscene1]"));
                Assert.Empty(player.Errors);
            }
        }

        // Job: the end of part 2 (the skip key pages too), or Skip in part 1, loads the minigame
        [Fact]
        public void IntroEndsInTheMinigameAfterPartTwoOrOnSkip()
        {
            using (Player player = new Player("SceneGui", Path.GetTempFileName()))
            {
                player.Wait(3f);
                // Eight presses from page 1 page through all eight part-1 pages into part 2. The
                // two Nexts that follow end part 2.
                for (int i = 1; i <= 8; i++)
                    player.Key("space");
                player.Wait(1f);
                player.Click("btnNext");
                player.Click("btnNext");
                player.Wait(3f);
                Assert.Equal("GuiMiniGame", player.CurrentScreen);
                Assert.Empty(player.Errors);
            }
            using (Player player = new Player("SceneGui", Path.GetTempFileName()))
            {
                player.Wait(3f);
                // In part 1, btnCancel is the Skip button.
                player.Click("btnCancel");
                player.Wait(3f);
                Assert.Equal("GuiMiniGame", player.CurrentScreen);
                Assert.Empty(player.Errors);
            }
        }

        // ---- trophies

        // Job: unlocked trophies at frame 1 with title and info, locked ones at frame 5 with their progress; Down/Up move
        // the panels a page (300 px) within three pages; Escape goes back to the main menu
        [Fact]
        public void TrophiesShowUnlockedAndLockedAndPage()
        {
            using (Player player = Menu())
            {
                SetReg(Game.Stats.REG_ACHIEVEMENT_OBTAINED, 1 << 1);
                SetReg(Game.Stats.REG_ACHIEVEMENT_COUNTER_2, 15);        // 15 of 30 enemies
                player.Click("btnTrophies");
                player.Wait(3f);
                string show = player.Show();
                string trophy1 = Part(show, "mcTrophy1"), trophy2 = Part(show, "mcTrophy2");
                // In the dump a clip's frame is shown over its frame count, so an unlocked trophy
                // is at 1/5 and a locked one at 5/5.
                Assert.StartsWith("mcTrophy1 1/5", trophy1);
                Assert.Contains(T("STR_TROPHY_TITLE_1"), trophy1);
                Assert.Contains(T("STR_TROPHY_INFO_1"), trophy1);
                Assert.DoesNotContain("mcProgressBar", trophy1);
                Assert.StartsWith("mcTrophy2 5/5", trophy2);
                // 15 of 30 gives a bar at 50/100.
                Assert.Contains("mcProgressBar 50/100", trophy2);
                // Up is hidden on the first page.
                Assert.Null(Part(show, "mcGuiBtnUp"));

                MovieClip panels = Gui.GuiManager.instance.currentScreen.clip.getChildByName<MovieClip>("mcGraphicsContainer");
                player.Click("mcGuiBtnDown");
                player.Wait(1.2f);
                player.Click("mcGuiBtnDown");
                player.Wait(1.2f);
                // Each Down moves the panels 300 px: 0, then -300, then -600. On the third page
                // Down is hidden.
                Assert.Equal(-600f, panels.y);
                Assert.Null(Part(player, "mcGuiBtnDown"));
                player.Click("mcGuiBtnUp");
                player.Wait(1.2f);
                Assert.Equal(-300f, panels.y);
                Assert.NotNull(Part(player, "mcGuiBtnDown"));

                player.Key("escape");
                player.Wait(3f);
                Assert.Equal("GuiMainMenu", player.CurrentScreen);
                Assert.Empty(player.Errors);
            }
        }

        // Job: opened from the pause popup, the trophies show Back (not Main menu), and Back closes them
        [Fact]
        public void TrophiesAsAPopupCloseOnBack()
        {
            using (Player player = new Player("SceneGame", Path.GetTempFileName()))
            {
                player.Wait(3f);
                player.Click("btnPause");
                player.Wait(2f);
                player.Click("btnTrophies");
                player.Wait(2f);
                string trophies = Part(player, "[mcGuiScreensTrophies]");
                Assert.Contains("btnBack", trophies);
                Assert.DoesNotContain("btnMainmenu", trophies);
                player.Click("btnBack");
                // No wait is needed: Back closes the trophies at once, with the pause popup still
                // under it.
                string show = player.Show();
                Assert.Null(Part(show, "[mcGuiScreensTrophies]"));
                Assert.NotNull(Part(show, "[mcGuiPopupsPause]"));
                Assert.Equal("GuiGame", player.CurrentScreen);
                Assert.Empty(player.Errors);
            }
        }

        // ---- poster

        // Job: collected pieces are uncovered, a new piece plays its reveal and moves to the collected ones, the bar
        // shows the progress toward the next piece; no second page (nor its alert) while it is locked, whatever pieces
        // of the first poster are in; Main menu goes back
        [Fact]
        public void PosterRevealsNewPiecesAndShowsProgress()
        {
            using (Player player = Menu())
            {
                // 6 is bits 1 and 2. By the comments' numbering, bit n of REG_PUZZLE_PIECES is
                // piece n, and bit n-1 of REG_PIECES_TO_SHOW is piece n.
                SetReg(Game.Stats.REG_PUZZLE_PIECES, (1 << 1) | (1 << 2));
                SetReg(Game.Stats.REG_PIECES_TO_SHOW, 1 << 2);            // piece 3 is new
                // 2 of 4 gives a bar at 50/100.
                SetReg(Game.Stats.REG_CURRENT_PIECE_COUNTER, 2);          // 2 of 4 toward piece 3
                player.Click("btnPoster");
                player.Wait(1.5f);
                string show = player.Show();
                Assert.Null(Part(show, "mcGuiPoster01Piece02"));
                Assert.StartsWith("mcGuiPoster01Piece03 3/3", Part(show, "mcGuiPoster01Piece03"));
                Assert.StartsWith("mcGuiPoster01Piece04 1/3", Part(show, "mcGuiPoster01Piece04"));
                Assert.StartsWith("mcProgressBar 50/100", Part(show, "mcProgressBar"));
                Assert.Null(Part(show, "btnDownload"));
                Assert.Null(Part(show, "mcGuiBtnNext"));
                // Once the reveal ends, piece 3 joins the collected ones: 6 | 8 = 14. The
                // pieces-to-show register is emptied.
                player.Wait(1f);
                Assert.Null(Part(player, "mcGuiPoster01Piece03"));
                Assert.Equal(14, Reg(Game.Stats.REG_PUZZLE_PIECES));
                Assert.Equal(0, Reg(Game.Stats.REG_PIECES_TO_SHOW));

                player.Click("btnMainmenu");
                player.Wait(3f);
                Assert.Equal("GuiMainMenu", player.CurrentScreen);

                // 126 = 2 + 4 + 8 + 16 + 32 + 64, which is bits 1 to 6.
                SetReg(Game.Stats.REG_PUZZLE_PIECES, 126);                // pieces 1..6: the second poster still locked
                player.Click("btnPoster");
                player.Wait(1.5f);
                Assert.Null(Part(player, "mcGuiBtnNext"));
                Assert.Equal("mcPuzzleAlert 1/1", Part(player, "mcPuzzleAlert"));    // its alert clip hidden
                Assert.Empty(player.Errors);
            }
        }

        // Job: the last piece completes the poster: title, Download to dataPath + the poster URL; the second page opens
        // once the boss state unlocks it, with its own (not yet complete) download state
        [Fact]
        public void CompletePosterDownloadsAndSecondPageOpens()
        {
            using (Player player = Menu())
            {
                // 62 = bits 1 to 5. The new piece 6 completes the first poster.
                SetReg(Game.Stats.REG_PUZZLE_PIECES, 62);                 // pieces 1..5
                SetReg(Game.Stats.REG_PIECES_TO_SHOW, 1 << 5);            // piece 6 is new
                // Boss state 2 is what unlocks the second page here.
                SetReg(Game.Stats.REG_BOSS_STATE, 2);
                player.Click("btnPoster");
                player.Wait(2.5f);
                string show = player.Show();
                Assert.Equal(T("STR_PUZZLE_2_TITLE"), Text(show, "mcTextTitle"));
                Assert.NotNull(Part(show, "mcGuiPoster01Dissapear"));
                player.Click("btnDownload");
                Assert.Contains("ExternalEval: window.top.location.href = '" + UnityEngine.Application.dataPath + "/" + Game.GameDemo.settings.posterWebsite1 + "';", player.Log);

                player.Click("mcGuiBtnNext");
                player.Wait(1.2f);
                show = player.Show();
                Assert.NotNull(Part(show, "mcGuiBtnBack"));
                Assert.Null(Part(show, "mcGuiBtnNext"));
                Assert.Null(Part(show, "btnDownload"));
                // -755 is where the poster strip rests on the second page.
                Assert.Equal(-755f, Gui.GuiManager.instance.currentScreen.clip.getChildByName<MovieClip>("mcGuiPoster").x);
                Assert.Empty(player.Errors);
            }
        }

        // ---- upgrades shop

        // Job: pages 2-5 follow the unlocked power-up bits; buying takes the price from the coins and raises the level
        // (both saved); a locked page can't be opened; with too few coins, or at the top level, the buy button is
        // disabled
        [Fact]
        public void ShopBuysWithEnoughCoinsOnly()
        {
            using (Player player = Menu())
            {
                // Register 0 marks a later run, 2 holds the coins, 28 the unlocked power-up pages
                // and 4 the strength level.
                SetReg(0, 1);
                SetReg(2, 150);
                SetReg(28, 1 << 1);                                        // Wasabi's page only
                SetReg(4, 3);                                              // strength at the top level
                player.Click("btnPlay");
                player.Wait(3f);
                string show = player.Show();
                // The open page button sits at frame 1, a locked one at frame 4.
                Assert.StartsWith("mcGuiBtnCharacter02 1/5", Part(show, "mcGuiBtnCharacter02"));
                Assert.StartsWith("mcGuiBtnCharacter03 4/5", Part(show, "mcGuiBtnCharacter03"));
                Assert.Equal("100", Text(show, "mcGuiPriceUpgrade"));
                player.Click("mcGuiBtnUpgrade");
                show = player.Show();
                // 150 - 100 = 50. The upgraded level is kept in register 3.
                Assert.Equal("50", Text(show, "mcGuiInfoCoins"));
                Assert.Equal(50, Reg(2));
                Assert.Equal(1, Reg(3));
                // Frame 4 is the disabled buy button, since the next level costs 250 and there are
                // 50 coins. The second click changes nothing.
                Assert.StartsWith("mcGuiBtnUpgrade 4/5", Part(show, "mcGuiBtnUpgrade"));   // 250 for the next level
                player.Click("mcGuiBtnUpgrade");
                Assert.Equal(50, Reg(2));
                Assert.Equal(1, Reg(3));

                // Page 3 is locked, so the first character's page stays shown.
                player.Click("mcGuiBtnCharacter03");
                Assert.Equal(T("STR_UPGRADE_CHARACTER_0"), Text(player.Show(), "mcCharacterName"));
                player.Click("mcBtnStrength");
                show = player.Show();
                // At the top level the price is empty and buying is disabled.
                Assert.Equal("", Text(show, "mcGuiPriceUpgrade"));
                Assert.StartsWith("mcGuiBtnUpgrade 4/5", Part(show, "mcGuiBtnUpgrade"));
                player.Click("mcGuiBtnCharacter02");
                show = player.Show();
                Assert.Equal(T("STR_UPGRADE_CHARACTER_1"), Text(show, "mcCharacterName"));
                Assert.Equal("200", Text(show, "mcGuiPriceUpgrade"));
                Assert.Empty(player.Errors);
            }
        }

        // Job: Back → main menu, Cancel → minigame, Next (and Escape) → the game after a first run, else the minigame
        [Fact]
        public void ShopButtonsLeadOnwards()
        {
            foreach ((string button, int played, string screen) in new[] { ("btnBack", 1, "GuiMainMenu"), ("btnCancel", 1, "GuiMiniGame"),
                ("btnNext", 1, "GuiGame"), ("escape", 0, "GuiMiniGame") })
                using (Player player = Menu())
                {
                    // Register 0 is 1 so that Play opens the shop. It is then set to the case's
                    // value, since the buttons read it when pressed.
                    SetReg(0, 1);
                    player.Click("btnPlay");
                    player.Wait(3f);
                    SetReg(0, played);
                    if (button == "escape")
                        player.Key(button);
                    else
                        player.Click(button);
                    player.Wait(3f);
                    Assert.Equal(screen, player.CurrentScreen);
                }
        }

        // ---- loading screen, saved progress

        // Job: a scene that isn't streamed in yet shows the loader, whose bar follows the streaming, then the scene loads
        [Fact]
        public void LoaderShowsTheStreamingThenLoadsTheScene()
        {
            // Five seconds of streaming makes Play go through the loader.
            using (Player player = new Player("SceneContent", Path.GetTempFileName(), 5f))
            {
                player.Wait(1f);
                player.Click("btnPlay");
                player.Wait(1f);
                Assert.Equal("GuiLoader", player.CurrentScreen);
                string bar1 = Part(player, "mcBarLoading");
                player.Wait(1f);
                string bar2 = Part(player, "mcBarLoading");
                // The bar's line starts with its name and frame/count, so item 1 is the frame.
                int frame1 = int.Parse(bar1.Split(' ', '/')[1]), frame2 = int.Parse(bar2.Split(' ', '/')[1]);
                Assert.InRange(frame1, 1, 99);
                // The second reading must be higher than the first and still below the end of the
                // bar.
                Assert.InRange(frame2, frame1 + 1, 99);
                // About seven seconds have passed against five of streaming, so the scene has
                // loaded.
                player.Wait(4f);
                Assert.Equal("GuiCutscene", player.CurrentScreen);
                Assert.Empty(player.Errors);
            }
        }

        // Job: registers written in one run are read by the next over the same prefs file; a file of another data
        // version starts clean
        [Fact]
        public void SavedProgressSurvivesARestart()
        {
            string prefs = Path.GetTempFileName();
            using (Player player = Menu(prefs))
                SetReg(2, 321);
            using (Player player = Menu(prefs))
                Assert.Equal(321, Reg(2));
            // "S_d" holds the data version, and a different number makes the whole file be
            // dropped. If the text isn't found, Replace does nothing and the assert fails.
            File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\"S_d\": 20", "\"S_d\": 19"));
            using (Player player = Menu(prefs))
                Assert.Equal(0, Reg(2));
        }
    }
}
