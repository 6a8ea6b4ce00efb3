/*
 * Shows a two-page poster puzzle in which each poster has six pieces, stored as bits in the
 * puzzle-pieces stats register: poster 1 uses bits 1 to 6 and poster 2 uses bits 7 to 12. The
 * constructor finds the poster clips, runs Init to hide pieces already owned, loads optional
 * external textures, and decides which navigation and exit buttons appear. While the screen is in
 * its main frame, Update moves pending pieces from the pieces-to-show register into the owned
 * register and plays each piece's clip. When the sixth piece's animation ends, it reveals the
 * finished poster and the download button. Next and Back slide the poster container one page with
 * a tween that Update advances every frame.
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
	class GuiPuzzle : GuiScreen {
		/// <summary>
		/// Besides the piece count per poster, this is the bit offset between poster 1 and poster 2
		/// in both stats registers.
		/// </summary>
		public const int NUM_PIECES = 6;//posters pieces
		public const int MAX_PAGES = 2;
		public const int TWEEN_DURATION = 1000;

		// external image
		Sprite m_externalLogo = null;
		/// <summary>
		/// Each sprite is kept so Free can detach it from the clip it was added to. It stays null
		/// when its texture was not loaded.
		/// </summary>
		Sprite m_externalPoster1 = null;
		Sprite m_externalPoster2 = null;

		/// <summary>
		/// The URLs are appended to Application.dataPath when the download button is clicked on
		/// page 1 or page 2.
		/// </summary>
		protected string m_posterUrl1;
		protected string m_posterTitle1;
		protected string m_posterUrl2;
		protected string m_posterTitle2;

		MovieClip m_clipsContainer = null;
		MovieClip m_clipPuzzle1 = null, m_clipPuzzle2 = null;
		/// <summary>
		/// Pending-piece mask copied from REG_PIECES_TO_SHOW. Bits 0 to 5 are poster 1 and bits 6
		/// to 11 are poster 2, one bit lower than the same piece's bit in REG_PUZZLE_PIECES. Update
		/// clears each bit as it applies it.
		/// </summary>
		int m_obtainedPieces;

		int m_page;//number of the puzzle page we are at
		Tween m_tween;
		public GuiPuzzle(string nameClip, int x=0, int y=0) : base(nameClip) {
			SetMainFrame(15);

			AddControl("text", "mcTextTitle", "", "STR_PUZZLE_1_TITLE");
			AddControl("text", "mcTextInfo", "", "STR_PUZZLE_1_INFO");
			AddControl("button", "btnDownload", "", "");
			AddControl("button", "btnMainmenu", "", "");
			AddControl("button", "btnBack", "", "");
			AddControl("button", "mcGuiBtnBack", "", "");
			AddControl("button", "mcGuiBtnNext", "", "");

			AddControl("clip", "mcPuzzleAlert", "", "");

			// These lookups must come before Init and LoadExternalImages, because both dereference
			// the poster clips.
			m_clipsContainer = GetChild<MovieClip>("mcGuiPoster");
			m_clipPuzzle1 = m_clipsContainer.getChildByName<MovieClip>("mcGuiPoster1");
			m_clipPuzzle2 = m_clipsContainer.getChildByName<MovieClip>("mcGuiPoster2");

			Init();

			// MoveControl copies the tween's current position onto the container's x.
			m_tween = new Tween(MoveControl, OnEndTween);

			m_page = 1;

			m_posterUrl1 = GameDemo.settings.posterWebsite1;
			m_posterTitle1 = GuiManager.instance.GetText("STR_POSTER_TITLE_1");
			m_posterUrl2 = GameDemo.settings.posterWebsite2;
			m_posterTitle2 = GuiManager.instance.GetText("STR_POSTER_TITLE_2");


			LoadExternalImages();

			// Update consumes this snapshot and writes the remainder back to the register.
			m_obtainedPieces = Stats.instance.GetRegister(Stats.REG_PIECES_TO_SHOW);

			int size = NUM_PIECES;
			bool poster2Unlocked = false;
			// Scans bits 7 to 12 (for i = 0 the bit is 7, poster 2 piece 1). Any owned poster-2
			// piece shows the alert and makes page 2 reachable.
			for(int i = 0; i < size; i++) {
				if((Stats.instance.GetRegister(Stats.REG_PUZZLE_PIECES) & (1 << (i + size + 1))) > 0) {
					poster2Unlocked = true;
					break;
				}
			}
			GetControl("mcPuzzleAlert").visible = poster2Unlocked;

			// Page 2 is offered once the boss state reaches first-boss-active or poster 2 has a
			// piece. The screen opens on page 1, so Back is hidden either way. Otherwise poster 2
			// and Next are hidden too.
			if(Stats.instance.GetRegister(Stats.REG_BOSS_STATE) >= Stats.BOSS_STATE_FIRST_BOSS_ACTIVE || poster2Unlocked) {
				GetControl("mcGuiBtnBack").visible = false;
			}
			else {
				m_clipPuzzle2.visible = false;
				GetControl("mcGuiBtnBack").visible = false;
				GetControl("mcGuiBtnNext").visible = false;
			}

			//busca el botón correcto que mostrar (al salir de la partida o del menú principal)
			if(GuiGame.instance != null) {
				GetControl<GuiButton>("btnMainmenu").visible = false;
			}
			else {
				GetControl<GuiButton>("btnBack").visible = false;
			}
		}

		/// <summary>
		/// Each texture is optional. A loaded one is drawn with the full 0 to 1 UV rectangle at its
		/// pixel size and added into its placeholder clip. A missing one leaves the field null, so
		/// Free skips it.
		/// </summary>
		void LoadExternalImages() {
			m_externalLogo = null;
			Texture2D txData = GuiManager.instance.loaderManager.GetTextureData("bighero_logo1");
			if(txData != null) {
				m_externalLogo = new Sprite();
				m_externalLogo.graphics.drawRectUV(txData, new Rect(0,0,1,1), new Rect(0,0,txData.width,txData.height) );
				(GetChild<MovieClip>("mcExternalLogo") as DisplayObjectContainer).addChild(m_externalLogo);
			}

			m_externalPoster1 = null;
			txData = GuiManager.instance.loaderManager.GetTextureData("bighero_poster1");
			if(txData != null) {
				m_externalPoster1 = new Sprite();
				m_externalPoster1.graphics.drawRectUV(txData, new Rect(0,0,1,1), new Rect(0,0,txData.width,txData.height) );
				(m_clipPuzzle1.getChildByName<MovieClip>("mcExternalPoster") as DisplayObjectContainer).addChild(m_externalPoster1);
			}

			m_externalPoster2 = null;
			txData = GuiManager.instance.loaderManager.GetTextureData("bighero_poster2");
			if(txData != null) {
				m_externalPoster2 = new Sprite();
				m_externalPoster2.graphics.drawRectUV(txData, new Rect(0,0,1,1), new Rect(0,0,txData.width,txData.height) );
				(m_clipPuzzle2.getChildByName<MovieClip>("mcExternalPoster2") as DisplayObjectContainer).addChild(m_externalPoster2);
			}
		}

		/// <summary>
		/// Returns true whatever the base class reported, so this screen always counts keyboard
		/// events as handled.
		/// </summary>
		public override bool HandleKeyboardEvents() {
			base.HandleKeyboardEvents();

			return true;
		}

		protected void Init() {
			int obtainedPieces = 0;
			for(int i = 1;i <= NUM_PIECES;i++) {
				// Poster-1 piece i is bit i, for i from 1 to 6. An owned piece has its clip
				// hidden, and an unowned one is reset to frame 1.
				bool obtained = (Stats.instance.GetRegister(Stats.REG_PUZZLE_PIECES) & (1 << i)) > 0;

				MovieClip pieceClip = m_clipPuzzle1.getChildByName<MovieClip>("mcGuiPoster01Piece0" + i);
				pieceClip.gotoAndStop(1);
				pieceClip.visible = !obtained;

				obtainedPieces += (obtained) ? 1 : 0;
			}

			// The download button appears only when all six poster-1 pieces are owned.
			GetControl("btnDownload").visible = (obtainedPieces == NUM_PIECES);

			//mcProgressBar
			if(obtainedPieces != NUM_PIECES) {
				// Integer division happens before FloorToInt. The owned count indexes dataPuzzle,
				// so the requirement used is the next piece's. For example, counter 3 and
				// requirement 8 give 300 / 8 = 37, so the bar stops at frame 37.
				int valueSection = Mathf.FloorToInt(100 * Stats.instance.GetRegister(Stats.REG_CURRENT_PIECE_COUNTER) / GameDemo.settings.dataPuzzle[obtainedPieces].requirement);
				// The value is clamped to 1 through 100 because clip frames start at 1.
				valueSection = (valueSection <= 0)? 1 : valueSection;
				valueSection = (valueSection >= 100)? 100 : valueSection;
				MovieClip mcProgressBar = m_clipPuzzle1.getChildByName<MovieClip>("mcProgressBar");
				mcProgressBar.gotoAndStop(valueSection);
			}
			else {
				this.GetControl<GuiText>("mcTextTitle").SetText("STR_PUZZLE_2_TITLE", "", false);
				this.GetControl<GuiText>("mcTextInfo").SetText("STR_PUZZLE_2_INFO", "", false);

				(m_clipPuzzle1.getChildByName<MovieClip>("mcProgressBar") as DisplayObject).visible = false;
				(m_clipPuzzle1.getChildByName<MovieClip>("mcUnlockablePosterBar") as DisplayObject).visible = false;
			}

			// The reveal clip stays hidden until Update plays it after the sixth piece's animation
			// finishes.
			m_clipPuzzle1.getChildByName<MovieClip>("mcGuiPoster01Dissapear").visible = false;




			//poster 2
			int size = NUM_PIECES;
			for(int i = 1; i <= NUM_PIECES; i++) {
				// Because + binds tighter than <<, this is 1 << (i + size). For i = 1 it tests bit
				// 7.
				bool obtained = (Stats.instance.GetRegister(Stats.REG_PUZZLE_PIECES) & (1 << i + size)) > 0;
				MovieClip pieceClip = m_clipPuzzle2.getChildByName<MovieClip>("mcGuiPoster02Piece0" + i);
				pieceClip.gotoAndStop(1);
				pieceClip.visible = !obtained;
			}

			// The poster-2 progress bar is always hidden.
			MovieClip mcProgressBar2 = m_clipPuzzle2.getChildByName<MovieClip>("mcProgressBar");
			mcProgressBar2.visible = false;

			m_clipPuzzle2.getChildByName<MovieClip>("mcGuiPoster02Dissapear").visible = false;
		}

		/// <summary>
		/// Clicks whichever exit button the constructor left visible: Back in game, the main menu
		/// button otherwise.
		/// </summary>
		public override void OnPressSkipScreen() {
			base.OnPressSkipScreen();
		
			if(GuiGame.instance != null) {
				OnClickControl(GetControl("btnBack"));
			}
			else {
				OnClickControl(GetControl("btnMainmenu"));
			}
		}

		protected override void OnOverControl(GuiControl control) {
			// The hover sound plays for every control, but only three controls get tooltips.
			AudioManager.instance.PlaySound("snd_bighero6_over", AudioManager.DEFAULT_FADE_TIME);

			switch(control.name) {
			case "btnMainmenu":
				CreateToolTip(30.0f, 0.0f, control, "STR_TOOLTIP_HOME");
				break;
			case "btnBack":
				CreateToolTip(30.0f, 0.0f, control, "STR_TOOLTIP_BACK");
				break;
			case "btnDownload":
				CreateToolTip(30.0f, 0.0f, control, "STR_TOOLTIP_DOWNLOADPOSTER");
				break;
			}
		}

		protected override void OnClickControl(GuiControl control) {
			// Clicks outside the main frame, such as during transitions, are ignored.
			if(m_state != ST_MAINFRAME) {
				return;
			}

			base.OnClickControl(control);

			int distance = 0;
			switch(control.name) {
			case "mcGuiBtnNext":
				AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);

				// The click sound still plays, but a click during a running tween is dropped,
				// which keeps m_page in step with the container position.
				if(m_tween.IsPlaying()) {
					return;
				}

				// One page is 755 units wide, and Next moves the container left. The direction is
				// mirrored when settings.suffixHebrew is non-empty.
				distance = -755;
				if(GameDemo.settings.suffixHebrew.Length > 0) {
					distance = 755;
				}

				m_tween.SetTweenData(m_clipsContainer.x, m_clipsContainer.x + distance, TWEEN_DURATION, Tween.TWEEN_QUAD_EASE_OUT);
				m_tween.StartTween();

				m_page++;

				// This runs after m_page changes, so it evaluates the page being scrolled to.
				ControlPosterDownload();

				if(m_page == MAX_PAGES) {
					GetControl("mcGuiBtnBack").visible = true;
					GetControl("mcGuiBtnNext").visible = false;
				}
				else {
					GetControl("mcGuiBtnBack").visible = true;
					GetControl("mcGuiBtnNext").visible = true;
				}
				break;
			case "mcGuiBtnBack":
				AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);

				if(m_tween.IsPlaying()) {
					return;
				}

				distance = 755;
				if(GameDemo.settings.suffixHebrew.Length > 0) {
					distance = -755;
				}

				m_tween.SetTweenData(m_clipsContainer.x, m_clipsContainer.x + distance, TWEEN_DURATION, Tween.TWEEN_QUAD_EASE_OUT);
				m_tween.StartTween();

				m_page--;

				ControlPosterDownload();

				if(m_page == 1) {
					GetControl("mcGuiBtnBack").visible = false;
					GetControl("mcGuiBtnNext").visible = true;
				}
				else {
					GetControl("mcGuiBtnBack").visible = true;
					GetControl("mcGuiBtnNext").visible = true;
				}
				break;
			case "btnMainmenu":
				AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);

				if(m_tween.IsPlaying()) {
					return;
				}
				distance = 1; // Add a fake pixel to make the animation 
				m_tween.SetTweenData(m_clipsContainer.x, m_clipsContainer.x + distance, TWEEN_DURATION, Tween.TWEEN_QUAD_EASE_INOUT);
				m_tween.StartTween();

				SetState(ST_TRANSITION_END);
				break;
			case "btnDownload":
				// The download target follows the current page. Any other page value does nothing.
				switch(m_page) {
				case 1:
					AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);

					// Evaluates JavaScript in the hosting page that sends the top window to
					// dataPath followed by the poster path.
					Application.ExternalEval("window.top.location.href = '"+ Application.dataPath + "/"+ m_posterUrl1 + "';");
					break;
				case 2:
					AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);

					Application.ExternalEval("window.top.location.href = '"+ Application.dataPath + "/"+ m_posterUrl2 + "';");
					break;
				}
				break;
			case "btnBack":
				// Before closing the popup, clears the end-level alert when the parent is the
				// end-level screen.
				if(screenParent != null) {
					if(screenParent is GuiEndlevel) {
						(screenParent as GuiEndlevel).SetAlertVisible(false);
					}
					screenParent.DropPopup();
				}
				break;
			}
		}

		/// <summary>
		/// Recounts the owned pieces for the current page and sets the download button and the
		/// texts from that count. Page 2 keeps its own info text in both cases.
		/// </summary>
		public void ControlPosterDownload() {
			int obtainedPieces = 0;

			switch(m_page) {
			case 1:
				obtainedPieces = 0;
				for(int i = 1;i <= NUM_PIECES;i++) {
					bool obtained = (Stats.instance.GetRegister(Stats.REG_PUZZLE_PIECES) & (1 << i)) > 0;
					obtainedPieces += (obtained) ? 1 : 0;
				}
				GetControl("btnDownload").visible = (obtainedPieces == NUM_PIECES);
				if(GetControl("btnDownload").visible) {
					this.GetControl<GuiText>("mcTextTitle").SetText("STR_PUZZLE_2_TITLE", "", false);
					this.GetControl<GuiText>("mcTextInfo").SetText("STR_PUZZLE_2_INFO", "", false);
				}
				else {
					this.GetControl<GuiText>("mcTextTitle").SetText("STR_PUZZLE_1_TITLE", "", false);
					this.GetControl<GuiText>("mcTextInfo").SetText("STR_PUZZLE_1_INFO", "", false);
				}
				break;
			case 2:
				obtainedPieces = 0;
				int size = NUM_PIECES;
				for(int i = 1; i <= NUM_PIECES; i++) {
					bool obtained = (Stats.instance.GetRegister(Stats.REG_PUZZLE_PIECES) & (1 << i + size)) > 0;
					obtainedPieces += (obtained) ? 1 : 0;
				}
				GetControl("btnDownload").visible = (obtainedPieces == NUM_PIECES);
				if(GetControl("btnDownload").visible) {
					this.GetControl<GuiText>("mcTextTitle").SetText("STR_PUZZLE_2_TITLE", "", false);
					this.GetControl<GuiText>("mcTextInfo").SetText("STR_PUZZLE_SECOND_INFO", "", false);
				}
				else {
					this.GetControl<GuiText>("mcTextTitle").SetText("STR_PUZZLE_1_TITLE", "", false);
					this.GetControl<GuiText>("mcTextInfo").SetText("STR_PUZZLE_SECOND_INFO", "", false);
				}
				break;
			}
		}

		public void MoveControl() {
			// The tween calls this on each step.
			m_clipsContainer.x = m_tween.currentPosition;
		}

		public void OnEndTween() {
			switch(m_page) {
			case 1:
				break;
			case 2:
				break;
			}
		}

		public override void Update(float dt) {
			// Runs only while pending bits remain. Pending pieces for the other poster wait until
			// its page is shown.
			if(m_state == ST_MAINFRAME && m_obtainedPieces != 0) {
				int newObtainedPieces = 0;

				switch(m_page) {
				case 1:
					// Starts from the owned register and ORs in each pending piece. For example,
					// pending bit 2 becomes owned bit 3, the piece clip jumps to frame 3 to start
					// its animation, and bit 2 is cleared.
					newObtainedPieces = Stats.instance.GetRegister(Stats.REG_PUZZLE_PIECES);

					for(int i = 0;i < NUM_PIECES;i++) {
						if((m_obtainedPieces & (1 << i)) > 0) {
							newObtainedPieces |= (1 << (i + 1));

							m_clipPuzzle1.getChildByName<MovieClip>("mcGuiPoster01Piece0" + (i+1)).gotoAndStop(3);

							m_obtainedPieces &= ~(1 << i);
						}
					}

					// Both registers are written back, so reopening the screen does not replay
					// these pieces.
					Stats.instance.SetRegister(Stats.REG_PUZZLE_PIECES, newObtainedPieces);
					Stats.instance.SetRegister(Stats.REG_PIECES_TO_SHOW, m_obtainedPieces);
					break;
				case 2:
					int size = NUM_PIECES;
					newObtainedPieces = Stats.instance.GetRegister(Stats.REG_PUZZLE_PIECES);

					for(int i = 0; i < NUM_PIECES; i++) {
						if((m_obtainedPieces & (1 << (i + size))) > 0) {
							newObtainedPieces |= (1 << (i + 1 + size));

							m_clipPuzzle2.getChildByName<MovieClip>("mcGuiPoster02Piece0" + (i + 1)).gotoAndStop(3);

							m_obtainedPieces &= ~(1 << (i + size));
						}
					}

					Stats.instance.SetRegister(Stats.REG_PUZZLE_PIECES, newObtainedPieces);
					Stats.instance.SetRegister(Stats.REG_PIECES_TO_SHOW, m_obtainedPieces);

					// The poster-2 alert is hidden once its pending pieces are applied.
					GetControl("mcPuzzleAlert").visible = false;
					break;
				}
			}

			// Watches piece clips on frame 3. When a piece's inner animation reaches its last
			// frame, the piece is hidden. When the sixth piece (index 5) finishes, the poster
			// reveal and the download button follow.
			if(m_state == ST_MAINFRAME) {
				MovieClip pieceClip = null;
				MovieClip pieceAnim = null;
				for(int i = 0; i < NUM_PIECES; i++) {
					pieceClip = m_clipPuzzle1.getChildByName<MovieClip>("mcGuiPoster01Piece0" + (i + 1));

					if(pieceClip.visible && pieceClip.currentFrame == 3) {
						pieceAnim = pieceClip.getChildByName<MovieClip>("mcGuiPoster01Piece01");

						// Last frame
						if(pieceAnim.currentFrame == pieceAnim.totalFrames) {
							pieceClip.visible = false;
							if(i == NUM_PIECES-1) {
								this.GetControl<GuiText>("mcTextTitle").SetText("STR_PUZZLE_2_TITLE", "", false);
								this.GetControl<GuiText>("mcTextInfo").SetText("STR_PUZZLE_2_INFO", "", false);

								(m_clipPuzzle1.getChildByName<MovieClip>("mcProgressBar") as DisplayObject).visible = false;
								(m_clipPuzzle1.getChildByName<MovieClip>("mcUnlockablePosterBar") as DisplayObject).visible = false;

								(m_clipPuzzle1.getChildByName<MovieClip>("mcGuiPoster01Dissapear") as DisplayObject).visible = true;
								
								m_clipPuzzle1.getChildByName<MovieClip>("mcGuiPoster01Dissapear").gotoAndPlay(1);
								// With looping off, the reveal clip stops at its end instead of
								// repeating.
								m_clipPuzzle1.getChildByName<MovieClip>("mcGuiPoster01Dissapear").looping = false;

								GetControl("btnDownload").visible = true;
							}
						}
					}
				}

				for(int i = 0; i < NUM_PIECES; i++) {
					pieceClip = m_clipPuzzle2.getChildByName<MovieClip>("mcGuiPoster02Piece0" + (i + 1));

					if(pieceClip.visible && pieceClip.currentFrame == 3) {
						pieceAnim = pieceClip.getChildByName<MovieClip>("mcGuiPoster02Piece01");

						// Last frame
						if(pieceAnim.currentFrame == pieceAnim.totalFrames) {
							pieceClip.visible = false;
							if(i == NUM_PIECES - 1) {
								this.GetControl<GuiText>("mcTextTitle").SetText("STR_PUZZLE_2_TITLE", "", false);
								this.GetControl<GuiText>("mcTextInfo").SetText("STR_PUZZLE_SECOND_INFO", "", false);

								(m_clipPuzzle2.getChildByName<MovieClip>("mcProgressBar") as DisplayObject).visible = false;

								GetControl("btnDownload").visible = true;
							}
						}
					}
				}
			}

			if(m_tween != null) {
				// Unscaled delta time keeps the slide unaffected by Time.timeScale. UI_TO_MSEC
				// converts it before it is passed to the tween.
				m_tween.Update(GuiManager.UI_TO_MSEC * Time.unscaledDeltaTime);
			}

			base.Update(dt);
		}

		/// <summary>
		/// Loads the main menu scene.
		/// </summary>
		protected override void OnLastFrame() {
			GuiManager.instance.LoadScene("SceneContent", GuiManager.SC_MAINMENU);
		}

		/// <summary>
		/// Detaches each loaded sprite from its placeholder clip, frees the tween, and calls the
		/// base last.
		/// </summary>
		public override void Free() {
			if(m_externalLogo != null) {
				MovieClip logoClip = GetChild<MovieClip>("mcExternalLogo");
				logoClip.removeChild(m_externalLogo);
				m_externalLogo = null;
			}

			if(m_externalPoster1 != null) {
				if(m_clipsContainer != null) {
					m_clipPuzzle1.getChildByName<MovieClip>("mcExternalPoster").removeChild(m_externalPoster1);
				}
				m_externalPoster1 = null;
			}

			if(m_externalPoster2 != null) {
				if(m_clipsContainer != null) {
					m_clipPuzzle2.getChildByName<MovieClip>("mcExternalPoster2").removeChild(m_externalPoster2);
				}
				m_externalPoster2 = null;
			}

			if(m_tween != null) {
				m_tween.Free();
			}

			base.Free();
		}
	}
}
