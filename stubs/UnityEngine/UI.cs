/*
 * Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): canvases, images,
 * texts, buttons and the slider, which raises onValueChanged when its value changes, as Unity's
 * does. Nothing is drawn; the host reads the state.
 */
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Canvas : Behaviour { }

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Image : Graphic
    {
        public float fillAmount { get; set; } = 1;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Slider : Behaviour
    {
        float current;

        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged { get; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;

        /// <summary>Kept between minValue and maxValue; a change raises onValueChanged.</summary>
        public float value
        {
            get { return current; }
            set
            {
                float clamped = value < minValue ? minValue : value > maxValue ? maxValue : value;
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}
