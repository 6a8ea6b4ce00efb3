/*
 * Shows a help screen of six panels inside one container clip that scrolls vertically between two
 * pages. The constructor registers the buttons, hides the Up button on page 1, localizes every
 * panel through Init, and then creates a tween whose callback MoveControl copies the tween
 * position into the container's y. Up and Down tween the container by 380 in either direction and
 * keep m_page in step with the buttons' visibility. Back, Escape and a skip all go through
 * OnClickControl, which starts a short tween and the closing transition. Update advances the tween
 * with unscaled time and keeps hiding the arrow graphics for movement keys that are not arrow
 * keys.
 */
using Game;
using Gui.controls;
using Gui.tween;
using pumpkin.display;
using pumpkin.text;
using UnityEngine;

namespace Gui
{
	internal class GuiPopupHelp : GuiScreen
	{
		public GuiPopupHelp(string nameClip, int x = 0, int y = 0) : base(nameClip)
		{
			this.SetMainFrame(15);
			this.AddControl("text", "mcTextTitle", "", "STR_HELP_TITLE");
			this.AddControl("button", "btnBack", "", "");
			this.AddControl("button", "mcGuiBtnUp", "", "");
			this.AddControl("button", "mcGuiBtnDown", "", "");
			this.m_page = 1;
			base.GetControl("mcGuiBtnUp").visible = false;
			this.m_clipsContainer = base.GetChild<MovieClip>("mcGraphicsContainer");
			this.Init();
			// The tween is built after Init and its callback reads m_tween, so it must exist
			// before any Update advances it.
			this.m_tween = new Tween(new Tween.CallbackFunction(this.MoveControl), null);
		}

		/// <summary>
		/// The key name from the settings must equal one of the four names exactly; any other name,
		/// such as a letter key, counts as not an arrow.
		/// </summary>
		public bool IsKeyArrow(string key)
		{
			return key == LEFT_KEY || key == RIGHT_KEY || key == UP_KEY || key == DOWN_KEY;
		}

		public void MoveControl()
		{
			this.m_clipsContainer.y = this.m_tween.currentPosition;
		}

		protected void Init()
		{
			// Panels are looked up as "mcGuiHelpImage0" plus i, so the name scheme only holds for
			// single-digit panel numbers; each panel gets the text STR_HELP_INFO_i, and panels
			// past NUM_HELP_PANELS_VISIBLE are hidden, which with both constants at 6 hides none.
			for (int i = 1; i <= NUM_HELP_PANELS; i++)
			{
				MovieClip helpImage = this.m_clipsContainer.getChildByName<MovieClip>("mcGuiHelpImage0" + i);
				TextField txtInfo = helpImage.getChildByName<MovieClip>("mctxtInfo").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtInfo, "STR_HELP_INFO_" + i, "");
				if (i > NUM_HELP_PANELS_VISIBLE)
				{
					helpImage.visible = false;
				}
			}
			MovieClip helpClip = this.m_clipsContainer.getChildByName<MovieClip>("mcGuiHelpImage01");
			MovieClip keyArrow = helpClip.getChildByName<MovieClip>("mcHelpKeyArrow1");
			TextField txtKey = null;
			this.m_keyLeft = null;
			this.m_keyRight = null;
			// For an arrow key the label is blanked and m_keyLeft stays null; for any other key
			// the arrow graphic is stored in m_keyLeft so Update hides it, and the label shows the
			// localized key name.
			if (this.IsKeyArrow(GameDemo.settings.idKeyMoveLeft))
			{
				txtKey = keyArrow.getChildByName<MovieClip>("mcHelpTxtKey").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtKey, "STR_EMPTY", "");
			}
			else
			{
				this.m_keyLeft = keyArrow.getChildByName<MovieClip>("mcHelpKeyArrow");
				txtKey = keyArrow.getChildByName<MovieClip>("mcHelpTxtKey").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtKey, "STR_MOVE_LEFT_KEY", "");
			}
			keyArrow = helpClip.getChildByName<MovieClip>("mcHelpKeyArrow2");
			txtKey = null;
			if (this.IsKeyArrow(GameDemo.settings.idKeyMoveRight))
			{
				txtKey = keyArrow.getChildByName<MovieClip>("mcHelpTxtKey").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtKey, "STR_EMPTY", "");
			}
			else
			{
				this.m_keyRight = keyArrow.getChildByName<MovieClip>("mcHelpKeyArrow");
				txtKey = keyArrow.getChildByName<MovieClip>("mcHelpTxtKey").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtKey, "STR_MOVE_RIGHT_KEY", "");
			}
			// Panel 02 has one key label, for the attack key.
			helpClip = this.m_clipsContainer.getChildByName<MovieClip>("mcGuiHelpImage02").getChildByName<MovieClip>("mcHelpKeyArrow3").getChildByName<MovieClip>("mcHelpTxtKey");
			txtKey = helpClip.getChildByName<TextField>("txtInfo");
			GuiManager.instance.LocalizeTextField(txtKey, "STR_ATTACK_KEY", "");
			// Panel 03 carries four summon-key labels on the clips mcHelpKeyArrow4 to
			// mcHelpKeyArrow7, since j + 3 runs from 4 to 7, each given STR_SUMMON_KEY_j.
			for (int j = 1; j <= 4; j++)
			{
				helpClip = this.m_clipsContainer.getChildByName<MovieClip>("mcGuiHelpImage03").getChildByName<MovieClip>("mcHelpKeyArrow" + (j + 3)).getChildByName<MovieClip>("mcHelpTxtKey");
				txtKey = helpClip.getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtKey, "STR_SUMMON_KEY_" + j, "");
			}
		}

		public override bool HandleKeyboardEvents()
		{
			bool handled = base.HandleKeyboardEvents();
			if (!handled && this.m_state == ST_MAINFRAME && Input.GetKeyDown(KeyCode.Escape))
			{
				// Escape reuses the Back click, so it gets the same sound, the same tween guard
				// and the same closing transition.
				this.OnClickControl(base.GetControl("btnBack"));
				handled = true;
			}
			return handled;
		}

		public override void OnPressSkipScreen()
		{
			base.OnPressSkipScreen();
			this.OnClickControl(base.GetControl("btnBack"));
		}

		protected override void OnOverControl(GuiControl control)
		{
			AudioManager.instance.PlaySound("snd_bighero6_over", AudioManager.DEFAULT_FADE_TIME);
			if (control.name == "btnBack")
			{
				base.CreateToolTip(0f, 40f, control, "STR_TOOLTIP_BACK", TOOLTIP_LOWER, false);
				return;
			}
		}

		protected override void OnClickControl(GuiControl control)
		{
			// Clicks are ignored outside the main frame, so no button can act while the screen is
			// opening or closing.
			if (this.m_state != ST_MAINFRAME)
			{
				return;
			}
			base.OnClickControl(control);
			string name = control.name;
			int distance;
			if (name == "btnBack")
			{
				AudioManager.instance.PlaySound("snd_bighero6_play", AudioManager.DEFAULT_FADE_TIME);
				// The Back sound still plays, but while a page scroll is running the click is
				// dropped and the screen does not close.
				if (this.m_tween.IsPlaying())
				{
					return;
				}
				// Back moves the container by only 1 unit with an ease-in, while the state change
				// starts the screen's own closing transition.
				distance = 1;
				this.m_tween.SetTweenData(this.m_clipsContainer.y, this.m_clipsContainer.y + distance, TWEEN_DURATION, Tween.TWEEN_BACK_EASE_IN);
				this.m_tween.StartTween();
				this.SetState(ST_TRANSITION_END);
			}
			else if (name == "mcGuiBtnUp")
			{
				AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
				// The guard stops a second scroll from starting mid-tween, which would leave
				// m_page out of step with the container position.
				if (this.m_tween.IsPlaying())
				{
					return;
				}
				// Up moves the container y by +380 and steps back one page; going from page 2 to
				// page 1 hides Up and shows Down.
				distance = 380;
				this.m_tween.SetTweenData(this.m_clipsContainer.y, this.m_clipsContainer.y + distance, TWEEN_DURATION, Tween.TWEEN_BACK_EASE_OUT);
				this.m_tween.StartTween();
				this.m_page--;
				if (this.m_page == 1)
				{
					base.GetControl("mcGuiBtnUp").visible = false;
					base.GetControl("mcGuiBtnDown").visible = true;
					return;
				}
				base.GetControl("mcGuiBtnUp").visible = true;
				base.GetControl("mcGuiBtnDown").visible = true;
			}
			else if (name == "mcGuiBtnDown")
			{
				AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
				if (this.m_tween.IsPlaying())
				{
					return;
				}
				// Down moves the container y by -380 and steps forward one page.
				distance = -380;
				this.m_tween.SetTweenData(this.m_clipsContainer.y, this.m_clipsContainer.y + distance, TWEEN_DURATION, Tween.TWEEN_BACK_EASE_OUT);
				this.m_tween.StartTween();
				this.m_page++;
				// With MAX_PAGES at 2, one Down press from page 1 reaches the last page, which
				// hides Down and shows Up.
				if (this.m_page == MAX_PAGES)
				{
					base.GetControl("mcGuiBtnUp").visible = true;
					base.GetControl("mcGuiBtnDown").visible = false;
					return;
				}
				base.GetControl("mcGuiBtnUp").visible = true;
				base.GetControl("mcGuiBtnDown").visible = true;
			}
		}

		protected override void OnLastFrame()
		{
			this.screenParent.DropPopup();
		}

		public override void Update(float dt)
		{
			base.Update(dt);
			// The non-arrow key graphics are re-hidden on every update after base.Update rather
			// than once, so they stay hidden while the screen runs.
			if (this.m_keyLeft != null && this.m_keyLeft.visible)
			{
				this.m_keyLeft.visible = false;
			}
			if (this.m_keyRight != null && this.m_keyRight.visible)
			{
				this.m_keyRight.visible = false;
			}
			if (this.m_tween != null)
			{
				// Unscaled delta time keeps the scroll moving even when Unity's Time.timeScale is
				// zero; UI_TO_MSEC converts it to the unit used by TWEEN_DURATION.
				this.m_tween.Update(GuiManager.UI_TO_MSEC * Time.unscaledDeltaTime);
			}
		}

		public const int NUM_HELP_PANELS = 6;

		public const int MAX_PAGES = 2;

		public const int NUM_HELP_PANELS_VISIBLE = 6;

		/// <summary>
		/// The duration given to every tween here, on the same scale as the converted unscaled
		/// delta time passed to Tween.Update.
		/// </summary>
		public const int TWEEN_DURATION = 1000;

		private const string LEFT_KEY = "left";

		private const string RIGHT_KEY = "right";

		private const string UP_KEY = "up";

		private const string DOWN_KEY = "down";

		/// <summary>
		/// Current page, starting at 1; the Up and Down visibility toggles keep it between 1 and
		/// MAX_PAGES.
		/// </summary>
		private int m_page;

		private MovieClip m_clipsContainer;

		private Tween m_tween;

		private MovieClip m_keyLeft;

		private MovieClip m_keyRight;
	}
}
