using UnityEngine;

namespace Gui.transitions
{
	/// <summary>
	/// Base class for every GUI transition ( in fade, out fade, trailling colors,...)
	/// </summary>
	class GuiTransition
	{
		//Callback 
		public delegate void CallbackFunction(GuiTransition transition); 

		/// <summary>
		/// States advance in this order: INIT, IN, STAND (skipped when continuous), OUT, END.
		/// </summary>
		public const int 	ST_INIT = 1;
		public const int 	ST_TRANSITION_IN = 2;
		public const int	ST_STAND = 3;
		public const int	ST_TRANSITION_OUT = 4;
		public const int	ST_END = 5;

		protected int			m_state;
		
		// Delegates to inherited classes (active at some specific states)
		protected CallbackFunction		m_OnEndTransitionIn;
		protected CallbackFunction		m_OnEndTransitionOut;
		
		protected bool			m_isContinuous;

		//----------------------------------------------------------------
		public GuiTransition(CallbackFunction callbackIn, CallbackFunction callbackOut, bool continuous)
		{
			m_OnEndTransitionIn  = callbackIn;
			m_OnEndTransitionOut = callbackOut;
			m_isContinuous = continuous;
			m_state = ST_INIT;
		}

		//----------------------------------------------------------------
		// Start transition of the screen (IN) and calls the callback when its created
		public virtual void StartTransitionIn(CallbackFunction callback = null)
		{
			// A null argument keeps the callback given to the constructor.
			if(callback != null)
				m_OnEndTransitionIn = callback;
			m_state = ST_TRANSITION_IN;
		}
		
		//----------------------------------------------------------------
		// Start transition of the screen (OUT) and calls the callback when its finished
		public virtual void StartTransitionOut(CallbackFunction callback = null)
		{
			if(callback != null)
				m_OnEndTransitionOut = callback;
			m_state = ST_TRANSITION_OUT;
		}
		
		//----------------------------------------------------------------
		protected void OnTransitionEnd()
		{
			// Subclasses call this when their animation finishes. In any state other than IN or
			// OUT it does nothing.
			if( m_state == ST_TRANSITION_IN)
			{
				// A continuous transition goes straight from IN to OUT without standing.
				if(m_isContinuous)
					m_state = ST_TRANSITION_OUT;
				else
					m_state = ST_STAND;

				// State is updated before the callback, so a callback that starts another
				// transition is not overridden.
				if(m_OnEndTransitionIn != null)
					m_OnEndTransitionIn(this);
			}
			else if( m_state == ST_TRANSITION_OUT)
			{
				m_state = ST_END;
				if(m_OnEndTransitionOut != null)
					m_OnEndTransitionOut(this);
			}
		}
		
		//----------------------------------------------------------------
		public virtual void Update(float dt)
		{
		}
		
		//----------------------------------------------------------------
		public virtual void OnDraw()
		{
			
		}
		
		//----------------------------------------------------------------
		public virtual void Free()
		{
			m_OnEndTransitionIn = null;
			m_OnEndTransitionOut = null;
		}
	}
}
