using System.IO;
using UnityPlayer;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        // issue 6 job: the player starts on SceneContent and shows the main menu with its localized texts
        [Fact]
        public void BootShowsTheMainMenu()
        {
            using (Player player = new Player("SceneContent", Path.GetTempFileName()))
            {
                player.Wait(3f);
                string show = player.Show();
                Assert.Equal("GuiMainMenu", player.CurrentScreen);
                foreach (string button in new[] { "btnPlay", "btnTrophies", "btnPoster", "btnReset", "mcGuiBtnTrailer" })
                    Assert.Contains(button, show);
                Assert.Contains("\"PLAY\"", show);
                Assert.Empty(player.Errors);
            }
        }
    }
}
