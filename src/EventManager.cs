/*
 * Keeps one shared table from event name to UnityEvent on the scene's EventManager, so code can
 * subscribe, unsubscribe and fire parameterless events by string without holding a reference to
 * each other. The instance is found on first use and fills its table lazily.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventManager : MonoBehaviour
{

    private Dictionary<string, UnityEvent> eventDictionary;


    private static EventManager eventManager;

    /// <summary>
    /// Looks up the scene's EventManager once and prepares its table; if the scene has none, this
    /// stays null and the static methods below quietly do nothing.
    /// </summary>
    public static EventManager instance
    {
        get
        {
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(EventManager)) as EventManager;

                if (eventManager)
                {
                    eventManager.Init();
                }
            }

            return eventManager;
        }
    }

    void Init()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }
    }



    /// <summary>
    /// The first listener for a name creates its UnityEvent; later listeners for the same name join
    /// that event, so firing the name calls every one of them.
    /// </summary>
    public static void StartListening(string eventName, UnityAction listener)
    {
        if (instance == null) return;
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            instance.eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        // Tests the cached field instead of instance, so unsubscribing never triggers a scene
        // search and does nothing if no manager was ever found.
        if (eventManager == null) return;
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName)
    {
        UnityEvent thisEvent = null;
        // Firing a name that nobody has subscribed to is a silent no-op.
        if (instance != null && instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}
