using System.IO;
using Gui;
using pumpkin.display;
using UnityEngine;
using UnityPlayer;
using Xunit;
using Player = UnityPlayer.Player;
using static Tests.Play;

namespace Tests
{
    public class StartTests
    {
        // Job: the player starts on SceneContent and shows the main menu with its localized texts
        [Fact]
        public void BootShowsTheMainMenu()
        {
            using (Player player = new Player("SceneContent", Path.GetTempFileName()))
            {
                // Three seconds let loading finish before the menu is inspected.
                player.Wait(3f);
                string show = player.Show();
                Assert.Equal("GuiMainMenu", player.CurrentScreen);
                foreach (string button in new[] { "btnPlay", "btnTrophies", "btnPoster", "btnReset", "mcGuiBtnTrailer" })
                    Assert.Contains(button, show);
                Assert.Contains("\"PLAY\"", show);

                // a resized window scales the screens by the smaller ratio (the aspect kept) and the stage by the ratios
                MovieClip canvas = Field<MovieClip>(GuiManager.instance, "m_canvasScreen");
                Screen.SetResolution(2048, 1600, false);
                // One frame lets the new resolution reach the canvas and the stage.
                player.Frame();
                Assert.Equal(2f, canvas.scaleX);
                Screen.SetResolution(800, 600, false);
                player.Frame();
                // At 800x600 the stage's width ratio and the canvas's smaller ratio are both
                // 0.78125, so the height ratio is no smaller than the width ratio here.
                Assert.Equal(0.78125f, MovieClipOverlayCameraBehaviour.instance.stageScale.x);
                Assert.Equal(0.78125f, canvas.scaleY);
                Assert.Empty(player.Errors);
            }
        }
    }
}
