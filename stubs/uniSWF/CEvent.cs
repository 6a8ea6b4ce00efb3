// Stand-in for uniSWF's pumpkin.events.CEvent: the event object handed to listeners.
namespace pumpkin.events
{
	public class CEvent
	{
		public string type;

		public CEvent(string type)
		{
			this.type = type;
		}
	}
}
