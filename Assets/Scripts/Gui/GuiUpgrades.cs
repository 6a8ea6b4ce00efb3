/*
 * Runs an upgrade shop screen where the player spends upgrade points kept in Stats on character
 * upgrades spread over five pages. The constructor registers the controls and reads the
 * unlocked-objectives bitmask that gates pages 2 to 5. It then calls Init, which wires the
 * per-page buttons and text fields and opens page 0. Page changes go through SetUpgradePage, which
 * ends in a forced SetUpgrade; that reads a level register, shows the matching bar, text and
 * price, and has LoadAnimationUpgrade set the effects. Buying runs ProcessShop, which charges the
 * displayed price, increments a register and refreshes through SetUpgrade. The navigation buttons,
 * Escape and skip all start the end transition, after which OnLastFrame loads the next scene.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.text;
using pumpkin.swf;
using Game;
using Gui.controls;

namespace Gui
{
	class GuiUpgrades : GuiScreen
	{
		/// <summary>
		/// Count of upgrade bars, matching the seven cases FindUpgradeName resolves; loops use it
		/// as an inclusive upper bound starting at 1.
		/// </summary>
		public const int NUM_UPGRADES = 7;
		/// <summary>
		/// Count of character pages; m_upgradePage numbers them 0 to 4, while control names such as
		/// mcGuiCharacter1 number them 1 to 5.
		/// </summary>
		public const int MAX_UPGRADE_PAGES = 5;

		private Sprite m_externalLogo;
		/// <summary>
		/// Bar animation child of the bar shown last; LoadAnimationUpgrade sets it and Free clears
		/// it.
		/// </summary>
		private MovieClip m_upgradeClip;
		/// <summary>
		/// The price and money fields hold plain integers as text, and ProcessShop and SetUpgrade
		/// parse them back with int.Parse, so the fields double as the working values.
		/// </summary>
		private TextField m_upgradePrice;
		private TextField m_upgradeInfo;
		private TextField m_upgradeName;
		private TextField m_playerMoney;
		private TextField m_characterName;
		
		/// <summary>
		/// Upgrade index within the current page; Init starts it at 0, a value no button uses, and
		/// each SetUpgrade call that gets past its early return replaces it.
		/// </summary>
		private int m_upgradeSelected;
		/// <summary>
		/// Current page, 0 to 4, set by Init and by the character tab buttons.
		/// </summary>
		private int m_upgradePage;
		/// <summary>
		/// Bitmask read once in the constructor: bit i-1 unlocks page i. Bit 0 is never tested,
		/// because page 1 is always open.
		/// </summary>
		private int m_powerupsObtained;

		public GuiUpgrades(string nameClip, int x=0, int y=0) : base(nameClip)
		{
			// sets the main animation
			SetMainFrame(15);

			// components
			AddControl("text", "mcTextTitle", "", "STR_UPGRADE_TITLE");
			// The navigation and purchase buttons are looked up by these names in OnClickControl,
			// OnOverControl and OnLastFrame.
			AddControl("button", "mcGuiBtnUpgrade", "", "");
			AddControl("button", "btnCancel", "", "");
			AddControl("button", "btnBack", "", "");
			AddControl("button", "btnNext", "", "");

			// Page tabs: the two-digit suffix is the page index plus one, e.g. mcGuiBtnCharacter03
			// selects page 2.
			AddControl("button", "mcGuiBtnCharacter01", "", "");
			AddControl("button", "mcGuiBtnCharacter02", "", "");
			AddControl("button", "mcGuiBtnCharacter03", "", "");
			AddControl("button", "mcGuiBtnCharacter04", "", "");
			AddControl("button", "mcGuiBtnCharacter05", "", "");

			// One bar per upgrade. FindUpgradeName maps indexes 1 to 7 onto these names in a
			// different order from this list.
			AddControl("clip", "mcGuiUpgradeDefenseBar", "gui_screens_ungrade_defense_bar", "");
			AddControl("clip", "mcGuiUpgradeSpeedBar", "gui_screens_ungrade_speed_bar", "");
			AddControl("clip", "mcGuiUpgradeStrengthBar", "gui_screens_ungrade_strength_bar", "");
			AddControl("clip", "mcGuiUpgradeRestauredBar", "gui_screens_ungrade_restaured_bar", "");
			AddControl("clip", "mcGuiUpgradeAntiHazardBar", "gui_screens_ungrade_antihazard_bar", "");
			AddControl("clip", "mcGuiUpgradeSlashBar", "gui_screens_ungrade_slash_bar", "");
			AddControl("clip", "mcGuiUpgradeCollectBar", "gui_screens_ungrade_collect_bar", "");
			
			// Per-page clips: AddButton builds the upgrade buttons inside them, and SetUpgradePage
			// shows only the clip for the current page.
			AddControl("clip", "mcGuiCharacter1", "gui_screens_ungrade_character01_info", "");
			AddControl("clip", "mcGuiCharacter2", "gui_screens_ungrade_character02_info", "");
			AddControl("clip", "mcGuiCharacter3", "gui_screens_ungrade_character03_info", "");
			AddControl("clip", "mcGuiCharacter4", "gui_screens_ungrade_character04_info", "");
			AddControl("clip", "mcGuiCharacter5", "gui_screens_ungrade_character05_info", "");
			
			// Coin icon next to the price; SetUpgrade hides it when an upgrade is at its cap.
			AddControl("clip", "mcGuiBaseCoin", "gui_screens_ungrade_info_coin", "");

			// gets the registers
			m_powerupsObtained = Stats.instance.GetRegister(Stats.REG_OBJECTIVES_UNLOCKED);
			m_upgradeClip = null;

			// load upgrades settings
			Init();

			// external logo
			m_externalLogo = null;
			// The logo is optional. When the loader has no texture under this key, the sprite
			// stays null and Free skips removing it.
			Texture2D logoExternal = GuiManager.instance.loaderManager.GetTextureData("bighero_logo1");
			if(logoExternal!=null)
			{
				m_externalLogo = new Sprite();
				// Draws the whole texture (UV 0 to 1) at its native pixel size.
				m_externalLogo.graphics.drawRectUV(logoExternal, new Rect(0,0,1,1), new Rect(0,0,logoExternal.width,logoExternal.height));
				GetChild<MovieClip>("mcExternalLogo").addChild(m_externalLogo);
			}
		}

		protected void Init()
		{
			// Starts at 2 because page 1's tab keeps its default enabled state; e.g. i = 3 tests
			// bit 2 (value 4).
			for(int i=2; i<=MAX_UPGRADE_PAGES; i++)
			{
				bool enabled = (m_powerupsObtained & (1 << (i-1))) > 0; 
				((GuiButton)m_controls["mcGuiBtnCharacter0"+i]).enabled = enabled;
			}

			// adds the buttons
			AddButton(1, "mcBtnSpeed");
			// The first argument is the 1-based page clip that holds the button: page 1 has the
			// three stat upgrades, and pages 2 to 5 have one each.
			AddButton(1, "mcBtnStrength");
			AddButton(1, "mcBtnDefense");
			
			AddButton(2, "mcBtnSlash");
			
			AddButton(3, "mcBtnAntiHazards");
			
			AddButton(4, "mcBtnCollect");
			
			AddButton(5, "mcBtnRestoreHp");

			// gets textfield
			m_upgradePrice 		= GetChild<MovieClip>("mcGuiPriceUpgrade").getChildByName<TextField>("txtInfo");
			// Each field is the txtInfo child of a named clip; these must resolve before
			// SetUpgradePage runs at the end of Init.
			m_upgradeInfo 		= GetChild<MovieClip>("mcGuiInfoUpgrade").getChildByName<TextField>("txtInfo");
			m_upgradeName 		= GetChild<MovieClip>("mcGuiTitleUpgrade").getChildByName<TextField>("txtInfo");
			m_playerMoney 		= GetChild<MovieClip>("mcGuiInfoCoins").getChildByName<TextField>("txtInfo");
			m_characterName 	= GetChild<MovieClip>("mcCharacterName").getChildByName<TextField>("txtInfo");
			
			// sets the tool tips for the upgrades
			TextField tf;
			// Fixed tooltip texts inside the page clips; the keys STR_UPGRADE_1 to 7 follow
			// FindUpgradeName's numbering.
			tf = ((GetControl("mcGuiCharacter1") as GuiClip).GetChildByName<MovieClip>("mcInfoSpeed")).getChildByName<TextField>("txtInfo");
			GuiManager.instance.LocalizeTextField(tf, "STR_UPGRADE_1", "");
			
			tf = ((GetControl("mcGuiCharacter1") as GuiClip).GetChildByName<MovieClip>("mcInfoStrength")).getChildByName<TextField>("txtInfo");
			GuiManager.instance.LocalizeTextField(tf, "STR_UPGRADE_2", "");
			
			tf = ((GetControl("mcGuiCharacter1") as GuiClip).GetChildByName<MovieClip>("mcInfoDefense")).getChildByName<TextField>("txtInfo");
			GuiManager.instance.LocalizeTextField(tf, "STR_UPGRADE_3", "");
			
			tf = ((GetControl("mcGuiCharacter2") as GuiClip).GetChildByName<MovieClip>("mcInfoSlash")).getChildByName<TextField>("txtInfo");
			GuiManager.instance.LocalizeTextField(tf, "STR_UPGRADE_4", "");
			
			tf = ((GetControl("mcGuiCharacter3") as GuiClip).GetChildByName<MovieClip>("mcInfoAntiHazards")).getChildByName<TextField>("txtInfo");
			GuiManager.instance.LocalizeTextField(tf, "STR_UPGRADE_5", "");
			
			tf = ((GetControl("mcGuiCharacter4") as GuiClip).GetChildByName<MovieClip>("mcInfoCollect")).getChildByName<TextField>("txtInfo");
			GuiManager.instance.LocalizeTextField(tf, "STR_UPGRADE_6", "");
			
			tf = ((GetControl("mcGuiCharacter5") as GuiClip).GetChildByName<MovieClip>("mcInfoRestoreHp")).getChildByName<TextField>("txtInfo");
			GuiManager.instance.LocalizeTextField(tf, "STR_UPGRADE_7", "");

			// updates info
			m_upgradePrice.text 	= "";
			m_upgradeInfo.text 		= "";
			// Money must be filled in before SetUpgradePage, because SetUpgrade parses this text
			// to decide whether the buy button is enabled.
			m_playerMoney.text		= ""+Stats.instance.GetRegister(Stats.REG_UPGRADE_POINTS);

			// hide upgrades
			for(int i=1; i<=NUM_UPGRADES; i++)
			{
				// Every bar starts hidden on frame F1; SetUpgrade later shows one bar and moves it
				// to its level frame.
				m_controls[FindUpgradeName(i)].visible = false;
				GetControl<GuiClip>(FindUpgradeName(i)).GotoAndStop("F1");
			}
			
			// sets the upgrade
			m_upgradeSelected = 0;
			m_upgradePage 	  = 0;
			// Opening page 0 forces SetUpgrade(1), so the first stat upgrade is shown on entry.
			SetUpgradePage(m_upgradePage);
		}

		protected void AddButton(int i, string name)
		{
			// Wraps the named child of page clip i and registers it in m_controls under its own
			// name, so clicks reach OnClickControl with that name and SetUpgrade can toggle its
			// selected state.
			GuiButton btn = new GuiButton((GetControl("mcGuiCharacter"+i) as GuiClip).GetChild(), name);
			btn.name 	  = name;
			btn.OnClick   = OnClickControl;
			btn.OnOver 	  = OnOverControl;
			// Copies the screen's current event flag, so the new button starts in the same event
			// state as the other controls.
			btn.eventsEnabled = m_buttonsEventsEnabled;
			m_controls[btn.name] = btn;
		}

		protected string FindUpgradeName(int value)
		{
			string name = "";
			// Indexes 1 to 3 are the page 0 stats; 4 to 7 belong to pages 1 to 4, which SetUpgrade
			// reaches as value + page + 2.
			switch(value)
			{
				case 1: name = "mcGuiUpgradeSpeedBar"; break;
				case 2: name = "mcGuiUpgradeStrengthBar"; break;
				case 3: name = "mcGuiUpgradeDefenseBar"; break;
				case 4: name = "mcGuiUpgradeSlashBar"; break;
				case 5: name = "mcGuiUpgradeAntiHazardBar"; break;
				case 6: name = "mcGuiUpgradeCollectBar"; break;
				case 7: name = "mcGuiUpgradeRestauredBar"; break;
				// An out-of-range value is logged and falls back to the speed bar, so callers
				// always get a registered name.
				default: name = "mcGuiUpgradeSpeedBar"; Debug.Log("FindUpgradeName - value: "+value); break;
			}
			return name;
		}
		
		public override bool HandleKeyboardEvents() 
		{
			bool ret = base.HandleKeyboardEvents();
			// Escape acts only when the base handler did nothing and the screen is idle on its
			// main frame.
			if(!ret && m_state == ST_MAINFRAME)
			{
				// holders event
				if(Input.GetKeyDown(KeyCode.Escape))
				{
					// Escape goes through the same click path as the Next button.
					OnClickControl(GetControl("btnNext"));
					ret = true;
				}				
			}

			return ret;
		}

		public override void OnPressSkipScreen()
		{
			// Skipping the screen is treated as a Next click, after the base handling.
			base.OnPressSkipScreen();
			// simulates click
			OnClickControl(GetControl("btnNext"));
		}

		protected override void OnOverControl(GuiControl control)
		{
			// audio
			AudioManager.instance.PlaySound("snd_bighero6_over", AudioManager.DEFAULT_FADE_TIME);

			// events
			switch(control.name)
			{
				// The offsets place each tooltip beside its button, on the side named by the
				// direction constant.
				case "btnBack": 	CreateToolTip(35, 0, control,	"STR_TOOLTIP_HOME", TOOLTIP_RIGHT, false); 	break;
				case "btnCancel": 	CreateToolTip(0, 40, control, 	"STR_TOOLTIP_MINIGAME", TOOLTIP_LOWER, false); break;
				case "btnNext": 	CreateToolTip(-40, 0, control, 	"STR_TOOLTIP_NEXT", TOOLTIP_LEFT, false); 	break;
				
				case "mcGuiBtnUpgrade": 	CreateToolTip(0, 45, control, "STR_TOOLTIP_PURCHASE", TOOLTIP_LOWER, false); break;
			}
		}

		protected override void OnClickControl(GuiControl control)
		{
			// Clicks outside the main frame state are ignored, so a second click during the exit
			// transition does nothing.
			if(m_state == ST_MAINFRAME)
			{
				// call the default behavior
				base.OnClickControl(control);

				switch(control.name)
				{
					case "btnBack": 	
					case "btnCancel": 	
					case "btnNext": 	
						AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
						// These buttons only start the end transition; OnLastFrame then loads the
						// scene for the last clicked control name.
						SetState(ST_TRANSITION_END);
						break;
					
					// character powers
					case "mcBtnSpeed": 			
						AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
						// Stat indexes 1 to 3 on page 0. SetUpgrade ignores a repeat click on the
						// stat that is already selected.
						SetUpgrade(1); 				
						break;
					
					case "mcBtnStrength": 		
						AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
						SetUpgrade(2); 				
						break;

					case "mcBtnDefense": 		
						AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
						SetUpgrade(3); 				
						break;
					
					// fill power
					case "mcGuiBtnUpgrade": 	
						AudioManager.instance.PlaySound("snd_bighero6_buy", AudioManager.DEFAULT_FADE_TIME);
						// SetUpgrade enables this button only when the price field is non-empty
						// and the money covers it; ProcessShop depends on this to parse both
						// fields.
						ProcessShop(); 				
						break;
					
					// HUD selection
					case "mcGuiBtnCharacter01": 	
						AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
						// The page index is the tab number minus one.
						m_upgradePage = 0; 			
						SetUpgradePage(m_upgradePage);	
						break;
					
					case "mcGuiBtnCharacter02": 	
						AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
						m_upgradePage = 1; 			
						SetUpgradePage(m_upgradePage);	
						break;
					
					case "mcGuiBtnCharacter03": 	
						AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
						m_upgradePage = 2; 			
						SetUpgradePage(m_upgradePage);	
						break;
					
					case "mcGuiBtnCharacter04": 	
						AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
						m_upgradePage = 3; 			
						SetUpgradePage(m_upgradePage);	
						break;
					
					case "mcGuiBtnCharacter05": 	
						AudioManager.instance.PlaySound("snd_bighero6_buttons", AudioManager.DEFAULT_FADE_TIME);
						m_upgradePage = 4; 			
						SetUpgradePage(m_upgradePage);	
						break;
				}
			}
		}

		protected override void OnLastFrame()
		{
			switch(m_lastControlClicked)
			{
				case "btnBack": 	
					GuiManager.instance.LoadScene("SceneContent", GuiManager.SC_MAINMENU);
					break;
				
				case "btnCancel": 	
					GuiManager.instance.LoadScene("SceneMinigame", GuiManager.SC_MINI_GAME);
					break;
				
				case "btnNext": 	
					// A player who has played any level goes to the next game scene, starting from
					// level index 0; otherwise they go to the minigame scene, like Cancel.
					if(Stats.instance.GetRegister(Stats.REG_MAX_LEVEL_PLAYED)>0)
					{
						GameDemo.indexLevel = 0;
						GuiManager.instance.LoadScene(GameDemo.GetNextSceneName(), GuiManager.SC_GAME);	
					}
					else
						GuiManager.instance.LoadScene("SceneMinigame", GuiManager.SC_MINI_GAME);	
					break;
			}
		}

		protected void ProcessShop()
		{
			// updates the player coins
			int coins = int.Parse(m_playerMoney.text) - int.Parse(m_upgradePrice.text);
			// Coins are recomputed from the displayed texts: money 500 with price 200 stores and
			// shows 300.
			Stats.instance.SetRegister(Stats.REG_UPGRADE_POINTS, coins);
			m_playerMoney.text = ""+coins;
			
			// updates upgrades
			if(m_upgradePage == 0)
			{
				// updates the upgrade
				int upgrade = Stats.instance.GetRegister(Stats.REG_SPEED_UPGRADES + m_upgradeSelected-1);
				// Page 0 registers are consecutive from REG_SPEED_UPGRADES, so selected stat 2
				// increments REG_SPEED_UPGRADES + 1.
				Stats.instance.SetRegister(Stats.REG_SPEED_UPGRADES + m_upgradeSelected-1, ++upgrade);
			}
			else
			{
				// updates the upgrade
				int upgrade = Stats.instance.GetRegister(3 + m_upgradePage+2);
				// Other pages use a numeric register index, e.g. page 1 gives 3 + 1 + 2 = 6.
				Stats.instance.SetRegister(3 + m_upgradePage+2, ++upgrade);
			}

			// updates the upgrade tile
			SetUpgrade(m_upgradeSelected, true, true);
		}

		/// <summary>
		/// Refreshes the bar, texts, price and buy state for upgrade value on the current page.
		/// Force redraws an upgrade that is already selected, and purchase plays the effects
		/// instead of jumping to their end.
		/// </summary>
		protected void SetUpgrade(int value, bool force=false, bool purchase=false)
		{
			// sets the upgrade
			if(value == m_upgradeSelected && !force)
				return;
			
			// hides all bars
			// and sets the level
			if(m_upgradePage == 0)
			{
				// display upgrades
				for(int i=1; i<=NUM_UPGRADES; i++)
					GetControl<GuiClip>(FindUpgradeName(i)).visible = false;
				// Only the chosen bar stays visible.
				GetControl<GuiClip>(FindUpgradeName(value)).visible = true;

				int upgrade = Stats.instance.GetRegister(Stats.REG_SPEED_UPGRADES + value-1);
				// Frame labels start at F1 for level 0, so level 2 shows F3.
				GetControl<GuiClip>(FindUpgradeName(value)).GotoAndStop("F"+(upgrade+1));

				// loads animation
				LoadAnimationUpgrade(value, purchase);
				
				// sets selected
				m_upgradeSelected = value;

				// updates the price
				GuiManager.instance.LocalizeTextField(m_upgradeName, "STR_UPGRADE_NAME_"+value+"_"+upgrade, "");
				// Text keys combine the upgrade and its level, e.g. value 2 at level 1 uses
				// STR_UPGRADE_2_1.
				GuiManager.instance.LocalizeTextField(m_upgradeInfo, "STR_UPGRADE_"+value+"_"+upgrade, "");
				// Level 3 or above is the cap: the price is cleared, purchase is turned off and
				// the coin icon is hidden.
				if(upgrade >= 3)
				{
					// disable purchase
					m_upgradePrice.text = "";
					m_controls["mcGuiBtnUpgrade"].enabled = false;
					GetControl("mcGuiBaseCoin").visible = false;
				}
				else
				{
					// update ui
					m_upgradePrice.text = ""+GameDemo.settings.dataUpgrades[value-1].price[upgrade];
					// The price comes from settings entry value-1 at the current level. Buying is
					// allowed when money is at least the price, so 150 against 200 disables it.
					m_controls["mcGuiBtnUpgrade"].enabled = (int.Parse(m_playerMoney.text) < int.Parse(m_upgradePrice.text))? false : true;
					GetControl("mcGuiBaseCoin").visible = true;
				}

				// update controls
				((GuiButton)m_controls["mcBtnSpeed"]).selected = (value == 1);
				((GuiButton)m_controls["mcBtnStrength"]).selected = (value == 2);
				((GuiButton)m_controls["mcBtnDefense"]).selected = (value == 3);
			}
			else
			{
				// display upgrades
				for(int i=1; i<=NUM_UPGRADES; i++)
					GetControl<GuiClip>(FindUpgradeName(i)).visible = false;
				// On pages 1 to 4 the bar index is value + page + 2, so page 1 with value 1 shows
				// bar 4, the slash bar.
				GetControl<GuiClip>(FindUpgradeName(value + m_upgradePage +2)).visible = true;

				// The level is read from REG_POWERUP_UPGRADE_1 offset by page - 1, e.g. page 3
				// reads REG_POWERUP_UPGRADE_1 + 2.
				int upgrade = Stats.instance.GetRegister(Stats.REG_POWERUP_UPGRADE_1 + m_upgradePage-1);
				GetControl<GuiClip>(FindUpgradeName(value + m_upgradePage +2)).GotoAndStop("F"+(upgrade+1));

				// loads animation
				LoadAnimationUpgrade(value + m_upgradePage +2, purchase);
				
				// sets selected
				m_upgradeSelected = value;
				
				// updates the price
				GuiManager.instance.LocalizeTextField(m_upgradeName, "STR_UPGRADE_NAME_0"+m_upgradePage+"_"+upgrade, "");
				// Keys use a zero-padded page number, e.g. page 3 at level 0 uses
				// STR_UPGRADE_03_0.
				GuiManager.instance.LocalizeTextField(m_upgradeInfo, 	 "STR_UPGRADE_0"+m_upgradePage+"_"+upgrade, "");
				if(upgrade >= 3)
				{
					// disable purchase
					m_upgradePrice.text = "";
					m_controls["mcGuiBtnUpgrade"].enabled = false;
					GetControl("mcGuiBaseCoin").visible = false;
				}
				else
				{
					// update ui
					m_upgradePrice.text = ""+GameDemo.settings.dataUpgrades[m_upgradePage+2].price[upgrade];
					// Settings entry page + 2 is the slot that page 0's value - 1 rule would give
					// for bar page + 3, e.g. page 1 reads entry 3 for bar 4.
					m_controls["mcGuiBtnUpgrade"].enabled = (int.Parse(m_playerMoney.text) < int.Parse(m_upgradePrice.text))? false : true;
					GetControl("mcGuiBaseCoin").visible = true;
				}
				
				// update controls
				switch(m_upgradePage)
				{
					// Each of these pages has one upgrade button, so that button is simply marked
					// selected.
					case 1: ((GuiButton)m_controls["mcBtnSlash"]).selected = true; 			break;
					case 2: ((GuiButton)m_controls["mcBtnAntiHazards"]).selected = true; 	break;
					case 3: ((GuiButton)m_controls["mcBtnCollect"]).selected = true; 		break;
					case 4: ((GuiButton)m_controls["mcBtnRestoreHp"]).selected = true; 		break;
				}
			}
		}

		/// <summary>
		/// Sets the effects for bar upgradeId and for the current page's text-effect clip. The
		/// bar's mcBarAnim child may be missing, but mcFxUpgrade is used without a null check, so
		/// each page clip needs one.
		/// </summary>
		protected void LoadAnimationUpgrade(int upgradeId, bool purchase)
		{
			// load animation fx
			m_upgradeClip = GetControl<GuiClip>(FindUpgradeName(upgradeId)).GetChildByName<MovieClip>("mcBarAnim");
			MovieClip clipfx = GetControl<GuiClip>("mcGuiCharacter"+(m_upgradePage+1)).GetChildByName<MovieClip>("mcFxUpgrade");
			if(purchase)
			{
				// play fx
				if(m_upgradeClip!=null)
				{
					// A purchase replays the bar animation once from frame 1.
					m_upgradeClip.gotoAndPlay(1);
					m_upgradeClip.looping 	 = false;
				}
				// play text fx
				clipfx.visible = true;
				// The text effect is shown and played once.
				clipfx.gotoAndPlay(1);
				clipfx.looping = false;
			}
			else
			{
				// goes to the end of the bar fx and stops
				if(m_upgradeClip!=null)
					m_upgradeClip.gotoAndStop(50);
				// hide text fx
				clipfx.visible = false;
				// Without a purchase the text effect is hidden and stopped, so it does not play on
				// page or selection changes.
				clipfx.stop();
			}
		}
		
		/// <summary>
		/// Shows page value (0 to 4), then refreshes the tabs, the character name and the displayed
		/// upgrade.
		/// </summary>
		protected void SetUpgradePage(int value)
		{
			for(int i=1; i<=MAX_UPGRADE_PAGES; i++)
			{
				// Only the clip for page value + 1 is visible, e.g. value 2 shows mcGuiCharacter3.
				GetControl("mcGuiCharacter"+i).visible = (i == value+1);
				// The selected state is updated only on page 1's tab and on unlocked pages' tabs,
				// using the same bit test as Init.
				if(i == 1 || (m_powerupsObtained & (1 << (i-1))) > 0)
				{
					GuiButton control = GetControl<GuiButton>("mcGuiBtnCharacter0"+i);
					control.selected = (i-1) == value;
				}
			}
			
			// update character name
			GuiManager.instance.LocalizeTextField(m_characterName, "STR_UPGRADE_CHARACTER_"+value, "");

			// update upgrades 
			SetUpgrade(1, true);
		}

		public override void Update(float dt)
		{
			// No per-frame work beyond the base screen.
			base.Update(dt);
		}

		public override void Free()
		{
			m_upgradeClip = null;
			
			if(m_externalLogo!=null)
			{
				// The constructor added the logo sprite to mcExternalLogo, so it is detached from
				// there before the base screen frees its clips.
				GetChild<MovieClip>("mcExternalLogo").removeChild(m_externalLogo);
				m_externalLogo = null;
			}

			base.Free();
		}
	}
}
