using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delivers posted events to the callbacks registered for them. It is created in the current scene
/// on first use, so the listeners of a scene go away with it.
/// </summary>
public class EventDispatcher : MonoBehaviour
{
    private static EventDispatcher _instance;
    public static EventDispatcher Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("EventDispatcher").AddComponent<EventDispatcher>();
            }
            return _instance;
        }
    }

    private readonly Dictionary<EventID, Action<object>> _listeners = new Dictionary<EventID, Action<object>>();

    public void RegisterListener(EventID eventID, Action<object> callback)
    {
        Action<object> listeners;
        _listeners.TryGetValue(eventID, out listeners);
        _listeners[eventID] = listeners + callback;
    }

    public void RemoveListener(EventID eventID, Action<object> callback)
    {
        Action<object> listeners;
        if (_listeners.TryGetValue(eventID, out listeners))
        {
            _listeners[eventID] = listeners - callback;
        }
    }

    public void PostEvent(EventID eventID, object param)
    {
        Action<object> listeners;
        if (_listeners.TryGetValue(eventID, out listeners) && listeners != null)
        {
            listeners(param);
        }
    }
}
