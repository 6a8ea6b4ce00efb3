/*
 * Hosts one GameDemo session inside a GUI screen and routes the screen's update, keyboard, render
 * and free calls to the game and its HUD. Three empty canvas clips are stacked on the screen clip
 * for the game, the effects and the HUD, and the effect manager draws on the middle one. Leaving
 * the game is deferred: RemoveGame only records the target, and the next Update performs the scene
 * load and then freezes the screen. The static instance points at the most recently constructed
 * screen until Free clears it.
 */
using Obnotia;
using pumpkin.swf;
using pumpkin.display;
using Gui.controls;
using UnityEngine;
using Game;

namespace Gui
{
    public class GuiGame : GuiScreen
    {
        public GameDemo game { get { return m_game; } }
        public static GuiGame instance = null;

        protected GameDemo m_game;

        protected MovieClip m_canvasGame;
        protected MovieClip m_canvasEffects;
        protected MovieClip m_canvasHud;

        protected bool m_deleteGame;
        protected bool m_endTransition;
        protected int m_nextScreen;
        protected string m_nextScene;

        protected ClipEffectManager m_effectManager;

        public MovieClip canvasGame { get { return m_canvasGame; } }
        public ClipEffectManager effectManager { get { return m_effectManager; } }

        public static bool enableFirstHelp = true;

        public GuiGame(string nameClip, string nameClipHud, bool bonus = false)
            : base(nameClip)
        {

            instance = this;
            m_endTransition = false;

            m_deleteGame = false;
            m_nextScreen = -1;
            m_nextScene = "";
            skipKeyCode = KeyCode.None;

            // The canvases are added in this order, so in the display list the effects sit above
            // the game canvas and the HUD canvas sits above both.
            m_canvasGame = new MovieClip("Swf/bh6_gui_content.swf:mcEmpty");
            m_canvasEffects = new MovieClip("Swf/bh6_gui_content.swf:mcEmpty");
            m_canvasHud = new MovieClip("Swf/bh6_gui_content.swf:mcEmpty");
            clip.addChild(m_canvasGame);
            clip.addChild(m_canvasEffects);
            clip.addChild(m_canvasHud);

            m_effectManager = new ClipEffectManager(m_canvasEffects);

            m_game = null;                        
            // CreateGame is virtual and runs only after the canvases exist, because GameDemo
            // receives the game and HUD canvases.
            CreateGame(nameClipHud);                                          
        }

        /// <summary>
        /// This only records the destination. The LoadScene call happens on the next Update, so the
        /// caller's current frame finishes with the game still alive.
        /// </summary>
        public void RemoveGame(string nextSceneName, int nextIdScreen)
        {
            m_deleteGame = true;
            m_nextScreen = nextIdScreen;
            m_nextScene = nextSceneName;
        }

        protected virtual void CreateGame(string nameClipHud)
        {
            m_game = new GameDemo(m_canvasGame, m_canvasHud, nameClipHud);

            // The static flag is reset for each newly created game.
            enableFirstHelp = true;
        }

        public void OnPause(bool pause)
        {
            if (m_game != null)
                m_game.OnPause(pause);
        }

        public override bool HandleKeyboardEvents()
        {
            bool result = base.HandleKeyboardEvents();
            // The HUD only sees keys that the base screen did not consume.
            if (!result && m_game != null)
                result = m_game.hud.HandleKeyboardEvents();
            return result;
        }

        public override void Update(float dt)
        {
            // This is set once the scene load is issued, and from then on nothing updates, so the
            // load is never requested twice.
            if (m_endTransition)
                return;

            if (m_deleteGame)
            {
                m_deleteGame = false;
                m_endTransition = true;

                GuiManager.instance.LoadScene(m_nextScene, m_nextScreen);
                return;
            }

            // While any popup is shown, such as the pause popup the HUD opens, the game simulation
            // stops, but the effects and the base screen keep updating.
            if (m_popup == null && m_game != null)
            {
                m_game.Update(dt);
            }

            m_effectManager.Update(dt);

            base.Update(dt);
        }

        public override void OnPreRender()
        {
            if (m_game != null)
            {
                m_game.hud.OnPreRender();
            }

            if (m_popup != null)
            {
                m_popup.OnPreRender();
            }
        }

        public override void OnGUI()
        {
            if (m_game != null)
            {
                m_game.hud.OnGUI();
            }
        }

        public override void Free()
        {
            // Teardown goes popup first, then the game, the effect manager and the canvases, with
            // base.Free last and the static instance cleared at the very end.
            DropPopup();

            if (m_game != null)
            {
                m_game.Free();
                m_game = null;
            }

            m_effectManager.Free();
            m_effectManager = null;

            clip.removeChild(m_canvasGame);
            clip.removeChild(m_canvasEffects);
            clip.removeChild(m_canvasHud);
            m_canvasGame = null;
            m_canvasEffects = null;
            m_canvasHud = null;

            base.Free();
            instance = null;
        }
    }
}
