// Stand-in for the legacy input manager (UnityEngine.Input), reading the same keyboard and mouse as the Input System.
using System;

namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKey(KeyCode key) => Devices.IsDown(Control(key));
        public static bool GetKeyDown(KeyCode key) => Devices.WentDown(Control(key));

        /// <summary>
        /// The raw value is returned with no smoothing, while Unity's GetAxis eases keyboard axes
        /// toward their target.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        public static float GetAxisRaw(string axisName) => axisName switch
        {
            "Horizontal" => Axis("d", "a"),
            "Vertical" => Axis("w", "s"),
            "Mouse X" => Devices.MouseDelta.x * 0.1f,
            "Mouse Y" => Devices.MouseDelta.y * 0.1f,
            _ => throw new ArgumentException($"Input Axis {axisName} is not setup."),
        };

        public static bool GetButton(string buttonName) =>
            buttonName == "Cancel" ? Devices.IsDown("escape") : throw new ArgumentException($"Input Button {buttonName} is not setup.");

        private static float Axis(string positive, string negative) => (Devices.IsDown(positive) ? 1 : 0) - (Devices.IsDown(negative) ? 1 : 0);

        private static string Control(KeyCode key)
        {
            var s = key.ToString();
            return key switch
            {
                KeyCode.Mouse0 => "leftButton",
                KeyCode.Mouse1 => "rightButton",
                _ => s.StartsWith("Alpha") ? s[5..] : char.ToLower(s[0]) + s[1..],
            };
        }
    }
}
