using UnityEngine;

namespace Gui.transitions
{
	/// <summary>
	/// Fade screen on transition
	/// </summary>
	class GuiTransitionFade : GuiTransition
	{
		protected float	m_alpha;
		protected float m_speed;
		
		// BG
		Color 		m_colorBg;	//create a color
		Texture2D 	m_textureBg ;	//will be instantiated as a 1x1 pixel texture
		Rect		m_screenBounds;
		
		//----------------------------------------------------------------
		public GuiTransitionFade(float timeMillisecs, CallbackFunction callbackIn, CallbackFunction callbackOut, bool continuos = true, bool start = true) : base(callbackIn, callbackOut, continuos)
		{
			// dt must be in milliseconds. Example: 500 ms gives 0.002 alpha per ms, so a 16 ms
			// frame adds 0.032 and the fade takes about 31 frames.
			m_speed = 1 / timeMillisecs; // Work in millisecodns: 3000 millisecs = 3secs.
			m_alpha = 1;
			m_colorBg = new Color(0f, 0f, 0f, m_alpha);
			m_textureBg = new Texture2D(1, 1); 
			m_screenBounds = new Rect(0,0, (float) Screen.width, (float) Screen.height);
			if(start)
				StartTransitionIn(null);
		}
		
		//----------------------------------------------------------------
		public override void StartTransitionIn(CallbackFunction callback = null)
		{
			base.StartTransitionIn(callback);
			// Transition in raises alpha from 0 to 1; transition out lowers it from 1 to 0.
			m_alpha = 0;
		}
		

		//----------------------------------------------------------------
		public override void StartTransitionOut(CallbackFunction callback = null)
		{
			base.StartTransitionOut(callback);
			m_alpha = 1;
		}
		
		//----------------------------------------------------------------
		public override void OnDraw()
		{
			// Nothing is drawn before the transition starts or after it ends.
			if(m_state == ST_INIT || m_state == ST_END)
				return;
				
			m_colorBg.a = m_alpha;
			// set the pixel
			m_textureBg.SetPixel(0, 0, m_colorBg);
 			m_textureBg.Apply();
 
 			// set the pixel data as the style for the box using styles
			Texture2D background = GUI.skin.box.normal.background;
			// The shared box skin background is swapped only for this draw and then restored, so
			// other GUI.Box calls keep their style.
			GUI.skin.box.normal.background = m_textureBg;
    
 			// then draw a box using the style and label of none (to display just the texture
			GUI.Box(new Rect(0,0,Screen.currentResolution.width, Screen.currentResolution.height),GUIContent.none);
			GUI.skin.box.normal.background = background;
 		}
		
		//----------------------------------------------------------------
		public override void Update(float dt)
		{
			switch(m_state)
			{
				case ST_TRANSITION_IN:
					// Increment alpha
					m_alpha += m_speed*dt;
					if(m_alpha >= 1.0f)
					{
						m_alpha = 1;
						OnTransitionEnd();
					}
					break;
					
				case ST_TRANSITION_OUT:
					// Decrement alpha
					m_alpha -= m_speed*dt;
					
					if(m_alpha <= 0)
					{
						m_alpha = 0;
						OnTransitionEnd();
					}
				break;
			}
		}

		//----------------------------------------------------------------
		public override void Free()
		{
			Object.Destroy(m_textureBg);
			base.Free();
		}
	}
}
