// Stand-in for the Unity engine's UI, events and event system (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems): the components keep their state; the host draws the Texts and taps
// the Buttons, Toggles and pointer handlers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : MonoBehaviour
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool on = true;

        /// <summary>
        /// A change fires onValueChanged, as a tap does.
        /// </summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredHeight;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CloneWith(Func<Delegate, Delegate> mapTarget);
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }

        internal override UnityEventBase CloneWith(Func<Delegate, Delegate> mapTarget)
        {
            UnityEvent copy = new UnityEvent();
            calls.ForEach(call => copy.AddListener((UnityAction)mapTarget(call)));
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }

        internal override UnityEventBase CloneWith(Func<Delegate, Delegate> mapTarget)
        {
            UnityEvent<T0> copy = new UnityEvent<T0>();
            calls.ForEach(call => copy.AddListener((UnityAction<T0>)mapTarget(call)));
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Carries no data here, unlike Unity's, which holds the pointer position, button and pressed
    /// object.
    /// </summary>
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
