/*
 * Shows a dialogue popup with a character face, a message and a continue hint, and closes it after
 * a timed delay, on Escape, on a touch or on a skip. SetMessageData picks the face frame, text,
 * delay and callback. Update counts time only while the screen is in its main frame. Every exit
 * path moves to ST_TRANSITION_END, and OnLastFrame then drops the popup from its parent before
 * running the stored callback.
 */
using Gui.controls;
using UnityEngine;

namespace Gui
{
	internal class GuiPopupDialog : GuiScreen
	{
		public GuiPopupDialog(string nameClip, int x = 0, int y = 0) : base(nameClip)
		{
			this.m_timerElapse = 0f;
			this.SetMainFrame(6);
			this.AddControl("clip", "mcGuiDialogueFace", "gui_dialogue_face", "");
			this.AddControl("clip", "mcGuiPopupSupport", "gui_dialogue_support", "");
			this.AddControl("text_2", "mcInfoDialogue", "gui_txt_dialog_info", "STR_EMPTY");
			this.AddControl("text_2", "mcInfoSkip", "gui_txt_dialog_spacebar", "STR_DIALOG_CONTINUE");
			this.m_isTimerEnabled = false;
		}

		public void SetMessageData(string character, string message, float time, GuiPopupDialog.CallbackDialog callbackFunc)
		{
			// The character string is used as a frame label of the face clip, so it must match a
			// label in that clip.
			base.GetControl<GuiClip>("mcGuiDialogueFace").GotoAndStop(character);
			base.GetControl<GuiText2>("mcInfoDialogue").SetText(message, "");
			this.m_timeDialog = time;
			// A time of zero or less turns auto-close off and shows the spacebar hint instead;
			// with time 3 the popup starts closing on the first main-frame update where the
			// accumulated dt exceeds 3.
			this.m_isTimerEnabled = (this.m_timeDialog > 0f);
			this.callback = callbackFunc;
			base.GetControl("mcInfoSkip").visible = !this.m_isTimerEnabled;
		}

		public override bool HandleKeyboardEvents()
		{
			bool handled = base.HandleKeyboardEvents();
			// Any touch on the screen counts as a dismiss, as well as Escape, but only when the
			// base handler did not already use the event.
			if (!handled && this.m_state == ST_MAINFRAME && (Input.GetKeyDown(KeyCode.Escape) || Input.touchCount > 0))
			{
				this.SetState(ST_TRANSITION_END);
				handled = true;
			}
			return handled;
		}

		public override void OnPressSkipScreen()
		{
			base.OnPressSkipScreen();
			this.SetState(ST_TRANSITION_END);
		}

		protected override void OnLastFrame()
		{
			// The callback is read into a local first and invoked only after DropPopup, so it runs
			// once the popup has left its parent.
			GuiPopupDialog.CallbackDialog callbackDialog = this.callback;
			this.screenParent.DropPopup();
			if (callbackDialog != null)
			{
				callbackDialog();
			}
		}

		public override void Update(float dt)
		{
			if (this.m_isTimerEnabled && this.m_state == ST_MAINFRAME)
			{
				this.m_timerElapse += dt;
				// The comparison is strict, so elapsed time equal to the delay does not yet close
				// the popup.
				if (this.m_timerElapse > this.m_timeDialog)
				{
					this.SetState(ST_TRANSITION_END);
				}
			}
			base.Update(dt);
		}

		public GuiPopupDialog.CallbackDialog callback;

		protected float m_timeDialog;

		protected float m_timerElapse;

		protected bool m_isTimerEnabled;

		public delegate void CallbackDialog();
	}
}
