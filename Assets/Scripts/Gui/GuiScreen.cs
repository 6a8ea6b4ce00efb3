/*
 * Drives one screen built on a movie clip through a state machine: intro transition, interactive
 * main frame, outro transition and end. Update advances it by comparing the clip's current frame
 * with the main frame or the last frame. The screen owns a dictionary of named controls, at most
 * one child popup screen and at most one tooltip. Update and pre-render calls pass to the popup
 * first, and keyboard input goes only to the popup while one exists. Free releases the tooltip,
 * popup and controls.
 */
using System;

using System.Collections.Generic;

using pumpkin.display;
using pumpkin.events;
using pumpkin.swf;
using Obnotia.Core;
using Gui.controls;
using Gui;
using UnityEngine;
using Game;
using Game.utils;

namespace Gui
{
	public class GuiScreen
	{
        public const int TOOLTIP_UPPER = 0x01;
        public const int TOOLTIP_LOWER = 0x02;
        public const int TOOLTIP_LEFT = 0x03;
        public const int TOOLTIP_RIGHT = 0x04;

		// DATA //
		protected const int ST_INIT = 0x01;
		/// <summary>
		/// States run in the order INIT, TRANSITION_INIT, MAINFRAME, TRANSITION_END, END; SetState
		/// has no case for ST_INIT, so that state cannot be re-entered.
		/// </summary>
		protected const int ST_TRANSITION_INIT = 0x02;
		protected const int ST_MAINFRAME = 0x03;
		protected const int ST_TRANSITION_END = 0x04;
		protected const int ST_END = 0x05;

		public GuiScreen screenParent;
		public KeyCode skipKeyCode = KeyCode.Space;
		
		// DATA //
		private MovieClip m_clip;
		protected GuiScreen m_popup;
		protected ToolTip m_tooltip;
		protected bool m_buttonsEventsEnabled;
		protected string m_lastControlClicked;
		/// <summary>
		/// The frame where the intro stops and the screen becomes interactive. It stays 0 until
		/// SetMainFrame is called, and Update leaves TRANSITION_INIT only once the clip's current
		/// frame equals it.
		/// </summary>
		private int m_mainFrame;
		protected bool m_skipScreenEnabled;
		protected int m_state;
		protected bool m_isPaused;

		protected Dictionary<string, GuiControl> m_controls;
		
		// METHODS //
		public GuiScreen(string nameClip)
		{
			m_clip = new MovieClip(nameClip);
			m_clip.stop();
			m_popup = null;
			screenParent = null;
			m_buttonsEventsEnabled = true;
			m_mainFrame = 0;
			m_lastControlClicked = "";
			m_skipScreenEnabled = false;
			m_controls = new Dictionary<string, GuiControl>();
			m_isPaused = false;
			m_state = ST_INIT;
			// OnInit is virtual and runs from this constructor, so a subclass override executes
			// before that subclass's own constructor body.
			OnInit();
		}

		public MovieClip clip {get{return m_clip; }}
		public GuiScreen popup {get{return m_popup; }}
		public bool isPaused {get{return m_isPaused; }}

		public void SetVisible(bool visible)
		{
			if (m_clip.visible != visible)
			{
				m_clip.visible = visible;
			}
		}

		protected void SetState (int state)
		{
			if (m_state == state)
			{
				return;
			}
			
			int prevState = m_state; // in case rollback
			m_state = state;
			switch (m_state)
			{
				case ST_TRANSITION_INIT:
					m_clip.gotoAndPlay(1);
					// A one-frame clip has no intro to play, so its only frame becomes the main
					// frame right away; Update then sees the match and moves to MAINFRAME.
					if (m_clip.totalFrames == 1)
					{
						SetMainFrame(1);
						m_clip.stop();
					}
					break;
				case ST_MAINFRAME:
					m_clip.stop();
					break;
				case ST_TRANSITION_END:
					SetButtonsEventsEnabled(false);
					m_skipScreenEnabled = false;
					// If the clip already sits on its last frame it is not played, and Update
					// moves straight to END.
					if (m_clip.currentFrame < m_clip.totalFrames)
					{
						m_clip.play();
					}
					break;
				case ST_END:
					m_clip.stop();
					break;
				default:
					m_state = prevState; // state not recognized, rollback
					break;
			}
		}

		protected void SetMainFrame(int frame)
		{
			m_mainFrame = frame;
			// Buttons stay disabled while the intro plays up to a later main frame; OnMainFrame
			// turns them back on.
			if (m_mainFrame > 1)
			{
				SetButtonsEventsEnabled(false);
			}
		}

		public T GetChild<T> (string name) where T : DisplayObject
		{
			if (m_clip != null)
			{
				return m_clip.getChildByName<T>(name);
			}
			return null;
		}

		// CONTROLES
		public T GetControl<T> (string id) where T : GuiControl
		{
			GuiControl control = GetControl(id);
			// A missing id has already been warned about in GetControl, and a found control of the
			// wrong type is logged as an error; both cases return null.
			if (!(control is T))
			{
				if (control != null)
				{
					SApplication.Error("GuiScreen::GetControl<" + typeof(T) + ">( " + id + " ) - failed to cast: " + control.GetType());
				}
				return null;
			}
			return control as T;
		}
		
		public GuiControl GetControl (string id)
		{
			if (m_controls.ContainsKey(id))
			{
				return m_controls[id];
			}
			SApplication.Warn("GuiScreen::GetControl() - Control unknown: '" + id + "'");
			return null;
		}

		public bool AddControl (string typeControl, string id, string link = "", string textId = "")
		{
			GuiControl control = null;
			switch (typeControl)
			{
			// Buttons route their click, over and leave events to this screen's handlers and start
			// with the screen's current events-enabled flag.
			case GuiControl.TYPE_BUTTON:
				control = new GuiButton(m_clip, id);
				control.OnClick = OnClickControl;
				control.OnOver = OnOverControl;
				control.OnLeave = OnLeaveControl;
				control.eventsEnabled = m_buttonsEventsEnabled;
				break;
			case GuiControl.TYPE_TEXT:
				control = new GuiText(m_clip, id, textId);
				break;
			// Text_2 and clip controls empty the named placeholder by removing its first child,
			// then load the linked symbol into it.
			case GuiControl.TYPE_TEXT_2:
				(m_clip.getChildByName<MovieClip>(id)).removeChildAt(0);
				control = new GuiText2(m_clip.getChildByName<MovieClip>(id), link, textId);
				break;
			case GuiControl.TYPE_CLIP:
				{(m_clip.getChildByName<MovieClip>(id)).removeChildAt(0);
					control = new GuiClip(m_clip.getChildByName<MovieClip>(id), link);}
				break;
			default:
				break;
			}
			if (control == null)
			{
				SApplication.Warn("GuiScreen::AddControl() - Control type undefined: '" + typeControl + "'");
				return false;
			}
			// A duplicate id frees the new control and keeps the existing one.
			if (m_controls.ContainsKey(id))
			{
				SApplication.Error("GuiScreen::AddControl() - Duplicated control: '" + id + "'");
				control.Free();
				return false;
			}
			
			control.name = id;
			m_controls[control.name] = control;
			return true;
		}
		
		public void SetButtonsEventsEnabled (bool enabled)
		{
			// The flag is stored so that buttons added later by AddControl start in the same
			// state.
			m_buttonsEventsEnabled = enabled;
			foreach (KeyValuePair<string, GuiControl> kvp in m_controls)
			{
				if (kvp.Value.type == GuiControl.TYPE_BUTTON)
				{
					kvp.Value.eventsEnabled = m_buttonsEventsEnabled;
				}
			}
		}

		public virtual void AddPopup (Type type, string nameClip, int x = 0, int y = 0, MovieClip canvas = null)
		{
			if (m_clip == null)
			{
				return;
			}
			DropPopup();
			// The popup type needs a constructor taking (string, int, int); the previous popup has
			// just been dropped, so at most one exists.
			m_popup = Activator.CreateInstance(type, nameClip, x, y) as GuiScreen;
			m_popup.screenParent = this;

			if (canvas != null)
			{
				canvas.addChild(m_popup.clip);
			}
			else
			{
				m_clip.addChild(m_popup.clip);
			}
		}

		public void DropPopup()
		{
			if (m_clip == null)
			{
				return;
			}
			if (m_popup != null)
			{
				// The popup clip is removed from whichever parent holds it, which covers both this
				// screen's clip and a canvas passed to AddPopup.
				if (m_popup.clip.parent != null)
				{
					m_popup.clip.parent.removeChild(m_popup.clip);
				}
				m_popup.Free();
				m_popup = null;
			}
		}

		public void CreateToolTip (float offsetX, float offsetY, GuiControl control, string idText, int type = TOOLTIP_LOWER, bool fixedOffsets = false)
		{
			DestroyToolTip();
			string idClip = "Swf/bh6_gui_content.swf:mcGuiTooltip";
			// When a Hebrew suffix is set and fixedOffsets is false, left and right are mirrored
			// and offsetX is negated; e.g. TOOLTIP_LEFT with offsetX 20 uses the Right clip at
			// control.x - 20. An unknown type keeps the base clip id.
			switch (type)
			{
				case TOOLTIP_LEFT:
					if (fixedOffsets == false && GameDemo.settings.suffixHebrew.Length > 0)
					{
						idClip += "Right";
						offsetX *= -1;
					}
					else
					{
						idClip += "Left";
					}
					break;
				case TOOLTIP_RIGHT:
					if (fixedOffsets == false && GameDemo.settings.suffixHebrew.Length > 0)
					{
						idClip += "Left";
						offsetX *= -1;
					}
					else
					{
						idClip += "Right";
					}
					break;
				case TOOLTIP_LOWER:
					idClip += "01";
					break;
				case TOOLTIP_UPPER:
					idClip += "02";
					break;
				default:
					break;
			}
			
			// The Hebrew suffix is appended to every variant and is empty when not set.
			m_tooltip = new ToolTip(m_clip, idClip + GameDemo.settings.suffixHebrew);
			m_tooltip.SetInformation(control.x + offsetX, control.y + offsetY, idText);
		}
		
		public void DestroyToolTip()
		{
			if (m_tooltip != null)
			{
				m_tooltip.Free();
			}
			m_tooltip = null;
		}

		public virtual void SetPause (bool pause)
		{
			m_isPaused = pause;
			// Only the transitions animate; in the main and end states the clip is already
			// stopped, so pausing there just records the flag.
			if (m_state == ST_TRANSITION_INIT || m_state == ST_TRANSITION_END)
			{
				if (m_isPaused)
				{
					m_clip.stop();
				}
				else
				{
					m_clip.play();
				}
			}
		}

		public virtual void OnEndTransitionScene()
		{
		}

		// CALLBACKS //
		protected virtual void OnInit()
		{
			SetState(ST_TRANSITION_INIT);
		}

		protected virtual void OnMainFrame()
		{
			SetButtonsEventsEnabled(true);
			m_skipScreenEnabled = true;
		}
		
		protected virtual void OnLastFrame()
		{
		}

		protected virtual void OnOverControl(GuiControl control)
		{
		}
		
		protected virtual void OnLeaveControl(GuiControl control)
		{
			DestroyToolTip();
		}

		protected virtual void OnClickControl(GuiControl control)
		{
			m_lastControlClicked = control.name;
			DestroyToolTip();
		}

		public virtual void OnPressSkipScreen ()
		{
			m_skipScreenEnabled = false;
		}

		// KEYBOARD
		public virtual void OnKeyDown(KeyCode keyCode)
		{
			// While a popup is open, keys go to it and never reach this screen's skip handling.
			if (m_popup == null)
			{
				if (m_skipScreenEnabled && keyCode == skipKeyCode)
				{
					OnPressSkipScreen();
				}
			}
			else
			{
				m_popup.OnKeyDown(keyCode);
			}
		}

		public virtual void OnKeyUp(KeyCode keyCode)
		{
			// keys work only in the top popup
			if (m_popup != null)
			{
				m_popup.OnKeyUp(keyCode);
			}
		}

		public virtual void OnPreRender()
		{
			if (m_popup != null)
			{
				m_popup.OnPreRender();
			}
			// UPDATE VISIBILITY
			foreach (KeyValuePair<string, GuiControl> kvp in m_controls)
			{
				kvp.Value.UpdateVisibility();
			}
		}

		public virtual void OnGUI()
		{

		}

		// ESSENTIAL METHODS //
		public virtual bool HandleKeyboardEvents () 
		{
			// Keys are polled only once the screen is interactive; with a popup open, the popup's
			// own state decides.
			if (m_state != ST_MAINFRAME)
			{
				return false;
			}
			// keys work only in the top popup
			if (m_popup != null)
			{
				return m_popup.HandleKeyboardEvents();
			}
			if (Input.GetKeyDown(skipKeyCode))
			{
				OnKeyDown(skipKeyCode);
				return true;
			}
			else if (Input.GetKeyUp(skipKeyCode))
			{
				OnKeyUp(skipKeyCode);
				return true;
			}
			return false;
		}
		
		public virtual void Update(float dt)
		{
			if (m_clip == null)
			{
				return;
			}
			
			// The popup is stepped before this screen's own state.
			if (m_popup != null)
			{
				m_popup.Update(dt);
			}

			switch (m_state)
			{
				case ST_TRANSITION_INIT:
					if (m_mainFrame == m_clip.currentFrame)
					{
						SetState(ST_MAINFRAME);
						OnMainFrame();
					}
					break;
				case ST_MAINFRAME:
					// Controls are updated only while the screen is interactive.
					foreach (KeyValuePair<string, GuiControl> kvp in m_controls)
					{
						kvp.Value.Update(dt);
					}
					break;
				case ST_TRANSITION_END:
					// The outro ends when the clip reaches its last frame. OnLastFrame then runs
					// once, since Update has no case for END.
					if (m_clip.currentFrame == m_clip.totalFrames)
					{
						SetState(ST_END);
						OnLastFrame();
					}
					break;
				default:
					break;
			}
		}
		
		public virtual void Free()
		{
			// Tooltip and popup go first, then buttons are disabled so no more events arrive, then
			// each control is freed. With m_clip null, later Update calls return at once.
			DestroyToolTip();
			DropPopup();
			SetButtonsEventsEnabled(false);
			foreach (KeyValuePair<string, GuiControl> kvp in m_controls)
			{
				kvp.Value.Free();
			}
			m_clip = null;
			m_controls = null;
			screenParent = null;
		}
	}
}
