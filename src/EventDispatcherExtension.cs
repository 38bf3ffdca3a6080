/*
 * Extension methods that let any MonoBehaviour call RegisterListener, RemoveListener and PostEvent
 * on itself; each one passes straight through to the shared EventDispatcher.Instance.
 */
using UnityEngine;
using System;

public static class EventDispatcherExtension{
	public static void RegisterListener(this MonoBehaviour listener, EventID eventID, System.Action<object> callback)
	{
		EventDispatcher.Instance.RegisterListener (eventID, callback);
	}

	public static void RemoveListener(this MonoBehaviour listener, EventID eventID, System.Action<object> callback)
	{
		EventDispatcher.Instance.RemoveListener (eventID, callback);
	}

	public static void PostEvent(this MonoBehaviour listener, EventID eventID, object param)
	{
		EventDispatcher.Instance.PostEvent (eventID, param);
	}

	/// <summary>
	/// Posting with no parameter delivers null to each callback.
	/// </summary>
	public static void PostEvent(this MonoBehaviour sender, EventID eventID)
	{
		EventDispatcher.Instance.PostEvent (eventID, null);
	}
}
