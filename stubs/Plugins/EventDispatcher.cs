// Stand-in for the billing plug-ins: EventDispatcher and CEvent, named events with listeners (called at once, in the order added).
using System;
using System.Collections.Generic;
using UnityEngine;

public class CEvent {
	public string name;
	public object data;
	public object dispatcher;

	public CEvent(string name, object data, object dispatcher) {
		this.name = name;
		this.data = data;
		this.dispatcher = dispatcher;
	}
}

public class EventDispatcher : MonoBehaviour {
	private readonly Dictionary<string, List<Action<CEvent>>> listeners = new Dictionary<string, List<Action<CEvent>>>();

	// A listener added twice is called twice.
	public void addEventListener(string eventName, Action<CEvent> listener) {
		List<Action<CEvent>> list;
		if (!listeners.TryGetValue(eventName, out list)) {
			list = new List<Action<CEvent>>();
			listeners[eventName] = list;
		}
		list.Add(listener);
	}

	// Removes one registration of the listener.
	public void removeEventListener(string eventName, Action<CEvent> listener) {
		List<Action<CEvent>> list;
		if (listeners.TryGetValue(eventName, out list))
			list.Remove(listener);
	}

	// Calls the listeners registered when the event is sent (listeners may add or remove others meanwhile).
	protected void dispatch(string eventName, object data) {
		List<Action<CEvent>> list;
		if (!listeners.TryGetValue(eventName, out list))
			return;
		CEvent e = new CEvent(eventName, data, this);
		foreach (Action<CEvent> listener in list.ToArray())
			listener(e);
	}
}

// The one object of a plug-in type, created on first use and kept across scene loads.
public static class Singletone<T> where T : Component {
	private static T mInstance;

	public static T instance {
		get {
			if (mInstance == null) {
				GameObject go = new GameObject(typeof(T).Name);
				mInstance = go.AddComponent<T>();
				UnityEngine.Object.DontDestroyOnLoad(go);
			}
			return mInstance;
		}
	}
}
