/*
 * Persistent singleton that owns the 2D GUI layer: it loads the game config and localized strings,
 * builds a screen canvas and an effect canvas on the overlay camera's stage, and keeps one current
 * screen at a time. Each frame Update turns Unity's delta into clamped milliseconds and drives the
 * current screen, the effects and both fade transitions, while OnGUI draws them, or draws a black
 * fill when there is no screen. A scene change runs LoadScene, then the fade-in, then
 * OnTransitionSceneIn, then the level load or the loader screen, then OnLevelWasLoaded, then
 * GotoScreen and the fade-out. It also fits the 1024x768 layout to the window and posts a SOAP
 * message to a configured web service.
 */
using System.Collections;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.text;
using pumpkin.events;
using Obnotia.Core;
using Obnotia.Modules;
using Game;
using Minigame;
using Gui.transitions;
using Gui.controls;
using UnityEngine;
using Obnotia.Data;
using System.Text;

namespace Gui
{
	class GuiManager : MonoBehaviour
	{
		/// <summary>
		/// Screen ids used by GotoScreen and LoadScene; GotoScreen has no case for SC_ENDLEVEL or
		/// SC_ENDGAME, so those ids reach its error branch.
		/// </summary>
		public const int SC_MAINMENU			= 1;
		public const int SC_GAME				= 2;
		public const int SC_MINI_GAME			= 3;
		public const int SC_CUTSCENE1			= 4;
		public const int SC_CUTSCENE2			= 5;
		public const int SC_ENDLEVEL			= 6;
		public const int SC_TROPHIES			= 7;
		public const int SC_PUZZLE				= 8;
		public const int SC_UPGRADES			= 9;
		public const int SC_ENDGAME				= 10;
		public const int SC_LOADER				= 11;
		

		/// <summary>
		/// Design size of the screen clips; OnResize scales the screen canvas to fit this box
		/// inside the window.
		/// </summary>
		public const int SCREENS_WIDTH			= 1024;
		public const int SCREENS_HEIGHT			= 768;

		/// <summary>
		/// Upper bound, in milliseconds, on the per-frame delta passed to screens, effects and
		/// transitions; a 50 ms frame is passed on as 20.
		/// </summary>
		public static float	MAX_DELTA_TIME		= 20.0f;
		/// <summary>
		/// Multiplier applied to the clamped delta when it is not 1, e.g. 0.5 turns a 20 ms step
		/// into 10 ms.
		/// </summary>
		public static float	globalFactorTime	= 1.0f;
		public const float	UI_TO_MSEC			= 1000.0f;	// milliseconds per second

		public List<Texture> resourceTextures = new List<Texture>();
		public List<TextAsset> resourceTextAssets = new List<TextAsset>();
		public List<Shader> resourceShaders = new List<Shader>();
		public List<AudioClip> soundList = new List<AudioClip>();
		public List<GameObject> resourceObjects = new List<GameObject>();

		/// <summary>
		/// Set by the first Awake; later copies destroy themselves, and Free sets it back to null.
		/// </summary>
		public static GuiManager	instance				= null;

		protected GuiScreen			m_currentScreen			= null;
		public	 GuiScreen			currentScreen			{ get { return m_currentScreen; } }
		protected Game.ClipEffectManager	m_effectManager	= null;		
		public 	  Game.ClipEffectManager	effectManager	{ get { return m_effectManager; } }
		protected LoaderManager		m_loaderManager			= null;
        public LoaderManager loaderManager { get { return m_loaderManager; } }
		/// <summary>
		/// Localized strings keyed by text id, filled from the "strings" object of the loaded data;
		/// it stays the empty table from Start if decoding fails.
		/// </summary>
		protected Hashtable			m_strings				= null;
		
		// Screens Size
		private int	m_oldScreenWidth			= 0;		
		/// <summary>
		/// Together with m_oldScreenWidth, holds the last size the screen canvas was fitted to;
		/// starting at 0 makes the first windowed Update refit the canvas.
		/// </summary>
		private int	m_oldScreenHeigth			= 0;	
		/// <summary>
		/// Desktop resolution read in Awake; OnPostRender uses it to set and fit full-screen mode.
		/// </summary>
		private int m_resolutionWidth			= 0;
		private int m_resolutionHeight			= 0;
		/// <summary>
		/// m_isFullScreen records that entering full screen was already handled; m_resizeNextFrame
		/// defers the canvas fit to the frame after Screen.SetResolution.
		/// </summary>
		private bool m_isFullScreen				= false;
		private bool m_resizeNextFrame			= false;
		/// <summary>
		/// Lowest frame rate seen since ResetMinFPS, in real time; it starts at 1000 so the first
		/// real frame lowers it.
		/// </summary>
		private float m_minFPS					= 0;

		// Transitions
		protected GuiTransitionFade	m_transitionScene		= null;
		protected GuiTransitionFade	m_genericTransitionFading = null;
		public GuiTransitionFade transitionFade { get { return m_genericTransitionFading; } }
		/// <summary>
		/// Target scene and screen of a pending LoadScene; -1 means no screen is shown after
		/// loading.
		/// </summary>
		private string				m_nextTransitionScene	= "";
		private int					m_nextTransitionScreen	= -1;

		// Graphics
		private Texture				m_backgroundTexture		= null;

		// Webservice Resposne
		protected WWW m_www = null;

		

		protected	Stage				m_stage				= null;
		protected	MovieClip			m_canvasScreen		= null;
		protected	MovieClip			m_canvasEffect		= null;


		/// <summary>
		/// Keeps a single manager that survives scene loads: a second instance destroys its own
		/// game object and returns before any setup.
		/// </summary>
		public void Awake()
		{
			if (instance != null)
			{
				if (instance != this)
					Destroy(gameObject);
				
				return;
			}
			
			instance = this;
			
			DontDestroyOnLoad(gameObject);
			
			// Black texture that OnGUI stretches over the window while no screen exists.
			m_backgroundTexture = Resources.Load("textures/blackTexture", typeof(Texture)) as Texture;

			m_resolutionWidth = Screen.currentResolution.width;
			m_resolutionHeight = Screen.currentResolution.height;

			SApplication.Warn("currentResolution: "+m_resolutionWidth+" "+m_resolutionHeight);

			ResetMinFPS();
		}

		/// <summary>
		/// Resets state and starts loading the config; until OnConfigLoadCompleted builds a screen,
		/// Update only drives the loader and OnGUI only draws the black fill.
		/// </summary>
		public void Start()
		{
			m_currentScreen = null;
			m_oldScreenWidth = 0;
			m_oldScreenHeigth = 0;

			m_isFullScreen = false;
			m_resizeNextFrame = false;

			m_nextTransitionScene = "";
			m_nextTransitionScreen = -1;
			
			m_stage = null;

			m_www = null;

			m_strings = new Hashtable();

			// Prepare the scene fading transition
			m_transitionScene = new GuiTransitionFade(250.0f, OnTransitionSceneIn, OnTransitionSceneOut);
			
			// The scene transition calls OnTransitionSceneIn and OnTransitionSceneOut; this
			// generic fade has no callbacks and is reachable through transitionFade.
			m_genericTransitionFading = new GuiTransitionFade(250.0f, null, null, false, false);

			// Prepare the SMF module to be loaded
			m_loaderManager = new LoaderManager("game_config", "json");		
			// Prepare the callback for the load configuration
			m_loaderManager.callbackComplete = OnConfigLoadCompleted;
			m_loaderManager.callbackError = OnConfigLoadError;	

			// Load the text from SMF
			m_loaderManager.Load();

			// -1 leaves the frame rate at the platform default.
			Application.targetFrameRate = -1;
		}

		/// <summary>
		/// Called from Awake; calling it later starts a new minimum measurement.
		/// </summary>
		public void ResetMinFPS()
		{
			m_minFPS = 1000.0f;
		}
		
		/// <summary>
		/// Runs once the config is loaded: applies the settings, reads the strings, creates audio
		/// and stats, then picks the first screen from the Unity scene that is loaded.
		/// </summary>
		protected void OnConfigLoadCompleted(FileLoader loader)
		{
			// Read the config data			
			string configData = m_loaderManager.GetStringData("config");
			GameDemo.ReadData(configData, m_loaderManager.settings);
			
			// Read the localization data
			string stringData = m_loaderManager.GetStringData("strings");

			// If the JSON does not decode or has no "strings" key, m_strings keeps its empty
			// table, so GetText returns "" for every id.
			Hashtable reader = (Hashtable)MiniJSON.JsonDecode(stringData);
			if (reader != null && reader.ContainsKey("strings"))
				m_strings = (Hashtable)reader["strings"];
			else {
				SApplication.Error("GuiManager::OnConfigLoadCompleted() - String error - MiniJSON: Index parse failed: " + MiniJSON.GetLastErrorIndex());
				SApplication.Error("GuiManager::OnConfigLoadCompleted() - String error - MiniJSON: Error snippet: " + MiniJSON.GetLastErrorSnippet());
			}
			
			Game.AudioManager.Create(gameObject, Game.GameDemo.settings.soundsData);
			
			Game.AudioManager.voEnabled = Game.GameDemo.settings.enableVO;
	
			Game.Stats.Create();

			// Each known scene name sets the overlay camera name, and a start screen is chosen
			// only if the overlay camera behaviour exists; e.g. starting in SceneGame sets level
			// 0, the HUD camera and SC_GAME. Any other scene leaves -1 and logs the error below.
			int scene = -1;

			GameDemo.indexLevel = -1;
			
			// The current scene loaded
			switch (Application.loadedLevelName)
			{
				case "SceneContent":
					MovieClipOverlayCameraBehaviour.overlayCameraName = "CameraGui";
					if( MovieClipOverlayCameraBehaviour.instance != null )
						scene = GuiManager.SC_MAINMENU;
					break;
				case "SceneGui":
					MovieClipOverlayCameraBehaviour.overlayCameraName = "CameraGui";
					if( MovieClipOverlayCameraBehaviour.instance != null )
						scene = GuiManager.SC_CUTSCENE1;
					break;
				case "SceneGame":
					GameDemo.indexLevel = 0;
					MovieClipOverlayCameraBehaviour.overlayCameraName = "CameraHud";
					if( MovieClipOverlayCameraBehaviour.instance != null )
						scene = GuiManager.SC_GAME;
					break;
				case "SceneMinigame":
					MovieClipOverlayCameraBehaviour.overlayCameraName = "CameraHud";
					if( MovieClipOverlayCameraBehaviour.instance != null )
						scene = GuiManager.SC_MINI_GAME;
					break;
			}
			
			// If the scene is supported
			if (scene != -1)
			{
				// Save the canvas
				m_stage = MovieClipOverlayCameraBehaviour.instance.stage;
				
				// The screen canvas is added to the stage before the effect canvas; only the
				// screen canvas is scaled and centred by OnResize.
				m_canvasScreen = new MovieClip("Swf/bh6_gui_content.swf:mcEmpty");
				m_stage.addChild(m_canvasScreen);

				// Create the effect canvas
				m_canvasEffect = new MovieClip("Swf/bh6_gui_content.swf:mcEmpty");
				m_stage.addChild(m_canvasEffect);
				
				// Create the effect manager
				m_effectManager = new Game.ClipEffectManager(m_canvasEffect);

				// Fits the screen canvas to the current window before the first screen is built.
				OnResize(Screen.width, Screen.height);
				
				// Init the webservice registration info				
				GameDemo.InitWebServicesRegistration();
				
				// Goto the main menu at the start of the game
				GotoScreen(scene);

				// Plays the out phase of the scene transition over the first screen; its end calls
				// OnTransitionSceneOut.
				m_transitionScene.StartTransitionOut();

			} else {
				SApplication.Error("GuiManager::Start() - Failed to get MovieClipOverlayCameraBehaviour, ensure its attached to the " + MovieClipOverlayCameraBehaviour.overlayCameraName);
			}
		}

		protected void OnConfigLoadError(FileLoader loader)
		{
			SApplication.Error("GuiManager::OnConfigLoadError() - " + loader.messageError);
		}

		/// <summary>
		/// Switches at once, without playing any transition.
		/// </summary>
		public void GotoTransitionScreen(int screen)
		{
			GotoScreen(screen);
		}
		
		/// <summary>
		/// Frees the current screen and removes its clip before building the new one, so only one
		/// screen lives on the canvas. An id with no case logs an error and leaves no screen, so
		/// OnGUI falls back to the black fill. Most clip names have settings.suffixHebrew appended.
		/// </summary>
		public void GotoScreen(int screen)
		{			
			if (m_currentScreen != null)
			{
				// Remove the old screen from the display list
				m_canvasScreen.removeChild(m_currentScreen.clip);

				// Delete and clear the old screen
				m_currentScreen.Free();
				m_currentScreen = null;
			}
			
			switch (screen)
			{
				case SC_MAINMENU:
					m_currentScreen = new GuiMainMenu("Swf/bh6_gui_content.swf:mcGuiScreensMainmenu" + GameDemo.settings.suffixHebrew);
					break;
				case SC_CUTSCENE1:
					m_currentScreen = new GuiCutscene("Swf/bh6_gui_elements.swf:mcGuiScreensCutscene1" + GameDemo.settings.suffixHebrew, GuiCutscene.ID_CUTSCENE1);
					break;
				case SC_CUTSCENE2:
					m_currentScreen = new GuiCutscene("Swf/bh6_gui_elements.swf:mcGuiScreensCutscene2" + GameDemo.settings.suffixHebrew, GuiCutscene.ID_CUTSCENE2);
					break;
				case SC_GAME:
					m_currentScreen = new GuiGame("Swf/bh6_gui_elements.swf:mcGuiGame", "Swf/bh6_gui_elements.swf:mcGuiHud" + GameDemo.settings.suffixHebrew);
					break;
				case SC_MINI_GAME:
					m_currentScreen = new GuiMiniGame("Swf/bh6_gui_elements.swf:mcGuiGame", "Swf/bh6_gui_elements.swf:mcGuiMinigameHud" + GameDemo.settings.suffixHebrew);
					break;
				case SC_LOADER:
					m_currentScreen = new GuiLoader("Swf/bh6_gui_content.swf:mcGuiScreensLoader");
					break;
				case SC_TROPHIES:
					m_currentScreen = new GuiTrophies("Swf/bh6_gui_elements.swf:mcGuiScreensTrophies" + GameDemo.settings.suffixHebrew);
					break;
				case SC_PUZZLE:
					m_currentScreen = new GuiPuzzle("Swf/bh6_gui_elements.swf:mcGuiScreensUnlockeableposter" + GameDemo.settings.suffixHebrew);
					break;
				case SC_UPGRADES:
					m_currentScreen = new GuiUpgrades("Swf/bh6_gui_elements.swf:mcGuiScreensUpgrades" + GameDemo.settings.suffixHebrew);
					break;
			
				default:
					SApplication.Error("GuiManager::GotoScreen() - Screen not supported: '" + screen + "'");
					break;
			}
			
			if (m_currentScreen != null)
				m_canvasScreen.addChild(m_currentScreen.clip);
		}
		
		/// <summary>
		/// Restores normal time scale, checks that the scene is in the build, then records the
		/// target and starts the scene fade-in; the load itself happens in OnTransitionSceneIn. An
		/// unknown scene only logs an error.
		/// </summary>
		public void LoadScene(string sceneName, int nextScreen)
		{
			Time.timeScale = 1.0f;

			// Check if the scene exists
			if (!SApplication.CheckSceneInBuild(sceneName))
			{
				SApplication.Error("GuiManager::LoadScene() - Unable to load the scene: '" + sceneName + "'");
				return;
			}

			// Init the transition			
			m_nextTransitionScene = sceneName;
			m_nextTransitionScreen = nextScreen;
			m_transitionScene.StartTransitionIn();
		}

		/// <summary>
		/// addText is appended after the localized text; for a missing id the field gets just
		/// addText.
		/// </summary>
		public void LocalizeTextField(TextField textField, string textId, string addText="")
		{
			if (textField != null)
				textField.text = GetText(textId) + addText;
			else
				SApplication.Error("GuiManager::LocalizeTextField() - TextField reference not set to an instance of an object");
		}

		/// <summary>
		/// A missing id logs a warning and returns an empty string, not the id.
		/// </summary>
		public string GetText(string textId)
		{
			// If the text is not include in the base
			if (!m_strings.ContainsKey(textId))
			{
				SApplication.Warn("GameData::GetText() - Can't find the string: '" + textId + "'");
				return "";
			}
			
			return m_strings[textId].ToString();
		}

		/// <summary>
		/// Sends only when both the message format and the URL are set. The nine comma-separated
		/// fields are split again by CreateSOAPRequestEnvelop, so a value that contains a comma
		/// shifts the fields after it.
		/// </summary>
		public void CallToWebService()
		{
			if (GameDemo.settings.wsMessageFormat.Length > 0 && GameDemo.settings.wsUrl.Length > 0)
			{
				// Build the xml message
				string strData = GameDemo.settings.wsGameName + "," +
					GameDemo.wsUserName + "," +
					GameDemo.wsUserAge + "," +
					GameDemo.wsUserState + ",0," +
					GameDemo.wsAchievements + ",0,0,0";
				
				// The request stays in m_www until Update sees it done and logs its error text.
				m_www = StartSOAPRequest(GameDemo.settings.wsUrl, CreateSOAPRequestEnvelop(GameDemo.settings.wsMessageFormat, strData));
			}
		}

		/// <summary>
		/// Shows the new-trophy popup; the text id uses id plus one, e.g. id 0 at level 2 gives
		/// STR_TROPHY_EARNED_1_2.
		/// </summary>
		public void OnAchievementEarned(int id, int level)
		{
			ClipEffect effect = m_effectManager.Add("Swf/bh6_gui_elements.swf:mcGuiPopupsNewtrophy", 0, 0, null, 1);
			effect.AddGuiControl("text", "mcTextInfo", "", "STR_TROPHY_EARNED_" + (id + 1) + "_" + level);
		}

		/// <summary>
		/// Runs when the scene fade-in ends. A level that can already be streamed is loaded
		/// directly, and OnLevelWasLoaded finishes the switch; otherwise the loader screen gets the
		/// targets through GuiLoader's static fields and the fade runs out over it.
		/// </summary>
		protected void OnTransitionSceneIn(GuiTransition transition)
		{
			// Load the level
			if( Application.CanStreamedLevelBeLoaded(m_nextTransitionScene) )
			{
				Application.LoadLevel(m_nextTransitionScene);
			}
			else
			{
				GuiLoader.sceneToLoad = m_nextTransitionScene;
				GuiLoader.screenToLoad = m_nextTransitionScreen;

				GotoScreen(GuiManager.SC_LOADER);
				m_transitionScene.StartTransitionOut();
			}
		}
		
		/// <summary>
		/// Tells the current screen that the scene fade-out has ended.
		/// </summary>
		protected void OnTransitionSceneOut(GuiTransition transition)
		{
			if (m_currentScreen != null)
				m_currentScreen.OnEndTransitionScene();
		}

		/// <summary>
		/// Wraps each comma-separated field in a tns:string element inside an InsertMessage body
		/// tagged with format. The loop stops before the last element, so of the nine fields from
		/// CallToWebService the first eight are written.
		/// </summary>
		private string CreateSOAPRequestEnvelop(string format, string strData)
		{
			// Split the srData
			string[] splittedData = strData.Split(new char[] {','});
			
			// Build the data
			string data = "";
			for (int i = 0; i < (splittedData.Length - 1); i++)
				data = data + "<tns:string>" + splittedData[i] + "</tns:string>";

			// Build the xml message			
			string xmlMessage =
				"<?xml version=" + '"' + "1.0" + '"' + " encoding=" + '"' + "UTF-8" + '"' + " standalone=" + '"' + "no" + '"' + "?>\r\n" +
				"<SOAP-ENV:Envelope xmlns:SOAP-ENV=" + '"' + "http://www.w3.org/2003/05/soap-envelope" + '"' + " xmlns:soap=" + '"' + "http://schemas.xmlsoap.org/wsdl/soap/" + '"' + " xmlns:tm=" + '"' + "http://microsoft.com/wsdl/mime/textMatching/" + '"' + " xmlns:soapenc=" + '"' + "http://schemas.xmlsoap.org/soap/encoding/" + '"' + " xmlns:mime=" + '"' + "http://schemas.xmlsoap.org/wsdl/mime/" + '"' + " xmlns:tns=" + '"' + "http://www.messageservice.example/" + '"' + " xmlns:s=" + '"' + "http://www.w3.org/2001/XMLSchema" + '"' + " xmlns:soap12=" + '"' + "http://schemas.xmlsoap.org/wsdl/soap12/" + '"' + " xmlns:http=" + '"' + "http://schemas.xmlsoap.org/wsdl/http/" + '"' + " xmlns:wsdl=" + '"' + "http://schemas.xmlsoap.org/wsdl/" + '"' + " xmlns:xsi=" + '"' + "http://www.w3.org/2001/XMLSchema-instance" + '"' + " xmlns:xsd=" + '"' + "http://www.w3.org/2001/XMLSchema" + '"' + ">\r\n" +
				"<SOAP-ENV:Body>\r\n" +
				"<tns:InsertMessage xmlns:tns=" + '"' + "http://www.messageservice.example/" + '"' + ">\r\n" +
				"<tns:tag>" + format + "</tns:tag>\r\n" + 
				"<tns:msgList>" + data + "</tns:msgList>\r\n" +
				"</tns:InsertMessage>\r\n" +
				"</SOAP-ENV:Body>\r\n" +
				"</SOAP-ENV:Envelope>\r\n";
			
			return xmlMessage;
		}

		/// <summary>
		/// Because a body is passed, WWW sends a POST with the UTF-8 envelope and a text/xml
		/// content type.
		/// </summary>
		private WWW StartSOAPRequest(string urlSOAP, string xmlEnvelope)
		{
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["Content-Type"] = "text/xml;";
			
			return new WWW(urlSOAP, System.Text.Encoding.UTF8.GetBytes(xmlEnvelope), headers);
		}

		/// <summary>
		/// Maps a screen id to its constant name for logging; unknown ids give "ID UNKNOWN".
		/// </summary>
		private string GetIdString(int idScreen)
		{
			string str = "ID UNKNOWN";

			switch (idScreen)
			{
			case SC_MAINMENU:
				str = "SC_MAINMENU";
				break;
			case SC_CUTSCENE1:
				str = "SC_CUTSCENE1";
				break;
			case SC_CUTSCENE2:
				str = "SC_CUTSCENE2";
				break;
			case SC_ENDLEVEL:
				str = "SC_ENDLEVEL";
				break;
			case SC_GAME:
				str = "SC_GAME";
				break;
			case SC_MINI_GAME:
				str = "SC_MINI_GAME";
				break;
			case SC_LOADER:
				str = "SC_LOADER";
				break;
			case SC_UPGRADES:
				str = "SC_UPGRADES";
				break;
			case SC_PUZZLE:
				str = "SC_PUZZLE";
				break;
			case SC_TROPHIES:
				str = "SC_TROPHIES";
				break;
			case SC_ENDGAME:
				str = "SC_ENDGAME";
				break;
			}

			return str;
		}

		/// <summary>
		/// Ignores the load of any scene other than the one LoadScene asked for. For SceneGame it
		/// sets bloom, fog, lighting and skybox from GameDemo.indexScene, then it shows the pending
		/// screen and fades out.
		/// </summary>
		public void OnLevelWasLoaded()
		{
			// Execute only when the scene is fully loaded in memory
			if (Application.loadedLevelName != m_nextTransitionScene)
				return;

			if( Application.loadedLevelName == "SceneGame" )
			{
				Component bloom = Camera.main.GetComponent("Bloom");
				if( bloom != null )
				{
					(bloom as MonoBehaviour).enabled = GameDemo.indexScene == 1;// Demo level 1 use the bloom effect
				}

				// indexScene 0 gets the morning sky settings, and every other value gets the
				// sunset ones.
				if (GameDemo.indexScene == 0)// First scene environment
				{
					RenderSettings.fogColor = new Color32(91, 170, 218, 255);
					RenderSettings.fogMode = FogMode.Exponential;
					RenderSettings.fogDensity = 0.0001f;
					RenderSettings.ambientLight = new Color32(146, 102, 79, 255);
					RenderSettings.skybox = Resources.Load("materials/bh6_sky_morning", typeof(Material)) as Material;
					RenderSettings.haloStrength = 1.0f;
					RenderSettings.flareStrength = 1.0f;
					RenderSettings.flareFadeSpeed = 3.0f;
				}				
				else
				{
					RenderSettings.fogColor = new Color32(56, 74, 81, 255);
					RenderSettings.fogMode = FogMode.ExponentialSquared;
					RenderSettings.fogDensity = 0.00015f;
					RenderSettings.ambientLight = new Color32(147, 149, 154, 255);
					RenderSettings.skybox = Resources.Load("materials/bh6_sky_sunset", typeof(Material)) as Material;
					RenderSettings.haloStrength = 0.50f;
					RenderSettings.flareStrength = 1.0f;
					RenderSettings.flareFadeSpeed = 3.0f;
				}

				// Set the right scene in function of the id value
				string idScene = "scene" + (GameDemo.indexScene + 1);
				// Of the objects tagged "scene", only the one named "scene" plus (indexScene + 1)
				// stays active, e.g. indexScene 1 keeps "scene2"; with one or no tagged object
				// nothing is toggled.
				GameObject[] gObjs = GameObject.FindGameObjectsWithTag("scene");
				if( gObjs.Length > 1 )
				{
					for( int i = gObjs.Length-1; i >= 0; --i )
					{
						gObjs[i].SetActive( gObjs[i].name == idScene );
					}
				}
			}
			
			// Screen ids start at 1, so the -1 left by Start shows nothing; if GotoScreen builds
			// no screen, the fade-out is not started.
			if (m_nextTransitionScreen > 0)
			{
				// Goto the new screen after loading the level
				GotoScreen(m_nextTransitionScreen);
				if( m_currentScreen != null )
				{
					m_transitionScene.StartTransitionOut();
				}
			}
		}

		/// <summary>
		/// Passes Unity's pre-render call on to the current screen.
		/// </summary>
		public void OnPreRender()
		{
			if (m_currentScreen != null)
				m_currentScreen.OnPreRender();
		}

		/// <summary>
		/// Fits the 1024x768 screen canvas inside the window with one uniform scale and centres it.
		/// E.g. at 1280x720 the scales are 1.25 and 0.9375, the smaller 0.9375 wins, the content is
		/// 960 wide, so x = 160 and y = 0. The size is stored so Update refits only on a change.
		/// </summary>
		protected void OnResize(int width, int height)
		{			
			float wScale = 1.0f * width / SCREENS_WIDTH;
			float hScale = 1.0f * height / SCREENS_HEIGHT;
			float scale = (wScale < hScale) ? wScale : hScale;

			m_canvasScreen.scaleX = scale;
			m_canvasScreen.scaleY = scale;
			m_canvasScreen.x = (width - SCREENS_WIDTH * scale) * 0.5f;
			m_canvasScreen.y = (height - SCREENS_HEIGHT * scale) * 0.5f;
			
			m_oldScreenWidth = width;
			m_oldScreenHeigth = height;
		}

		/// <summary>
		/// Same fit as OnResize, applied to the desktop resolution after the switch to full screen.
		/// </summary>
		protected void OnResizeFullScreen(int width, int height)
		{			
			float wScale = 1.0f * width / SCREENS_WIDTH;
			float hScale = 1.0f * height / SCREENS_HEIGHT;
			float scale = (wScale < hScale) ? wScale : hScale;
			
			m_canvasScreen.scaleX = scale;
			m_canvasScreen.scaleY = scale;
			m_canvasScreen.x = (width - SCREENS_WIDTH * scale) * 0.5f;
			m_canvasScreen.y = (height - SCREENS_HEIGHT * scale) * 0.5f;
			
			m_oldScreenWidth = width;
			m_oldScreenHeigth = height;
		}

		/// <summary>
		/// Enters full screen over two calls: when Screen.fullScreen turns on, it sets the desktop
		/// resolution and marks a pending fit, and the next call fits the canvas to that
		/// resolution. m_isFullScreen stops this from repeating until full screen is left, after
		/// which Update's size check refits the window.
		/// </summary>
		public void OnPostRender()
		{
			if(m_resizeNextFrame)
			{
				m_resizeNextFrame = false;
				OnResizeFullScreen(m_resolutionWidth, m_resolutionHeight);
			}

			if(!m_resizeNextFrame && !m_isFullScreen && Screen.fullScreen)
			{
				Screen.SetResolution(m_resolutionWidth, m_resolutionHeight, true);
				m_isFullScreen = true;
				m_resizeNextFrame = true;
			}

			if(m_isFullScreen && !Screen.fullScreen)
			{
				m_isFullScreen = false;
			}
		}

		/// <summary>
		/// With a screen, both fades are drawn and then the screen's own GUI; without one, the
		/// black texture covers the whole window.
		/// </summary>
		public void OnGUI()
		{
			if (m_currentScreen != null)
			{
				m_genericTransitionFading.OnDraw();
				m_transitionScene.OnDraw();
				m_currentScreen.OnGUI();

			} else {
				// Draw the background
				GUI.color = new Color(0, 0, 0, 1.0f);
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_backgroundTexture);
			}
		}

		// Desktop (PC, MAC):
		// The player is maximized to the screen size
		// The content is scaled maintaining the aspect ratio
		// If the window is bigger than the content, blank space is added in the space without content
		// If the window is smaller than the content, all the content is show adding blank space around

		public void Update()
		{
			// Screen logic runs only once a screen exists; the web request check and the loader
			// update run every frame.
			if (m_currentScreen != null)
			{
				// Resize the GUI if neccessary
				if(!Screen.fullScreen)
				{
					// In windowed mode a size change also sets the stage scale per axis, then
					// refits the screen canvas; full-screen fitting is left to OnPostRender.
					if (m_oldScreenWidth != Screen.width || m_oldScreenHeigth != Screen.height)
					{
						MovieClipOverlayCameraBehaviour.instance.stageScale.x = 1.0f * Screen.width / SCREENS_WIDTH;
						MovieClipOverlayCameraBehaviour.instance.stageScale.y = 1.0f * Screen.height / SCREENS_HEIGHT;
						OnResize(Screen.width, Screen.height);
					}
				}

				// Dividing by timeScale gives the real frame time, e.g. a deltaTime of 0.02 at
				// timeScale 0.5 is 0.04 s, which is 25 fps.
				float fps = 1.0f / (Time.deltaTime / Time.timeScale);
				if(fps < m_minFPS)
					m_minFPS = fps;

				// Seconds become milliseconds, clamped to MAX_DELTA_TIME and then scaled by
				// globalFactorTime; e.g. 0.05 s gives 50 ms, clamped to 20 ms, or 10 ms at factor
				// 0.5.
				float dt = UI_TO_MSEC * Time.deltaTime;
					
				// Limit the maximum deltatime avaiable
				if (dt > MAX_DELTA_TIME)
					dt = MAX_DELTA_TIME;
				
				if (globalFactorTime != 1.0f)
					dt *= globalFactorTime;
				
				// Call the update of the current screen
				m_currentScreen.Update(dt);
				
				// Keyboard handling runs after the screen update; then effects and both
				// transitions advance by the same dt.
				m_currentScreen.HandleKeyboardEvents();
					
				// Update the effect manager
				m_effectManager.Update(dt);

				// Update the transitions
				m_genericTransitionFading.Update(dt);
				m_transitionScene.Update(dt);
			}

			// Log the end of the webservice call
			if(m_www!=null && m_www.isDone)
			{
				// The request is only logged and dropped; its response body is not read.
				SApplication.Warn("GuiManager::Update() - Complete call to webservice. - (msg error: " + m_www.error + ").");
				m_www = null;
			}

			// Update the SMF manager
			m_loaderManager.Update();
		}
		
		/// <summary>
		/// Releases the loader, the current screen, both transitions, stats, audio and effects,
		/// then detaches both canvases from the stage and clears instance. It expects
		/// OnConfigLoadCompleted to have built the canvases and the effect manager.
		/// </summary>
		public virtual void Free()
		{
			// Delete and clear the loader
			m_loaderManager.Free();
			m_loaderManager = null;

			// Delete and clear the current screen
			if (m_currentScreen != null)
			{
				// Remove the old screen from the display list
				m_canvasScreen.removeChild(m_currentScreen.clip);

				// Delete and clear the old screen
				m_currentScreen.Free();
				m_currentScreen = null;
			}

			// Delete and clear the scene transition
			m_transitionScene.Free();
			m_transitionScene = null;
			
			// Delete and clear the generic transition
			m_genericTransitionFading.Free();
			m_genericTransitionFading = null;

			// Destroy and clear the stats
			if(Game.Stats.instance != null)
				Game.Stats.instance.Free();

			// Destroy the sound manager
            if (Game.AudioManager.instance != null)
				Game.AudioManager.instance.Free();

			// Delete the effect manager
			m_effectManager.Free();
			m_effectManager = null;

			m_stage.removeChild(m_canvasScreen);
			m_stage.removeChild(m_canvasEffect);

			m_canvasScreen = null;
			m_canvasEffect = null;

			m_www = null;

			m_stage = null;			
			
			// Clear the instance
			instance = null;
		}
	}
}
