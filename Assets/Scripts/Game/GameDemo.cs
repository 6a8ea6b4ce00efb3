/*
 * Runs one game session: the constructor hangs the HUD clip on the HUD canvas, creates the actor
 * list and an endless level, and raises the stored highest level played. Each frame, Update frees
 * actors flagged for deletion, flags range-controlled actors left far behind the player, updates
 * the rest, and then updates the HUD and the level. Two on-screen message slots, bottom-right and
 * center, are shared by weight through SetClipEffect. OnEndEffect clears a slot and fires its
 * stored callback once. Static fields hold the shared GameData, which ReadData must set before
 * anything reads it, and the web-service registration values kept through SStorage.
 */
namespace Game {
    using System.Collections.Generic;
    using pumpkin.display;
    using pumpkin.events;
    using Obnotia.Modules;
    using Obnotia.Core;
    using Gui;
    using Obnotia.Utils;
    using UnityEngine;

    public class GameDemo : Obnotia.Game.SGame {
        /// <summary>
        /// Actor type flags are distinct powers of two, so they can be OR-ed into masks, e.g. ENEMY
        /// | OBSTACLE = 6 as used by LevelEndless.DisappearAllObjects.
        /// </summary>
        public const uint TYPE_OBJ_PLAYER = 1;
        public const uint TYPE_OBJ_ENEMY = 2;
        public const uint TYPE_OBJ_OBSTACLE = 4;
        public const uint TYPE_OBJ_ITEM = 8;
        public const uint TYPE_OBJ_BULLET = 16;
        public const uint TYPE_OBJ_WEAPON = 32;
        public const uint TYPE_OBJ_BOSS = 64;
        public const uint TYPE_OBJ_FRIEND = 128;

        public const string SCENE_GAME = "SceneGame";

        public const string WS_USER_NAME        = "ws_username";
        public const string WS_USER_AGE         = "ws_userage";
        public const string WS_USER_STATE       = "ws_userstate";
        public const string WS_REGISTER_ENABLED = "ws_registerenabled";

        public const int CLIP_EFX_RIGHT_BOTTOM = 1;
        public const int CLIP_EFX_CENTER = 2;

        public static int TOTAL_TUTORIALS = 6;
        public static float NEAR_PLAYER_DEPTH = 60;

        public static GameData settings {
            get { return m_data; }
        }

        public GuiHud hud {
            get { return m_hud; }
        }

        public Level level {
            get { return m_level; }
        }

        public List<GameActor> actors {
            get { return m_actors; }
        }

        public static int indexScene = 0;
        public static int indexLevel = 0;
        public static int scoreBonus = 0;
        public static bool wsRegisterEnabled = false;
        // Achievements XML.-
        public static string wsUserName = "Alex";
        public static string wsUserAge = "35";
        public static string wsUserState = "CA";
        public static string wsAchievements = "00000";

        protected static GameData m_data = null;
        protected GuiHud m_hud;
        protected MovieClip m_canvasHud;
        protected Level m_level;
        protected List<GameActor> m_actors;
        protected ClipEffect m_clipEfxLeft, m_clipEfxCenter;
        protected ClipEffect.CallbackEffect m_clipEfxLeftCallback, m_clipEfxCenterCallback;

        public GameDemo(MovieClip canvas, MovieClip canvasHud, string nameClipHud) {
            m_canvasHud = canvasHud;
            m_hud = new GuiHud(nameClipHud);
            m_canvasHud.addChild(m_hud.clip);

            // Both effect slots start empty, so the first SetClipEffect call on either slot always
            // creates its effect.
            m_clipEfxLeft = m_clipEfxCenter = null;
            m_clipEfxLeftCallback = m_clipEfxCenterCallback = null;

            scoreBonus = 0;
            
            // The HUD, HUD canvas and actor list are set before the level is built because the
            // LevelEndless constructor can reach SetClipEffect, which reads m_hud and m_canvasHud.
            m_actors = new List<GameActor>();
            m_level = new LevelEndless(this);
            
            // Only raises the register: with indexLevel 2 the value 3 is written only when the
            // stored value is below 3.
            if (Stats.instance.GetRegister(Stats.REG_MAX_LEVEL_PLAYED) < indexLevel + 1) {
                Stats.instance.SetRegister(Stats.REG_MAX_LEVEL_PLAYED, indexLevel + 1);
            }
        }

        public static string GetNextSceneName() {
            // The returned scene name is fixed; only indexScene varies, becoming 0 when the random
            // value is below 60 and 1 otherwise.
            indexScene = SCommon.GetRandom(0, 100) < 60 ? 0 : 1;
            return SCENE_GAME;
        }

        public void AddActor(GameActor actor) {
            m_actors.Add(actor);
        }

        public static void InitWebServicesRegistration() {
            // Registration counts as enabled only when web services are enabled in settings and a
            // nonzero flag was stored; absent stored values replace the default name, age and
            // state with empty strings.
            wsRegisterEnabled   = m_data.wsEnabled ? SStorage.LoadInt(WS_REGISTER_ENABLED, 0) != 0 : false;
            wsUserName          = SStorage.LoadString(WS_USER_NAME, "");
            wsUserAge           = SStorage.LoadString(WS_USER_AGE, "");
            wsUserState         = SStorage.LoadString(WS_USER_STATE, "");
        }

        /// <summary>
        /// When registration is turned off only the flag is written as 0; previously saved name,
        /// age and state stay in storage.
        /// </summary>
        public static void SaveWebServicesRegistration(bool registerOn) {
            wsRegisterEnabled = registerOn;
            if (wsRegisterEnabled) {
                SStorage.SaveInt(WS_REGISTER_ENABLED, 1);
                SStorage.SaveString(WS_USER_NAME, wsUserName);
                SStorage.SaveString(WS_USER_AGE, wsUserAge);
                SStorage.SaveString(WS_USER_STATE, wsUserState);
            } else {
                SStorage.SaveInt(WS_REGISTER_ENABLED, 0);
            }
        }

        public static void ReadData(string stringData, System.Collections.Hashtable settings) {
            m_data = new GameData(stringData, settings);
        }

        public float GetPlayerHealthFactor(int idPlayer) {
            if (m_level.player != null) {
                // Health as a fraction of PlayerData.health, or 0 when the level has no player.
                return m_level.player.GetHealth() / PlayerData.health;
            }
            return 0;
        }

        public void ShowHitResultMessage(string idMsg, bool positiveResult = true) {
            // Weight 0 means this message can replace the bottom-right effect only if that effect
            // also has weight 0 or less; otherwise SetClipEffect returns null and nothing is
            // shown.
            ClipEffect efx = SetClipEffect("Swf/bh6_gui_elements.swf:mcGuiMessages", CLIP_EFX_RIGHT_BOTTOM, 0);
            if (efx != null) {
                efx.AddGuiControl("text_2", "mcGuiMessage", positiveResult ? "gui_txt_screen_message01" : "gui_txt_screen_message03", idMsg);
            }
        }

        /// <summary>
        /// Each slot holds at most one effect, and a new request wins when its weight is at least
        /// the current one's. For example, if the center slot holds weight 10, a weight 10 request
        /// marks the old effect for deletion and creates the new one, while a weight 1 request
        /// returns null. A replaced effect's callback is overwritten without being called, and its
        /// later end no longer matches the slot in OnEndEffect. The bottom-right slot is used only
        /// while the HUD has no popup, and center effects are parented to the HUD canvas.
        /// </summary>
        public ClipEffect SetClipEffect(string nameClip, int type, int weight = 1, ClipEffect.CallbackEffect onEndAnimation = null) {
            ClipEffect returnedEffect = null;
            switch (type) {
                case CLIP_EFX_RIGHT_BOTTOM:
                    if (m_hud.popup == null) {
                        if (m_clipEfxLeft != null && weight >= m_clipEfxLeft.weight) {
                            m_clipEfxLeft.isAwaitingDelete = true;
                            m_clipEfxLeft = null;
                        }
                        if (m_clipEfxLeft == null) {
                            m_clipEfxLeft = GuiGame.instance.effectManager.Add(nameClip, 0, 0, null, 1, OnEndEffect);
                            m_clipEfxLeft.weight = weight;
                            m_clipEfxLeftCallback = onEndAnimation;
                            returnedEffect = m_clipEfxLeft;
                        }
                    }
                    break;
                case CLIP_EFX_CENTER:
                    if (m_clipEfxCenter != null && weight >= m_clipEfxCenter.weight) {
                        m_clipEfxCenter.isAwaitingDelete = true;
                        m_clipEfxCenter = null;
                    }
                    if (m_clipEfxCenter == null) {
                        m_clipEfxCenter = GuiGame.instance.effectManager.Add(nameClip, 0, 0, m_canvasHud, 1, OnEndEffect);
                        m_clipEfxCenter.weight = weight;
                        m_clipEfxCenterCallback = onEndAnimation;
                        returnedEffect = m_clipEfxCenter;
                    }
                    break;
                default:
                    SApplication.Error("GameDemo::SetClipEffect() - type unknown: '" + type + "'");
                    break;
            }
            return returnedEffect;
        }

        public void OnPause(bool pause) {
            m_level.OnPause(pause);
            m_hud.OnPause(pause);
            AudioManager.instance.DecreaseMusicVolume(pause);
        }

        /// <summary>
        /// When a tutorial appears, a still-live bottom-right message is marked for deletion and
        /// its callback runs at once. The slot and callback fields are cleared before the call, so
        /// the callback can start a new effect without it being wiped afterward.
        /// </summary>
        public void OnTutorialCreated() {
            if (m_clipEfxLeft != null && !m_clipEfxLeft.isAwaitingDelete) {
                m_clipEfxLeft.isAwaitingDelete = true;

                if (m_clipEfxLeftCallback != null) {
                    ClipEffect.CallbackEffect callAux = m_clipEfxLeftCallback;
                    ClipEffect efxAux = m_clipEfxLeft;
                    m_clipEfxLeftCallback = null;
                    m_clipEfxLeft = null;
                    callAux(efxAux);
                } else {
                    m_clipEfxLeft = null;
                }
            }
        }

        public void OnWinGame() {
        }

        /// <summary>
        /// Matches the finished effect by reference against the two slots, so effects already
        /// replaced elsewhere are ignored. The slot is cleared before the callback runs, letting
        /// the callback, such as LevelEndless.OnEndClipEffect, fill the same slot again.
        /// </summary>
        protected void OnEndEffect(ClipEffect efx) {
            ClipEffect.CallbackEffect callAux = null;
            if (efx == m_clipEfxLeft) {
                m_clipEfxLeft = null;
                if (m_clipEfxLeftCallback != null) {
                    callAux = m_clipEfxLeftCallback;
                    m_clipEfxLeftCallback = null;
                    callAux(efx);
                }
            } else if (efx == m_clipEfxCenter) {
                m_clipEfxCenter = null;
                if (m_clipEfxCenterCallback != null) {
                    callAux = m_clipEfxCenterCallback;
                    m_clipEfxCenterCallback = null;
                    callAux(efx);
                }
            }
        }

        public void OnAchievementEarned(int id, int level) { }

        public override void Update(float dt) {
            // A flagged actor is freed and removed, and i is stepped back so the element shifted
            // into index i is not skipped. An actor found out of range is only flagged here, so it
            // is freed on the next frame.
            for (int i = 0; i < m_actors.Count; i++) {
                if (m_actors[i].isAwaitingDeletion) {
                    m_actors[i].Free();
                    m_actors[i] = null;
                    m_actors.RemoveAt(i);
                    i--;
                }
                else if (m_actors[i].isRangeControlled && m_level.player.z - m_actors[i].z > 300) {
                    m_actors[i].isAwaitingDeletion = true;
                }
                else {
                    m_actors[i].Update(dt);
                }
            }

            if (Input.GetKeyDown(settings.idKeyPause)) {
                m_hud.OnExternalPause();
            }

            m_hud.Update(dt);
            m_level.Update(dt);
        }

        /// <summary>
        /// The HUD clip is detached from the canvas before the HUD is freed. Actors are freed from
        /// the end of the list without being removed, then the list is dropped, and the level is
        /// freed after the actors.
        /// </summary>
        public void Free() {
            m_canvasHud.removeChild(m_hud.clip);
            m_hud.Free();
            m_hud = null;

            m_canvasHud = null;

            for (int i = m_actors.Count - 1; i >= 0; i--) {
                m_actors[i].Free();
                m_actors[i] = null;
            }
            m_actors = null;

            m_level.Free();
            m_level = null;

            m_clipEfxCenter = null;
            m_clipEfxLeft = null;

            m_clipEfxCenterCallback = null;
            m_clipEfxLeftCallback = null;
        }
    }
}
