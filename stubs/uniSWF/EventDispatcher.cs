// Stand-in for uniSWF's pumpkin.events.EventDispatcher: listeners by event type, called in the order they were added.
using System.Collections.Generic;

namespace pumpkin.events
{
	public delegate void EventDispatcherCallback(CEvent e);

	public class EventDispatcher
	{
		private Dictionary<string, List<EventDispatcherCallback>> m_listeners = new Dictionary<string, List<EventDispatcherCallback>>();

		public void addEventListener(string type, EventDispatcherCallback listener)
		{
			if (!m_listeners.ContainsKey(type))
			{
				m_listeners[type] = new List<EventDispatcherCallback>();
			}
			m_listeners[type].Add(listener);
		}

		public void dispatchEvent(CEvent e)
		{
			if (!m_listeners.ContainsKey(e.type))
			{
				return;
			}
			foreach (EventDispatcherCallback listener in m_listeners[e.type].ToArray())
			{
				listener(e);
			}
		}
	}
}
