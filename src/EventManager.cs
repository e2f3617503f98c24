using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Queued events wait for Game's update and are then delivered in the order queued, each to the
/// listeners of its type and to those of every event. Events queued during delivery are delivered
/// in the same pass, and listeners may be added or removed from inside a handler.
/// </summary>
public class EventManager {

	public delegate void EventDelegate(CEvent e);

	private Dictionary<CEventType, List<EventDelegate>> listeners = new Dictionary<CEventType, List<EventDelegate>>();
	private List<EventDelegate> allEventListeners = new List<EventDelegate>();
	private Queue<CEvent> eventQueue = new Queue<CEvent>();
	// Each delayed event with the game time at which it falls due, in the order fired.
	private List<KeyValuePair<float, CEvent>> delayedEvents = new List<KeyValuePair<float, CEvent>>();

	/// <summary>
	/// Listens for every event, whatever its type.
	/// </summary>
	public void RegisterListener(EventDelegate listener)
	{
		allEventListeners.Add(listener);
	}

	public void RegisterListener(CEventType type, EventDelegate listener)
	{
		if(!listeners.ContainsKey(type))
		{
			listeners[type] = new List<EventDelegate>();
		}
		listeners[type].Add(listener);
	}

	public void RemoveListener(CEventType type, EventDelegate listener)
	{
		if(listeners.ContainsKey(type))
		{
			listeners[type].Remove(listener);
		}
	}

	public void QueueEvent(CEventType type, object data = null)
	{
		eventQueue.Enqueue(new CEvent() { EventType = type, EventData = data });
	}

	/// <summary>
	/// Queues the event once this many seconds of game time have passed.
	/// </summary>
	public void FireDelayed(float seconds, CEventType type, object data = null)
	{
		delayedEvents.Add(new KeyValuePair<float, CEvent>(Time.time + seconds, new CEvent() { EventType = type, EventData = data }));
	}

	/// <summary>
	/// Moves the delayed events that are due into the queue.
	/// </summary>
	public void QueueDueEvents()
	{
		for(int i = 0; i < delayedEvents.Count; i++)
		{
			if(delayedEvents[i].Key <= Time.time)
			{
				eventQueue.Enqueue(delayedEvents[i].Value);
				delayedEvents.RemoveAt(i);
				i--;
			}
		}
	}

	public void DeliverEvents()
	{
		while(eventQueue.Count > 0)
		{
			CEvent e = eventQueue.Dequeue();
			if(listeners.ContainsKey(e.EventType))
			{
				Deliver(e, listeners[e.EventType]);
			}
			Deliver(e, allEventListeners);
		}
	}

	// A listener removed by an earlier handler of the same event is skipped.
	private void Deliver(CEvent e, List<EventDelegate> receivers)
	{
		foreach(EventDelegate listener in receivers.ToArray())
		{
			if(receivers.Contains(listener))
			{
				listener(e);
			}
		}
	}
}
