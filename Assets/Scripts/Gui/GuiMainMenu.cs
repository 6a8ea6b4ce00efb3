using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using UnityEngine;
using Gui.controls;
using Game;

namespace Gui
{
	internal class GuiMainMenu : GuiScreen
	{
		private Sprite m_externalTitle = null;
		private Sprite m_externalLogo = null;


		public GuiMainMenu (string nameClip) : base (nameClip)
		{
			SetMainFrame(15);
			Game.AudioManager.instance.PlaySound( "mus_bighero6_titlecard", AudioManager.DEFAULT_FADE_TIME);


			AddControl("button", "btnPlay");
			AddControl("text", "mcTextPlay", "", "STR_MM_PLAY" );
			AddControl("button", "btnTrophies" );
			AddControl("button", "btnPoster" );
			AddControl("button", "btnReset" );
			AddControl("button", "mcGuiBtnTrailer" );
			GetControl("mcGuiBtnTrailer").visible = Game.GameDemo.settings.enableTrailer;


			m_externalTitle = null;
			var texture = GuiManager.instance.loaderManager.GetTextureData("bighero_title");
            if (texture != null)
            {
                Debug.Log("texture.width, texture.height : " + texture.width + " " + texture.height);
                m_externalTitle = new Sprite();
                m_externalTitle.graphics.drawRectUV(texture, new Rect(0, 0, 1, 1), new Rect(0,0, texture.width, texture.height));
                GetChild<MovieClip>("mcExternalTitle").addChild(m_externalTitle);
             }

			m_externalLogo = null;
			texture = GuiManager.instance.loaderManager.GetTextureData("bighero_logo_mainmenu");
            if (texture != null)
            {
                Debug.Log("texture.width, texture.height : " + texture.width + " " + texture.height);
                m_externalLogo = new Sprite();
                m_externalLogo.graphics.drawRectUV(texture, new Rect(0, 0, 1, 1), new Rect(0,0, texture.width, texture.height));
                GetChild<MovieClip>("mcExternalLogo").addChild(m_externalLogo);
            }
		}


		protected override void OnInit()
		{
		}


		public override void OnEndTransitionScene()
		{
			SetState(ST_TRANSITION_INIT);
		}


		protected override void OnOverControl (GuiControl control)
		{
            Game.AudioManager.instance.PlaySound("snd_bighero6_over", AudioManager.DEFAULT_FADE_TIME);
            
			switch(control.name)
			{
			case "btnPoster":
				CreateToolTip(0, -25, control, "STR_TOOLTIP_POSTER");
				break;

			case "btnReset":
				CreateToolTip(0, -25, control, "STR_TOOLTIP_RESET");
				break;

			case "btnTrophies":
				CreateToolTip(0, -25, control, "STR_TOOLTIP_TROPHY");
				break;

			case "mcGuiBtnTrailer":
				CreateToolTip(30,0,control, "STR_TOOLTIP_TRAILER", TOOLTIP_RIGHT, true);
				break;
			}
		}


		protected override void OnClickControl (GuiControl control)
		{
			base.OnClickControl (control);

			switch(control.name)
			{
			case "btnPlay":
                    Game.AudioManager.instance.PlaySound("snd_bighero6_play", AudioManager.DEFAULT_FADE_TIME);
				SetState(ST_TRANSITION_END);
				break;

			case "btnPoster":
                    Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
				SetState(ST_TRANSITION_END);
				break;

			case "btnReset":
                    Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
				AddPopup(typeof(GuiPopupReset), "Swf/bh6_gui_content.swf:mcGuiPopupReset" + GameDemo.settings.suffixHebrew, 0, 0, null);
                ((GuiPopupReset)m_popup).callbackConfirm = OnResetData;
                ((GuiPopupReset)m_popup).callbackCancel = OnCancelReset;
				break;

			case "btnTrophies":
                    Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
				SetState(ST_TRANSITION_END);
				break;

			case "mcGuiBtnTrailer":
				#if UNITY_EDITOR

				#else
				Application.ExternalEval("window.top.location.href = '" + GameDemo.settings.hintMinigameWebsite + "';");
				#endif
				break;
			}
		}


		protected void OnResetData()
		{
            Stats.instance.CleanData();
            SetState(ST_TRANSITION_END);
		}
		protected void OnCancelReset()
		{
		}


		public override void OnPressSkipScreen()
		{
			base.OnPressSkipScreen();
			OnClickControl(GetControl("btnPlay"));
		}


		protected override void OnLastFrame ()
		{
			switch (m_lastControlClicked)
			{
			case "btnPlay":
				GameDemo.indexLevel = 0;
				if (Stats.instance.GetRegister(Stats.REG_MAX_LEVEL_PLAYED) > 0)
					GuiManager.instance.LoadScene("SceneGui", GuiManager.SC_UPGRADES);
				else
					GuiManager.instance.LoadScene("SceneGui", GuiManager.SC_CUTSCENE1);
				break;

			case "btnPoster":
				GuiManager.instance.LoadScene("SceneGui", GuiManager.SC_PUZZLE);
				break;

			case "btnReset":
				GuiManager.instance.LoadScene("SceneGui", GuiManager.SC_CUTSCENE1);
				break;

			case "btnTrophies":
				GuiManager.instance.LoadScene("SceneGui", GuiManager.SC_TROPHIES);
				break;
			}
		}

		public override void Free ()
		{
			if (m_externalTitle != null)
            {
                GetChild<MovieClip>("mcExternalTitle").removeChild(m_externalTitle);
                m_externalTitle = null;
            }

			if (m_externalLogo != null)
            {
                GetChild<MovieClip>("mcExternalLogo").removeChild(m_externalLogo);
                m_externalLogo = null;
            }

			base.Free ();
		}
	}
}
