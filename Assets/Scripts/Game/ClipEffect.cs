/*
 * Plays a named MovieClip on a canvas for a set number of passes, then stops it, calls
 * onEndAnimation and flags itself for deletion. Update is meant to run each frame. InitGui can
 * swap the clip for a GuiScreen's clip so that controls can be added, and Free detaches whatever
 * clip is current.
 */
using UnityEngine;
using pumpkin.display;
using Gui;

namespace Game
{
	public class ClipEffect
	{
		public bool isAwaitingDelete;
		public CallbackEffect onEndAnimation;
		public GuiScreen gui;
		public int weight;
		protected MovieClip m_clip;
		protected MovieClip m_canvas;
		/// <summary>
		/// m_loop is how many times the last frame must be reached before the effect ends, and
		/// m_repeat counts those times.
		/// </summary>
		protected int m_loop;
		protected int m_repeat;

		public MovieClip clip { get { return m_clip; } }

		public ClipEffect(string nameClip, float x, float y, MovieClip canvas, int loop = 1)
		{
			m_clip = new MovieClip(nameClip);
			m_clip.x = x;
			m_clip.y = y;
			canvas.addChild(m_clip);
			m_canvas = canvas;
			m_loop = loop;
			m_repeat = 0;
			weight = 0;
		}

		public void InitGui()
		{
			if (gui != null)
				return;

			m_canvas.removeChild(m_clip);
			// The GuiScreen is built from the same swf and linkage, and its clip replaces the old
			// one on the canvas, so m_clip refers to a new object from here on.
			gui = new GuiScreen(m_clip.swfUri.swf + ":" + m_clip.swfUri.linkage);
			m_clip = gui.clip;
			m_canvas.addChild(m_clip);
		}

		public bool AddGuiControl(string typeControl, string idClip, string link, string textId = "")
		{
			if (gui == null)
				InitGui();
			return gui.AddControl(typeControl, idClip, link, textId);
		}

		public void Update(float dt)
		{
			if (m_clip == null)
				return;

			if (m_clip.currentFrame == m_clip.totalFrames)
			{
				m_repeat++;
				// With loop 1, the first Update that finds the clip on its last frame ends the
				// effect.
				if (m_repeat >= m_loop)
				{
					m_clip.stop();
					if (onEndAnimation != null)
						onEndAnimation(this);
					isAwaitingDelete = true;
				}
			}
		}

		public void Free()
		{
			if (gui != null)
			{
				gui.Free();
				gui = null;
			}
			onEndAnimation = null;
			m_canvas.removeChild(m_clip);
			m_canvas = null;
			m_clip = null;
		}

		public delegate void CallbackEffect(ClipEffect efx);
	}
}
