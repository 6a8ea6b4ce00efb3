using System;

using pumpkin.display;
using pumpkin.swf;
using UnityEngine;

using Game;
using Gui.controls;

namespace Gui
{
	internal class GuiEndlevel : GuiScreen
	{
		/// <summary>
		/// Objeto Sprite que contiene la cabecera superior con el logo de Bighero 6
		/// </summary>
		private Sprite m_externalLogo;
		
		/// <summary>
		/// Variable que controla el tiempo que aparecen las alertas de clase
		/// </summary>
		private float m_timer;

		#region Métodos
		
		/// <summary>
		/// Constructor de la clase que muestra resultados al terminar cada minijuego
		/// </summary>
		public GuiEndlevel(string nameClip, int x = 0, int y = 0) : base(nameClip) {
			SetMainFrame(25);

			// Reproducimos chiptune de "Victoria"
			Game.AudioManager.instance.PlaySound("mus_bighero6_win_screen3", Game.AudioManager.DEFAULT_FADE_TIME);

			AddControl("button", "mcGuiBtnTrophies", "", "");
			AddControl("button", "mcGuiBtnPoster"  , "", "");
			AddControl("button", "mcGuiBtnMainmenu", "", "");
			AddControl("button", "mcGuiBtnShop"    , "", "");
			AddControl("button", "mcGuiBtnResume"  , "", "");
			AddControl("button", "mcGuiBtnTrailer" , "", "");
			GetControl("mcGuiBtnTrailer").visible = GameDemo.settings.enableTrailer;
			
			AddControl("text", "mcTextTitle"       , "", "STR_ENDLEVEL_TITLE");
			AddControl("text", "mcTextInfo"        , "", "STR_ENDLEVEL_INFO");
			AddControl("text", "mcStat4TotalInfo"  , "", "STR_ENDLEVEL_STATINFO5");
			AddControl("text", "mcStat1Info"       , "", "STR_ENDLEVEL_STATINFO3");
			AddControl("text", "mcStat2Info"       , "", "STR_ENDLEVEL_STATINFO4");
			AddControl("text", "mcStat3Info"       , "", "STR_ENDLEVEL_STATINFO1");
			AddControl("text", "mcStat4Info"       , "", "STR_ENDLEVEL_STATINFO2");
			AddControl("text", "mcStatTotalNumber" , "", "STR_EMPTY");
			AddControl("text", "mcStat1Number"     , "", "STR_EMPTY");
			AddControl("text", "mcStat2Number"     , "", "STR_EMPTY");
			AddControl("text", "mcStat3Number"     , "", "STR_EMPTY");
			AddControl("text", "mcStat4Number"     , "", "STR_EMPTY");

			GetControl<GuiText>("mcStatTotalNumber").SetText("STR_EMPTY", (GuiGame.instance.game.level.player as PlayerEndless).distanceTraveledMeters + " M");
			GetControl<GuiText>("mcStat1Number").SetText("STR_EMPTY", GuiGame.instance.game.level.totalCoins + "");
			GetControl<GuiText>("mcStat2Number").SetText("STR_EMPTY", GuiGame.instance.game.level.totalStars + "");
			GetControl<GuiText>("mcStat3Number").SetText("STR_EMPTY", GuiGame.instance.game.level.totalEnemies + "");
			GetControl<GuiText>("mcStat4Number").SetText("STR_EMPTY", GuiGame.instance.game.level.totalHazards + "");

			AddControl("clip", "mcNewrecordCoins"  , "gui_popup_endlevel_medal01", "");
			AddControl("clip", "mcNewrecordTeams"  , "gui_popup_endlevel_medal01", "");
			AddControl("clip", "mcNewrecordEnemies", "gui_popup_endlevel_medal01", "");
			AddControl("clip", "mcNewrecordHazards", "gui_popup_endlevel_medal01", "");

			GetControl<GuiClip>("mcNewrecordCoins").visible   = false;
			GetControl<GuiClip>("mcNewrecordTeams").visible   = false;
			GetControl<GuiClip>("mcNewrecordEnemies").visible = false;
			GetControl<GuiClip>("mcNewrecordHazards").visible = false;

			AddControl("clip", "mcEndlevelAlert", "gui_popup_endlevel_alert_appear", "");
			GetControl<GuiClip>("mcEndlevelAlert").visible = false;
			AddControl("clip", "mcEndlevelAlertShop", "gui_popup_endlevel_alert_appear", "");
			GetControl<GuiClip>("mcEndlevelAlertShop").visible = false;

			// This is the delay before the alerts and record medals appear, counted down by dt in
			// Update. With dt in milliseconds, as documented there, it lasts one second.
			m_timer = 1000;
			
			// Controlamos si enganchamos el minijuego de Minigame
			ManageBossUnlock();

			// Importamos externalmente el logo desde donde se encuentre la imagen
			m_externalLogo = null;
			
			// The logo is optional. Without the texture the header holder stays empty and Free has
			// nothing to remove.
			Texture2D texture = GuiManager.instance.loaderManager.GetTextureData("bighero_logo1");
			if (texture != null) {
				m_externalLogo = new Sprite();
				m_externalLogo.graphics.drawRectUV(texture,  new Rect(0,0,1,1), new Rect(0,0,texture.width, texture.height)); 
				GetChild<MovieClip>("mcExternalLogo").addChild(m_externalLogo);
			}
		}

		/// <summary>
		/// Método que controla si hemos sumado una serie de plazas o estrellas suficientes
		/// para ir desbloqueando el minijuego de Minigame, y se lo decimos al servidor
		/// </summary>
		public void ManageBossUnlock() {
			int totalChecked = 0;
			// Bits 1 to Count of REG_OBJECTIVES_UNLOCKED are counted, and bit 0 is skipped. For
			// example, a register value of 30 (bits 1-4 set) gives totalChecked 4.
			for (int i = 1; i <= GameDemo.settings.dataObjectives.Count; i++) {
				// 1 << i uses only the low five bits of i. Bit 31 makes the masked value negative,
				// so it is never counted.
				totalChecked += ((Stats.instance.GetRegister(Stats.REG_OBJECTIVES_UNLOCKED) & (1 << i)) > 0) ? 1 : 0;
			}

			// Transitions fire only at exactly 4, 6 or 8 objectives, and only from the expected
			// previous state. Any other count or state leaves REG_BOSS_STATE unchanged.
			if (totalChecked == 4) {
				if (Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_INACTIVE) {
					Stats.instance.SetRegister(Stats.REG_BOSS_STATE, Stats.BOSS_STATE_TO_FIRST_BOSS);
				}
			} else if (totalChecked == 6) {
				if (Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_TO_FIRST_BOSS) {
					Stats.instance.SetRegister(Stats.REG_BOSS_STATE, Stats.BOSS_STATE_FIRST_BOSS_ACTIVE);

					// Guardamos 6 veces seguidas el registro que controla si hay un enganche en el servidor,
					// pues son 6 votaciones que tenemos en el minijuego de Minigame, haciendo así el cambio obligatorio
					// y que no se pueda saltar, pues cada llamada necesita una respuesta del servidor
					for (int i = 0; i < 6; i++) {
						GuiGame.instance.game.level.SaveRegisterForPuzzle();
					}
				}

				// Si ya habíamos desbloqueado cuatro clases y cambiamos el registro a cuatro, estaremos
				// a la espera de ir desbloqueando las plazas restantes para cambiar a cinco desde el servidor
				if (Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_FIRST_BOSS_DEFEATED) {
					// This is the same step GuiEndGame.Init takes on a win.
					Stats.instance.SetRegister(Stats.REG_BOSS_STATE, Stats.BOSS_STATE_TO_SECOND_BOSS);
				}
			} else if (totalChecked == 8) {
				if (Stats.instance.GetRegister(Stats.REG_BOSS_STATE) == Stats.BOSS_STATE_TO_SECOND_BOSS) {
					Stats.instance.SetRegister(Stats.REG_BOSS_STATE, Stats.BOSS_STATE_SECOND_BOSS_ACTIVE);
				}
			}
		}
		
		/// <summary>
		/// Método que se ejecuta para ocultar/mostrar la alerta principal del aviso al jugador
		/// de que puede no estar yendo por el camino del ajedrez
		/// </summary>
		/// <param name="visible"> Parámetro que indica si mostramos u ocultamos dicha alerta </param>
		public void SetAlertVisible(bool visible) {
			if (!visible) {
				// This only hides the alert, and only when REG_PIECES_TO_SHOW is 0. Passing true
				// does nothing.
				if (Stats.instance.GetRegister(Stats.REG_PIECES_TO_SHOW) == 0) {
					GetControl<GuiClip>("mcEndlevelAlert").visible = visible;
				}
			}
		}
		
		/// <summary>
		/// Método en el que estableceremos la lógica de lo que queremos que se ejecute en este objeto por cada frame
		/// de la aplicación
		/// </summary>
		/// <param name="dt"> Milisegundos transcurridos entre el frame actual y el anterior </param>
		public override void Update(float dt) {
			if (m_timer > 0) {
				m_timer -= dt;
				// Clamping to 0 makes this block run exactly once per screen.
				if (m_timer <= 0) {
					m_timer = 0;
					GetControl<GuiClip>("mcEndlevelAlert").visible = !(Stats.instance.GetRegister(Stats.REG_PIECES_TO_SHOW) == 0);
					GetControl<GuiClip>("mcEndlevelAlert").GotoAndStop("appear");
					GetControl<GuiClip>("mcEndlevelAlert").SetPause(false);
					// IsPlayerWithMoney plays a voice line when it returns true, so the shop alert
					// and the voice come together.
					GetControl<GuiClip>("mcEndlevelAlertShop").visible = IsPlayerWithMoney();
					GetControl<GuiClip>("mcEndlevelAlertShop").GotoAndStop("appear");
					GetControl<GuiClip>("mcEndlevelAlertShop").SetPause(false);

					// Al terminar el contador, si hemos batido algún récord mostraremos la alerta de nuevo récord
					GetControl<GuiClip>("mcNewrecordCoins").visible   = GuiGame.instance.game.level.newCoinRecord;
					GetControl<GuiClip>("mcNewrecordCoins").GotoAndStop("appear");
					GetControl<GuiClip>("mcNewrecordCoins").SetPause(false);

					GetControl<GuiClip>("mcNewrecordTeams").visible   = GuiGame.instance.game.level.newStarRecord;
					GetControl<GuiClip>("mcNewrecordTeams").GotoAndStop("appear");
					GetControl<GuiClip>("mcNewrecordTeams").SetPause(false);

					GetControl<GuiClip>("mcNewrecordEnemies").visible = GuiGame.instance.game.level.newEnemyRecord;
					GetControl<GuiClip>("mcNewrecordEnemies").GotoAndStop("appear");
					GetControl<GuiClip>("mcNewrecordEnemies").SetPause(false);

					GetControl<GuiClip>("mcNewrecordHazards").visible = GuiGame.instance.game.level.newHazardRecord;
					GetControl<GuiClip>("mcNewrecordHazards").GotoAndStop("appear");
					GetControl<GuiClip>("mcNewrecordHazards").SetPause(false);
				}
			}

			if (GetControl<GuiClip>("mcNewrecordCoins").visible) {
				// Each medal plays its appear animation until frame 12 and is then parked on
				// stand. The check runs only while the medal is visible.
				if (((MovieClipPlayer) GetControl<GuiClip>("mcNewrecordCoins").GetChild()).currentFrame == 12) {
					GetControl<GuiClip>("mcNewrecordCoins").GotoAndStop("stand");
				}
			}

			if (GetControl<GuiClip>("mcNewrecordTeams").visible) {
				if (((MovieClipPlayer) GetControl<GuiClip>("mcNewrecordTeams").GetChild()).currentFrame == 12) {
					GetControl<GuiClip>("mcNewrecordTeams").GotoAndStop("stand");
				}
			}

			if (GetControl<GuiClip>("mcNewrecordEnemies").visible) {
				if (((MovieClipPlayer) GetControl<GuiClip>("mcNewrecordEnemies").GetChild()).currentFrame == 12) {
					GetControl<GuiClip>("mcNewrecordEnemies").GotoAndStop("stand");
				}
			}

			if (GetControl<GuiClip>("mcNewrecordHazards").visible) {
				if (((MovieClipPlayer) GetControl<GuiClip>("mcNewrecordHazards").GetChild()).currentFrame == 12) {
					GetControl<GuiClip>("mcNewrecordHazards").GotoAndStop("stand");
				}
			}

			base.Update(dt);
		}

		/// <summary>
		/// Método que nos indica si el jugador actual tiene pasta disponible para comprar mejoras o desbloqueos
		/// en el Gremio de Aventureros de San Fransokyo
		/// </summary>
		/// <returns> Si tiene pasta o no el jugador para comprar algo </returns>
		protected bool IsPlayerWithMoney() {
			bool canBuy = false;
			int money = Stats.instance.GetRegister(Stats.REG_UPGRADE_POINTS);
			int registerUnlocks = Stats.instance.GetRegister(Stats.REG_OBJECTIVES_UNLOCKED);
			int levelUpgrade = 0;
			int totalPrice = 0;

			// Acceso a las mejoras
			for (int i = 1; i <= 3; i++) {
				// Upgrades 0-2 use consecutive registers starting at REG_SPEED_UPGRADES. A level
				// of 3 counts as maxed; below that, price[level] is the price of the next level.
				levelUpgrade = Stats.instance.GetRegister(Stats.REG_SPEED_UPGRADES + i - 1);
				if (levelUpgrade < 3) {
					totalPrice = GameDemo.settings.dataUpgrades[i - 1].price[levelUpgrade];
					if (money >= totalPrice) {
						canBuy = true;
						break;
					}
				}
			}

			// Acceso a los desbloqueos de personajes
			if (canBuy == false) {
				for (int i = 1; i <= 4; i++) {
					// Character upgrades count only for characters whose bit 1-4 is set. Character
					// i uses register REG_POWERUP_UPGRADE_1 + i - 1 and dataUpgrades[i + 2]; for
					// example, character 1 reads dataUpgrades[3].
					if ((registerUnlocks & (1 << i)) > 0) {
						levelUpgrade = Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_1 + i - 1);
						if (levelUpgrade < 3) {
							totalPrice = GameDemo.settings.dataUpgrades[i + 2].price[levelUpgrade];
							if (money >= totalPrice) {
								canBuy = true;
								break;
							}
						}
					}
				}
			}

			// The sound is a side effect of the check, so every call that finds something
			// affordable plays it.
			if (canBuy == true) {
				// Lanzamos la voz de aviso en caso de ser cierto
				Game.AudioManager.instance.PlaySound("vo_bh6_hiro_upgrades", Game.AudioManager.DEFAULT_FADE_TIME);
			}

			return canBuy;
		}

		/// <summary>
		/// Método que nos notifica que hemos pulsado o realizado un evento sobre un botón concreto de la pantalla
		/// </summary>
		/// <param name="control"> Botón que ha lanzado el evento </param>
		protected override void OnOverControl(GuiControl control) {
			Game.AudioManager.instance.PlaySound("snd_bighero6_over", Game.AudioManager.DEFAULT_FADE_TIME);
			
			switch (control.name) {
			case "mcGuiBtnMainmenu":
				CreateToolTip(  0,  30, control, "STR_TOOLTIP_HOME", TOOLTIP_LOWER);
				break;
			case "mcGuiBtnResume":
				CreateToolTip(  0, -50, control, "STR_TOOLTIP_TRYAGAIN", TOOLTIP_UPPER);
				break;
			case "mcGuiBtnPoster":
				CreateToolTip(-30,   0, control, "STR_TOOLTIP_POSTER", TOOLTIP_LEFT);
				break;
			case "mcGuiBtnShop":
				CreateToolTip(  0,  40, control, "STR_TOOLTIP_UPGRADE_SCREEN", TOOLTIP_LOWER);
				break;
			case "mcGuiBtnTrophies":
				CreateToolTip(  0,  40, control, "STR_TOOLTIP_TROPHY", TOOLTIP_LOWER);
				break;
			case "mcGuiBtnTrailer":
				CreateToolTip( 30,   0, control, "STR_TOOLTIP_TRAILER", TOOLTIP_RIGHT);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Método que nos notifica que se ha realizado un clic sobre un botón concreto
		/// </summary>
		/// <param name="control"> Botón al que se le ha realizado un clic </param>
		protected override void OnClickControl(GuiControl control) {
			base.OnClickControl(control);

			switch (control.name) {
			case "mcGuiBtnMainmenu":
				Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", Game.AudioManager.DEFAULT_FADE_TIME);
				GuiGame.instance.RemoveGame("SceneContent", GuiManager.SC_MAINMENU);
				break;
			case "mcGuiBtnResume":
				Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", Game.AudioManager.DEFAULT_FADE_TIME);
				GameDemo.indexLevel = 0;
				GuiGame.instance.RemoveGame("SceneGame", GuiManager.SC_GAME);
				break;
			case "mcGuiBtnPoster":
				Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", Game.AudioManager.DEFAULT_FADE_TIME);
				AddPopup(typeof(GuiPuzzle), "Swf/bh6_gui_elements.swf:mcGuiScreensUnlockeableposter" + GameDemo.settings.suffixHebrew);
				break;
			case "mcGuiBtnShop":
				Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", Game.AudioManager.DEFAULT_FADE_TIME);
				GuiGame.instance.RemoveGame("SceneGui", GuiManager.SC_UPGRADES);
				break;
			case "mcGuiBtnTrophies":
				Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", Game.AudioManager.DEFAULT_FADE_TIME);
				AddPopup(typeof(GuiTrophies), "Swf/bh6_gui_elements.swf:mcGuiScreensTrophies" + GameDemo.settings.suffixHebrew);
				break;
			case "mcGuiBtnTrailer":
				// Backslashes are escaped before quotes. The other order would double the
				// backslash added in front of each quote. A null setting gives an empty URL.
				Application.ExternalEval("window.top.location.href = '" + (GameDemo.settings.hintMinigameWebsite ?? "").Replace("\\", "\\\\").Replace("'", "\\'") + "';");
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Método que nos notifica que se ha pulsado la tecla de saltar secuencia de vídeo,
		/// simulando un clic en el botón de volver a jugar
		/// </summary>
		public override void OnPressSkipScreen() {
			base.OnPressSkipScreen();

			// Skipping counts as a click on retry.
			OnClickControl(GetControl("mcGuiBtnResume"));
		}

		/// <summary>
		/// Método que indica que se libere todos los recursos cogidos por el objeto de la clase
		/// </summary>
		public override void Free() {
			// Quitamos el logo bicolaborativo de la cabecera
			if (m_externalLogo != null) {
				// The logo is detached before base.Free runs.
				GetChild<MovieClip>("mcExternalLogo").removeChild(m_externalLogo);
				m_externalLogo = null;
			}

			base.Free();
		}

		#endregion
	}
}
