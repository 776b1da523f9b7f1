// Stand-in for UI Toolkit's VisualElement: the element tree with names, inline style, visibility, classes and enabled state.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public class VisualElement : IResolvedStyle
    {
        internal readonly List<VisualElement> children = new List<VisualElement>();
        private readonly List<string> _classes = new List<string>();
        private readonly InlineStyle _style = new InlineStyle();
        internal bool row;

        public string name { get; set; }
        public VisualElement parent { get; private set; }
        public IStyle style => _style;
        public IResolvedStyle resolvedStyle => this;
        public bool visible { get; set; } = true;
        public bool enabledSelf { get; private set; } = true;
        public bool enabledInHierarchy => enabledSelf && (parent == null || parent.enabledInHierarchy);

        public void SetEnabled(bool value) => enabledSelf = value;

        public void Add(VisualElement child)
        {
            child.parent?.children.Remove(child);
            child.parent = this;
            children.Add(child);
        }

        public void Clear()
        {
            foreach (var c in children) c.parent = null;
            children.Clear();
        }

        public void AddToClassList(string className)
        {
            if (!_classes.Contains(className)) _classes.Add(className);
        }

        public void RemoveFromClassList(string className) => _classes.Remove(className);
        public IEnumerable<string> GetClasses() => _classes;

        public T Q<T>(string name = null) where T : VisualElement
        {
            if (this is T self && (name == null || this.name == name)) return self;
            foreach (var c in children)
                if (c.Q<T>(name) is T found) return found;
            return null;
        }

        /// <summary>
        /// Resolved height is computed from inline heights alone: a pixel value as set, a
        /// percentage of the parent's resolved height, 0 when unset or for a percentage with no
        /// parent; Unity reads it from layout.
        /// </summary>
        float IResolvedStyle.height
        {
            get
            {
                var h = _style.height.value;
                return h.unit == LengthUnit.Percent ? (parent?.resolvedStyle.height ?? 0f) * h.value / 100f : h.value;
            }
        }
    }
}
