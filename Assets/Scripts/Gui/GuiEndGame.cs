/*
 * Shows the end-of-run screen, and what it shows depends on whether the level was won. On a win it
 * shows the retry and main-menu buttons. On a loss it shows the distance reached and a next
 * button. The constructor builds the controls, and Init then moves the boss progression state
 * forward. Clicks only act once the screen is in its main frame. Choosing next plays the closing
 * transition, and OnLastFrame then opens the end-of-level popup. Retry and main menu tear the game
 * down straight away.
 */
using pumpkin.display;
using pumpkin.swf;
using pumpkin.text;
using pumpkin.events;
using Game;
using UnityEngine;

namespace Gui
{
	class GuiEndGame : GuiScreen
	{
		public const int NUM_PIECES=6;

		TextField				m_record;
		
		public GuiEndGame(string nameClip, int x=0, int y=0) : base(nameClip) 
		{
			// Frame 15 of the clip is where this screen sits once its intro has played; the click
			// and key handlers check that state through m_state.
			SetMainFrame(15);
			
			AddControl("button", "btnNext", "", "");
			AddControl("button", "mcGuiBtnResume", "", "");
			AddControl("button", "btnMainmenu", "", "");
			
			AddControl("text","mcTxtTitle", "", "STR_ENDGAME_TITLE");
			
			// The record label switches between two string IDs depending on the outcome, so one
			// clip serves both win and loss.
			if(GuiGame.instance.game.level.gameWon){
				AddControl("text","mcTxtNewrecord", "", "STR_ENDGAME_RECORD2");
			}else{
				AddControl("text","mcTxtNewrecord", "", "STR_ENDGAME_RECORD");
			}
			
			m_record=GetChild<MovieClip>("mcTxtNewrecordNumber").getChildByName<TextField>("txtInfo");
			// Cleared first so that a won game leaves the field empty, since only the loss branch
			// below writes to it.
			m_record.text="";
			if(!GuiGame.instance.game.level.gameWon){
				// Reads the distance from the player as a PlayerEndless and appends the unit; a
				// distance of 250 would display as "250 M".
				m_record.text+=(GuiGame.instance.game.level.player as PlayerEndless).distanceTraveledMeters+" M";
			}
			
			// The buttons are mutually exclusive: a win offers retry and main menu, while a loss
			// offers only next, which the Escape and skip handlers also depend on.
			GetControl("mcGuiBtnResume").visible=GuiGame.instance.game.level.gameWon;
			GetControl("btnMainmenu").visible=GuiGame.instance.game.level.gameWon;
			GetControl("btnNext").visible=!GuiGame.instance.game.level.gameWon;
			
			Game.AudioManager.instance.PlaySound("mus_bighero6_win_screen", AudioManager.DEFAULT_FADE_TIME);
			
			Init();
		}
		
		/// <summary>
		/// Only after a win, and only when the boss register is exactly in the first-boss-defeated
		/// state, does this advance it to the to-second-boss state. Any other value is left alone,
		/// so opening this screen again does not move the state twice.
		/// </summary>
		protected void Init()
		{
			if(GuiGame.instance.game.level.gameWon){
				if(Game.Stats.instance.GetRegister(Game.Stats.REG_BOSS_STATE)==Game.Stats.BOSS_STATE_FIRST_BOSS_DEFEATED){
					UnityEngine.Debug.Log("SECOND BOSS REQUIREMENTS RELEASED");
					Game.Stats.instance.SetRegister(Game.Stats.REG_BOSS_STATE,Game.Stats.BOSS_STATE_TO_SECOND_BOSS);
				}
			}
		}
			
		public override bool HandleKeyboardEvents()
		{
			bool handled = base.HandleKeyboardEvents();
			// Escape maps to next only when next is visible, which means a loss; on a win Escape
			// does nothing here.
			if(!handled && m_state==ST_MAINFRAME && GetControl("btnNext").visible)
			{
				if(Input.GetKeyDown(KeyCode.Escape)){
					OnClickControl(GetControl("btnNext"));
					
					handled=true;
				}
			}
			return handled;
		}

        public override void OnPressSkipScreen()
        {
            base.OnPressSkipScreen();

            // Skipping goes through the same click path as next, so it is also ignored outside the
            // main frame.
            if (GetControl("btnNext").visible)
            {
                OnClickControl(GetControl("btnNext"));
            }
        }
		
		protected override void OnOverControl(Gui.controls.GuiControl control)
		{
			Game.AudioManager.instance.PlaySound("snd_bighero6_over", AudioManager.DEFAULT_FADE_TIME);
			
			switch (control.name) {
			case "btnNext":
				CreateToolTip(-35, 0, control, "STR_TOOLTIP_NEXT", TOOLTIP_LEFT, false);
				break;
			case "mcGuiBtnResume":
				CreateToolTip(-45, 0, control, "STR_TOOLTIP_TRYAGAIN", TOOLTIP_LEFT, false);
				break;
			case "btnMainmenu":
				CreateToolTip(35, 0, control, "STR_TOOLTIP_HOME", TOOLTIP_RIGHT, false);
				break;
			}
		}
		
		protected override void OnClickControl(Gui.controls.GuiControl control)
		{
			// Clicks during intro or outro transitions are dropped, which stops a second click
			// from restarting the outro or firing two actions.
			if(m_state==ST_MAINFRAME){
				base.OnClickControl(control);
				
				Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
				
				switch (control.name) {
				case "btnNext":
					SetState(ST_TRANSITION_END);
					break;
				case "mcGuiBtnResume":
					// Retry resets the level index to 0 before the game scene is reloaded.
					GameDemo.indexLevel=0;
					GuiGame.instance.RemoveGame("SceneGame", GuiManager.SC_GAME);
					break;
				case "btnMainmenu":
					GuiGame.instance.RemoveGame("SceneContent", GuiManager.SC_MAINMENU);
					break;
				}
			}
		}
	
		public override void Update(float dt) {
			base.Update(dt);
		}
		
		protected override void OnLastFrame()
		{
			// Runs once the outro started by next has finished; the other buttons leave through
			// RemoveGame and never reach this point.
			switch (m_lastControlClicked) {
			case "btnNext":
				GuiGame.instance.AddPopup(typeof(GuiEndlevel),"Swf/bh6_gui_elements.swf:mcGuiPopupsEndlevel"+GameDemo.settings.suffixHebrew);
				break;
			}
		}

		public override void Free()
		{
			base.Free();
		}
	}
}
