using System.Collections.Generic;
using System.Linq;

namespace Obnotia.Core
{
    /// <summary>
    /// Timer of events: an event scheduled after some milliseconds is dispatched to the observer
    /// when its time is over (see SIEventObserver)
    /// </summary>
    public class SEventGenerator
    {
        private class SEvent
        {
            public int id;
            public float time;
            public object[] eventParams;
        }

        private SIEventObserver m_observer;
        private List<SEvent> m_events = new List<SEvent>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="observer">Receiver of the events</param>
        public SEventGenerator(SIEventObserver observer)
        {
            m_observer = observer;
        }

        /// <summary>
        /// Schedules an event (the same id can be scheduled several times)
        /// </summary>
        /// <param name="idEvent">ID of the event</param>
        /// <param name="time">Time to dispatch it, in milliseconds</param>
        /// <param name="eventParams">Parameters sent with the event</param>
        public void ScheduleEvent(int idEvent, float time, params object[] eventParams)
        {
            m_events.Add(new SEvent { id = idEvent, time = time, eventParams = eventParams });
        }

        /// <summary>
        /// Cancels a scheduled event, nothing happens if it is not scheduled
        /// </summary>
        /// <param name="idEvent">ID of the event</param>
        /// <param name="allEvents">true cancels every event scheduled with this id, false only the first one</param>
        public void CancelEvent(int idEvent, bool allEvents = false)
        {
            for (int i = 0; i < m_events.Count; i++)
            {
                if (m_events[i].id == idEvent)
                {
                    m_events.RemoveAt(i--);
                    if (!allEvents)
                        return;
                }
            }
        }

        /// <summary>
        /// Cancels every scheduled event
        /// </summary>
        public void CancelAllEvents()
        {
            m_events.Clear();
        }

        /// <summary>
        /// Time left to dispatch an event
        /// </summary>
        /// <returns>Milliseconds, 0 if the event is not scheduled</returns>
        public float GetRemainingTime(int idEvent)
        {
            SEvent ev = m_events.Find(e => e.id == idEvent);
            return ev != null ? ev.time : 0f;
        }

        /// <summary>
        /// Advances the time and dispatches the events whose time is over, the earliest first.
        /// Events scheduled while dispatching wait for the next update.
        /// </summary>
        /// <param name="dt">Elapsed time in milliseconds</param>
        public void Update(float dt)
        {
            foreach (SEvent ev in m_events)
                ev.time -= dt;

            foreach (SEvent ev in m_events.Where(e => e.time <= 0f).OrderBy(e => e.time).ToList())
            {
                // an event cancelled by a previous one is not dispatched
                if (m_events.Remove(ev))
                    m_observer.OnEvent(ev.id, ev.eventParams);
            }
        }

        /// <summary>
        /// Frees the generator
        /// </summary>
        public void Free()
        {
            m_events.Clear();
            m_observer = null;
        }
    }
}
