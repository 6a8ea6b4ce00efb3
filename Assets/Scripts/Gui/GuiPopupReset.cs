/*
 * Shows a yes/no confirmation for resetting data, and the caller supplies the two callbacks.
 * Either button starts the outro. OnLastFrame then runs the callback matching the last button
 * clicked, after the popup has been dropped. Skipping counts as yes and Escape counts as no.
 */
using pumpkin.display;
using pumpkin.swf;
using pumpkin.text;
using pumpkin.events;
using Game;
using UnityEngine;

namespace Gui
{
	class GuiPopupReset : GuiScreen
	{
		public delegate void CallbackFunction();

		/// <summary>
		/// Both callbacks are optional; a null one is simply not called when its button closes the
		/// popup.
		/// </summary>
		public CallbackFunction callbackConfirm;
		public CallbackFunction callbackCancel;
		
		public GuiPopupReset(string nameClip, int x=0, int y=0) : base(nameClip) 
		{
			SetMainFrame(25);

			AddControl("text","mcTextTitle", "", "STR_RESETDATA_TITLE");			
			AddControl("button", "btnOk", "", "");
			AddControl("button", "btnCancel", "", "");
		}

		public override void OnPressSkipScreen()
		{
			base.OnPressSkipScreen();

			// Skipping this screen confirms the reset rather than cancelling it.
			OnClickControl(GetControl("btnOk"));
		}

		public override bool HandleKeyboardEvents()
		{
			bool handled = base.HandleKeyboardEvents();
			if(!handled && m_state==ST_MAINFRAME)
			{
				if(Input.GetKeyDown(KeyCode.Escape)){
					// Escape is the cancel path, which is the opposite of skipping.
					OnClickControl(GetControl("btnCancel"));
					handled=true;
				}
			}
			return handled;
		}
		
		protected override void OnOverControl(Gui.controls.GuiControl control)
		{
			Game.AudioManager.instance.PlaySound("snd_bighero6_over", AudioManager.DEFAULT_FADE_TIME);
			
			switch (control.name) {
			case "btnOk":
				CreateToolTip(0, 35, control, "STR_TOOLTIP_YES", TOOLTIP_LOWER, false);
				break;
			case "btnCancel":
				CreateToolTip(0, 35, control, "STR_TOOLTIP_NO", TOOLTIP_LOWER, false);
				break;
			}
		}
		
		protected override void OnClickControl(Gui.controls.GuiControl control)
		{
			base.OnClickControl(control);
			
			switch (control.name) {
			case "btnOk":
				Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
				SetState(ST_TRANSITION_END);
				break;
			case "btnCancel":
				Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
				SetState(ST_TRANSITION_END);
				break;
			}
		}

		protected override void OnLastFrame()
		{
			CallbackFunction callback=null;
			// If neither button was the last one clicked, no callback is chosen and the popup just
			// closes.
			if(m_lastControlClicked=="btnOk"){
				callback=callbackConfirm;
			}else if(m_lastControlClicked=="btnCancel"){
				callback=callbackCancel;
			}

			// The popup is dropped before the callback runs, so the callback can open another
			// popup without this one still on screen.
			screenParent.DropPopup();

			if(callback!=null)
				callback();
		}
		
		public override void Free()
		{
			// The callbacks are released on teardown so that the popup keeps no references to the
			// caller's handlers.
			callbackConfirm=null;
			callbackCancel=null;
			
			base.Free();
		}
	}
}
