using System;
using System.Collections.Generic;

using pumpkin.display;
using UnityEngine;

using Gui.controls;
using Game;

namespace Gui
{
	/// <summary>
	/// Clase para pintar el HUD del minijuego
	/// </summary>
	public class GuiHudMinigame : GuiScreen
	{
		/// <summary>
		/// Número de piezas a colocar para completar el puzzle, que nos coloca las slots activas e inactivas
		/// </summary>
		private const int SLOTS_MINIGAME    = 8;

		/// <summary>
		/// Tiempo en el que mostraremos el texto de aviso de trailer cada vez que pasemos por una nueva pregunta
		/// </summary>
		private const int ALERT_TIME_TO_APPEAR    = 4000;
		/// <summary>
		/// The alert stays hidden for 4000 and is then shown for 5000, in dt units, repeating while
		/// the minigame runs.
		/// </summary>
		private const int ALERT_TIME_TO_DISAPPEAR = 5000;

		/// <summary>
		/// Instancia del objeto estático para poder acceder a cualquier punto del código
		/// del minijuego a este objeto
		/// </summary>
		public static GuiHudMinigame instance;

		/// <summary>
		/// Objeto Sprite que contiene la cabecera superior con el logo de Bighero 6
		/// </summary>
		private Sprite m_externalLogo;

		/// <summary>
		/// Textos donde se mostrarán los números del minijuego
		/// </summary>
		private GuiText m_txtTimer1;
		private GuiText m_txtTimer2;

		/// <summary>
		/// Clip donde se moverá el texto del anuncio a mirar para empezar el
		/// minijuego en la página web oficial de Bighero 6
		/// </summary>
		private MovieClip m_clipAlert;

		/// <summary>
		/// Tiempo que llevamos actualmente
		/// </summary>
		private float m_timerClip;

		/// <summary>
		/// Variable que nos indica que estamos ya en el minijuego para empezar a mostrar la alerta
		/// de da click a NEXT en el trailer de la web oficial
		/// </summary>
		private bool m_minigameStart;

		/// <summary>
		/// Control de tiempo pasado desde que respondemos correctamente un minijuego, para ir
		/// a la siguiente escena
		/// </summary>
		private float m_timer;

		/// <summary>
		/// Tiempo máximo de espera antes de ir a la siguiente pantalla de juego
		/// </summary>
		private float m_timeToGame;

		/// <summary>
		/// Listas donde almacenamos las slots activas e inactivas, pues cambiaremos entre
		/// las ventanas de SWF a medida que se van ganando slots, al completar el puzzle
		/// </summary>
		private List<MovieClip> m_slotsOff;
		private List<MovieClip> m_slotsOn;

		/// <summary>
		/// Builds the eight slot pairs; only the OFF slots start visible.
		/// </summary>
		public GuiHudMinigame(string nameClip) : base(nameClip) {
			// Insertamos los botones de trailer y de saltar la pantalla
			AddControl("button", "btnTrailer"   , "", "");
			AddControl("button", "btnSkip"      , "", "");
			GetControl("btnTrailer").visible = GameDemo.settings.enableTrailer;

			// Insertamos los textos en la pantalla
			AddControl("text", "mcTxtName"    , "", "STR_HUD_MINIGAME_NAME");
			AddControl("text", "mcTxtTimer"   , "", "STR_HUD_MINIGAME_DOUBLE_DOT");
			AddControl("text", "mcTxtTimerNum1", "", "STR_EMPTY");
			AddControl("text", "mcTxtTimerNum2", "", "STR_EMPTY");

			// Establecemos los numeros de plazas que se puede desbloquear
			m_slotsOff     = new List<MovieClip>();
			m_slotsOn      = new List<MovieClip>();
			for (int i = 0; i < SLOTS_MINIGAME; i++) {
				m_slotsOn.Add(GetChild<MovieClip>("mcGuiSlotOver0" + (i + 1)));
				m_slotsOff.Add(GetChild<MovieClip>("mcGuiSlotOff0" + (i + 1)));
				m_slotsOn[i].visible = false;
			}

			// Obtenemos el puntero a los textos con el tiempo
			m_txtTimer1 = GetControl<GuiText>("mcTxtTimerNum1");
			m_txtTimer2 = GetControl<GuiText>("mcTxtTimerNum2");
			
			// Obtenemos el puntero al mensaje de alerta para ver el trailer de la web
			m_clipAlert = GetChild<MovieClip>("mcMinigameAlertTrailer");
			m_clipAlert.visible = false;
			
			// Desactivamos la tecla para saltar la pantalla con una pulsación de teclado
			skipKeyCode = KeyCode.None;
			
			// Guardamos la variable estática para poder acceder a cualquier punto
			// del código del minijuego a este objeto
			instance = this;
			
			// Importamos externalmente el logo desde donde se encuentre la imagen
			m_externalLogo = null;

			// The logo is optional. With no texture nothing is added, and Free skips the removal.
			Texture2D texture = GuiManager.instance.loaderManager.GetTextureData("bighero_logo1");
			if (texture != null) {
				m_externalLogo = new Sprite();
				m_externalLogo.graphics.drawRectUV(texture,  new Rect(0,0,1,1), new Rect(0,0,texture.width, texture.height)); 
				GetChild<MovieClip>("mcExternalLogo").addChild(m_externalLogo);
			}
			
			m_timerClip = 0;
			m_minigameStart = false;
			
			m_timer = 0;
			// -1 means no countdown to the next scene is pending.
			m_timeToGame = -1;
		}
		
		/// <summary>
		/// Método que comienza a generar los avisos cada x segundos en el hud
		/// </summary>
		public void StartGame() {
			m_minigameStart = true;
		}
		
		/// <summary>
		/// Método que pinta la nueva slot a completar en el puzzle
		/// </summary>
		public void ShowNextPiece(int index) {
			// Shows exactly one ON slot. An index outside 0 to 7 hides them all.
			for (int i = 0; i < SLOTS_MINIGAME; i ++) {
				if (i == index) {
					m_slotsOn[i].visible = true;
				} else {
					m_slotsOn[i].visible = false;
				}
			}
		}
		
		/// <summary>
		/// Método que nos esconde o muestra las diferentes slots a completar del minijuego
		/// </summary>
		/// <param name="visibleSlotOn"> Si la slot en ON de la ficha que miramos está visible o no </param>
		/// <param name="visibleSlotOff"> Si la slot en OFF de la ficha que miramos está visible o no </param>
		public void SetSlotsVisible(bool visibleSlotOn, bool visibleSlotOff) {
			for (int i = 0; i < SLOTS_MINIGAME; i ++) {
				m_slotsOn[i ].visible = visibleSlotOn;
				m_slotsOff[i].visible = visibleSlotOff;
			}
		}

		/// <summary>
		/// Método que oculta o muestra el clip de botón de saltar el juego 
		/// </summary>
		public void DisplaySkipButton(bool visible) {
			GetControl("btnSkip").visible = visible;
			
			// Hiding the skip button also stops the alert cycle until StartGame is called again.
			if (visible == false) {
				m_clipAlert.visible = false;
				m_minigameStart = false;
			}
		}
		
		/// <summary>
		/// Método que carga el tiempo a esperar antes de pasar a la siguiente pantalla de juego,
		/// después de haber respondido correctamente una pregunta cualquiera
		/// </summary>
		/// <param name="time"> Tiempo para esperar antes de ir a la siguiente fase del juego </param>
		public void LoadTimerToGame(int time) {
			// Any value above -1 starts the countdown on the next Update. Passing -1 leaves
			// nothing pending.
			m_timeToGame = time;
		}
		
		/// <summary>
		/// Método para poner en pausa este objeto del HUD
		/// </summary>
		/// <param name="pause"> Parámetro que nos indica si queremos pausar/despausar este objeto </param>
		public void OnPause(bool pause) {
			if (m_popup != null) {
				m_popup.SetPause(pause);
			}
		}
		
		/// <summary>
		/// Método que pinta el tiempo en el HUD del minijuego
		/// </summary>
		/// <param name="sec"> Texto que pintamos de los segundos </param>
		/// <param name="dec"> Texto que pintamos de las décimas de segundo </param>
		public void SetTimer(string sec, string dec) {
			m_txtTimer1.SetText("STR_EMPTY", sec);
			m_txtTimer2.SetText("STR_EMPTY", dec);
		}

		/// <summary>
		/// Método en el que estableceremos la lógica de lo que queremos que se ejecute en este objeto por cada frame
		/// de la aplicación
		/// </summary>
		/// <param name="dt"> Milisegundos transcurridos entre el frame actual y el anterior </param>
		public override void Update(float dt) {
			base.Update(dt);
			
			// The alert cycle runs only when the trailer is enabled and StartGame has been called.
			if (GameDemo.settings.enableTrailer) {
				if (m_minigameStart) {
					m_timerClip += dt;
					if (m_clipAlert.visible) {
						if (m_timerClip > ALERT_TIME_TO_DISAPPEAR) {
							m_clipAlert.visible = false;
							m_timerClip = 0;
						}
					} else {
						if (m_timerClip > ALERT_TIME_TO_APPEAR) {
							m_clipAlert.visible = true;
							m_timerClip = 0;
						}
					}
				}
			}
			
			// When the elapsed time reaches the target, the level index is reset and the game
			// scene is loaded. Both values then return to their idle state, so the load happens
			// only once.
			if (m_timeToGame > -1) {
				m_timer += dt;
				if (m_timer >= m_timeToGame) {
					GameDemo.indexLevel = 0;
					GuiManager.instance.LoadScene(GameDemo.GetNextSceneName(), GuiManager.SC_GAME);
					
					m_timer = 0;
					m_timeToGame = -1;
				}
			}
		}
		
		/// <summary>
		/// Método que nos notifica que hemos pulsado o realizado un evento sobre un botón concreto de la pantalla
		/// </summary>
		/// <param name="control"> Botón que ha lanzado el evento </param>
		protected override void OnOverControl(GuiControl control) {
			Game.AudioManager.instance.PlaySound("snd_bighero6_over", Game.AudioManager.DEFAULT_FADE_TIME);

			switch (control.name) {
			case "btnSkip":
				CreateToolTip(-30, 0, control, "STR_TOOLTIP_SKIP", TOOLTIP_LEFT);
				break;
			case "btnTrailer":
				CreateToolTip( 40, 0, control, "STR_TOOLTIP_TRAILER_HINT", TOOLTIP_RIGHT);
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
			// Skipping takes the same path as the end of the countdown: level index 0, then the
			// game scene.
			case "btnSkip":
				Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", Game.AudioManager.DEFAULT_FADE_TIME);
				GameDemo.indexLevel = 0;
				GuiManager.instance.LoadScene(GameDemo.GetNextSceneName(), GuiManager.SC_GAME);
				break;
			case "btnTrailer":
				// Backslashes are escaped before quotes; otherwise the backslash added in front of
				// each quote would itself be doubled. A null setting becomes an empty string.
				Application.ExternalEval("window.top.location.href = '" + (GameDemo.settings.hintMinigameWebsite ?? "").Replace("\\", "\\\\").Replace("'", "\\'") + "';");
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Método que indica que se libere todos los recursos cogidos por el objeto de la clase
		/// </summary>
		public override void Free() {
			// Quitamos el logo bicolaborativo de la cabecera
			if (m_externalLogo != null) {
				// The logo is removed only if it was created in the constructor.
				GetChild<MovieClip>("mcExternalLogo").removeChild(m_externalLogo);
				m_externalLogo = null;
			}

			m_txtTimer1 = null;
			m_txtTimer2 = null;

			m_slotsOn  = null;
			m_slotsOff = null;

			base.Free();

			instance = null;
		}
	}
}
