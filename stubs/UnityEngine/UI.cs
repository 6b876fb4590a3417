// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>Base of the drawn UI elements: state only (a colour, white by default).</summary>
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>A UI image; fillAmount (full by default) is clamped to 0..1.</summary>
    public class Image : Graphic
    {
        private float fill = 1f;

        public float fillAmount
        {
            get { return fill; }
            set { fill = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }
    }

    /// <summary>A UI label holding a string.</summary>
    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    /// <summary>Base of the UI controls the user interacts with.</summary>
    public class Selectable : Behaviour
    {
    }

    /// <summary>A button; a click is onClick.Invoke().</summary>
    public class Button : Selectable
    {
        /// <summary>The event type of onClick.</summary>
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>
    /// A slider: value kept within 0..maxValue (maxValue 1 by default), rounded when wholeNumbers;
    /// onValueChanged fires only when setting changes the value.
    /// </summary>
    public class Slider : Selectable
    {
        /// <summary>The event type of onValueChanged.</summary>
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float current;
        private float max = 1f;
        private bool whole;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                Set(current);
            }
        }

        public bool wholeNumbers
        {
            get { return whole; }
            set
            {
                whole = value;
                Set(current);
            }
        }

        public float value
        {
            get { return current; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float next = input < 0f ? 0f : (input > max ? max : input);
            if (whole)
            {
                next = (float)Math.Round(next);
            }
            if (next == current)
            {
                return;
            }
            current = next;
            onValueChanged.Invoke(next);
        }
    }

    /// <summary>A dropdown: the chosen option's index; onValueChanged fires when it changes.</summary>
    public class Dropdown : Selectable
    {
        /// <summary>The event type of onValueChanged.</summary>
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private int selected;

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public int value
        {
            get { return selected; }
            set
            {
                if (value == selected)
                {
                    return;
                }
                selected = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>A check box: isOn fires onValueChanged when it changes; SetIsOnWithoutNotify does not.</summary>
    public class Toggle : Selectable
    {
        /// <summary>The event type of onValueChanged.</summary>
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (value == on)
                {
                    return;
                }
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            on = value;
        }
    }
}
