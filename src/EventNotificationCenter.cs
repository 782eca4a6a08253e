/*
 * A process-wide event hub that stores handlers per event name in lists of plain delegates. Every
 * AddListener and RemoveListener overload passes through Add and Remove. Each Broadcast overload
 * walks a copy returned by GetListeners and calls only the handlers whose delegate type matches
 * the arguments given. A listener registered under the same name with a different argument shape
 * is skipped without notice, because the as cast yields null for it.
 */
using System;
using System.Collections.Generic;

public class EventNotificationCenter
{
	public delegate void Callback();
	public delegate void Callback<T>(T arg1);
	public delegate void Callback<T, U>(T arg1, U arg2);
	public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

	/// <summary>
	/// Created on the first GetInstance call and never replaced afterwards.
	/// </summary>
	private static EventNotificationCenter instance_;

	/// <summary>
	/// Holds one list per event name; Remove deletes the name's entry once its list is empty.
	/// </summary>
	private Dictionary<string, List<Delegate>> listeners_ = new Dictionary<string, List<Delegate>>();

	public static EventNotificationCenter GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new EventNotificationCenter();
		}
		return instance_;
	}

	public void AddListener(string eventType, Callback handler)
	{
		Add(eventType, handler);
	}

	public void AddListener<T>(string eventType, Callback<T> handler)
	{
		Add(eventType, handler);
	}

	public void AddListener<T, U>(string eventType, Callback<T, U> handler)
	{
		Add(eventType, handler);
	}

	public void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler)
	{
		Add(eventType, handler);
	}

	public void RemoveListener(string eventType, Callback handler)
	{
		Remove(eventType, handler);
	}

	public void RemoveListener<T>(string eventType, Callback<T> handler)
	{
		Remove(eventType, handler);
	}

	public void RemoveListener<T, U>(string eventType, Callback<T, U> handler)
	{
		Remove(eventType, handler);
	}

	public void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler)
	{
		Remove(eventType, handler);
	}

	public void Broadcast(string eventType)
	{
		foreach (Delegate d in GetListeners(eventType))
		{
			// The as cast gives null for a handler that was registered with arguments, so this
			// overload passes such a handler over.
			Callback callback = d as Callback;
			if (callback != null)
			{
				callback();
			}
		}
	}

	public void Broadcast<T>(string eventType, T arg1)
	{
		foreach (Delegate d in GetListeners(eventType))
		{
			Callback<T> callback = d as Callback<T>;
			if (callback != null)
			{
				callback(arg1);
			}
		}
	}

	public void Broadcast<T, U>(string eventType, T arg1, U arg2)
	{
		foreach (Delegate d in GetListeners(eventType))
		{
			Callback<T, U> callback = d as Callback<T, U>;
			if (callback != null)
			{
				callback(arg1, arg2);
			}
		}
	}

	public void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
	{
		foreach (Delegate d in GetListeners(eventType))
		{
			Callback<T, U, V> callback = d as Callback<T, U, V>;
			if (callback != null)
			{
				callback(arg1, arg2, arg3);
			}
		}
	}

	private void Add(string eventType, Delegate handler)
	{
		if (eventType == null || handler == null)
		{
			return;
		}
		List<Delegate> list;
		if (!listeners_.TryGetValue(eventType, out list))
		{
			list = new List<Delegate>();
			listeners_.Add(eventType, list);
		}
		// Adding the same handler twice keeps both entries, so it is called twice on each
		// broadcast.
		list.Add(handler);
	}

	private void Remove(string eventType, Delegate handler)
	{
		List<Delegate> list;
		if (eventType == null || handler == null || !listeners_.TryGetValue(eventType, out list))
		{
			return;
		}
		// List.Remove takes out only the first equal delegate, so a handler added twice must be
		// removed twice.
		list.Remove(handler);
		if (list.Count == 0)
		{
			listeners_.Remove(eventType);
		}
	}

	// A copy, so a listener may add or remove listeners while it is called.
	private List<Delegate> GetListeners(string eventType)
	{
		List<Delegate> list;
		if (eventType == null || !listeners_.TryGetValue(eventType, out list))
		{
			// An unknown or null name gives an empty list, so Broadcast does nothing.
			return new List<Delegate>();
		}
		return new List<Delegate>(list);
	}
}
