/*
 * Shows a tutorial prompt for one control (move, attack or one of four power-ups) and waits for
 * the player to press the matching key. Init fills in the texts for the chosen id and sets that
 * id's bit in the REG_TUTORIAL stats register. HandleKeyboardEvents sets m_ended when the matching
 * key goes down, and Update then counts m_timer down before closing. SetCompleted closes the popup
 * from outside, OnLastFrame drops it from its parent, and Free runs a one-shot destroy callback
 * after the base cleanup.
 */
using Game;
using Gui.tween;
using pumpkin.display;
using pumpkin.text;
using UnityEngine;

namespace Gui
{
	public class GuiPopupTutorial : GuiScreen
	{
		public bool IsInMainFrame
		{
			get
			{
				return this.m_state == ST_MAINFRAME;
			}
		}

		public GuiPopupTutorial(string nameClip, int x = 0, int y = 0) : base(nameClip)
		{
			this.SetMainFrame(16);
			this.m_timer = 0f;
			// An id of -1 matches no tutorial case, so keys end nothing until Init sets a real id.
			this.m_idTutorial = -1;
			this.m_ended = false;
		}

		public bool IsKeyArrow(string key)
		{
			return key == LEFT_KEY || key == RIGHT_KEY || key == UP_KEY || key == DOWN_KEY;
		}

		/// <summary>
		/// The time is counted down only after the player has pressed the key; with the default 0
		/// the popup never closes by itself and needs SetCompleted.
		/// </summary>
		public void Init(int idTutorial, float time = 0f)
		{
			this.m_idTutorial = idTutorial;
			this.m_timer = time;
			TextField txtInfo = null;
			MovieClip keyClip = null;
			TextField txtKey = null;
			switch (this.m_idTutorial)
			{
			case ID_TUTORIAL_MOVE:
				// The move panel uses the same rule as the help screen: arrow keys get a blank
				// label, any other key keeps its arrow graphic in a field that Update hides and
				// gets a localized label.
				txtInfo = base.GetChild<MovieClip>("mctxtInfo").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtInfo, "STR_HELP_INFO_1", "");
				keyClip = base.GetChild<MovieClip>("mcHelpKeyArrow1");
				if (this.IsKeyArrow(GameDemo.settings.idKeyMoveLeft))
				{
					txtKey = keyClip.getChildByName<MovieClip>("mcHelpTxtKey").getChildByName<TextField>("txtInfo");
					GuiManager.instance.LocalizeTextField(txtKey, "STR_EMPTY", "");
				}
				else
				{
					this.m_keyLeft = keyClip.getChildByName<MovieClip>("mcHelpKeyArrow");
					txtKey = keyClip.getChildByName<MovieClip>("mcHelpTxtKey").getChildByName<TextField>("txtInfo");
					GuiManager.instance.LocalizeTextField(txtKey, "STR_MOVE_LEFT_KEY", "");
				}
				keyClip = base.GetChild<MovieClip>("mcHelpKeyArrow2");
				if (this.IsKeyArrow(GameDemo.settings.idKeyMoveRight))
				{
					txtKey = keyClip.getChildByName<MovieClip>("mcHelpTxtKey").getChildByName<TextField>("txtInfo");
					GuiManager.instance.LocalizeTextField(txtKey, "STR_EMPTY", "");
				}
				else
				{
					this.m_keyRight = keyClip.getChildByName<MovieClip>("mcHelpKeyArrow");
					txtKey = keyClip.getChildByName<MovieClip>("mcHelpTxtKey").getChildByName<TextField>("txtInfo");
					GuiManager.instance.LocalizeTextField(txtKey, "STR_MOVE_RIGHT_KEY", "");
				}
				break;
			case ID_TUTORIAL_ATTACK:
				txtInfo = base.GetChild<MovieClip>("mctxtInfo").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtInfo, "STR_HELP_INFO_2", "");
				keyClip = base.GetChild<MovieClip>("mcHelpKeyArrow1").getChildByName<MovieClip>("mcHelpTxtKey");
				txtKey = keyClip.getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtKey, "STR_ATTACK_KEY", "");
				break;
			// All four power-up ids share the text STR_HELP_INFO_3 and label the same four summon
			// keys on mcHelpKeyArrow4 to mcHelpKeyArrow7.
			case ID_TUTORIAL_POWERUP_WASABI:
			case ID_TUTORIAL_POWERUP_FRED:
			case ID_TUTORIAL_POWERUP_TOMAGO:
			case ID_TUTORIAL_POWERUP_HONEY:
			{
				txtInfo = base.GetChild<MovieClip>("mctxtInfo").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(txtInfo, "STR_HELP_INFO_3", "");
				for (int i = 1; i <= 4; i++)
				{
					txtKey = base.GetChild<MovieClip>("mcHelpKeyArrow" + (i + 3)).getChildByName<MovieClip>("mcHelpTxtKey").getChildByName<TextField>("txtInfo");
					GuiManager.instance.LocalizeTextField(txtKey, "STR_SUMMON_KEY_" + i, "");
				}
				break;
			}
			}
			// Each id uses its own bit: id 3 gives mask 1 << 3 = 8, so a register of 5 becomes 13;
			// the register is written only when that bit is still clear.
			if ((Game.Stats.instance.GetRegister(Game.Stats.REG_TUTORIAL) & 1 << this.m_idTutorial) == 0)
			{
				Game.Stats.instance.SetRegister(Game.Stats.REG_TUTORIAL, Game.Stats.instance.GetRegister(Game.Stats.REG_TUTORIAL) | 1 << this.m_idTutorial);
			}
		}

		public override bool HandleKeyboardEvents()
		{
			// Once the key has been pressed this returns false, so the popup stops claiming
			// keyboard events; before that it reports every call as handled, pressed or not.
			if (this.m_ended)
			{
				return false;
			}
			switch (this.m_idTutorial)
			{
			case ID_TUTORIAL_MOVE:
				// Input.GetKeyDown with a string takes Unity key names, which is why the settings
				// hold names like "left" that IsKeyArrow compares.
				if (Input.GetKeyDown(GameDemo.settings.idKeyMoveLeft) || Input.GetKeyDown(GameDemo.settings.idKeyMoveRight))
				{
					this.m_ended = true;
				}
				break;
			case ID_TUTORIAL_ATTACK:
				if (Input.GetKeyDown(GameDemo.settings.idKeyShoot))
				{
					this.m_ended = true;
				}
				break;
			case ID_TUTORIAL_POWERUP_WASABI:
				if (Input.GetKeyDown(GameDemo.settings.idKeyPowerupWasabi))
				{
					this.m_ended = true;
				}
				break;
			case ID_TUTORIAL_POWERUP_FRED:
				if (Input.GetKeyDown(GameDemo.settings.idKeyPowerupFred))
				{
					this.m_ended = true;
				}
				break;
			case ID_TUTORIAL_POWERUP_TOMAGO:
				if (Input.GetKeyDown(GameDemo.settings.idKeyPowerupTomago))
				{
					this.m_ended = true;
				}
				break;
			case ID_TUTORIAL_POWERUP_HONEY:
				if (Input.GetKeyDown(GameDemo.settings.idKeyPowerupHoney))
				{
					this.m_ended = true;
				}
				break;
			}
			return true;
		}

		public override void Update(float dt)
		{
			// For Init(ID_TUTORIAL_ATTACK, 2), pressing the shoot key sets m_ended, and each
			// main-frame update then takes dt off 2 until the timer reaches 0 or below and closing
			// starts.
			if (this.m_state == ST_MAINFRAME && this.m_ended && this.m_timer > 0f)
			{
				this.m_timer -= dt;
				if (this.m_timer <= 0f)
				{
					this.SetState(ST_TRANSITION_END);
				}
			}
			base.Update(dt);
			if (this.m_keyLeft != null && this.m_keyLeft.visible)
			{
				this.m_keyLeft.visible = false;
			}
			if (this.m_keyRight != null && this.m_keyRight.visible)
			{
				this.m_keyRight.visible = false;
			}
		}

		protected override void OnLastFrame()
		{
			this.screenParent.DropPopup();
		}

		public void SetType(int type, string idTextBody, string idTextKey, float time = 0f)
		{
		}

		public void SetCompleted()
		{
			// The guard avoids restarting the closing transition when the popup is already closing
			// or has ended.
			if (this.m_state != ST_TRANSITION_END && this.m_state != ST_END)
			{
				this.SetState(ST_TRANSITION_END);
			}
		}

		public override void Free()
		{
			// The callback is cleared before base.Free, so a second Free does not run it again,
			// and it is called after the base cleanup with this popup as its argument.
			if (this.callbackDestroy != null)
			{
				GuiPopupTutorial.CallbackFunction callbackFunction = this.callbackDestroy;
				this.callbackDestroy = null;
				base.Free();
				callbackFunction(this);
				return;
			}
			base.Free();
		}

		public const int NUM_HELP_PANELS = 5;

		public const int MAX_PAGES = 2;

		public const int NUM_HELP_PANELS_VISIBLE = 5;

		public const int TWEEN_DURATION = 1000;

		/// <summary>
		/// The tutorial ids 1 to 6 are also bit positions in the REG_TUTORIAL register, so bit 0 is
		/// never set.
		/// </summary>
		public const int ID_TUTORIAL_MOVE = 1;

		public const int ID_TUTORIAL_ATTACK = 2;

		public const int ID_TUTORIAL_POWERUP_WASABI = 3;

		public const int ID_TUTORIAL_POWERUP_FRED = 4;

		public const int ID_TUTORIAL_POWERUP_TOMAGO = 5;

		public const int ID_TUTORIAL_POWERUP_HONEY = 6;

		private const string LEFT_KEY = "left";

		private const string RIGHT_KEY = "right";

		private const string UP_KEY = "up";

		private const string DOWN_KEY = "down";

		public GuiPopupTutorial.CallbackFunction callbackDestroy;

		private int m_idTutorial;

		private MovieClip m_keyLeft;

		private MovieClip m_keyRight;

		protected float m_timer;

		protected bool m_ended;

		public delegate void CallbackFunction(GuiPopupTutorial popup);
	}
}
