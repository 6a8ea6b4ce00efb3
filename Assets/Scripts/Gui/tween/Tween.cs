/*
 * Interpolates one float from a start value to an end value over a duration, using an easing curve
 * chosen by a type constant. Callers pass two callbacks, then call SetTweenData and StartTween,
 * and feed Update the elapsed time. While tweening, each Update recomputes currentPosition and
 * calls the per-step callback. Once the elapsed time reaches the duration, the position snaps to
 * the end value, the state becomes ST_END and the end callback runs. Update does nothing in any
 * other state, so a finished tween stays still until SetTweenData and StartTween are called again.
 */
using UnityEngine;

namespace Gui.tween
{
	class Tween
	{
		// Callback 
		public delegate void CallbackFunction(); 
		
		public const int 	ST_CREATE = 0;
		public const int 	ST_INIT = 1;
		public const int 	ST_TWEENING = 2;
		public const int	ST_END = 3;
		
		public const int 	TWEEN_LINEAR = 100;
		public const int 	TWEEN_EXPO_EASE_OUT = 101;
		public const int 	TWEEN_EXPO_EASE_IN = 102;
		public const int 	TWEEN_EXPO_EASE_INOUT = 103;
		public const int 	TWEEN_EXPO_EASE_OUTIN = 104;
		public const int 	TWEEN_CIRCULAR_EASE_OUT = 105;
		public const int 	TWEEN_CIRCULAR_EASE_IN = 106;
		public const int 	TWEEN_CIRCULAR_EASE_INOUT = 107;
		public const int 	TWEEN_CIRCULAR_EASE_OUTIN = 108;
		public const int 	TWEEN_QUAD_EASE_OUT = 109;
		public const int 	TWEEN_QUAD_EASE_IN = 110;
		public const int 	TWEEN_QUAD_EASE_INOUT = 111;
		public const int 	TWEEN_QUAD_EASE_OUTIN = 112;
		public const int 	TWEEN_SINE_EASE_OUT = 113;
		public const int 	TWEEN_SINE_EASE_IN = 114;
		public const int 	TWEEN_SINE_EASE_INOUT = 115;
		public const int 	TWEEN_SINE_EASE_OUTIN = 116;
		public const int 	TWEEN_CUBIC_EASE_OUT = 117;
		public const int 	TWEEN_CUBIC_EASE_IN = 118;
		public const int 	TWEEN_CUBIC_EASE_INOUT = 119;
		public const int 	TWEEN_CUBIC_EASE_OUTIN = 120;
		public const int 	TWEEN_QUARTIC_EASE_OUT = 120;
		public const int 	TWEEN_QUARTIC_EASE_IN = 121;
		public const int 	TWEEN_QUARTIC_EASE_INOUT = 122;
		public const int 	TWEEN_QUARTIC_EASE_OUTIN = 123;
		public const int 	TWEEN_QUINTIC_EASE_OUT = 124;
		public const int 	TWEEN_QUINTIC_EASE_IN = 125;
		public const int 	TWEEN_QUINTIC_EASE_INOUT = 126;
		public const int 	TWEEN_QUINTIC_EASE_OUTIN = 127;
		public const int 	TWEEN_ELASTIC_EASE_OUT = 128;
		public const int 	TWEEN_ELASTIC_EASE_IN = 129;
		public const int 	TWEEN_ELASTIC_EASE_INOUT = 130;
		public const int 	TWEEN_ELASTIC_EASE_OUTIN = 131;
		public const int 	TWEEN_BOUNCE_EASE_OUT = 132;
		public const int 	TWEEN_BOUNCE_EASE_IN = 133;
		public const int 	TWEEN_BOUNCE_EASE_INOUT = 134;
		public const int 	TWEEN_BOUNCE_EASE_OUTIN = 135;
		public const int 	TWEEN_BACK_EASE_OUT = 136;
		public const int 	TWEEN_BACK_EASE_IN = 137;
		public const int 	TWEEN_BACK_EASE_INOUT = 138;
		public const int 	TWEEN_BACK_EASE_OUTIN = 139;	
		
		
		private float 			m_posInit; 		// init
		private float			m_posFinish; 	// finish
		private float			m_change;		// distance
		private float			m_time;
		private float			m_duration;
		private float			m_currentPosition;
		private int				m_state;		// create, init, playing and stop
		private int				m_type;
		
		protected CallbackFunction		m_tweenCallback;
		protected CallbackFunction		m_endTweenCallback;
		
		//----------------------------------------------------------------
		public float currentPosition
		{
			get{return m_currentPosition;}
		}
		//----------------------------------------------------------------
		public Tween(CallbackFunction tweenCallback, CallbackFunction endTweenCallback)
		{
			m_tweenCallback  = tweenCallback;
			m_endTweenCallback = endTweenCallback;
			
			// create
			m_state = ST_CREATE;
		}


		//----------------------------------------------------------------
		public void SetTweenData( float posInit, float posFinish, int duration, int typeTween = TWEEN_LINEAR) 
		{
			m_posInit = posInit;
			m_posFinish = posFinish;
			// m_change is the signed distance: 10 to 30 gives 20, and 30 to 10 gives -20.
			m_change = m_posFinish-m_posInit;
			m_time = 0;
			m_duration = duration;
			Debug.Log("m_posFinish: " + m_posFinish + " m_posInit: " + m_posInit);
			// m_time is 0 here, so this yields m_posInit.
			m_currentPosition = (m_posFinish*m_time/m_duration) + m_posInit;
			
			// inialized, so it can be played
			this.m_state = ST_INIT;
			m_type = typeTween;
		}
		
		//----------------------------------------------------------------
		public void StartTween()
		{
			// Only the state changes here; time counts from m_time, which SetTweenData resets to
			// 0.
			m_state = ST_TWEENING;
		}
		
		//----------------------------------------------------------------
		public bool IsPlaying()
		{
			return m_state == ST_TWEENING;
		}
		
		//----------------------------------------------------------------
		public void Update(float dt) 
		{
			// Switch between STATEs: created, initialized, playing and finished
			switch (m_state) 
			{
				case ST_TWEENING: // playing, so it needs to increase time
					m_time += dt;
					UpdateTween(m_time);
					break;
			}
		}
		
		//----------------------------------------------------------------
		public void UpdateTween(float time)
		{
			// Once time reaches the duration, the end value is set exactly, whatever the curve.
			// The end callback runs first, and the per-step callback below still runs on that last
			// step. A duration of 0 ends on the first Update.
			if ( m_time >= m_duration)
			{
				m_time = m_duration;			
				m_currentPosition = m_posFinish;
				m_state = ST_END; // end
				
				Debug.Log("last move ---> m_currentPosition: "+ m_currentPosition + " m_time: "+ m_time);
				
				// Send end tween callback
				if( m_endTweenCallback != null)
					m_endTweenCallback();
			}
			else
			{
				switch (m_type) 
				{
				case TWEEN_LINEAR:
					// Example with 10 to 30 over 1000: at time 250 the value is 20*250/1000+10 =
					// 15.
					m_currentPosition = ( m_change*time/m_duration) + m_posInit;
					break;
					
				case TWEEN_EXPO_EASE_OUT:
					// Fast start, slow finish. At half the duration the factor is 1-2^-5 =
					// 0.96875, so 10 to 30 gives 29.375.
					m_currentPosition = (time == m_duration)?( m_posInit + m_change ):(m_change *( -Mathf.Pow(2,(-10 *time/m_duration)) + 1) + m_posInit);
					break;
					
				case TWEEN_EXPO_EASE_IN:
					// Slow start, fast finish. At half the duration the factor is 2^-5 = 0.03125,
					// so 10 to 30 gives 10.625.
					m_currentPosition = (time == 0)?m_posInit : (m_change *Mathf.Pow( 2, 10 * (time / m_duration - 1)) + m_posInit);
					break;
					
				case TWEEN_BACK_EASE_OUT:
					// time is remapped to run from -1 to 0, and the curve passes the end value
					// before settling back. At half the duration, -0.5 gives
					// 0.25*(1.70158-1.35079)+1 ≈ 1.0877, so 10 to 30 reaches about 31.75.
					time = time/m_duration - 1;
					m_currentPosition = m_change*( time * time *( 2.70158f * time + 1.70158f ) + 1f) + m_posInit; 
					break;
				}
			}
			// Send tween callback
			if( m_tweenCallback != null)
				m_tweenCallback();
		}

		//----------------------------------------------------------------
		public void Free()
		{
			// Dropping the callbacks stops further notifications but leaves the state, so an
			// active tween still advances on Update.
			m_tweenCallback = null;
			m_endTweenCallback = null;
		}
	}
}
