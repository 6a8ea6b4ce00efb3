using System.Security;

using pumpkin.display;
using UnityEngine;

using Game;
using Gui.controls;

namespace Gui
{
	/// <summary>
	/// Clase que muestra las secuencias de vídeo de comienzo o final del juego
	/// </summary>
	internal class GuiCutscene : GuiScreen
	{
		public const int ID_CUTSCENE1 = 1;
		public const int ID_CUTSCENE2 = 2;

		// Variables para acceder fácilmente a los ID de cada personaje
		public const int ID_CHARACTER_HIRO   = 1;
		public const int ID_CHARACTER_WASABI = 2;
		public const int ID_CHARACTER_FRED   = 3;
		public const int ID_CHARACTER_TOMAGO = 4;
		public const int ID_CHARACTER_HONEY  = 5;
		public const int ID_CHARACTER_BAYMAX = 6;

		// Total de personajes que aparecen en el final sin Hiro y Baymax (al estar juntos
		// en una misma casilla)
		public const int TOTAL_CHARACTERS    = 5;
		
		// Índice de cada personaje en las diferentes casillas del final
		public const int ID_IN_SCREEN_HIRO   = 0;
		/// <summary>
		/// Slot indexes must match the order of the mcCutsceneInfoName0..4 labels added in the
		/// constructor: Hiro/Baymax 0, Wasabi 1, Honey 2, Tomago 3, Fred 4. TOTAL_CHARACTERS bounds
		/// the loop over these five slots.
		/// </summary>
		public const int ID_IN_SCREEN_WASABI = 1;
		public const int ID_IN_SCREEN_FRED   = 4;
		public const int ID_IN_SCREEN_TOMAGO = 3;
		public const int ID_IN_SCREEN_HONEY  = 2;
		
		/// <summary>
		/// Variable que controla la página de texto que se está mostrando ahora mismo de los
		/// dos vídeos, tanto el principio como el final
		/// </summary>
		private int m_page;

		/// <summary>
		/// Total de textos variables que tenemos que mostrar en los vídeos
		/// </summary>
		private int m_totalDialogs;

		/// <summary>
		/// Identificador del vídeo que estamos mostrando
		/// </summary>
		private int m_idCutscene;

		#region Métodos

		/// <summary>
		/// Constructor de la clase que muestra las secuencias de vídeo de principio y final del juego,
		/// en todos los idiomas disponibles
		/// </summary>
		/// <param name="nameClip"> Nombre del objeto MovieClip que nos define la pantalla de tipo secuencia de vídeo </param>
		/// <param name="idCutscene"> Parámetro que define la secuencia de vídeo a mostrar: principio o final </param>
		public GuiCutscene(string nameClip, int idCutscene)
		: base(nameClip)
		{
			// Salvamos en la variable local qué vídeo de los dos posibles nos están mandando cargar
			m_idCutscene = idCutscene;

			// Según el vídeo que tengamos que cargar pondremos la secuencia en un frame u otro,
			// pues en el .swf principal están todas las secuencias en todos los idiomas dentro
			// de un único clip
			if (m_idCutscene == Gui.GuiCutscene.ID_CUTSCENE1) {
				// Pintamos la secuencia del principio del juego en el idioma correspondiente
				SetMainFrame(15);
			} else if (m_idCutscene == ID_CUTSCENE2) {
				SetMainFrame(2);
			}

			// Insertamos los tres botones de la pantalla con los nombres del clip
			AddControl("button", "btnCancel", "", "");
			AddControl("button", "btnNext"  , "", "");
			AddControl("button", "btnBack"  , "", "");

			// Inicializamos el total de mensajes de texto a mostrar en las secuencias de vídeo
			m_totalDialogs = 0;

			// The last two entries of dataCutscene belong to the ending. With 10 entries, the
			// opening shows pages 1 to 8 (entries 0 to 7), and the ending starts on page 9 and
			// ends on page 10 (entries 8 and 9).
			if (m_idCutscene == ID_CUTSCENE1) {
				// Insertamos los cinco textos que tiene el principio del juego en los que se cambiará
				// los textos de los globos de los personajess
				AddControl("text", "mcCutsceneName0", "", "STR_EMPTY");
				AddControl("text", "mcCutsceneName1", "", "STR_EMPTY");
				AddControl("text", "mcCutsceneName2", "", "STR_EMPTY");
				AddControl("text", "mcCutsceneName3", "", "STR_EMPTY");
				AddControl("text", "mcCutsceneName4", "", "STR_EMPTY");

				// Texto que indica en qué página de texto nos encontramos
				AddControl("text", "mcCutsceneInfo2", "", "STR_EMPTY");

				// Dado que en el principio del vídeo son textos fijos para cada personaje,
				// añadimos los textos estáticos
				AddControl("text", "mcCutsceneInfoName0", "", "STR_CUTSCENE_NAME_HIRO_BAYMAX");
				AddControl("text", "mcCutsceneInfoName1", "", "STR_CUTSCENE_NAME_WASABI");
				AddControl("text", "mcCutsceneInfoName2", "", "STR_CUTSCENE_NAME_HONEY");
				AddControl("text", "mcCutsceneInfoName3", "", "STR_CUTSCENE_NAME_TOMAGO");
				AddControl("text", "mcCutsceneInfoName4", "", "STR_CUTSCENE_NAME_FRED");

				// Añadimos tantos cinemáticas como secuencias tengamos en el fichero settings.json
				m_totalDialogs = GameDemo.settings.dataCutscene.Count - 2;

				// La página de textos en la que comenzamos es en la primera
				m_page = 1;

				// El botón de página anterior estará inicialmente oculto, al estar en la primera página
				// de texto de la secuencia de vídeo de apertura
				GetControl("btnBack").visible = false;
			} else if (m_idCutscene == ID_CUTSCENE2) {
				// Inicialmente mostraremos el personaje Hiro que tendrá el texto que mostramos del final
				// del juego
				AddControl("text", "mcCutsceneName0", "", "STR_EMPTY");
				
				// Texto que indica en qué página de texto nos encontramos
				AddControl("text", "mcCutsceneInfo2", "", "STR_EMPTY");

				// Añadimos tantos cinemáticas como secuencias tengamos en el fichero settings.json
				m_totalDialogs = GameDemo.settings.dataCutscene.Count;

				// La página de textos en la que comenzamos es en la última del fichero de settings
				m_page = GameDemo.settings.dataCutscene.Count - 1;

				// El botón de saltar no será visible al comenzar la secuencia de vídeo de final del juego
				GetControl("btnCancel").visible = false;
			}

			// Cargamos los textos del fichero en formato JSON del personaje que tocarán en esta página o frase a mostrar
			LoadCutsceneDialog();
		}

		/// <summary>
		/// Método en el que insertamos todos los textos de la secuencia de vídeo actual que estamos mostrando,
		/// el principio o final del juego, leyéndolos de un fichero en formato JSON
		/// </summary>
		private void LoadCutsceneDialog() {
			// Pages are 1-based, so page n reads entry n-1 of dataCutscene.
			int idCharacter  = GameDemo.settings.dataCutscene[m_page - 1].idCharacter;
			int indexSkin    = -1;
			string strTitle  = "";

			// Baymax shares Hiro's slot because both sit in the same panel. An unknown id leaves
			// indexSkin at -1 and strTitle empty.
			switch (idCharacter) {
			case ID_CHARACTER_HIRO:
				indexSkin = ID_IN_SCREEN_HIRO;
				strTitle  = "STR_CUTSCENE_NAME_HIRO";
				break;
			case ID_CHARACTER_BAYMAX:
				indexSkin = ID_IN_SCREEN_HIRO;
				strTitle  = "STR_CUTSCENE_NAME_BAYMAX";
				break;
			case ID_CHARACTER_WASABI:
				indexSkin = ID_IN_SCREEN_WASABI;
				strTitle  = "STR_CUTSCENE_NAME_WASABI";
				break;
			case ID_CHARACTER_FRED:
				indexSkin = ID_IN_SCREEN_FRED;
				strTitle  = "STR_CUTSCENE_NAME_FRED";
				break;
			case ID_CHARACTER_TOMAGO:
				indexSkin = ID_IN_SCREEN_TOMAGO;
				strTitle  = "STR_CUTSCENE_NAME_TOMAGO";
				break;
			case ID_CHARACTER_HONEY:
				indexSkin = ID_IN_SCREEN_HONEY;
				strTitle  = "STR_CUTSCENE_NAME_HONEY";
				break;
			default:
				break;
			}

			if (m_idCutscene == ID_CUTSCENE1) {
				// With indexSkin at -1 no slot matches. Every name and stroke is then hidden, and
				// mcCutsceneInfo2 keeps the previous page's text.
				for (int i = 0; i < TOTAL_CHARACTERS; i++) {
					if (i == indexSkin) {
						GetControl<GuiText>("mcCutsceneName" + i).SetText(strTitle);
						GetControl<GuiText>("mcCutsceneInfo2").SetText(GameDemo.settings.dataCutscene[m_page - 1].text);
						// Stroke clips are named mcGuiCutsceneStroke00 to mcGuiCutsceneStroke04.
						clip.getChildByName<MovieClip>("mcGuiCutsceneStroke0" + i).visible = true;
						GetControl<GuiText>("mcCutsceneName" + i).visible = true;
					} else {
						GetControl<GuiText>("mcCutsceneName" + i).SetText("STR_EMPTY");
						clip.getChildByName<MovieClip>("mcGuiCutsceneStroke0" + i).visible = false;
						GetControl<GuiText>("mcCutsceneName" + i).visible = false;
					}
				}
			} else if (m_idCutscene == ID_CUTSCENE2) {
				// The ending has a single name field, reused for whichever character speaks.
				GetControl<GuiText>("mcCutsceneName0").SetText(strTitle);
				GetControl<GuiText>("mcCutsceneInfo2").SetText(GameDemo.settings.dataCutscene[m_page - 1].text);
			}
		}

		/// <summary>
		/// Método que nos indica que la transición de pantallas ha terminado, y que podemos comenzar a
		/// realizar operaciones con esta escena
		/// </summary>
		public override void OnEndTransitionScene() {
			SetState(ST_TRANSITION_INIT);
		}

		/// <summary>
		/// Método que nos notifica que hemos pulsado o realizado un evento sobre un botón concreto de la pantalla
		/// </summary>
		/// <param name="control"> Botón que ha lanzado el evento </param>
		protected override void OnOverControl(GuiControl control) {
			Game.AudioManager.instance.PlaySound("snd_bighero6_over", Game.AudioManager.DEFAULT_FADE_TIME);

			switch (control.name) {
			case "btnCancel":
				CreateToolTip(-30, 0, control, "STR_TOOLTIP_SKIP", TOOLTIP_LEFT);
				break;
			case "btnNext":
				CreateToolTip(-40, 0, control, "STR_TOOLTIP_NEXT", TOOLTIP_LEFT);
				break;
			case "btnBack":
				CreateToolTip( 40, 0, control, "STR_TOOLTIP_BACK", TOOLTIP_RIGHT);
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
			case "btnCancel":
				Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", Game.AudioManager.DEFAULT_FADE_TIME);
				GuiManager.instance.LoadScene("SceneMinigame", GuiManager.SC_MINI_GAME);
				break;
			case "btnNext":
				Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", Game.AudioManager.DEFAULT_FADE_TIME);
				if (m_idCutscene == ID_CUTSCENE1) {
					// On the last page, Next starts the closing transition instead of advancing.
					// OnLastFrame then picks the next screen.
					if (m_page < m_totalDialogs) {
						m_page ++;
						LoadCutsceneDialog();
						// Leaving page 1 always makes Back available again.
						if (!GetControl("btnBack").visible) {
							GetControl("btnBack").visible = true;
						}
					} else {
						SetState(ST_TRANSITION_END);
					}
				} else if (m_idCutscene == ID_CUTSCENE2) {
					if (m_page < m_totalDialogs) {
						m_page ++;
						LoadCutsceneDialog();
					} else {
						SetState(ST_TRANSITION_END);
					}
				}
				break;
			case "btnBack":
				Game.AudioManager.instance.PlaySound("snd_bighero6_buttons", Game.AudioManager.DEFAULT_FADE_TIME);
				if (m_idCutscene == ID_CUTSCENE1) {
					if (m_page > 1) {
						m_page --;
						LoadCutsceneDialog();
						if (m_page == 1) {
							control.visible = false;
						}
					}
				} else if (m_idCutscene == ID_CUTSCENE2) {
					// Page Count-1 is the ending's first page. Back from there returns to the
					// opening screen instead of loading a page that belongs to the opening.
					if (m_page > (GameDemo.settings.dataCutscene.Count - 1)) {
						m_page --;
						LoadCutsceneDialog();
					} else if (m_page == (GameDemo.settings.dataCutscene.Count - 1)) {
						GuiManager.instance.GotoScreen(GuiManager.SC_CUTSCENE1);
					}
				}
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Método que nos notifica que se ha pulsado la tecla de saltar secuencia de vídeo,
		/// simulando un clic en el botón de siguiente página del texto correspondiente a la
		/// secuencia que estamos mostrando
		/// </summary>
		public override void OnPressSkipScreen() {
			// Only the ending forwards the skip to the base class. Both cutscenes then treat the
			// skip as a click on Next.
			if (m_idCutscene == ID_CUTSCENE2) {
				base.OnPressSkipScreen();
			}

			OnClickControl(GetControl("btnNext"));
		}

		/// <summary>
		/// Método que nos notifica que el frame de la secuencia de animación principal de
		/// la pantalla se ha ejecutado
		/// </summary>
		protected override void OnMainFrame() {
			// The page text is written again once the main frame is reached, on top of the load
			// done in the constructor.
			base.OnMainFrame();

			// Cargamos la página de texto actual de la secuencia de vídeo actual
			LoadCutsceneDialog();
		}

		/// <summary>
		/// Método que se ejecuta cuando la secuencia de animación principal  de la pantalla ha terminado
		/// </summary>
		protected override void OnLastFrame() {
			// Only an exit started by Next leads anywhere from here. Cancel loads the minigame
			// scene directly in OnClickControl.
			switch (m_lastControlClicked) {
			case "btnNext":
				// Si hemos pulsado sobre el último frame del botón siguiente en la cinemática existirán una serie de
				// opciones posibles a ejecutar, en función del vídeo actual que se esté mostrando
				if (m_idCutscene == ID_CUTSCENE1) {
					// Al terminar el último frame de la secuencia de principio nos cargamos la pantalla de vídeo,
					// pasando a la pantalla del juego
					GuiManager.instance.GotoScreen(GuiManager.SC_CUTSCENE2);
				} else {
					// Al terminar el último frame de la secuencia de final nos cargamos la pantalla de vídeo,
					// cargando la escena del minijuego
					GuiManager.instance.LoadScene("SceneMinigame", GuiManager.SC_MINI_GAME);
				}
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Método que indica que se libere todos los recursos cogidos por el objeto de la clase
		/// </summary>
		public override void Free() {
			base.Free();
		}
		
		#endregion
	}
}
