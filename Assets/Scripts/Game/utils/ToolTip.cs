/*
 * Shows a tooltip clip on a canvas: the constructor creates and attaches the clip, SetInformation
 * positions it and fills its localized text, and Free detaches it.
 */
using pumpkin.display;
using pumpkin.text;
using UnityEngine;
using Obnotia.Core;
using Gui;

namespace Game.utils
{
	public class ToolTip
	{
		protected MovieClip m_canvas;
		protected MovieClip m_clip;
		
		public ToolTip (MovieClip canvas, string idClip)
		{
			m_canvas = canvas;
			m_clip = new MovieClip(idClip);
			// Mouse input is turned off so the tooltip never catches the pointer over the control
			// it describes.
			m_clip.mouseEnabled = false;
			m_clip.mouseChildrenEnabled = false;
			m_canvas.addChild(m_clip);
		}

		public void SetInformation (float x, float y, string idText, string extraText = "")
		{
			m_clip.x = x;
			m_clip.y = y;
			MovieClip mcInfoTooltip = m_clip.getChildByName<MovieClip>("mcInfoTooltip");
			if (mcInfoTooltip != null)
			{
				TextField txtInfo = mcInfoTooltip.getChildByName<TextField>("txtInfo");
				// An empty text id leaves the clip's text as authored.
				if (txtInfo != null && idText.Length > 0)
				{
					GuiManager.instance.LocalizeTextField(txtInfo, idText, extraText);
				}
			}
		}
		
		public void Free()
		{
			m_canvas.removeChild(m_clip);
			m_clip = null;
			m_canvas = null;
		}
	}
}
