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
			this.m_tween = new Tween(new Tween.CallbackFunction(this.MoveControl), null);
		}

		public bool IsKeyArrow(string key)
		{
			return false || key == "left" || key == "right" || key == "up" || key == "down";
		}

		public void MoveControl()
		{
			this.m_clipsContainer.y = this.m_tween.currentPosition;
		}

		protected void Init()
		{
			for (int i = 1; i <= 6; i++)
			{
				MovieClip childByName = this.m_clipsContainer.getChildByName<MovieClip>("mcGuiHelpImage0" + i);
				TextField childByName2 = childByName.getChildByName<MovieClip>("mctxtInfo").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(childByName2, "STR_HELP_INFO_" + i, "");
				if (i > 6)
				{
					childByName.visible = false;
				}
			}
			MovieClip childByName3 = this.m_clipsContainer.getChildByName<MovieClip>("mcGuiHelpImage01");
			MovieClip childByName4 = childByName3.getChildByName<MovieClip>("mcHelpKeyArrow1");
			TextField childByName5 = null;
			this.m_keyLeft = null;
			this.m_keyRight = null;
			if (this.IsKeyArrow(GameDemo.settings.idKeyMoveLeft))
			{
				childByName5 = childByName4.getChildByName<MovieClip>("mcHelpTxtKey").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(childByName5, "STR_EMPTY", "");
			}
			else
			{
				this.m_keyLeft = childByName4.getChildByName<MovieClip>("mcHelpKeyArrow");
				childByName5 = childByName4.getChildByName<MovieClip>("mcHelpTxtKey").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(childByName5, "STR_MOVE_LEFT_KEY", "");
			}
			childByName4 = childByName3.getChildByName<MovieClip>("mcHelpKeyArrow2");
			childByName5 = null;
			if (this.IsKeyArrow(GameDemo.settings.idKeyMoveRight))
			{
				childByName5 = childByName4.getChildByName<MovieClip>("mcHelpTxtKey").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(childByName5, "STR_EMPTY", "");
			}
			else
			{
				this.m_keyRight = childByName4.getChildByName<MovieClip>("mcHelpKeyArrow");
				childByName5 = childByName4.getChildByName<MovieClip>("mcHelpTxtKey").getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(childByName5, "STR_MOVE_RIGHT_KEY", "");
			}
			childByName3 = this.m_clipsContainer.getChildByName<MovieClip>("mcGuiHelpImage02").getChildByName<MovieClip>("mcHelpKeyArrow3").getChildByName<MovieClip>("mcHelpTxtKey");
			childByName5 = childByName3.getChildByName<TextField>("txtInfo");
			GuiManager.instance.LocalizeTextField(childByName5, "STR_ATTACK_KEY", "");
			for (int j = 1; j <= 4; j++)
			{
				childByName3 = this.m_clipsContainer.getChildByName<MovieClip>("mcGuiHelpImage03").getChildByName<MovieClip>("mcHelpKeyArrow" + (j + 3)).getChildByName<MovieClip>("mcHelpTxtKey");
				childByName5 = childByName3.getChildByName<TextField>("txtInfo");
				GuiManager.instance.LocalizeTextField(childByName5, "STR_SUMMON_KEY_" + j, "");
			}
		}

		public override bool HandleKeyboardEvents()
		{
			bool flag = base.HandleKeyboardEvents();
			if (!flag && this.m_state == 3 && Input.GetKeyDown(KeyCode.Escape))
			{
				this.OnClickControl(base.GetControl("btnBack"));
				flag = true;
			}
			return flag;
		}

		public override void OnPressSkipScreen()
		{
			base.OnPressSkipScreen();
			this.OnClickControl(base.GetControl("btnBack"));
		}

		protected override void OnOverControl(GuiControl control)
		{
			AudioManager.instance.PlaySound("snd_bighero6_over", 2);
			if (control.name == "btnBack")
			{
				base.CreateToolTip(0f, 40f, control, "STR_TOOLTIP_BACK", 2, false);
				return;
			}
		}

		protected override void OnClickControl(GuiControl control)
		{
			if (this.m_state != 3)
			{
				return;
			}
			base.OnClickControl(control);
			string name = control.name;
			int num;
			if (name == "btnBack")
			{
				AudioManager.instance.PlaySound("snd_bighero6_play", 2);
				if (this.m_tween.IsPlaying())
				{
					return;
				}
				num = 1;
				this.m_tween.SetTweenData(this.m_clipsContainer.y, this.m_clipsContainer.y + num, TWEEN_DURATION, 137);
				this.m_tween.StartTween();
				this.SetState(4);
			}
			else if (name == "mcGuiBtnUp")
			{
				AudioManager.instance.PlaySound("snd_bighero6_buttons", 2);
				if (this.m_tween.IsPlaying())
				{
					return;
				}
				num = 380;
				this.m_tween.SetTweenData(this.m_clipsContainer.y, this.m_clipsContainer.y + num, TWEEN_DURATION, 136);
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
				AudioManager.instance.PlaySound("snd_bighero6_buttons", 2);
				if (this.m_tween.IsPlaying())
				{
					return;
				}
				num = -380;
				this.m_tween.SetTweenData(this.m_clipsContainer.y, this.m_clipsContainer.y + num, TWEEN_DURATION, 136);
				this.m_tween.StartTween();
				this.m_page++;
				if (this.m_page == 2)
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
				this.m_tween.Update(1000f * Time.unscaledDeltaTime);
			}
		}

		public const int NUM_HELP_PANELS = 6;

		public const int MAX_PAGES = 2;

		public const int NUM_HELP_PANELS_VISIBLE = 6;

		public const int TWEEN_DURATION = 1000;

		private const string LEFT_KEY = "left";

		private const string RIGHT_KEY = "right";

		private const string UP_KEY = "up";

		private const string DOWN_KEY = "down";

		private int m_page;

		private MovieClip m_clipsContainer;

		private Tween m_tween;

		private MovieClip m_keyLeft;

		private MovieClip m_keyRight;
	}
}
