/*
 * Builds the keybinding list in the settings UI, runs interactive rebinding through the Input
 * System, and forwards menu input callbacks to UIController and GameController. Start caches the
 * scene's PlayerInput in a static field and rebuilds the list each time the settings open state
 * changes, whether opening or closing. Each row's button starts a rebind, and a shared flag stops
 * a second one from starting until the first completes. The static helpers read bindings through
 * the same cached PlayerInput, so they need Start to have run.
 */
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.Serialization;



public class SettingsController : MonoBehaviour {
    // General
    private static SettingsController _instance = null;

    // Sound
    [Header("Sounds")]
    public static float MasterVolume = 50f;
    [System.Obsolete] public static float MusicVolume = 50f;
    [System.Obsolete] public static float SoundVolume = 50f;

    // Keybinds
    [Header("Keybinds")]
    [System.Obsolete] public static KeyCode KeyHUDToggle = KeyCode.F1;

    private VisualElement _keybindsHolder;
    private VisualElement _root;
    [FormerlySerializedAs("_keybindsTemplate")]
    [SerializeField]
    private VisualTreeAsset keybindsTemplate = default;

    public static PlayerInput PlayerInput;

    /// <summary>
    /// True while a rebind is in progress; cleared only in the completion callback passed to
    /// StartInteractiveRebind.
    /// </summary>
    private bool _disableRebind = false;

    void Start() {
        PlayerInput = FindObjectOfType<PlayerInput>();

        UI.UIController.OnSettingsOpenStateChanged += isOpen => {
            Debug.Log("Settings open state changed" + isOpen);
            LoadKeybindingSettings();
        };
    }

    public void LoadKeybindingSettings() {
        Debug.Log("Loading keybinds");

        _root = UI.UIController.UIRoot;
        _keybindsHolder = _root.Q<VisualElement>("KeybindsHolder");
        // Clearing first keeps rows from piling up across the repeated calls from the open-state
        // event.
        _keybindsHolder.Clear();

        foreach (var action in PlayerInput.actions) {
            // Only Gameplay actions with exactly one binding get a row; actions with none or
            // several bindings are skipped.
            if (action.bindings.Count != 1 || action.actionMap.name != "Gameplay") {
                continue;
            }

            TemplateContainer c = keybindsTemplate.CloneTree();
            c.Q<Label>("lblAction").text = action.name;

            Label lblRebinding = c.Q<Label>("lblRebinding");

            var btn = c.Q<Button>("btnBind");
            btn.text = getBindName(action);

            // The Input System will not rebind an enabled action, so each listed action is
            // disabled while the list is built.
            action.Disable();

            // The handler captures this row's btn, lblRebinding and action, hiding the button and
            // showing the rebinding label until the callback restores them.
            btn.clickable.clicked += () => {
                if (_disableRebind) {
                    return;
                }

                _disableRebind = true;
                btn.style.display = DisplayStyle.None;
                lblRebinding.style.display = DisplayStyle.Flex;

                StartInteractiveRebind(action, op => {
                    btn.text = getBindName(op.action);
                    btn.style.display = DisplayStyle.Flex;
                    lblRebinding.style.display = DisplayStyle.None;
                    _disableRebind = false;
                });
            };


            _keybindsHolder.Add(c);
        }
    }

    /// <summary>
    /// Finds the binding behind the action's first resolved control and turns its effective path,
    /// which includes any rebinding override, into a readable name without the device part.
    /// </summary>
    public static string getBindName(InputAction action) {
        int bindingIndex = action.GetBindingIndexForControl(action.controls[0]);
        return InputControlPath.ToHumanReadableString(
                action.bindings[bindingIndex].effectivePath,
                InputControlPath.HumanReadableStringOptions.OmitDevice);
    }

    public static string getBindName(string actionName) {
        return getBindName(PlayerInput.actions.FindAction(actionName));
    }

    public static InputAction getAction(string name) {
        return PlayerInput.actions.FindAction(name);
    }

    /// <summary>
    /// On completion the action is re-enabled, the operation disposed and then called with it; a
    /// cancelled operation is only disposed, so then never runs. Keyboard and mouse any-key
    /// controls cannot become the new binding.
    /// </summary>
    private InputActionRebindingExtensions.RebindingOperation StartInteractiveRebind(InputAction inputAction, System.Action<InputActionRebindingExtensions.RebindingOperation> then) {
        inputAction.Disable();
        return inputAction.PerformInteractiveRebinding()
            .OnCancel(op => {
                op.Dispose();
            })
            .WithControlsExcluding("<keyboard>/anyKey")
            .WithControlsExcluding("<Mouse>/anyKey")
            .OnComplete(operation => {
                operation.action.Enable();
                operation.Dispose();
                then(operation);
            })
            .Start();
    }

    public void OnOpenMenu() {
        UI.UIController.OnOpenMenu();
    }

    public void OnBack() {
        UI.UIController.OnBack();
    }

    public void OnResume() {
        UI.UIController.OnResume();
    }

    public void OnSkiptonextround() {
        GameController.Instance.SkipWait();
    }

    public void OnToggleHUD() {
        UI.UIController.OnToggleHUD();
    }
}
