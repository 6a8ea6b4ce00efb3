/*
 * Yes/no confirmation popup shown on main frame 2 with a title and OK and Cancel buttons. Either
 * button plays a click sound and starts the end transition. On the last frame the popup asks its
 * parent screen to drop it, then calls the confirm or cancel callback that matches the last
 * clicked control. A skip press acts as OK and Escape acts as Cancel.
 */
using UnityEngine;
using Obnotia.Core;
using Obnotia.Modules;
using Gui;
using Gui.transitions;
using Gui.controls;
using Game;

namespace Gui {
	class GuiPopupConfirm : GuiScreen
	{
		public delegate void ConfirmCallback();
		
		public GuiPopupConfirm.ConfirmCallback callbackConfirm = null;
		public GuiPopupConfirm.ConfirmCallback callbackCancel = null;

		/// <summary>
		/// The title shows STR_QUIT_TITLE until SetTitle replaces it.
		/// </summary>
		public GuiPopupConfirm(string nameClip, int x=0, int y=0) : base(nameClip)
		{
			// Always use the second mainframe to show the popup
			SetMainFrame(2);
			
			AddControl("text", "mcTextTitle", "", "STR_QUIT_TITLE");
			AddControl("button", "btnOk", "", "");
			AddControl("button", "btnCancel", "", "");
		}
		
		public void SetTitle(string idText)
		{
			this.GetControl<GuiText>("mcTextTitle").SetText(idText);
		}
		
		public override void OnPressSkipScreen()
		{
			base.OnPressSkipScreen();
			
			OnClickControl(GetControl("btnOk"));
		}
		
		public override bool HandleKeyboardEvents()
		{
			bool finish = base.HandleKeyboardEvents();
			// Escape is checked only on the main frame and only when the base class has not
			// already handled the key.
			if (!finish && m_state == ST_MAINFRAME)
			{
				if (Input.GetKeyDown(KeyCode.Escape)) {
					OnClickControl(GetControl("btnCancel"));
					finish = true;
				}
			}
			
			return finish;
		}
		
		protected override void OnOverControl(GuiControl control)
		{
			// SFX On mouse over in all Buttons
			Game.AudioManager.instance.PlaySound("snd_bighero6_over", Game.AudioManager.DEFAULT_FADE_TIME);
		
			switch (control.name)
			{
				case "btnOk":
					CreateToolTip(0, 35, control, "STR_TOOLTIP_YES");
					break;
				case "btnCancel":
					CreateToolTip(0, 35, control, "STR_TOOLTIP_NO");
					break;
			}
		}
		
		protected override void OnClickControl(GuiControl control)
		{
			base.OnClickControl(control);
			
			switch (control.name)
			{
			case "btnOk":
				// SFX On click
				Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", Game.AudioManager.DEFAULT_FADE_TIME);		
			
				// Remove the popup from the screen
				SetState(ST_TRANSITION_END);
				break;
			case "btnCancel":
				// SFX On click
				Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", Game.AudioManager.DEFAULT_FADE_TIME);			
							
				// Remove the popup from the screen
				SetState(ST_TRANSITION_END);
				break;
			}
		}

		/// <summary>
		/// The callback is chosen from the last clicked control and runs after DropPopup; if
		/// neither button was clicked or the callback is null, the popup is just dropped.
		/// </summary>
		protected override void OnLastFrame()
		{
			ConfirmCallback callback = null;
			if (m_lastControlClicked == "btnOk")
				callback = callbackConfirm;
			else if (m_lastControlClicked == "btnCancel")
				callback = callbackCancel;
		
			// Remove the popup
			screenParent.DropPopup();
			
			// Execute the callback
			if (callback != null)
				callback();
		}
		
		public override void Free()
		{
			callbackConfirm = null;
			callbackCancel = null;
			
			base.Free();
		}
	}
}
