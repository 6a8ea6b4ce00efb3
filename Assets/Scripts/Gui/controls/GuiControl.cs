/*
 * Base for screen controls. It holds the placeholder clip, an optional child display object, a
 * cached visibility and a state. It forwards over, click and leave events to delegates set by the
 * owning screen. Subclasses fill m_child; position and visibility read from it, or write to it,
 * when it is present.
 */
using pumpkin.display;
using pumpkin.events;
using Obnotia.Core;
using Gui;

namespace Gui.controls
{
	public class GuiControl
	{
		public const string TYPE_CLIP = "clip";
		public const string TYPE_BUTTON = "button";
		public const string TYPE_TEXT = "text";
		public const string TYPE_TEXT_2 = "text_2";

		public const int STATE_NORMAL = 0x01;
		public const int STATE_OVER = 0x02;
		public const int STATE_DOWN = 0x03;
		public const int STATE_DISABLED = 0x04;
		public const int STATE_SELECTED = 0x05;

		public string name;
		public string type;

		public delegate void ClickCallback(GuiControl control);
		public ClickCallback OnClick;
		public ClickCallback OnOver;
		public ClickCallback OnLeave;

		// DATA //
		protected MovieClip m_clip;
		protected bool m_enabled;
		protected bool m_visible;
		protected bool m_eventsEnabled;
		protected int m_state;
		protected DisplayObject m_child;

		// METHODS //
		public GuiControl(MovieClip clip)
		{
			m_clip = clip;
			m_child = null;
			m_enabled = true;
			m_visible = true;
			m_eventsEnabled = true;
			m_state = STATE_NORMAL;
		}
		
		/// <summary>
		/// Without a child, the position reads as 0.
		/// </summary>
		public float x
		{
			get
			{
				if (m_child != null)
				{
					return m_child.x;
				}
				return 0;
			}
		}

		public float y
		{
			get
			{
				if (m_child != null)
				{
					return m_child.y;
				}
				return 0;
			}
		}

		public virtual bool enabled
		{
			get { return m_enabled; }
			set 
			{
				m_enabled = value;
			}
		}

		public virtual bool eventsEnabled
		{
			get { return m_eventsEnabled; }
			set 
			{
				m_eventsEnabled = value;
			}
		}

		public bool visible
		{
			get { return m_visible; }
			// The cached value is kept even without a child, so a child created later can pick it
			// up.
			set
			{
				m_visible = value;

				if (m_child != null)
				{
					if (m_child.visible != m_visible)
					{
						m_child.visible = value;
					}
				}
			}
		}
		
		protected virtual void SetState(int state)
		{
			m_state = state;
		}

		public int GetState()
		{
			return m_state;
		}

		/// <summary>
		/// Each forwarding method does nothing when its delegate is not set.
		/// </summary>
		public void OnControlOver(GuiControl control)
		{
			if (OnOver != null)
			{
				OnOver.Invoke(control);
			}
		}
		
		public void OnControlClicked(GuiControl control)
		{
			if (OnClick != null)
			{
				OnClick.Invoke(control);
			}
		}

		public void OnControlLeave(GuiControl control)
		{
			if (OnLeave != null)
			{
				OnLeave.Invoke(control);
			}
		}

		/// <summary>
		/// Reapplies the cached visibility on every pre-render pass, so a child whose own flag was
		/// changed elsewhere is brought back in line.
		/// </summary>
		public virtual void UpdateVisibility()
		{
			// CHECK APPLY VISIBILITY
			if (m_child != null)
			{
				if (m_visible != m_child.visible)
				{
					m_child.visible = m_visible;
				}
			}
		}

		public virtual void Update(float dt)
		{
		}
		
		/// <summary>
		/// Only drops references; the child is not removed from the display list here.
		/// </summary>
		public virtual void Free()
		{
			m_clip = null;
			m_child = null;
		}
	}
}
