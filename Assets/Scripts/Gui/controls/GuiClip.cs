/*
 * A control that loads a library symbol into a placeholder clip and lets the caller swap that
 * symbol, pause it or move its timeline to a label.
 */
using pumpkin.display;
using pumpkin.swf;

namespace Gui.controls
{
	internal class GuiClip : GuiControl
	{
		protected string m_clipName;

		public GuiClip(MovieClip clip, string linkedSymbol)
			:base(clip)
		{
			ChangeClip(linkedSymbol);
			type = GuiControl.TYPE_CLIP;
		}

		public void ChangeClip(string clipName)
		{
			m_clipName = clipName;
			ChangeChild(m_clipName);
		}

		public void ChangeChild(string idChild)
		{
			if (m_child != null)
			{
				m_clip.removeChild(m_child);
			}
			// The symbol comes from the SWF of the placeholder's parent, which must be a
			// MovieClip; the new child takes the control's current visibility.
			m_child = new MovieClip((m_clip.parent as MovieClip).swfUri.swf, idChild);
			m_clip.addChild(m_child);
			m_child.visible = m_visible;
		}

		public void SetPause(bool pause)
		{
			if (pause)
			{
				((MovieClip)m_child).stop();
			}
			else
			{
				((MovieClip)m_child).play();
			}
		}

		public void GotoAndStop(string label)
		{
			(m_child as MovieClip).gotoAndStop(label);
		}

		public T GetChildByName<T> (string name) where T : DisplayObject
		{
			return m_child.getChildByName<T>(name);
		}

		public MovieClip GetChild()
		{
			return m_child as MovieClip;
		}
	}
}
