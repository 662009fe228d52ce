/*
 * Process-wide event bus keyed by GameEventType. Listeners register a callback with an optional
 * identifier. Dispatch calls, in registration order, each callback for that type whose identifier
 * is null or equals the dispatched one. Remove must match both the identifier and the callback.
 */
using System.Collections.Generic;

public class EventController {
    private class CallbackData {
        public string Identifier {get;set;}
        public EventCallback Callback {get; set;}

        /// <summary>
        /// Delegates compare equal when they wrap the same method on the same target, so removal
        /// works with a fresh delegate for the same handler.
        /// </summary>
        public override bool Equals(object ob) {
            CallbackData data = ob as CallbackData;
            return Identifier == data.Identifier && Callback == data.Callback;
        }

        public override int GetHashCode() {
            return Identifier.GetHashCode () + Callback.GetHashCode ();
        }
    }

    private Dictionary<GameEventType, List<CallbackData>> eventDictionary
        = new Dictionary<GameEventType, List<CallbackData>> ();

    private EventController() {
    }
    private static EventController instance = new EventController();
    public static EventController Instance => instance;

    public void Dispatch(GameEventType eventType, object data) {
        // Without an identifier, string.Empty is sent, so only wildcard listeners and those
        // registered under the empty string receive it.
        Dispatch (eventType, string.Empty, data);
    }
    public void Dispatch(GameEventType eventType, string identifier, object data) {
        if (eventDictionary.ContainsKey (eventType)) {
            // A copy, so callbacks may add or remove listeners for this same type meanwhile;
            // those take effect from the next dispatch.
            foreach (var each in eventDictionary[eventType].ToArray()) {
                // A null identifier marks a wildcard listener that gets every dispatch of the
                // type.
                if (each.Identifier == null || each.Identifier == identifier) {
                    each.Callback (data);
                }
            }
        }
    }
    public void Add(GameEventType eventType, EventCallback eventCallback) {
        // Registering without an identifier stores null, making the callback a wildcard.
        Add (eventType, null, eventCallback);
    }
    public void Add(GameEventType eventType, string identifier, EventCallback eventCallback) {
        CallbackData data = new CallbackData ();
        data.Identifier = identifier;
        data.Callback = eventCallback;

        if (!eventDictionary.ContainsKey (eventType)) {
            var lst = new List<CallbackData> ();
            lst.Add (data);
            eventDictionary.Add (eventType, lst);
        } else {
            // Duplicates are allowed; the same callback added twice fires twice.
            eventDictionary [eventType].Add (data);
        }
    }
    public void Remove(GameEventType eventType, EventCallback eventCallback) {
        Remove (eventType, null, eventCallback);
    }
    public void Remove(GameEventType eventType, string identifier, EventCallback eventCallback) {
        CallbackData data = new CallbackData ();
        data.Identifier = identifier;
        data.Callback = eventCallback;

        if (eventDictionary.ContainsKey (eventType)) {
            // List.Remove uses Equals and removes only the first matching entry.
            eventDictionary [eventType].Remove (data);
        }
    }
}
