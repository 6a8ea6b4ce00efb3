/*
 * Shows nine trophy panels in a vertically scrolling container split over three pages. Each panel
 * reflects one bit of the achievement register and, while locked, shows a progress bar read from
 * its own counter register. Up and Down slide the container 300 units with a tween that Update
 * advances, and m_page tracks which page is showing. The main menu button starts a 1-unit tween
 * and the end transition. OnLastFrame then either drops the popup or loads the main menu.
 */
using Game;

using UnityEngine;
using pumpkin.display;
using pumpkin.text;
using pumpkin.events;
using pumpkin.swf;
using Gui.tween;
using Gui.controls;

namespace Gui {
	class GuiTrophies : GuiScreen {
		public const int MAX_PAGES = 3;
		/// <summary>
		/// Panel index 1 to 9 is the achievement bit, the clip-name suffix, and the string-key
		/// suffix.
		/// </summary>
		public const int NUM_TROPHY_PANELS = 9;
		public const int TWEEN_DURATION = 1000;

		// external image
		Sprite m_externalLogo = null;

		int m_page;
		MovieClip m_clipsContainer = null;
		Tween m_tween;
		public GuiTrophies(string nameClip, int x=0, int y=0) : base(nameClip) {
			SetMainFrame(15);

			AddControl("text", "mcTextTitle", "", "STR_TROPHY_TITLE");
			AddControl("button", "btnMainmenu", "", "");
			AddControl("button", "mcGuiBtnUp", "", "");
			AddControl("button", "mcGuiBtnDown", "", "");
			AddControl("button", "btnBack", "", "");

			GuiText title = this.GetControl<GuiText>("mcTextTitle");

			m_page = 1;
			// Up is hidden because the screen opens on page 1.
			GetControl("mcGuiBtnUp").visible = false;

			m_clipsContainer = GetChild<MovieClip>("mcGraphicsContainer");

			// Initial pages
			Init();

			// No end callback is passed. MoveControl copies the tween position onto the
			// container's y.
			m_tween = new Tween(MoveControl, null);

			// External logo image
			m_externalLogo = null;
			// The logo is optional. When its texture is missing, the field stays null and Free
			// skips it.
			Texture2D txData = GuiManager.instance.loaderManager.GetTextureData("bighero_logo1");
			if(txData != null) {
				m_externalLogo = new Sprite();
				m_externalLogo.graphics.drawRectUV(txData, new Rect(0,0,1,1), new Rect(0,0,txData.width,txData.height) );
				(GetChild<MovieClip>("mcExternalLogo") as DisplayObjectContainer).addChild(m_externalLogo);
			}
		}

		protected void Init() {
			// The register is read once and shared by all nine SetTrophy calls.
			int achievements = Stats.instance.GetRegister(Stats.REG_ACHIEVEMENT_OBTAINED);
			for(int i = 1;i <= NUM_TROPHY_PANELS;i++) {
				SetTrophy(i, achievements);
			}

			//busca el botón correcto que mostrar (al salir de la partida o del menú principal)
			if(GuiGame.instance != null) {
				GetControl<GuiButton>("btnMainmenu").visible = false;
			}
			else {
				GetControl<GuiButton>("btnBack").visible = false;
			}
		}

		protected void SetTrophy(int i, int achievements) {
			// Unlocked panels stop on frame 1 and locked ones on frame 5.
			bool unlocked = (achievements & (1 << i)) > 0;

			MovieClip mcTrophy = m_clipsContainer.getChildByName<MovieClip>("mcTrophy" + i);
			mcTrophy.gotoAndStop(unlocked ? 1 : 5);
			
			TextField txtTitle = (mcTrophy.getChildByName<MovieClip>("mcTxtTitle") as DisplayObject).getChildByName<TextField>("txtInfo");
			GuiManager.instance.LocalizeTextField(txtTitle, "STR_TROPHY_TITLE_" + i);
			
			TextField txtInfo = (mcTrophy.getChildByName<MovieClip>("mcTxtInfo") as DisplayObject).getChildByName<TextField>("txtInfo");
			GuiManager.instance.LocalizeTextField(txtInfo, "STR_TROPHY_INFO_" + i);

			if(!unlocked) {
				MovieClip mcProgressBar = mcTrophy.getChildByName<MovieClip>("mcProgressBar");
				// Counter registers are consecutive from COUNTER_1, so panel i reads COUNTER_1 + i
				// - 1 and dataAchievements[i - 1]. For example, counter 3 with a maximum of 4
				// gives 300 / 4 = 75, which is frame 75.
				mcProgressBar.gotoAndStop(Stats.instance.GetRegister(Stats.REG_ACHIEVEMENT_COUNTER_1 + i - 1) * 100 / GameDemo.settings.dataAchievements[i - 1].maxValueRequired);
			}
		}

		public override bool HandleKeyboardEvents() {
			bool handled = base.HandleKeyboardEvents();

			// Escape acts as the main menu button, but only when the base did not handle the key
			// and the screen is in its main frame.
			if(!handled && m_state == ST_MAINFRAME) {
				if(Input.GetKeyDown(KeyCode.Escape)) {
					OnClickControl(GetControl("btnMainmenu"));
					handled = true;
				}
			}

			return handled;
		}

		public override void OnPressSkipScreen() {
			base.OnPressSkipScreen();
			// Always routes to the main menu button, unlike the puzzle screen, which picks between
			// its exit buttons.
			OnClickControl(GetControl("btnMainmenu"));
		}

		protected override void OnOverControl(GuiControl control) {
			AudioManager.instance.PlaySound("snd_bighero6_over", AudioManager.DEFAULT_FADE_TIME);

			switch(control.name) {
			case "btnBack":
				CreateToolTip(30.0f, 0.0f, control, "STR_TOOLTIP_BACK");
				break;
			case "btnMainmenu":
				CreateToolTip(30.0f, 0.0f, control, "STR_TOOLTIP_HOME");
				break;
			}
		}

		protected override void OnLeaveControl(GuiControl control) {
			DestroyToolTip();
		}

		protected override void OnClickControl(GuiControl control) {
			if(m_state != ST_MAINFRAME) {
				return;
			}

			// Any click removes the current tooltip.
			DestroyToolTip();

			int distance = 0;
			switch(control.name) {
			case "btnBack":
				screenParent.DropPopup();
				break;
			case "btnMainmenu":
				AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);

				if(m_tween.IsPlaying()) {
					return;
				}
				distance = 1; // Add a fake pixel to make the animation 
				m_tween.SetTweenData(m_clipsContainer.y, m_clipsContainer.y + distance, TWEEN_DURATION, Tween.TWEEN_QUAD_EASE_INOUT);
				m_tween.StartTween();

				SetState(ST_TRANSITION_END);
				break;
			case "mcGuiBtnUp":
				AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);

				if(m_tween.IsPlaying()) {
					return;
				}

				// Each page is 300 units tall. Up moves the container down by increasing y.
				distance = 300;
				m_tween.SetTweenData(m_clipsContainer.y, m_clipsContainer.y + distance, TWEEN_DURATION, Tween.TWEEN_QUAD_EASE_OUT);
				m_tween.StartTween();

				m_page--;

				if(m_page == 1) {
					GetControl("mcGuiBtnUp").visible = false;
					GetControl("mcGuiBtnDown").visible = true;
				}
				else {
					GetControl("mcGuiBtnUp").visible = true;
					GetControl("mcGuiBtnDown").visible = true;
				}
				break;
			case "mcGuiBtnDown":
				AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);

				if(m_tween.IsPlaying()) {
					return;
				}

				// Down moves the container up by 300 units, towards the next page.
				distance = -300;
				m_tween.SetTweenData(m_clipsContainer.y, m_clipsContainer.y + distance, TWEEN_DURATION, Tween.TWEEN_QUAD_EASE_OUT);
				m_tween.StartTween();

				m_page++;

				if(m_page == MAX_PAGES) {
					GetControl("mcGuiBtnUp").visible = true;
					GetControl("mcGuiBtnDown").visible = false;
				}
				else {
					GetControl("mcGuiBtnUp").visible = true;
					GetControl("mcGuiBtnDown").visible = true;
				}
				break;
			}
		}

		public void MoveControl() {
			m_clipsContainer.y = m_tween.currentPosition;
		}

		public override void Update(float dt) {
			// Here the base update runs before the tween advances.
			base.Update(dt);

			if(m_tween != null) {
				m_tween.Update(GuiManager.UI_TO_MSEC * Time.unscaledDeltaTime);
			}
		}

		protected override void OnLastFrame() {
			// When shown as a popup it closes itself, otherwise it loads the main menu scene.
			if(screenParent != null) {
				screenParent.DropPopup();
			}
			else {
				GuiManager.instance.LoadScene("SceneContent", GuiManager.SC_MAINMENU);
			}
		}

		/// <summary>
		/// Only the logo sprite needs detaching, and the base frees the rest.
		/// </summary>
		public override void Free() {
			if(m_externalLogo != null) {
				GetChild<MovieClip>("mcExternalLogo").removeChild(m_externalLogo);
				m_externalLogo = null;
			}

			base.Free();
		}
	}
}
