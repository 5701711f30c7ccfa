// Stand-in for the uniSWF plug-in (pumpkin.events): listeners by event type, called in the order
// they were added when an event is dispatched on the object.
using System.Collections.Generic;

namespace pumpkin.events
{
	public class CEvent
	{
		internal string type;
		public object currentTarget { get; internal set; }

		internal CEvent(string type) { this.type = type; }
		public CEvent(CEvent e)
		{
			type = e.type;
			currentTarget = e.currentTarget;
		}
	}

	public class MouseEvent : CEvent
	{
		public const string CLICK = "click";
		public const string MOUSE_DOWN = "mouseDown";
		public const string MOUSE_MOVE = "mouseMove";
		public const string MOUSE_ENTER = "mouseEnter";
		public const string MOUSE_LEAVE = "mouseLeave";

		internal MouseEvent(string type) : base(type) { }
	}

	public class EventDispatcher
	{
		public delegate void EventCallback(CEvent e);

		readonly Dictionary<string, List<EventCallback>> _listeners = new Dictionary<string, List<EventCallback>>();

		public void addEventListener(string type, EventCallback listener)
		{
			if (listener == null) return;
			List<EventCallback> list;
			if (!_listeners.TryGetValue(type, out list)) _listeners[type] = list = new List<EventCallback>();
			list.Add(listener);
		}

		public void dispatchEvent(CEvent e)
		{
			List<EventCallback> list;
			if (!_listeners.TryGetValue(e.type, out list)) return;
			e.currentTarget = this;
			foreach (var listener in list.ToArray()) listener(e);
		}
	}
}
