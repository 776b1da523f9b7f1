// Stand-in for the Input System's binding overrides (JSON) and interactive rebinding.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1) =>
            new RebindingOperation(action, bindingIndex >= 0 ? bindingIndex : Math.Max(0, Array.FindIndex(action.binds, b => !b.isComposite)));

        public static string SaveBindingOverridesAsJson(this InputActionAsset asset)
        {
            var list = new JsonArray();
            foreach (var action in asset)
                foreach (var b in action.binds.Where(b => b.overridePath != null))
                    list.Add(new JsonObject { ["action"] = $"{action.actionMap.name}/{action.name}", ["id"] = b.id.ToString(), ["path"] = b.overridePath });
            return new JsonObject { ["bindings"] = list }.ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        public static void LoadBindingOverridesFromJson(this InputActionAsset asset, string json, bool removeExisting = true)
        {
            if (removeExisting)
                foreach (var action in asset)
                    for (int i = 0; i < action.binds.Length; i++) action.binds[i].overridePath = null;
            foreach (var entry in JsonNode.Parse(json)["bindings"]?.AsArray() ?? new JsonArray())
            {
                var action = asset.FindAction((string)entry["action"] ?? "");
                int index = action == null ? -1 : Array.FindIndex(action.binds, b => b.id.ToString() == (string)entry["id"]);
                if (index >= 0) action.binds[index].overridePath = (string)entry["path"];
            }
        }

        public sealed class RebindingOperation : IDisposable
        {
            private readonly int _bindingIndex;
            private readonly List<string> _excluded = new List<string>();
            private Action<RebindingOperation> _onComplete;
            private bool started;

            internal RebindingOperation(InputAction action, int bindingIndex)
            {
                this.action = action;
                _bindingIndex = bindingIndex;
            }

            public InputAction action { get; }

            public RebindingOperation OnComplete(Action<RebindingOperation> callback) { _onComplete = callback; return this; }
            public RebindingOperation OnCancel(Action<RebindingOperation> callback) => this;
            public RebindingOperation WithControlsExcluding(string path) { _excluded.Add(path); return this; }

            public RebindingOperation Start()
            {
                if (!started) Engine.BeforeUpdate += Poll;
                started = true;
                return this;
            }

            public void Dispose() => Stop();

            private void Stop()
            {
                Engine.BeforeUpdate -= Poll;
                started = false;
            }

            private void Poll()
            {
                var path = Devices.DownThisFrame.Select(InputControlPath.ForControl)
                    .FirstOrDefault(p => !_excluded.Any(e => string.Equals(e, p, StringComparison.OrdinalIgnoreCase)));
                if (path == null) return;
                Stop();
                action.binds[_bindingIndex].overridePath = path;
                _onComplete?.Invoke(this);
            }
        }
    }
}
