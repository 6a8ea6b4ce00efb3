/*
 * Keeps the live ClipEffect objects for one default canvas, runs each of them on Update, and frees
 * and drops those that have flagged themselves for deletion.
 */
using System.Collections.Generic;
using UnityEngine;
using pumpkin.display;
using Gui;

namespace Game
{
	public class ClipEffectManager
	{
		protected List<ClipEffect> m_effects;
		protected MovieClip m_canvas;

		public ClipEffectManager(MovieClip canvas)
		{
			m_canvas = canvas;
			m_effects = new List<ClipEffect>();
		}

		public ClipEffect Add(string nameClip, float x, float y, MovieClip canvas = null, int loop = 1, ClipEffect.CallbackEffect onEndAnimation = null)
		{
			// When no canvas is given, the effect is placed on the manager's own canvas.
			if (canvas == null)
				canvas = m_canvas;
			ClipEffect efx = new ClipEffect(nameClip, x, y, canvas, loop);
			efx.onEndAnimation = onEndAnimation;
			m_effects.Add(efx);
			return efx;
		}

		public void Update(float dt)
		{
   		   // Walking backwards lets an entry be removed without skipping the next one. An effect
   		   // that flags itself is freed on the following Update, not on the one that flagged it.
   		   for (int i = m_effects.Count - 1; i >= 0; i--)
			{
   		   	if (m_effects[i].isAwaitingDelete)
   		   	{
   		   		m_effects[i].Free();
					m_effects.Remove(m_effects[i]);
   		   	}
   		   	else
   		   	{
   		   		m_effects[i].Update(dt);
   		   	}
			}
		}

		public void Free()
		{
			for (int i = m_effects.Count - 1; i >= 0; i--)
			{
				m_effects[i].Free();
				m_effects[i] = null;
			}
			m_effects = null;
			m_canvas = null;
		}
	}
}
