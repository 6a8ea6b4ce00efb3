// Stand-in for uniSWF's pumpkin.display.DisplayObject: a node of the display list (nothing is drawn).
using pumpkin.events;

namespace pumpkin.display
{
	public class DisplayObject : EventDispatcher
	{
		public string name = "";
		public float x = 0;
		public float y = 0;
		public float scaleX = 1;
		public float scaleY = 1;
		public bool visible = true;
		public bool mouseEnabled = true;

		public DisplayObjectContainer parent { get; internal set; }

		// Only containers have children; a leaf answers null.
		public virtual T getChildByName<T>(string name) where T : DisplayObject
		{
			return null;
		}
	}
}
