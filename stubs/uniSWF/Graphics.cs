// Stand-in for uniSWF's pumpkin.display.Graphics: keeps the rectangles drawn into a Sprite (nothing is rendered).
using System.Collections.Generic;
using UnityEngine;

namespace pumpkin.display
{
	public class Graphics
	{
		internal List<Rect> m_rects = new List<Rect>();

		public void drawRectUV(Texture texture, Rect uv, Rect rect)
		{
			m_rects.Add(rect);
		}
	}
}
