/*
 * Shows a popup with a title and a single Continue button. Clicking Continue, or skipping the
 * screen, resets the level index to 0 and loads the next game scene. SetTitle swaps the default
 * pause title for another text id.
 */
using Game;
using Gui.controls;

namespace Gui
{
	internal class GuiPopupMinigame : GuiScreen
	{
		public GuiPopupMinigame(string nameClip, int x = 0, int y = 0) : base(nameClip)
		{
			this.SetMainFrame(25);
			this.AddControl("text", "mcTextTitle", "", "STR_PAUSE_TITLE");
			this.AddControl("button", "btnContinue", "", "");
		}

		public void SetTitle(string idText)
		{
			// The id is passed as the text to show; the title set in the constructor is only a
			// default.
			base.GetControl<GuiText>("mcTextTitle").SetText(idText, "", false);
		}

		public override void OnPressSkipScreen()
		{
			base.OnPressSkipScreen();
			this.OnClickControl(base.GetControl("btnContinue"));
		}

		protected override void OnOverControl(GuiControl control)
		{
			AudioManager.instance.PlaySound("snd_bighero6_over", AudioManager.DEFAULT_FADE_TIME);
			if (control.name == "btnContinue")
			{
				base.CreateToolTip(0f, 50f, control, "STR_TOOLTIP_NEXT", TOOLTIP_LOWER, false);
				return;
			}
		}

		protected override void OnClickControl(GuiControl control)
		{
			base.OnClickControl(control);
			if (control.name == "btnContinue")
			{
				// The level index is set to 0 before the next scene name is requested, and that
				// scene is loaded as the game screen.
				GameDemo.indexLevel = 0;
				GuiManager.instance.LoadScene(GameDemo.GetNextSceneName(), GuiManager.SC_GAME);
			}
		}
	}
}
