// Stand-in for the Input System's action asset and action maps, read from the .inputactions JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject, IEnumerable<InputAction>
    {
        internal List<InputActionMap> maps = new List<InputActionMap>();

        public static InputActionAsset FromJson(string json)
        {
            var asset = CreateInstance<InputActionAsset>();
            var root = JsonNode.Parse(json);
            asset.name = (string)root["name"];
            foreach (var m in root["maps"]?.AsArray() ?? new JsonArray())
            {
                var map = new InputActionMap((string)m["name"]) { asset = asset, id = Id(m) };
                foreach (var a in m["actions"]?.AsArray() ?? new JsonArray())
                    map.list.Add(new InputAction((string)a["name"]) { actionMap = map, id = Id(a), type = (string)a["type"] ?? "Button" });
                foreach (var b in m["bindings"]?.AsArray() ?? new JsonArray())
                {
                    var action = map.FindAction((string)b["action"]);
                    if (action == null) continue;
                    action.binds = action.binds.Append(new InputBinding {
                        name = (string)b["name"], id = Id(b), path = (string)b["path"],
                        isComposite = (bool?)b["isComposite"] == true, isPartOfComposite = (bool?)b["isPartOfComposite"] == true,
                    }).ToArray();
                }
                asset.maps.Add(map);
            }
            return asset;
        }

        private static Guid Id(JsonNode n) => Guid.TryParse((string)n["id"], out var g) ? g : Guid.NewGuid();

        public InputAction this[string actionNameOrId] =>
            FindAction(actionNameOrId) ?? throw new KeyNotFoundException($"Cannot find action '{actionNameOrId}' in '{name}'");

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            int slash = actionNameOrId.IndexOf('/');
            var found = slash < 0
                ? maps.Select(m => m.FindAction(actionNameOrId)).FirstOrDefault(a => a != null)
                : FindActionMap(actionNameOrId[..slash])?.FindAction(actionNameOrId[(slash + 1)..]);
            if (found == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in '{name}'");
            return found;
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            var found = maps.FirstOrDefault(m => InputActionMap.Matches(m.name, m.id, nameOrId));
            if (found == null && throwIfNotFound) throw new ArgumentException($"No action map '{nameOrId}' in '{name}'");
            return found;
        }

        public void Enable() => maps.ForEach(m => m.Enable());
        public void Disable() => maps.ForEach(m => m.Disable());

        public IEnumerator<InputAction> GetEnumerator() => maps.SelectMany(m => m.list).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class InputActionMap : IEnumerable<InputAction>
    {
        internal List<InputAction> list = new List<InputAction>();

        public InputActionMap(string name = null) => this.name = name;

        public string name { get; }
        public Guid id { get; internal set; }
        public InputActionAsset asset { get; internal set; }
        public ReadOnlyArray<InputAction> actions => new ReadOnlyArray<InputAction>(list.ToArray());

        internal static bool Matches(string name, Guid id, string nameOrId) =>
            string.Equals(name, nameOrId, StringComparison.OrdinalIgnoreCase) || id.ToString("B") == nameOrId || id.ToString() == nameOrId;

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            var found = list.FirstOrDefault(a => Matches(a.name, a.id, actionNameOrId));
            if (found == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in map '{name}'");
            return found;
        }

        public void Enable() => list.ForEach(a => a.Enable());
        public void Disable() => list.ForEach(a => a.Disable());

        public IEnumerator<InputAction> GetEnumerator() => list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => asset == null ? name : $"{asset.name}:{name}";
    }
}
