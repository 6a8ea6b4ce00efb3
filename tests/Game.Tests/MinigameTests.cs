using System.IO;
using System.Linq;
using Minigame;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Tests
{
    // The Baymax minigame (SceneMinigame) from the intro to each of its ends, through the player's drags and
    // clicks.
    public class MinigameTests
    {
        // piece ids as MiniGameDemo.GuiPieces names them; MiniGameData.pieces[id].order is the order to place them in
        static readonly string[] Pieces = { "head", "arm_l", "arm_r", "leg_r", "leg_l", "body_up", "body_middle", "body_down" };

        /// <summary>
        /// Ids are indexes into Pieces, so Pieces must list the names in the same index order as
        /// MiniGameData.pieces; the sort then turns each id's order value into the drop sequence.
        /// </summary>
        internal static string[] InOrder()
        {
            return Enumerable.Range(0, Pieces.Length).OrderBy(id => MiniGameData.pieces[id].order).Select(id => Pieces[id]).ToArray();
        }

        // The intro message plays, Baymax appears, then the pieces show and the timer runs.
        internal static Player StartMinigame(string prefs = null)
        {
            // Each run gets a fresh temporary prefs file unless one is passed in, so no saved
            // state carries over from another test.
            Player player = new Player("SceneMinigame", prefs ?? Path.GetTempFileName());
            // The head piece appearing marks the end of the intro. The result is not checked here;
            // a later Drop fails its assert if the pieces never came.
            Play.Until(player, () => GameObject.Find("pf_gui_selectpiece_head(Clone)") != null, 10f);
            return player;
        }

        // Drags the piece onto Baymax's centre (+dx pixels): the blank placeholder model has every bone, so every
        // target, there.
        internal static void Drop(Player player, string piece, float dx = 0f)
        {
            // Drag takes screen pixels, so Baymax's world centre is projected through the main
            // camera first.
            Vector3 centre = Camera.main.WorldToScreenPoint(new Vector3(MiniGameData.centerX, MiniGameData.centerY, 0f));
            Assert.True(player.Drag("pf_gui_selectpiece_" + piece + "(Clone)", centre.x + dx, centre.y));
        }

        static string Text(string id)
        {
            return Gui.GuiManager.instance.GetText(id);
        }

        // Job: the intro messages end, then Baymax appears, then the pieces show and the timer starts
        [Fact]
        public void TheIntroMessageEndsThenBaymaxAppearsThenTheTimerRuns()
        {
            // Built by hand rather than with StartMinigame, because the checks below must run
            // before the pieces show.
            using (Player player = new Player("SceneMinigame", Path.GetTempFileName()))
            {
                // The timeline: at 1 s only the intro text, at 3.5 s Baymax appearing with no
                // pieces and the timer still at its start text, at 5.5 s the pieces with the timer
                // counting.
                player.Wait(1f);
                string show = player.Show();
                Assert.Contains(Text("STR_MINIGAME_INTRO1"), show);
                Assert.Contains(Text("STR_MINIGAME_INTRO3"), show);
                Assert.DoesNotContain("pf_baymax_2d_animation_appear", player.Objects());
                player.Wait(2.5f);
                Assert.Contains("pf_baymax_2d_animation_appear", player.Objects());
                Assert.Null(GameObject.Find("pf_gui_selectpiece_head(Clone)"));
                Assert.Contains("txtInfo \"30\"", player.Show());
                player.Wait(2f);
                Assert.DoesNotContain("pf_baymax_2d_animation_appear", player.Objects());
                Assert.NotNull(GameObject.Find("pf_gui_selectpiece_head(Clone)"));
                Assert.DoesNotContain("txtInfo \"30\"", player.Show());
                Assert.Empty(player.Errors);
            }
        }

        // Job: all eight in order win: the win popup, the frenzy flag for the next run (used there: FriendsBossTests),
        // Continue → SceneGame
        [Fact]
        public void AllPiecesInOrderWinTheArmorPopupAndFrenzyThenContinueGoesToTheGame()
        {
            using (Player player = StartMinigame())
            {
                foreach (string piece in InOrder())
                    Drop(player, piece);
                player.Wait(9f);
                Assert.Contains("[mcGuiPopupMinigameWin] 57/", player.Show());
                // A static flag, so it outlives this scene and is read by the next SceneGame run.
                Assert.True(Game.PlayerEndless.initFlagFrenzyMode);
                player.Click("btnContinue");
                player.Wait(2f);
                Assert.Equal("GuiGame", player.CurrentScreen);
                Assert.Empty(player.Errors);
            }
        }

        // Job: pieces out of order: the lose message, then SceneGame without the frenzy flag
        [Fact]
        public void PiecesOutOfOrderShowTheLoseMessageThenGoToTheGame()
        {
            using (Player player = StartMinigame())
            {
                // Reversed, the first drop is already out of order.
                foreach (string piece in InOrder().Reverse())
                    Drop(player, piece);
                player.Wait(3f);
                Assert.Contains(Text("STR_MINIGAME_YOU_LOSE2"), player.Show());
                // The lose message holds for a while; the scene changes only later, between 3 s
                // and 8 s after the last drop.
                Assert.NotEqual("GuiGame", player.CurrentScreen);
                player.Wait(5f);
                Assert.Equal("GuiGame", player.CurrentScreen);
                Assert.False(Game.PlayerEndless.initFlagFrenzyMode);
                Assert.Empty(player.Errors);
            }
        }

        // Job: the timer at 0: the time-out message (the pieces gone), then SceneGame
        [Fact]
        public void TimerAtZeroShowsTheTimeOutMessageThenGoesToTheGame()
        {
            using (Player player = StartMinigame())
            {
                // MiniGameData.time is in seconds here, while hintTime below is in milliseconds
                // and divided by 1000.
                player.Wait(MiniGameData.time + 1.5f);
                Assert.Contains(Text("STR_MINIGAME_YOU_LOSE"), player.Show());
                Assert.Null(GameObject.Find("pf_gui_selectpiece_head(Clone)"));
                player.Wait(3f);
                Assert.Equal("GuiGame", player.CurrentScreen);
                Assert.Empty(player.Errors);
            }
        }

        // Job: Skip goes to SceneGame at once
        [Fact]
        public void SkipGoesToTheGameAtOnce()
        {
            using (Player player = StartMinigame())
            {
                Assert.True(player.Click("btnSkip"));
                player.Wait(1f);
                Assert.Equal("GuiGame", player.CurrentScreen);
                Assert.Empty(player.Errors);
            }
        }

        // Rule (the drag job): a drop just outside the radius sends the piece back to its place; just inside, it snaps
        // on and the body model changes with the parts placed.
        [Fact]
        public void ADropSnapsWithinTheRadiusAndReturnsOutside()
        {
            using (Player player = StartMinigame())
            {
                // The first piece in order, so the snap inside the radius also counts as a right
                // drop.
                string piece = InOrder()[0];
                GameObject drag = GameObject.Find("pf_gui_selectpiece_" + piece + "(Clone)");
                Vector3 home = drag.transform.position;
                // The offset is along x only, so the distance from the centre equals dx: radius +
                // 5 lies outside and radius - 5 inside.
                Drop(player, piece, MiniGameData.radiusTarget + 5f);
                // A rejected drop puts the piece back on its exact start position.
                Assert.Equal(home, drag.transform.position);
                // body_00 is the blank model; it stays while nothing is placed.
                Assert.NotNull(GameObject.Find("pf_bymax_2d_body_00(Clone)"));
                Drop(player, piece, MiniGameData.radiusTarget - 5f);
                Assert.Null(GameObject.Find("pf_gui_selectpiece_" + piece + "(Clone)"));
                // A snapped piece replaces body_00 with another numbered body model.
                Assert.Null(GameObject.Find("pf_bymax_2d_body_00(Clone)"));
                Assert.Contains("pf_bymax_2d_body_0", player.Objects());
            }
        }

        // Job: the hint lights the HUD slot where the next expected piece lies, hint_time after the start and again after
        // each drop in the right order; after a drop out of order it no longer comes.
        [Fact]
        public void TheHintShowsTheNextPiecesSlotAfterHintTime()
        {
            using (Player player = StartMinigame())
            {
                string[] order = InOrder();
                // With hintTime 5000 ms, the first check is at 4.5 s and the hint is lit by 5.5 s.
                player.Wait(MiniGameData.hintTime / 1000f - 0.5f);
                Assert.DoesNotContain("mcGuiSlotOver", player.Show());
                player.Wait(1f);
                Assert.Equal(new[] { Slot(order[0]) }, Lit(player));
                Drop(player, order[0]);
                // A right drop restarts the hint delay, so the next wait is a full hintTime plus a
                // margin.
                player.Wait(MiniGameData.hintTime / 1000f + 0.5f);
                Assert.Equal(new[] { Slot(order[1]) }, Lit(player));
                // order[2] skips order[1], so this drop is out of order and no further hint may
                // come.
                Drop(player, order[2]);
                player.Wait(MiniGameData.hintTime / 1000f + 0.5f);
                Assert.Empty(Lit(player));
            }
        }

        // The HUD slot (mcGuiSlotOver01..08) of the data position the piece was shuffled to.
        static string Slot(string piece)
        {
            Vector3 p = GameObject.Find("pf_gui_selectpiece_" + piece + "(Clone)").transform.position;
            // Matches the piece's shuffled position to a data position by exact float equality, so
            // pieces must sit exactly on their data x and y. Slots are 1-based: index 0 gives
            // mcGuiSlotOver01. No match gives index -1, which yields mcGuiSlotOver00.
            return "mcGuiSlotOver0" + (MiniGameData.pieces.FindIndex(d => d.x == p.x && d.y == p.y) + 1);
        }

        static string[] Lit(Player player)
        {
            // Only lit slots appear in Show(); the first word of each line is the object name.
            return player.Show().Split('\n').Select(line => line.Trim()).Where(line => line.StartsWith("mcGuiSlotOver")).Select(line => line.Split(' ')[0]).ToArray();
        }
    }
}
