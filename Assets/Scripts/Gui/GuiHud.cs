/*
 * Drives the in-game HUD: distance and score texts, player and boss energy bars, four power-up
 * charge icons with their ready effects, a timed power-up info popup, a queue of trophy popups and
 * a bonus-coin animation. Values arrive through setters that map numbers onto clip frames. Update
 * advances the popup and trophy timers through in, run and out phases, ends the coin animation and
 * settles the power-up effect clips. Power-up slots are 0-based in SetPowerup and SetActivePowerup
 * but 1-based in clip names, popup ids and ShowPowerup. Free resets any running popup before
 * dropping its clip references.
 */
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.text;
using pumpkin.swf;
using Gui.controls;
using Obnotia.Core;
using UnityEngine;
using Game;

namespace Gui
{
    public class GuiHud : GuiScreen
    {
        public static GuiHud instance;

        protected MovieClip m_playerEnergyBar;
        protected MovieClip m_bossEnergyBar;  

        public const int MAX_POWER_UPS = 4; // power-up slots stat01..stat04
        protected MovieClip[] m_iconsPowerups;
        protected MovieClip[] m_clipsPowerupFill;

        GuiText m_txtDistance;
        GuiText m_txtDistanceShadow;
        GuiText m_txtPoints;
        int m_points;

        /// <summary>
        /// Holds the 1-based id of the power-up popup currently shown, or 0 when none is shown.
        /// </summary>
        int m_activePowerup;
        /// <summary>
        /// Holds the remaining time of the current popup phase and is reduced by dt each Update, so
        /// dt must be in the same unit as the timer constants. The popup only advances while this
        /// is above zero.
        /// </summary>
        float m_popupTime;
        /// <summary>
        /// This is 0 when idle, otherwise one of the ST_POPUP_ values below.
        /// </summary>
        int m_popupState;
        const int MESSAGE_IN_TIMER = 500;
        const int MESSAGE_TIMER = 3000;
        const int MESSAGE_OUT_TIMER = 333;
        const int ST_POPUP_IN = 1;
        const int ST_POPUP_RUN = 2;
        const int ST_POPUP_OUT = 3;

        /// <summary>
        /// Holds trophy ids that are waiting or showing, and the head entry is the one on screen.
        /// m_trophyTime keeps a parallel phase timer for each entry.
        /// </summary>
        List<int> m_trophyQueue;
        List<float> m_trophyTime;
        /// <summary>
        /// Tracks the phase of the head trophy only; queued entries have no state until they reach
        /// the front.
        /// </summary>
        int m_trophyState;
        const int TROPHY_IN_TIMER = 500;
        const int TROPHY_TIMER = 2500;
        const int TROPHY_OUT_TIMER = 333;
        const int ST_TROPHY_IN = 1;
        const int ST_TROPHY_RUN = 2;
        const int ST_TROPHY_OUT = 3;

        MovieClip m_fxBonusCoin;

        public int score { get { return m_points; } }

        public GuiHud(string nameClip)
            : base(nameClip)
        {
            AddControl("button", "btnPause", "", "");
            AddControl("text", "mcTxtDistance", "", "STR_EMPTY");
            AddControl("text", "mcTxtDistance_shadow", "", "STR_EMPTY");
            AddControl("text", "mcStatTotalNumber", "", "STR_EMPTY");
            
            AddControl("text", "mTxtBaymax", "", "STR_HUD_NAME_BAYMAX");
            AddControl("text", "mTxtBaymax_shadow", "", "STR_HUD_NAME_BAYMAX");

            // Setup trophies
            for (int i = 1; i <= 9; i++)
            {
                // Builds nine trophy popups, 1 to 9, each from a library symbol whose name gets
                // the settings suffix. Each is hidden and given its localized info text.
                AddControl("clip", "mcHudPopupNewtrophy" + i, "mcGuPopupsNewtrophy" + i + GameDemo.settings.suffixHebrew, "");
                GetControl<GuiClip>("mcHudPopupNewtrophy" + i).visible = false;
                TextField txtField = GetControl<GuiClip>("mcHudPopupNewtrophy" + i).GetChildByName<MovieClip>("mctxtInfo").getChildByName<TextField>("txtInfo");
                GuiManager.instance.LocalizeTextField(txtField, "STR_TROPHY_INFO_" + i);
            }

            m_trophyQueue = new List<int>(); m_trophyTime = new List<float>();

            // Setup powerups
            for (int i = 1; i <= MAX_POWER_UPS; i++)
            {
                // Builds the power-up popups the same way, with ids 1 to MAX_POWER_UPS.
                AddControl("clip", "mcHudPopup" + i, "mcGuiPopupsPowerups" + i + GameDemo.settings.suffixHebrew, "");
                GetControl<GuiClip>("mcHudPopup" + i).visible = false;
                TextField txtField = GetControl<GuiClip>("mcHudPopup" + i).GetChildByName<MovieClip>("mcPopupPowerupInfo").getChildByName<TextField>("txtInfo");
                GuiManager.instance.LocalizeTextField(txtField, "STR_POWERUP_TEXT_" + i);
            }

            m_activePowerup = 0;

            m_playerEnergyBar = GetChild<MovieClip>("mcPlayerEnergyBar");
            m_bossEnergyBar = GetChild<MovieClip>("bossHpBar");

            m_txtDistance = GetControl<GuiText>("mcTxtDistance");
            m_txtDistanceShadow = GetControl<GuiText>("mcTxtDistance_shadow");
            m_txtPoints = GetControl<GuiText>("mcStatTotalNumber");

            // These setters use the text controls fetched just above, so they must come after
            // them.
            SetDistance(0);
            SetPoints(0);

            SetBossHudVisible(false);
            // A factor of 1 puts the still-hidden boss bar on its full frame, 100.
            SetBossHealth(1);

            m_iconsPowerups = new MovieClip[MAX_POWER_UPS];
            m_clipsPowerupFill = new MovieClip[MAX_POWER_UPS];
            // Each icon and its fill clip start on frame 1, the not-full state.
            for (int i = MAX_POWER_UPS - 1; i >= 0; i--)
            {
                m_iconsPowerups[i] = GetChild<MovieClip>("stat0" + (i + 1));
                m_iconsPowerups[i].gotoAndStop(1);
                m_clipsPowerupFill[i] = m_iconsPowerups[i].getChildByName<MovieClip>("mcFill");
                m_clipsPowerupFill[i].gotoAndStop(1);
            }

            // Hide Texts
            SetPowerup(0, 0);
            SetPowerup(1, 0);
            SetPowerup(2, 0);
            SetPowerup(3, 0);

            // Setup Help
            GetChild<MovieClip>("mcHudPopupTutorial").visible = false;

            // Coins Bonus Ani
            m_fxBonusCoin = GetChild<MovieClip>("mcGuiFxBonusCoin");
            // The clip stays hidden and stopped until ShowEffectCoinBonus, and Update hides it
            // again on its last frame.
            m_fxBonusCoin.visible = false;
            m_fxBonusCoin.stop();
            TextField _txtBonus = m_fxBonusCoin.getChildByName<MovieClip>("mcHudTxtBonusCoin").getChildByName<TextField>("txtInfo");
            TextField _txtShadow = m_fxBonusCoin.getChildByName<MovieClip>("mcHudTxtBonusCoinShadow").getChildByName<TextField>("txtInfo");
            GuiManager.instance.LocalizeTextField(_txtBonus, "STR_HUD_COIN_BONUS");
            GuiManager.instance.LocalizeTextField(_txtShadow, "STR_HUD_COIN_BONUS");


            skipKeyCode = KeyCode.None;

            instance = this;
        }

        public void ShowEffectCoinBonus()
        {
            m_fxBonusCoin.visible = true;
            // The animation restarts from frame 1 even if it is already playing.
            m_fxBonusCoin.gotoAndPlay(1);
        }

        public void setVisibleButtonPause(bool visible)
        {
            GetControl("btnPause").visible = visible;
        }

        public void SetDistance(int meters)
        {
            string strMeters = "" + meters;
            m_txtDistance.SetText("STR_EMPTY", strMeters);
            // The text and its shadow copy always receive the same string.
            m_txtDistanceShadow.SetText("STR_EMPTY", strMeters);
        }

        public void SetPoints(int points)
        {
            m_txtPoints.SetText("STR_EMPTY", "" + points);
            // The stored value is what the score property returns.
            m_points = points;
        }
        public void ShowPopupPowerup(int idPowerup, bool show)
        {
            // With show false, the clip is hidden and the timer, state and active id are cleared,
            // which stops Update from advancing it. With show true, the clip restarts at START
            // with the in-phase timer.
            GuiClip clip = GetControl<GuiClip>("mcHudPopup" + idPowerup);
            clip.visible = show;
            clip.GotoAndStop("START");
            clip.SetPause(!show);
            m_popupTime = (show) ? (MESSAGE_IN_TIMER) : (0);
            m_popupState = (show) ? (ST_POPUP_IN) : (0);
            m_activePowerup = (show) ? (idPowerup) : (0);
        }

        public void ShowPopupTrophy(int idTrophy, bool show, bool add = false)
        {            
            // With add, the id is queued with a fresh in-timer. It is shown at once only if it is
            // the sole queue entry; otherwise Update shows it when the entries ahead of it finish.
            if(add)
            {
                m_trophyQueue.Add(idTrophy);
                m_trophyTime.Add(TROPHY_IN_TIMER);
            }
            
            // Without add, the clip is shown or hidden directly and the queue is untouched. Update
            // uses this form to hide the finished head and show the next entry.
            if (!add || m_trophyQueue.Count == 1)
            {
                GuiClip clip = GetControl<GuiClip>("mcHudPopupNewtrophy" + idTrophy);
                clip.visible = show;
                clip.GotoAndStop("START");
                clip.SetPause(!show);
                m_trophyState = (show) ? (ST_TROPHY_IN) : (0);
            }
        }

        public override void Update(float dt)
        {
            base.Update(dt);

            if (m_popupTime > 0)
            {
                m_popupTime -= dt;

                if (m_popupTime <= 0)
                {
                    switch (m_popupState)
                    {
                        case ST_POPUP_IN:
                            // The overshoot is carried into the next phase rather than lost. For
                            // example, with a 500 in-timer and updates of 16, the timer reaches
                            // -12 after 32 updates, and adding 3000 leaves 2988.
                            m_popupTime += MESSAGE_TIMER;
                            m_popupState = ST_POPUP_RUN;
                            GetControl<GuiClip>("mcHudPopup" + m_activePowerup).GotoAndStop("MID");
                            GetControl<GuiClip>("mcHudPopup" + m_activePowerup).SetPause(true);
                            break;

                        case ST_POPUP_RUN:
                            m_popupTime += MESSAGE_OUT_TIMER;
                            m_popupState = ST_POPUP_OUT;
                            GetControl<GuiClip>("mcHudPopup" + m_activePowerup).GotoAndStop("END");
                            GetControl<GuiClip>("mcHudPopup" + m_activePowerup).SetPause(false);
                            break;

                        case ST_POPUP_OUT:
                            // Hiding through ShowPopupPowerup zeroes the timer, so this branch
                            // runs only once.
                            ShowPopupPowerup(m_activePowerup, false);
                            break;                        
                    }
                }
            }

            // Only the head of the queue is timed. Later entries keep their initial in-timer until
            // they become the head.
            if (m_trophyTime.Count > 0 && m_trophyTime[0] > 0)
            {
                m_trophyTime[0] -= dt;

                if (m_trophyTime[0] <= 0)
                {
                    switch (m_trophyState)
                    {
                        case ST_TROPHY_IN:
                            m_trophyTime[0] += TROPHY_TIMER;
                            m_trophyState = ST_TROPHY_RUN;
                            GetControl<GuiClip>("mcHudPopupNewtrophy" + m_trophyQueue[0]).GotoAndStop("MID");
                            GetControl<GuiClip>("mcHudPopupNewtrophy" + m_trophyQueue[0]).SetPause(true);
                            break;

                        case ST_TROPHY_RUN:
                            m_trophyTime[0] += TROPHY_OUT_TIMER;
                            m_trophyState = ST_TROPHY_OUT;
                            GetControl<GuiClip>("mcHudPopupNewtrophy" + m_trophyQueue[0]).GotoAndStop("END");
                            GetControl<GuiClip>("mcHudPopupNewtrophy" + m_trophyQueue[0]).SetPause(false);
                            break;
                        case ST_TROPHY_OUT:
                            // The finished head is hidden and removed from both parallel lists
                            // before the next entry starts from its in phase.
                            ShowPopupTrophy(m_trophyQueue[0], false);
                            m_trophyTime.RemoveAt(0);
                            m_trophyQueue.RemoveAt(0);

                            if(m_trophyQueue.Count > 0)
                            {
                                ShowPopupTrophy(m_trophyQueue[0], true);
                            }

                            break;
                    }
                }
            }

            // Ends the one-shot coin animation on its last frame.
            if (m_fxBonusCoin.visible && m_fxBonusCoin.currentFrame == m_fxBonusCoin.totalFrames)
            {
                m_fxBonusCoin.stop();
                m_fxBonusCoin.visible = false;
            }

            MovieClip clip = null;
            MovieClip active = null;
            // Checks each slot whose effect clip is visible on frame 2 and whose "active" child
            // has finished. If the icon is still full (frame 2), the effect returns to frame 1; if
            // the icon is back on frame 1, the effect is hidden.
            for (int i = 0; i < MAX_POWER_UPS; i++)
            {
                clip = GetChild<MovieClip>("mcGuiFx0" + (i + 1));
                if (clip.currentFrame == 2 && clip.visible)
                {
                    active = clip.getChildByName<MovieClip>("active");
                    if (active.currentFrame == active.totalFrames)
                    {
                        if (m_iconsPowerups[i].currentFrame == 2)
                        {
                            clip.gotoAndStop(1);
                        }
                        else if (m_iconsPowerups[i].currentFrame == 1)
                        {
                            clip.visible = false;
                        }
                    }
                }
            }   
        }

        public void SetActivePowerup(int idPowerup, bool active)
        {
            // The slot is 0-based here, while the effect clips are named from 01.
            MovieClip clip = GetChild<MovieClip>("mcGuiFx0" + (idPowerup + 1));
            if (active)
            {                
                // Frame 2 plus a restart of the "active" child is the state that Update watches
                // for completion.
                clip.gotoAndStop(2);
                clip.getChildByName<MovieClip>("active").gotoAndPlay(1);
            }                
            else
            {                
                // An effect already on frame 1 is left visible, while one still on frame 2 is
                // hidden at once.
                if (clip.currentFrame != 1)
                    clip.visible = false;
            }
        }

        public void SetPowerup(int idPowerup, float percent)
        {
            // Out-of-range ids are reported through SApplication.Error and nothing else changes.
            if (idPowerup >= 0 && idPowerup < m_iconsPowerups.Length)
            {
                // Maps a percent from 0 to 100 onto fill frames 1 to totalFrames. With 101 frames,
                // 50 gives frame 51 and 100 gives frame 101, which also switches the icon to its
                // full frame, 2.
                int frame = (int)((percent * (m_clipsPowerupFill[idPowerup].totalFrames - 1) / 100.0f)) + 1;
                if (frame == m_clipsPowerupFill[idPowerup].totalFrames)
                {
                    m_iconsPowerups[idPowerup].gotoAndStop(2);
                }
                else
                {
                    m_iconsPowerups[idPowerup].gotoAndStop(1);
                }
				
				m_clipsPowerupFill[idPowerup].gotoAndStop(frame);

				MovieClip mcFx = GetChild<MovieClip>("mcGuiFx0" + (idPowerup+1));
                MovieClip mcFxKey = GetChild<MovieClip>("mcGuiFxKey0" + (idPowerup + 1));

                // At 100 or more, the effect and key hint are shown and the active animation is
                // restarted on every call. Below 100, only the key hint is hidden, and the effect
                // clip is left to Update and SetActivePowerup.
                if (percent >= 100.0f)
                {
                    // The ready sound plays only when the effect was hidden, as on the first full
                    // call, and not while the sound is already playing.
                    if (!mcFx.visible && !AudioManager.instance.IsPlayingSound("snd_bighero6_powerup_ready"))
                    {
                        AudioManager.instance.PlaySound("snd_bighero6_powerup_ready", AudioManager.DEFAULT_FADE_TIME);
                    }
                    mcFx.visible = true;
                    mcFx.gotoAndStop(1);

                    mcFxKey.visible = true;

                    SetActivePowerup(idPowerup, true);
                }
                else
                {                    
                    mcFxKey.visible = false;
                }               
               
            }
            else
            {
                SApplication.Error("id of Powerup out of bounds: " + idPowerup);
            }
        }

        public void InitializePowerUps()
        {
            // Bit i of the register, for i from 1 to 4, marks slot i as unlocked; bit 0 is not
            // read. For example, a register of 6 (bits 1 and 2) leaves slots 1 and 2 visible and
            // hides the name texts and icons of slots 3 and 4.
            int register = Stats.instance.GetRegister(Stats.REG_OBJECTIVES_UNLOCKED);
            TextField txtKey = null;
            for (int i = 1; i <= MAX_POWER_UPS; i++)
            {
                AddControl("text", "mcTxtPowerup0" + i, "", "STR_HUD_NAME_" + i);
                AddControl("text", "mcTxtPowerup0" + i + "_shadow", "", "STR_HUD_NAME_" + i);

                if ((register & (1 << i)) <= 0)
                {
                    GetControl("mcTxtPowerup0" + i).visible = false;
                    GetControl("mcTxtPowerup0" + i + "_shadow").visible = false;
                    GetChild<MovieClip>("stat0" + i).visible = false;
                }
                // Every effect clip starts hidden, whether its slot is unlocked or not, and each
                // key hint gets its localized text.
                GetChild<MovieClip>("mcGuiFx0" + (i)).visible = false;

                txtKey = GetChild<MovieClip>("mcGuiFxKey0" + (i)).getChildByName<MovieClip>("mcHelpTxtKey").getChildByName<TextField>("txtInfo");
                GuiManager.instance.LocalizeTextField(txtKey, "STR_SUMMON_KEY_"+i);
            }
        }

        /// <summary>
        /// The index is 1-based here, matching the clip names. This undoes the hiding done in
        /// InitializePowerUps.
        /// </summary>
        public void ShowPowerup(int index)
        {
            GetControl("mcTxtPowerup0" + (index)).visible = true;
            GetControl("mcTxtPowerup0" + (index) + "_shadow").visible = true;
            GetChild<MovieClip>("stat0" + (index)).visible = true;
        }

        public void SetPlayerHealth(float factor, bool reloading = false)
        {
            if (m_playerEnergyBar != null)
            {
                // Maps the factor onto frames 1 to 100. A factor of 1 gives 100, 0.5 gives
                // ceil(49.5) + 1 = 51, and 0 gives 1.
                int barPos = Mathf.CeilToInt(99f * factor) + 1;

                m_playerEnergyBar.gotoAndStop((uint)barPos);
            }
        }

        public void SetBossHealth(float factor)
        {
            if (m_bossEnergyBar != null)
            {
                // Uses the same mapping as the player bar.
                int barPos = Mathf.CeilToInt(99f * factor) + 1;
                m_bossEnergyBar.gotoAndStop((uint)barPos);
            }
        }

        public void SetBossHudVisible(bool visible)
        {
            if (m_bossEnergyBar != null)
                m_bossEnergyBar.visible = visible;
        }

        public void OnExternalPause()
        {
            // Acts like a click on the pause button, but only when the game screen has no popup
            // open and the button is visible, so it does not open a pause popup over another
            // popup.
            if (GuiGame.instance.popup == null && GetControl("btnPause").visible)
                this.OnClickControl(GetControl("btnPause"));
            
        }

        public void OnPause(bool pause)
        {
            if (m_popup != null)
            {
                // Passes the pause state to this HUD's own popup, if any; the pause popup itself
                // is added to GuiGame, not here.
                m_popup.SetPause(pause);
            }
        }

        protected override void OnOverControl(GuiControl control)
        {
            AudioManager.instance.PlaySound("snd_bighero6_over", AudioManager.DEFAULT_FADE_TIME);
        }

        protected override void OnClickControl(GuiControl control)
        {
            if (control.name == "btnPause")
            {
                AudioManager.instance.PlaySound("snd_bighero6_play", AudioManager.DEFAULT_FADE_TIME);
                // The popup goes on GuiGame, whose Update then stops advancing the game while it
                // is open.
                GuiGame.instance.AddPopup(typeof(GuiPopupPause), "Swf/bh6_gui_elements.swf:mcGuiPopupsPause" + GameDemo.settings.suffixHebrew);                                
            }
        }

        public override void Free()
        {
            // A popup still mid-phase is hidden and its state cleared before the references are
            // dropped.
            if (m_popupState != 0)
            {
                m_popupTime = (0);
                m_popupState = (0);
                ShowPopupPowerup(m_activePowerup, false);
            }

            m_playerEnergyBar = null;
            m_bossEnergyBar = null;
            for (int i = m_iconsPowerups.Length - 1; i >= 0; i--)
            {
                m_iconsPowerups[i]=null;
            }
            m_iconsPowerups = null;
            m_clipsPowerupFill = null;

            m_fxBonusCoin = null;

            base.Free();
            instance = null;
        }
    }
}
