// Stand-in for the Unity engine's UI (Text, Image, Button), UnityEvent and the pointer event data
// a Button click carries.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; }
    }

    public class Image : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public float fillAmount { get; set; } = 1f;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        /// <summary>
        /// A click on a disabled button does nothing.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (enabled)
            {
                onClick.Invoke();
            }
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action call) => listeners.Add(call);

        public void Invoke() => listeners.ForEach(each => each());
    }

    public class UnityEvent<T0>
    {
        readonly List<Action<T0>> listeners = new List<Action<T0>>();

        public void AddListener(Action<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg) => listeners.ForEach(each => each(arg));
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }
}
