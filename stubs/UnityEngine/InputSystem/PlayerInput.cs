// Stand-in for the Input System's PlayerInput component, in its "Broadcast Messages" behaviour.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;
        public string defaultActionMap;
        private InputActionMap _currentActionMap;

        public InputActionMap currentActionMap
        {
            get => _currentActionMap;
            set { _currentActionMap?.Disable(); _currentActionMap = value; _currentActionMap?.Enable(); }
        }

        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            var map = actions?.FindActionMap(mapNameOrId);
            if (map == null) Debug.LogError($"Cannot find action map '{mapNameOrId}' in actions '{actions}'");
            else currentActionMap = map;
        }

        private void OnEnable()
        {
            if (actions != null)
                currentActionMap = _currentActionMap ?? (string.IsNullOrEmpty(defaultActionMap) ? null : actions.FindActionMap(defaultActionMap));
        }

        private void OnDisable() => _currentActionMap?.Disable();

        // Pass-through actions also report their release, as Unity performs them on every change.
        internal override void EngineEarlyUpdate()
        {
            if (_currentActionMap == null) return;
            var messages = new List<(string, bool)>();
            foreach (var action in _currentActionMap.list)
            {
                if (action.WasPressedThisFrame()) messages.Add((action.name, true));
                else if (action.type == "PassThrough" && action.WasReleasedThisFrame()) messages.Add((action.name, false));
            }
            foreach (var (name, pressed) in messages)
                Broadcast(gameObject, "On" + name.Replace(" ", ""), new InputValue(pressed));
        }

        private static void Broadcast(GameObject target, string method, InputValue value)
        {
            if (!target.activeInHierarchy) return;
            target.SendEngineMessage(method, value);
            for (int i = 0; i < target.transform.childCount; i++)
                Broadcast(target.transform.GetChild(i).gameObject, method, value);
        }
    }
}
