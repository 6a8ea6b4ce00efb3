/*
 * Shows the in-game pause menu. The constructor publishes the popup in the static instance and
 * pauses the game through GuiGame, and Free undoes both. Continue, which Escape and a skip also
 * trigger, starts the closing transition; Help and Trophies open child popups, Quit asks for
 * confirmation, and the two sound buttons swap places as they mute or unmute audio. OnLastFrame
 * reads the last clicked control to either drop back to the game or load the main menu.
 */
using Game;
using Gui.controls;
using UnityEngine;

namespace Gui
{
	internal class GuiPopupPause : GuiScreen
	{
		public GuiPopupPause(string nameClip, int x = 0, int y = 0) : base(nameClip)
		{
			this.SetMainFrame(25);
			// The static reference is set here and cleared in Free, so it holds only the most
			// recently opened pause popup.
			GuiPopupPause.instance = this;
			this.AddControl("text", "mcTextTitle", "", "STR_PAUSE_TITLE");
			this.AddControl("button", "btnContinue", "", "");
			this.AddControl("button", "btnHelp", "", "");
			this.AddControl("button", "btnQuit", "", "");
			this.AddControl("button", "btnSoundOff", "", "");
			this.AddControl("button", "btnSoundOn", "", "");
			this.AddControl("button", "btnTrophies", "", "");
			// The On button follows the background-music mute flag and the Off button follows the
			// effects mute flag; the two flags are read separately.
			base.GetControl("btnSoundOn").visible = !AudioManager.muteBg;
			base.GetControl("btnSoundOff").visible = AudioManager.muteFx;
			GuiGame.instance.OnPause(true);
		}

		public override void OnPressSkipScreen()
		{
			base.OnPressSkipScreen();
			this.OnClickControl(base.GetControl("btnContinue"));
		}

		public override bool HandleKeyboardEvents()
		{
			bool handled = base.HandleKeyboardEvents();
			if (!handled && this.m_state == ST_MAINFRAME && Input.GetKeyDown(KeyCode.Escape))
			{
				this.OnClickControl(base.GetControl("btnContinue"));
				handled = true;
			}
			return handled;
		}

		protected override void OnOverControl(GuiControl control)
		{
			AudioManager.instance.PlaySound("snd_bighero6_over", AudioManager.DEFAULT_FADE_TIME);
			string name = control.name;
			if (name == "btnContinue")
			{
				base.CreateToolTip(0f, 40f, control, "STR_TOOLTIP_PLAY", TOOLTIP_LOWER, false);
			}
			else if (name == "btnHelp")
			{
				base.CreateToolTip(0f, 30f, control, "STR_TOOLTIP_HELP", TOOLTIP_LOWER, false);
			}
			else if (name == "btnQuit")
			{
				base.CreateToolTip(0f, 35f, control, "STR_TOOLTIP_EXIT", TOOLTIP_LOWER, false);
			}
			else if (name == "btnSoundOff")
			{
				base.CreateToolTip(0f, 30f, control, "STR_TOOLTIP_AUDIO_OFF", TOOLTIP_LOWER, false);
			}
			else if (name == "btnSoundOn")
			{
				base.CreateToolTip(0f, 30f, control, "STR_TOOLTIP_AUDIO_ON", TOOLTIP_LOWER, false);
			}
			else if (name == "btnTrophies")
			{
				base.CreateToolTip(0f, 30f, control, "STR_TOOLTIP_TROPHY", TOOLTIP_LOWER, false);
			}
		}

		protected override void OnClickControl(GuiControl control)
		{
			base.OnClickControl(control);
			string name;
			// A control with no name falls through and does nothing beyond the base click
			// handling.
			if ((name = control.name) != null)
			{
				if (!(name == "btnContinue"))
				{
					if (!(name == "btnHelp"))
					{
						if (!(name == "btnQuit"))
						{
							if (!(name == "btnSoundOff"))
							{
								if (!(name == "btnSoundOn"))
								{
									if (!(name == "btnTrophies"))
									{
										return;
									}
									AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
									this.AddPopup(typeof(GuiTrophies), "Swf/bh6_gui_elements.swf:mcGuiScreensTrophies" + GameDemo.settings.suffixHebrew, 0, 0, null);
								}
								else
								{
									// Clicking the visible On button mutes audio and swaps in the
									// Off button; no click sound is played for either sound
									// toggle.
									AudioManager.instance.SetMute(true);
									base.GetControl("btnSoundOff").visible = true;
									base.GetControl("btnSoundOn").visible = false;
								}
							}
							else
							{
								AudioManager.instance.SetMute(false);
								base.GetControl("btnSoundOff").visible = false;
								base.GetControl("btnSoundOn").visible = true;
							}
						}
						else
						{
							AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
							// The confirm callback is attached through m_popup right after
							// AddPopup, so OnQuitLevel runs only if the player confirms the quit.
							this.AddPopup(typeof(GuiPopupConfirm), "Swf/bh6_gui_content.swf:mcGuiPopupConfirm" + GameDemo.settings.suffixHebrew, 0, 0, null);
							(this.m_popup as GuiPopupConfirm).callbackConfirm = new GuiPopupConfirm.ConfirmCallback(this.OnQuitLevel);
						}
					}
					else
					{
						AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
						this.AddPopup(typeof(GuiPopupHelp), "Swf/bh6_gui_elements.swf:mcGuiScreensHelp" + GameDemo.settings.suffixHebrew, 0, 0, null);
					}
				}
				else
				{
					AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
					this.SetState(ST_TRANSITION_END);
				}
			}
		}

		private void OnQuitLevel()
		{
			// Sets the first-game register to 1 if it is still 0, then closes; since Quit was the
			// last control clicked, OnLastFrame loads the main menu.
			if (Game.Stats.instance.GetRegister(Game.Stats.REG_FIRST_GAME_EVER) == 0)
			{
				Game.Stats.instance.SetRegister(Game.Stats.REG_FIRST_GAME_EVER, 1);
			}
			this.SetState(ST_TRANSITION_END);
		}

		protected override void OnLastFrame()
		{
			string lastControlClicked;
			// Continue drops the popup back to the game, Quit loads SceneContent as the main menu
			// without dropping, and any other last click, such as Help or a sound toggle, does
			// nothing here.
			if ((lastControlClicked = this.m_lastControlClicked) != null)
			{
				if (lastControlClicked == "btnContinue")
				{
					this.screenParent.DropPopup();
					return;
				}
				if (lastControlClicked != "btnQuit")
				{
					return;
				}
				GuiManager.instance.LoadScene("SceneContent", GuiManager.SC_MAINMENU);
			}
		}

		public override void Free()
		{
			// The game is unpaused before the static reference is cleared and the base cleanup
			// runs.
			GuiGame.instance.OnPause(false);
			GuiPopupPause.instance = null;
			base.Free();
		}

		public static GuiPopupPause instance;
	}
}
