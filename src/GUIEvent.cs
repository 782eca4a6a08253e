/*
 * A per-object UI event table. Listeners are stored by event name and then by an ID string, and
 * TrigerEvent calls every listener of a name with the GameObject given to SetGameObject. Until
 * SetGameObject runs, listeners receive null.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIEvent
{
	public delegate void FrameDelegate(GameObject go);

	/// <summary>
	/// Keyed by event name, then by listener ID; an inner table can stay behind empty after its
	/// listeners are removed.
	/// </summary>
	private Dictionary<string, Dictionary<string, FrameDelegate>> eventCache_ = new Dictionary<string, Dictionary<string, FrameDelegate>>();
	private GameObject gameObject_;

	public void SetGameObject(GameObject go)
	{
		gameObject_ = go;
	}

	public void AddEventListener(string eventName, FrameDelegate func, string ID)
	{
		if (string.IsNullOrEmpty(eventName) || func == null)
		{
			return;
		}

		Dictionary<string, FrameDelegate> callbacks;
		if (!eventCache_.TryGetValue(eventName, out callbacks))
		{
			callbacks = new Dictionary<string, FrameDelegate>();
			eventCache_.Add(eventName, callbacks);
		}

		// the first listener of an id stays; remove it first to replace it
		if (callbacks.ContainsKey(ID))
		{
			return;
		}

		callbacks.Add(ID, func);
	}

	public void RemoveEventListener(string eventName, string ID)
	{
		if (string.IsNullOrEmpty(eventName))
		{
			return;
		}

		Dictionary<string, FrameDelegate> callbacks;
		if (eventCache_.TryGetValue(eventName, out callbacks))
		{
			callbacks.Remove(ID);
		}
	}

	public void RemoveAllListener()
	{
		// Clears every event name at once; the GameObject set earlier stays in place.
		eventCache_.Clear();
	}

	public void TrigerEvent(string eventName)
	{
		Dictionary<string, FrameDelegate> callbacks;
		if (string.IsNullOrEmpty(eventName) || !eventCache_.TryGetValue(eventName, out callbacks))
		{
			return;
		}

		// copied, so that a listener may add or remove listeners while being called
		FrameDelegate[] funcs = new FrameDelegate[callbacks.Count];
		// Listeners are called in the dictionary's value order, which is not promised to match the
		// order they were added.
		callbacks.Values.CopyTo(funcs, 0);
		foreach (FrameDelegate func in funcs)
		{
			func(gameObject_);
		}
	}
}
