using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Gui;
using Gui.controls;
using Obnotia.Utils;
using UnityEngine;
using UnityPlayer;
using Xunit;
using Player = UnityPlayer.Player;
using static Tests.Play;

namespace Tests
{
    // Parts the game offers but never starts do their job when a caller uses them
    public class UnstartedTests
    {
        // A value of the data's "settings" block changed in the loaded settings, read again by the game.
        static void SetSetting(string key, object value)
        {
            // The nested "settings" block of the loaded data is changed in place.
            Hashtable manifest = GuiManager.instance.loaderManager.settings;
            ((Hashtable)manifest["settings"])[key] = value;
            // ReadData parses the config again against the changed table; without this call the
            // game keeps the old value.
            GameDemo.ReadData(GuiManager.instance.loaderManager.GetStringData("config"), manifest);
        }

        // Job: GuiManager.CallToWebService posts the SOAP InsertMessage to settings.wsUrl; Update logs the finished call
        [Fact]
        public void CallToWebServicePostsTheSoapMessageAndUpdateLogsTheEnd()
        {
            // Port 0 lets the system pick a free port. The probe is stopped so the HttpListener
            // below can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (HttpListener listener = new HttpListener())
            using (Player player = new Player("SceneContent", Path.GetTempFileName()))
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // The wait for a request starts before the call, so it is pending when the post
                // arrives.
                Task<HttpListenerContext> received = listener.GetContextAsync();
                player.Wait(1f);
                SetSetting("wsUrl", "http://127.0.0.1:" + port + "/MessageService.asmx");
                GameDemo.wsUserName = "Hiro";
                GameDemo.wsUserAge = "14";
                GameDemo.wsUserState = "CA";
                GuiManager.instance.CallToWebService();

                // Up to ten seconds for the post to reach the listener.
                Assert.True(received.Wait(10000));
                HttpListenerRequest request = received.Result.Request;
                string body = new StreamReader(request.InputStream).ReadToEnd();
                // Closing the response ends the HTTP call, which Update must see before it logs
                // the completion.
                received.Result.Response.Close();
                Assert.Equal("POST", request.HttpMethod);
                Assert.Equal("/MessageService.asmx", request.Url.AbsolutePath);
                Assert.StartsWith("text/xml", request.ContentType);
                Assert.Contains("<tns:InsertMessage xmlns:tns=\"http://www.messageservice.example/\">", body);
                Assert.Contains("<tns:tag>BH6_ACHIEVEMENTS</tns:tag>", body);
                Assert.Contains("<tns:msgList><tns:string>BigHero6</tns:string><tns:string>Hiro</tns:string><tns:string>14</tns:string>"
                    + "<tns:string>CA</tns:string><tns:string>0</tns:string><tns:string>00000</tns:string>", body);

                // The call does not end within CallToWebService; up to 500 frames about 10 ms
                // apart (about 5 s) give Update time to see it finish.
                for (int i = 0; i < 500 && !player.Log.Contains("Complete call to webservice"); i++)
                {
                    Thread.Sleep(10);
                    player.Frame();
                }
                // The empty "msg error" shows the call ended without an error.
                Assert.Contains("GuiManager::Update() - Complete call to webservice. - (msg error: ).", player.Log);
            }
        }

        // Job: GuiManager.OnAchievementEarned plays the new-trophy effect with its text, which then ends
        [Fact]
        public void AchievementEarnedPlaysTheNewTrophyEffectWithItsText()
        {
            using (Player player = new Player("SceneContent", Path.GetTempFileName()))
            {
                player.Wait(1f);
                // Arguments 2 and 1 give the "Frequent Flyer" trophy at level 1, as the text
                // checked below shows.
                GuiManager.instance.OnAchievementEarned(2, 1);
                player.Wait(0.5f);
                Assert.Contains("\"Trophy earned: Frequent Flyer (level 1)\"", player.Show());
                // Two more seconds let the effect end and its clip leave the display.
                player.Wait(2f);
                Assert.DoesNotContain("mcGuiPopupsNewtrophy", player.Show());
                Assert.Empty(player.Errors);
            }
        }

        // Job: GameDemo's web service registration, saved in one session, read back at the next start (GuiManager inits
        // it when the data is loaded); the registration is on only when it was saved on and the settings enable the web
        // service.
        [Fact]
        public void WebServicesRegistrationSurvivesARestart()
        {
            // Both players use this prefs file, so the second start reads what the first one
            // saved.
            string prefs = Path.GetTempFileName();
            using (Player player = new Player("SceneContent", prefs))
            {
                player.Wait(1f);
                GameDemo.wsUserName = "Hiro";
                GameDemo.wsUserAge = "14";
                GameDemo.wsUserState = "CA";
                GameDemo.SaveWebServicesRegistration(true);
            }
            using (Player player = new Player("SceneContent", prefs))
            {
                player.Wait(1f);
                Assert.Equal(new[] { "Hiro", "14", "CA" }, new[] { GameDemo.wsUserName, GameDemo.wsUserAge, GameDemo.wsUserState });
                Assert.False(GameDemo.wsRegisterEnabled);   // the data disables the web service
                // The web service is enabled in the settings and registration is inited again from
                // the saved value, which turns it on.
                SetSetting("wsEnabled", 1f);
                GameDemo.InitWebServicesRegistration();
                Assert.True(GameDemo.wsRegisterEnabled);
                // Saving the registration off turns it off but keeps the saved user data.
                GameDemo.SaveWebServicesRegistration(false);
                GameDemo.InitWebServicesRegistration();
                Assert.False(GameDemo.wsRegisterEnabled);
                Assert.Equal("Hiro", GameDemo.wsUserName);
            }
        }

        // Job: GameDemo.ShowHitResultMessage, OnTutorialCreated (ends the bottom effect, calls its callback),
        // GetPlayerHealthFactor
        [Fact]
        public void GameDemoShowsHitMessagesEndsThemForTutorialsAndGivesThePlayerHealth()
        {
            // SceneGame provides the GuiGame with its GameDemo.
            using (Player player = new Player("SceneGame", Path.GetTempFileName()))
            {
                player.Wait(1f);
                GameDemo game = GuiGame.instance.game;
                game.ShowHitResultMessage("STR_MSG_READY", false);
                player.Wait(0.2f);
                string show = player.Show();
                Assert.Contains("[gui_txt_screen_message03]", show);
                Assert.Contains("\"READY?\"", show);

                ClipEffect ended = null;
                // The callback records the effect it is given, so the test can check that
                // OnTutorialCreated ended this one.
                ClipEffect efx = game.SetClipEffect("Swf/bh6_gui_elements.swf:mcGuiMessages", GameDemo.CLIP_EFX_RIGHT_BOTTOM, 1, e => ended = e);
                game.OnTutorialCreated();
                // No frame passes between the call and this check, so the effect must end at once.
                Assert.Same(efx, ended);
                player.Wait(0.1f);
                Assert.DoesNotContain("[mcGuiMessages]", player.Show());

                Assert.Equal(1f, game.GetPlayerHealthFactor(0));
                // Health at a quarter of PlayerData.health gives a factor of 0.25; full health
                // gave 1.
                game.level.player.SetHealth(PlayerData.health * 0.25f);
                Assert.Equal(0.25f, game.GetPlayerHealthFactor(0));
                Assert.Empty(player.Errors);
            }
        }

        // Job: GuiPopupDialog, opened as the other popups are, shows its face and text; with a time it closes by itself,
        // without one the skip hint shows and Escape closes it; without a callback it closes all the same. Its text
        // control changed to another clip shows the text there.
        [Fact]
        public void PopupDialogShowsTheFaceAndTextAndClosesAfterItsTime()
        {
            using (Player player = new Player("SceneContent", Path.GetTempFileName()))
            {
                player.Wait(3f);
                GuiScreen menu = GuiManager.instance.currentScreen;
                int calls = 0;
                menu.AddPopup(typeof(GuiPopupDialog), "Swf/bh6_gui_elements.swf:mcGuiPopupDialog" + GameDemo.settings.suffixHebrew);
                ((GuiPopupDialog)menu.popup).SetMessageData("baymax", "STR_CUTSCENE_1_2", 1000f, () => calls++);
                player.Wait(0.8f);
                string show = player.Show();
                Assert.Contains("[gui_dialogue_face] 2/6 label=baymax", show);
                Assert.Contains("\"My armor was not designed for combat. It may need some upgrades.\"", show);
                Assert.DoesNotContain("Press ESC", show);
                Assert.Equal(0, calls);
                GuiText2 info = menu.popup.GetControl<GuiText2>("mcInfoDialogue");
                // The new clip takes over the text already shown.
                info.ChangeClip("gui_txt_dialog_spacebar");
                Assert.Contains("[gui_txt_dialog_spacebar] 1/1\ntxtInfo \"My armor", Part(player, "mcInfoDialogue"));
                info.SetText("STR_CUTSCENE_1_1");
                Assert.Contains(GuiManager.instance.GetText("STR_CUTSCENE_1_1"), Part(player, "mcInfoDialogue"));
                player.Wait(0.8f);
                Assert.Equal(1, calls);
                Assert.Null(menu.popup);

                menu.AddPopup(typeof(GuiPopupDialog), "Swf/bh6_gui_elements.swf:mcGuiPopupDialog" + GameDemo.settings.suffixHebrew);
                ((GuiPopupDialog)menu.popup).SetMessageData("hiro", "STR_CUTSCENE_1_1", 0f, () => calls++);
                player.Wait(3f);
                Assert.Contains("\"Press ESC to continue\"", player.Show());
                Assert.Equal(1, calls);
                player.Key("escape");
                player.Wait(0.5f);
                Assert.Equal(2, calls);
                Assert.Null(menu.popup);

                menu.AddPopup(typeof(GuiPopupDialog), "Swf/bh6_gui_elements.swf:mcGuiPopupDialog" + GameDemo.settings.suffixHebrew);
                ((GuiPopupDialog)menu.popup).SetMessageData("hiro", "STR_CUTSCENE_1_1", 1000f, null);
                player.Wait(2f);
                Assert.Null(menu.popup);
                Assert.Empty(player.Errors);
            }
        }

        // Job: the AudioManager freed (GuiManager.OnDestroy) and created again is a new one that plays
        [Fact]
        public void AudioManagerCreatedAgainAfterFreePlays()
        {
            using (Player player = new Player("SceneContent", Path.GetTempFileName()))
            {
                player.Wait(1f);
                // The freed manager is replaced by a new one on the same GuiManager object, and
                // PlaySound must give a result.
                AudioManager.instance.Free();
                AudioManager.Create(GuiManager.instance.gameObject, GameDemo.settings.soundsData);
                Assert.NotNull(AudioManager.instance.PlaySound(AudioManager.SND_BTN, AudioManager.DEFAULT_FADE_TIME));
            }
        }

        // Job: GuiPopupMinigame, opened as the other popups are: Continue loads the next game scene (level index
        // back to 0)
        [Fact]
        public void PopupMinigameContinueLoadsTheNextGameScene()
        {
            using (Player player = new Player("SceneMinigame", Path.GetTempFileName()))
            {
                player.Wait(1f);
                // A nonzero level index lets the test see Continue reset it.
                GameDemo.indexLevel = 3;
                GuiGame.instance.AddPopup(typeof(GuiPopupMinigame), "Swf/bh6_gui_elements.swf:mcGuiPopupMinigame" + GameDemo.settings.suffixHebrew);
                player.Wait(1f);
                Assert.True(player.Click("btnContinue"));
                player.Wait(2f);
                Assert.Equal("GuiGame", player.CurrentScreen);
                Assert.Equal(0, GameDemo.indexLevel);
                Assert.Empty(player.Errors);
            }
        }

        // Job: SPanel keeps the last lines written and draws them in OnGUI; the selector never gives the same index twice
        // in a row (a pool of two takes its own branch), and Rewind gives the last one again.
        [Fact]
        public void PanelKeepsTheLastLinesAndIndexSelectorNeverRepeats()
        {
            // The panel has room for two lines, so the third write drops "one".
            SPanel panel = new SPanel(0, 0, 200, 2, "STATS");
            foreach (string line in new[] { "one", "two", "three" })
                panel.Write(line);
            Assert.Equal("two\nthree\n", Field<string>(panel, "m_message"));
            int fontSize = GUI.skin.label.fontSize;
            // OnGUI must leave the shared label font size as it found it.
            panel.OnGUI();
            Assert.Equal(fontSize, GUI.skin.label.fontSize);

            SRandomSelectorInt selector = SCommon.CreateIndexSelector(4);
            int last = selector.GetNext();
            bool[] seen = new bool[4];
            // Over 200 draws from four indices, each draw must differ from the one before, and
            // every index must appear.
            for (int i = 0; i < 200; i++)
            {
                int next = selector.GetNext();
                Assert.NotEqual(last, next);
                seen[next] = true;
                last = next;
            }
            Assert.DoesNotContain(false, seen);
            // After Rewind, the next draw gives the last index again.
            selector.Rewind();
            Assert.Equal(last, selector.GetNext());
            SRandomSelectorInt two = SCommon.CreateIndexSelector(2);
            // A pool of two must alternate.
            Assert.NotEqual(two.GetNext(), two.GetNext());
        }

        // Job: components a scene would carry (ScrollingScript, SceneTestManager, NewBehaviourScript), attached as the
        // player's `add TYPE OBJECT` does.
        [Fact]
        public void SceneComponentsRunWhenAttached()
        {
            using (Player player = new Player("SceneContent", Path.GetTempFileName()))
            {
                // The camera is moved before the tester starts, so the tester records this
                // position.
                GameObject.Find("MainCamera").transform.position = new Vector3(1f, 2f, 3f);
                player.Add("Renderer", "Plane");
                player.Add("ScrollingScript", "Plane");
                Component tester = player.Add("SceneTestManager", "Tester");
                player.Add("NewBehaviourScript", "Empty");
                player.Wait(1f);
                Vector2 offset = GameObject.Find("Plane").renderer.material.mainTextureOffset;
                // The offset grows by 0.9 per second of Time.time; the lower bound allows for one
                // 0.02 s frame of lag.
                Assert.InRange(offset.x, 0.9f * (Time.time - 0.02f), 0.9f * Time.time);
                // The y offset moves by the same amount as x, in the opposite direction.
                Assert.Equal(-offset.x, offset.y);
                Assert.Equal(new Vector3(1f, 2f, 3f), Field<Vector3>(tester, "m_cameraPosition"));
                Assert.Empty(player.Exceptions);
            }
        }
    }
}
