// Stand-in for the player's keyboard and mouse, which both the Input System and the legacy Input read.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Devices
    {
        private static readonly HashSet<string> Down = new HashSet<string>();
        private static readonly HashSet<string> WentDownSet = new HashSet<string>();
        private static readonly HashSet<string> WentUpSet = new HashSet<string>();
        private static readonly List<(string control, bool down)> Queue = new List<(string, bool)>();
        private static Vector2 _queuedDelta;

        internal static Vector2 MouseDelta { get; private set; }
        internal static IEnumerable<string> DownThisFrame => WentDownSet;

        internal static void Press(string control) => Queue.Add((control, true));
        internal static void Release(string control) => Queue.Add((control, false));
        internal static void MoveMouse(float dx, float dy) => _queuedDelta += new Vector2(dx, dy);

        internal static bool IsDown(string control) => Down.Contains(control);
        internal static bool WentDown(string control) => WentDownSet.Contains(control);
        internal static bool WentUp(string control) => WentUpSet.Contains(control);

        internal static void BeginFrame()
        {
            foreach (var (control, down) in Queue)
            {
                if (down && Down.Add(control)) WentDownSet.Add(control);
                if (!down && Down.Remove(control)) WentUpSet.Add(control);
            }
            Queue.Clear();
            MouseDelta = _queuedDelta;
            _queuedDelta = Vector2.zero;
        }

        internal static void EndFrame()
        {
            WentDownSet.Clear();
            WentUpSet.Clear();
            MouseDelta = Vector2.zero;
        }

        internal static void Reset()
        {
            Down.Clear(); Queue.Clear(); EndFrame(); _queuedDelta = Vector2.zero;
        }
    }
}
