// Stand-in for uniSWF's pumpkin.display.DisplayObjectContainer: ordered children, looked up by instance name.
using System.Collections.Generic;

namespace pumpkin.display
{
	public class DisplayObjectContainer : DisplayObject
	{
		public bool mouseChildrenEnabled = true;

		internal List<DisplayObject> m_children = new List<DisplayObject>();

		public DisplayObject addChild(DisplayObject child)
		{
			if (child.parent != null)
			{
				child.parent.removeChild(child);
			}
			m_children.Add(child);
			child.parent = this;
			return child;
		}

		public DisplayObject removeChild(DisplayObject child)
		{
			if (m_children.Remove(child))
			{
				child.parent = null;
			}
			return child;
		}

		// The art of a placeholder holder (its child 0) is missing, so an empty holder has nothing to remove.
		public DisplayObject removeChildAt(int index)
		{
			if (index < 0 || index >= m_children.Count)
			{
				return null;
			}
			return removeChild(m_children[index]);
		}

		public override T getChildByName<T>(string name)
		{
			return FindChild(name) as T;
		}

		internal DisplayObject FindChild(string name)
		{
			foreach (DisplayObject child in m_children)
			{
				if (child.name == name)
				{
					return child;
				}
			}
			return null;
		}
	}
}
