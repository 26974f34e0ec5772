/*
 * Stores event records that can be looked up by id. IsEvent checks whether the current local time
 * falls in an event's window.
 */
using System;
using System.Collections.Generic;

public class EventData {
    public List<EventDataDetail> eventList;

    public class EventDataDetail {
		public int eventId;
        public String eventName;
        public DateTime eventStart;
        public DateTime eventEnd;
    }

    public EventData() {
        eventList = new List<EventDataDetail>();
    }

    /// <summary>
    /// Returns an empty list when no event has the id.
    /// </summary>
    public List<EventDataDetail> GetEventList(int eventid)
    {
        return eventList.FindAll(delegate(EventDataDetail detail) {
            return detail.eventId == eventid;
        });
    }

	/// <summary>
	/// Returns null when no event has the id.
	/// </summary>
	public EventDataDetail GetEventDataDetail(int eventid)
	{
		return eventList.Find(detail => {
			return detail.eventId == eventid;
		});
	}

	/// <summary>
	/// Only the first record with the id is checked, and both the start and end bounds are
	/// inclusive.
	/// </summary>
	public bool IsEvent(int eventid) {
		var detail = eventList.Find(e => { return e.eventId == eventid; });
		if (detail == null)
			return false;
		return (detail.eventStart <= DateTime.Now && DateTime.Now <= detail.eventEnd);
	}

    public void Clear()
    {
        eventList.Clear();
    }

    public void Add(EventDataDetail detail)
    {
        eventList.Add(detail);
    }

}
