/*
 * Wraps a named child clip as a clickable button. The constructor finds the child and hooks mouse
 * listeners on its mcCollision clip. From then on, every mouse event and every change to enabled
 * or selected goes through SetState, which shows frame 1 to 5 of the child. Hover, press and click
 * react only while both m_enabled and m_eventsEnabled are true. The flags m_isMouseOnButton and
 * m_checkOver let a mouse move after a click bring back the over frame while the pointer is still
 * on the button.
 */
using pumpkin.events;
using pumpkin.display;

namespace Gui.controls
{
	/// <summary>
	/// Simple button
	/// </summary>
	public class GuiButton : GuiControl
	{
		public int			index;
		//is selected if the button is on selected state
		protected bool		m_isSelected;
		protected bool		m_isMouseOnButton;
		protected bool 		m_checkOver;
		
		//----------------------------------------------------------------
		public GuiButton(MovieClip clip, string linkedSymbol) : base(clip)
		{
			MovieClip child = m_clip.getChildByName<MovieClip>(linkedSymbol);
			// m_child is set only when registration succeeds. A button whose symbol or mcCollision
			// is missing keeps a null child, which SetState ignores, so the enabled = false below
			// changes no frame.
			if(RegisterButtonEvents(child))
			{
				m_child = child;
				SetState(STATE_NORMAL);
			}
			else
			{
				enabled = false;
				Obnotia.Core.SApplication.Error("GuiButton::RegisterButtonEvents() - Could not register the button: '" + linkedSymbol + "' on the symbol: '" + m_clip.getSymbolName() + "'");
			}
			m_isMouseOnButton = false;
			m_checkOver = false;
			m_isSelected = false;
			this.name = linkedSymbol;
			index = 0;
			
			type = TYPE_BUTTON;
		}
		
		//----------------------------------------------------------------
		public override bool enabled
		{
			get{ return base.enabled;}
			set
			{
				base.enabled = value;
				// Turning the button back on shows the normal frame even when m_isSelected is
				// still true.
				SetState(m_enabled ? STATE_NORMAL : STATE_DISABLED);
			}
		}
		
		public bool selected
		{
			get{ return m_isSelected;}
			set
			{
				m_isSelected = value;
				// Clearing the selection shows the normal frame, not the over frame, even if the
				// pointer is on the button.
				SetState(m_isSelected ? STATE_SELECTED : STATE_NORMAL);
			}
		}
		
		//----------------------------------------------------------------
		override protected void SetState(int state)
		{
			if(m_child == null)
				return;
				
			base.SetState(state);
			MovieClip child = (m_child as MovieClip);
			// Frames are 1-based: normal 1, over 2, down 3, disabled 4, selected 5. Any other
			// state leaves the current frame as it is.
			switch (m_state) 
			{
				case STATE_NORMAL:
					child.gotoAndStop(1);
					break;
				
				case STATE_OVER:
					child.gotoAndStop(2);
					break;
				
				case STATE_DOWN:
					child.gotoAndStop(3);
					break;

				case STATE_DISABLED:
					child.gotoAndStop(4);
					break;
				
				case STATE_SELECTED:
					child.gotoAndStop(5);
					break;
			}
		}
		
		//----------------------------------------------------------------
		// Register events
		//Return true when all right, false when something is wrong with the button
		protected bool RegisterButtonEvents(MovieClip button)
		{
			if(button == null)
			{
				Obnotia.Core.SApplication.Error("GuiButton::RegisterButtonEvents() - Error while trying to register a button");
				return false;
			}
			
			MovieClip mcCollision = button.getChildByName<MovieClip>("mcCollision");
			if(mcCollision == null)
			{
				Obnotia.Core.SApplication.Error("GuiButton::RegisterButtonEvents() - Missing button collision!");
				return false;
			}
			
			mcCollision.addEventListener(MouseEvent.MOUSE_ENTER,OnButtonEnter);
			mcCollision.addEventListener(MouseEvent.MOUSE_LEAVE,OnButtonLeave);
			mcCollision.addEventListener(MouseEvent.MOUSE_DOWN,OnButtonDown);
			mcCollision.addEventListener(MouseEvent.MOUSE_UP,OnButtonClick);
			mcCollision.addEventListener(MouseEvent.MOUSE_MOVE,OnButtonMove);
			return true;
		}
		
		// Button Mouse Enter
		protected void OnButtonEnter(CEvent e) 
		{
			if(m_enabled && m_eventsEnabled)
			{
				SetState(m_isSelected ? STATE_SELECTED : STATE_OVER);
				OnControlOver(this);
			}

			// This flag is tracked even while disabled, so OnButtonMove knows where the pointer is
			// once events are enabled again.
			m_isMouseOnButton = true;
		}
		
		// Button Mouse Down
		protected void OnButtonDown(CEvent e) 
		{
			if(m_enabled && m_eventsEnabled)
				SetState(m_isSelected ? STATE_SELECTED : STATE_DOWN);			
		}
		
		// Button Mouse Leave
		protected void OnButtonLeave(CEvent e) 
		{
			if(m_enabled && m_eventsEnabled)
			{
				SetState(m_isSelected ? STATE_SELECTED : STATE_NORMAL);
				OnControlLeave(this);
			}
			m_isMouseOnButton = false;
		}
		
		// Button Mouse Up
		protected void OnButtonClick(CEvent e) 
		{
			if(m_enabled && m_eventsEnabled)
			{
				// A release counts as a click only after a press on this button set the down
				// state, so pressing elsewhere and releasing here does nothing. OnButtonDown shows
				// the selected state for a selected button, so a selected button never reaches
				// this branch.
				if(m_state == STATE_DOWN)
				{
					SetState(m_isSelected ? STATE_SELECTED : STATE_NORMAL);
					// After a click the frame returns to normal although the pointer is still over
					// the button; m_checkOver asks the next move event to restore the over frame.
					m_checkOver = true;
					OnControlClicked(this);
				}
			}
		}

		protected void OnButtonMove(CEvent e)
		{
			if(m_checkOver)
				if(m_isMouseOnButton && m_state != STATE_OVER)
				{
					m_checkOver = false;
					// Passes null because OnButtonEnter does not read its event.
					OnButtonEnter(null);
				}
		}
		
	}
}
