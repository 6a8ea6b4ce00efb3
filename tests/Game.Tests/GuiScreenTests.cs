using System.IO;
using pumpkin.display;
using UnityPlayer;
using Xunit;

namespace Tests
{
    // The screens' state machine (GuiScreen): intro to the main frame, buttons, outro, OnLastFrame
    public class GuiScreenTests
    {
        /// <summary>
        /// The clip is taken once, so later asserts keep following the menu's clip even after the
        /// current screen has changed to another one.
        /// </summary>
        static MovieClip ScreenClip()
        {
            return Gui.GuiManager.instance.currentScreen.clip;
        }

        // Job: the main menu plays its intro to its main frame (15) and stays there, a click on btnTrophies plays the
        // outro to the last frame, and OnLastFrame opens the trophies screen
        [Fact]
        public void MainMenuIntroClickOutroOpensTrophies()
        {
            using (Player player = new Player("SceneContent", Path.GetTempFileName()))
            {
                // Two seconds is enough for the intro to reach the main frame 15, where the clip
                // stops.
                player.Wait(2f);
                MovieClip menu = ScreenClip();
                Assert.Equal(15, menu.currentFrame);
                Assert.True(player.Click("btnTrophies"));
                // 0.2 s after the click the clip is partway through the outro, between the main
                // frame and the last frame 30.
                player.Wait(0.2f);
                Assert.InRange(menu.currentFrame, 16, 29);
                player.Wait(2f);
                Assert.Equal(30, menu.currentFrame);
                // By the time the held menu clip sits on frame 30, OnLastFrame has already
                // replaced it with the trophies screen.
                Assert.Equal("GuiTrophies", player.CurrentScreen);
                Assert.Empty(player.Errors);
            }
        }

        // Rule: clicks and the skip key do nothing before the main frame; at the main frame the skip key presses Play
        // (OnPressSkipScreen); a click during the outro doesn't change the button that ends the screen
        [Fact]
        public void InputCountsOnlyAtTheMainFrame()
        {
            using (Player player = new Player("SceneContent", Path.GetTempFileName()))
            {
                // 0.4 s is still inside the intro (frames 2-14), so the click below must not end
                // the screen. Click returns true only because the button exists.
                player.Wait(0.4f);
                MovieClip menu = ScreenClip();
                Assert.InRange(menu.currentFrame, 2, 14);
                Assert.True(player.Click("btnTrophies"));
                player.Key("space");
                player.Wait(1.5f);
                Assert.Equal(15, menu.currentFrame);
                // Space at the main frame presses Play. The click that follows falls in the outro,
                // so the screen still ends on the cutscene and not on the trophies.
                player.Key("space");
                Assert.True(player.Click("btnTrophies"));
                player.Wait(2f);
                Assert.Equal("GuiCutscene", player.CurrentScreen);
            }
        }

        // Rule: a pause stops the intro and the end of the pause plays it on; at the main frame the end of a pause
        // doesn't play the clip
        [Fact]
        public void PauseHoldsTransitionsOnly()
        {
            using (Player player = new Player("SceneContent", Path.GetTempFileName()))
            {
                player.Wait(0.4f);
                // SetPause belongs to the screen, so the screen is held here and not just its
                // clip.
                Gui.GuiScreen menu = Gui.GuiManager.instance.currentScreen;
                int frame = menu.clip.currentFrame;
                menu.SetPause(true);
                player.Wait(0.5f);
                Assert.Equal(frame, menu.clip.currentFrame);
                menu.SetPause(false);
                player.Wait(1f);
                Assert.Equal(15, menu.clip.currentFrame);
                // A pause and unpause at the main frame must leave the clip on 15 and not start
                // the outro.
                menu.SetPause(true);
                menu.SetPause(false);
                player.Wait(0.5f);
                Assert.Equal(15, menu.clip.currentFrame);
            }
        }
    }
}
