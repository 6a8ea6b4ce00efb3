// Stand-in for uniSWF's pumpkin.display.MovieClipPlayer: a timeline of 1-based frames with labels.
// A playing timeline moves one frame per SWF frame (MovieClipOverlayCameraBehaviour ticks it at 30 fps);
// after the last frame it starts again from frame 1 when looping, else it stays on the last frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace pumpkin.display
{
	public class MovieClipPlayer : DisplayObjectContainer
	{
		public bool looping = true;

		protected int m_currentFrame = 1;
		protected int m_totalFrames = 1;
		protected bool m_isPlaying = true;
		protected Dictionary<string, int> m_labels = new Dictionary<string, int>();

		public int currentFrame { get { return m_currentFrame; } }
		public int totalFrames { get { return m_totalFrames; } }

		public void play()
		{
			m_isPlaying = true;
		}

		public void stop()
		{
			m_isPlaying = false;
		}

		public void gotoAndPlay(int frame)
		{
			GotoFrame(frame);
			m_isPlaying = true;
		}

		public void gotoAndStop(int frame)
		{
			GotoFrame(frame);
			m_isPlaying = false;
		}

		public void gotoAndStop(uint frame)
		{
			gotoAndStop((int)frame);
		}

		public void gotoAndStop(string label)
		{
			if (m_labels.ContainsKey(label))
			{
				GotoFrame(m_labels[label]);
			}
			else
			{
				Debug.LogWarning("MovieClipPlayer::gotoAndStop() - frame label not found: '" + label + "' in '" + name + "'");
			}
			m_isPlaying = false;
		}

		// For the player's display list dump: the label of the current frame or of the nearest labelled frame before it.
		internal string CurrentLabel()
		{
			string label = "";
			int labelFrame = 0;
			foreach (KeyValuePair<string, int> kvp in m_labels)
			{
				if (kvp.Value <= m_currentFrame && kvp.Value > labelFrame)
				{
					label = kvp.Key;
					labelFrame = kvp.Value;
				}
			}
			return label;
		}

		protected void GotoFrame(int frame)
		{
			m_currentFrame = Math.Max(1, Math.Min(frame, m_totalFrames));
		}

		// One SWF frame of time has passed.
		internal void NextFrame()
		{
			if (!m_isPlaying)
			{
				return;
			}
			if (m_currentFrame < m_totalFrames)
			{
				m_currentFrame++;
			}
			else if (looping)
			{
				m_currentFrame = 1;
			}
		}
	}
}
