// Stand-in for the Input System's actions, bindings and controls, reading the keyboard and mouse devices.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public sealed class InputAction
    {
        internal InputBinding[] binds = new InputBinding[0];
        internal string type = "Button";

        public InputAction(string name = null) => this.name = name;

        public string name { get; }
        public Guid id { get; internal set; }
        public InputActionMap actionMap { get; internal set; }
        public bool enabled { get; private set; }
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(binds);
        public ReadOnlyArray<InputControl> controls =>
            new ReadOnlyArray<InputControl>(Paths.Select(p => new InputControl(p)).ToArray());

        private IEnumerable<string> Paths => binds.Where(b => !b.isComposite && !string.IsNullOrEmpty(b.effectivePath)).Select(b => b.effectivePath);
        private IEnumerable<string> Controls => Paths.Select(InputControlPath.ControlName);

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        public bool IsPressed() => enabled && Controls.Any(Devices.IsDown);
        public bool WasPressedThisFrame() => enabled && Controls.Any(Devices.WentDown);
        public bool WasReleasedThisFrame() => enabled && Controls.Any(Devices.WentUp) && !IsPressed();
        public bool triggered => WasPressedThisFrame();

        public int GetBindingIndexForControl(InputControl control) =>
            Array.FindIndex(binds, b => !b.isComposite && b.effectivePath != null && new InputControl(b.effectivePath).path == control.path);

        public override string ToString() => $"{actionMap?.name}/{name}";
    }

    public struct InputBinding
    {
        public string name { get; set; }
        public Guid id { get; set; }
        public string path { get; set; }
        public string overridePath { get; set; }
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }
        public string effectivePath => overridePath ?? path;
    }

    public class InputControl
    {
        internal InputControl(string bindingPath)
        {
            name = InputControlPath.ControlName(bindingPath);
            int close = bindingPath.IndexOf('>');
            path = $"/{(close > 0 ? bindingPath[1..close] : "")}/{name}";
        }

        public string name { get; }
        public string path { get; }
        public override string ToString() => path;
    }

    public static class InputControlPath
    {
        [Flags]
        public enum HumanReadableStringOptions { None = 0, OmitDevice = 2, UseShortNames = 4 }

        public static string ToHumanReadableString(string path, HumanReadableStringOptions options = HumanReadableStringOptions.None)
        {
            if (string.IsNullOrEmpty(path)) return string.Empty;
            var words = System.Text.RegularExpressions.Regex.Replace(ControlName(path), "(?<=[a-z])(?=[A-Z])", " ").Split(' ');
            var text = string.Join(" ", words.Select(w => w.Length == 0 ? w : char.ToUpper(w[0]) + w[1..]));
            int close = path.IndexOf('>');
            return close < 0 || options.HasFlag(HumanReadableStringOptions.OmitDevice) ? text : $"{text} [{path[1..close]}]";
        }

        internal static string ControlName(string path) => path[(path.LastIndexOf('/') + 1)..];

        internal static string ForControl(string control) => (control.EndsWith("Button") ? "<Mouse>/" : "<Keyboard>/") + control;
    }

    public class InputValue
    {
        internal InputValue(bool pressed) => isPressed = pressed;
        public bool isPressed { get; }
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public readonly struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        private readonly TValue[] _array;
        public ReadOnlyArray(TValue[] array) => _array = array ?? new TValue[0];
        public int Count => _array.Length;
        public TValue this[int index] => _array[index];
        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)_array).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace UnityEngine.InputSystem.UI
{
    /// <summary>
    /// Empty in this stub, unlike the Input System module, which feeds pointer and navigation input
    /// to the UI event system.
    /// </summary>
    public class InputSystemUIInputModule : MonoBehaviour { }
}
