/*
 * Shows the minigame win message with one continue button. Continue resets the level index to 0
 * and loads the next scene into the game slot. Skipping the screen goes through the same click
 * path as continue.
 */
using pumpkin.display;
using pumpkin.swf;
using pumpkin.text;
using pumpkin.events;
using Game;
using UnityEngine;

namespace Gui
{
	class GuiPopupMinigameWin : GuiScreen
	{
		public GuiPopupMinigameWin(string nameClip, int x=0, int y=0) : base(nameClip) 
		{
			// Frame 57 is this popup's main frame inside the shared clip.
			SetMainFrame(57);

			AddControl("text","mcTxtDialogue01", "", "STR_MINIGAME_TEXT_WIN1");
			AddControl("text","mcTxtDialogue02", "", "STR_MINIGAME_TEXT_WIN2");
			AddControl("button", "btnContinue", "", "");
		}
			
        public override void OnPressSkipScreen()
        {
            base.OnPressSkipScreen();

            // Skipping acts exactly like pressing continue, so it also resets the level index and
            // loads the next scene.
            OnClickControl(GetControl("btnContinue"));
        }

		protected override void OnOverControl(Gui.controls.GuiControl control)
		{
			Game.AudioManager.instance.PlaySound("snd_bighero6_over", AudioManager.DEFAULT_FADE_TIME);
		
			if(control.name=="btnContinue")
				CreateToolTip(0, 50, control, "STR_TOOLTIP_NEXT", TOOLTIP_LOWER, false);
		}
		
		protected override void OnClickControl(Gui.controls.GuiControl control)
		{
			base.OnClickControl(control);
			
			switch (control.name) {
			case "btnContinue":
				GameDemo.indexLevel=0;
				// The scene name comes from GameDemo.GetNextSceneName, and it is read after
				// indexLevel has been set to 0.
				GuiManager.instance.LoadScene(GameDemo.GetNextSceneName(), GuiManager.SC_GAME);
				break;
			}
		}
	}
}
