// Stand-in for uniSWF's pumpkin.events.MouseEvent: the mouse event types the game listens to.
// The player stand-in sends them through UniSwfPlumbing (there is no real mouse).
namespace pumpkin.events
{
	public class MouseEvent : CEvent
	{
		public const string MOUSE_ENTER = "mouseEnter";
		public const string MOUSE_LEAVE = "mouseLeave";
		public const string MOUSE_DOWN = "mouseDown";
		public const string MOUSE_UP = "mouseUp";
		public const string MOUSE_MOVE = "mouseMove";

		public MouseEvent(string type) : base(type)
		{
		}
	}
}
