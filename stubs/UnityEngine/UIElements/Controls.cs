// Stand-in for UI Toolkit's controls: Label, Button and its Clickable, Slider, DropdownField, GroupBox, TemplateContainer, ChangeEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public class TemplateContainer : VisualElement { }
    public class GroupBox : VisualElement { }
    public class TextElement : VisualElement
    {
        public virtual string text { get; set; } = "";
    }
    public class Label : TextElement { }

    public class Clickable
    {
        public Clickable(Action handler) { clicked += handler; }
        public event Action clicked;
        internal void SimulateClick() => clicked?.Invoke();
    }

    public class Button : TextElement
    {
        public Clickable clickable { get; set; } = new Clickable(null);
        public event Action clicked { add => clickable.clicked += value; remove => clickable.clicked -= value; }

        internal void SimulateClick()
        {
            if (enabledInHierarchy) clickable?.SimulateClick();
        }
    }

    public delegate void EventCallback<in TEventType>(TEventType evt);

    public class ChangeEvent<T>
    {
        internal ChangeEvent(T previous, T next) { previousValue = previous; newValue = next; }
        public T previousValue { get; }
        public T newValue { get; }
    }

    public abstract class BaseField<TValueType> : VisualElement
    {
        private TValueType _value;
        private EventCallback<ChangeEvent<TValueType>> _changed;
        public string label { get; set; }

        public virtual TValueType value
        {
            get => _value;
            set
            {
                if (EqualityComparer<TValueType>.Default.Equals(_value, value)) return;
                var old = _value;
                _value = value;
                // Callbacks run at once even when the field sits in no panel, where Unity's setter
                // sends no ChangeEvent, and only this field's own callbacks hear it, while Unity's
                // event also bubbles to ancestors.
                _changed?.Invoke(new ChangeEvent<TValueType>(old, value));
            }
        }

        public void RegisterValueChangedCallback(EventCallback<ChangeEvent<TValueType>> callback) => _changed += callback;
    }

    public class Slider : BaseField<float>
    {
        public float lowValue { get; set; }
        public float highValue { get; set; } = 10f;
        public override float value
        {
            get => base.value;
            set => base.value = Math.Max(Math.Min(lowValue, highValue), Math.Min(Math.Max(lowValue, highValue), value));
        }
    }

    public class DropdownField : BaseField<string> { }
}
