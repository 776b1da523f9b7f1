/*
 * Each frame, casts a ray from the camera to find an Interactible and fills the HUD tip with its
 * description, key and deny icons, and item requirements with inventory counts. Pressing interact
 * starts an interaction only on a focussed target that allows it. Releasing the button, moving
 * focus or looking at nothing stops the running interaction. Awake must resolve the HUD elements
 * and inventory before Update queries them.
 */
using FPSCharacterController.Scrips;
using Inventory;
using UI;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

public class PlayerInteraction : MonoBehaviour
{
    [SerializeField]
    private Transform fpsCamera;

    [SerializeField]
    private int interactionRange = 10;

    [SerializeField]
    private VisualTreeAsset missingItemTemplate;

    /// <summary>
    /// Set only by the per-frame raycast; holds the last target looked at, or null.
    /// </summary>
    public Interactible focussedInteractible { get; private set; }
    /// <summary>
    /// Set only from focussedInteractible in StartInteraction and cleared by StopInteraction, so at
    /// most one interaction runs.
    /// </summary>
    public Interactible activeInteractible { get; private set; }

    private UIDocument _hud;

    private Label _textTip;
    private VisualElement _keyTip;
    private VisualElement _denyTip;
    private VisualElement _tipContainer;
    private VisualElement _missingItemContainer;

    public InventorySystem inv { get; private set; }

    public AudioSource audioSource;

    private int _interactibleMask;

    private void Awake()
    {
        _hud = GetComponent<UIDocument>();
        VisualElement root = _hud.rootVisualElement;
        _tipContainer = root.Q<VisualElement>("InteractTip");
        _missingItemContainer = root.Q<VisualElement>("MissingItemContainer");
        _textTip = root.Q<Label>("InteractText");
        _keyTip = root.Q<VisualElement>("InteractKey");
        _denyTip = root.Q<VisualElement>("InteractDeny");
        inv = GetComponent<InventorySystem>();
        audioSource = GetComponent<AudioSource>();
        // The mask covers every layer except "Water", so the ray passes through water.
        _interactibleMask = ~LayerMask.GetMask("Water");
    }

    private void Update()
    {
        CheckCanInteract();
    }

    private void CheckCanInteract()
    {
        //DEBUG
        Debug.DrawRay(fpsCamera.position, fpsCamera.forward * interactionRange, Color.red);

        //display none. only shown when applicable
        _tipContainer.visible = false;

        if (Physics.Raycast(fpsCamera.position, fpsCamera.forward, out RaycastHit hit, interactionRange, _interactibleMask))
        {
            Interactible oldInteractible = focussedInteractible;
            // Searching parents lets a hit on a child collider still find the Interactible on an
            // ancestor; a hit on plain scenery yields null.
            focussedInteractible = hit.collider.GetComponentInParent<Interactible>();

            // On any change of target, including to an object without an Interactible, the running
            // interaction is stopped through LoseFocus.
            if (oldInteractible != focussedInteractible)
            {
                if (oldInteractible)
                    LoseFocus();

                if (focussedInteractible)
                    GainFocus();
            }

            if (focussedInteractible)
            {
                DisplayInteractionTip();
            }
        }
        else
        {
            // Ray hits nothing: focus is cleared and any active interaction is stopped.
            LoseFocus();
            focussedInteractible = null;
        }

        // Checked every frame, so a release is caught even if the release message is missed.
        if (!SettingsController.PlayerInput.actions["Interact"].IsPressed())
        {
            StopInteraction();
        }
    }

    private void DisplayInteractionTip()
    {
        _textTip.text = focussedInteractible.GetDescription(this);

        bool canInteract = focussedInteractible.CanInteract(this);
        bool hasAllItemsShowRequirement = focussedInteractible.ShowRequirements(this);
        // The key icon appears only when the binding's name is exactly "E"; any other binding
        // hides it.
        bool showInteractionKey = SettingsController.getBindName("Interact") == "E";
        bool showInteractionDeny = focussedInteractible.ShowDeny(this);
        bool showTip = focussedInteractible.ShowTip(this);

        _keyTip.style.display = UIController.DisplayVisible(canInteract && showInteractionKey);
        _denyTip.style.display = UIController.DisplayVisible(showInteractionDeny);
        _tipContainer.visible = showTip;
        _missingItemContainer.style.display = hasAllItemsShowRequirement ? DisplayStyle.Flex : DisplayStyle.None;
        // Cleared and rebuilt every frame so the counts follow the inventory; without Clear the
        // entries would pile up.
        _missingItemContainer.Clear();

        foreach (ItemRequirement requirement in focussedInteractible.GetRequirements())
        {
            TemplateContainer template = missingItemTemplate.CloneTree();
            template.Q<VisualElement>("Icon").style.backgroundImage = requirement.item.icon;

            int availableCount = inv.GetAvailableCount(requirement.item);
            int requiredCount = requirement.amount;
            Label countLabel = template.Q<Label>("Count");
            countLabel.text = $"{availableCount}/{requiredCount}";
            // Example: holding 1 of 3 shows "1/3" on red; holding 3 shows "3/3" on black.
            countLabel.style.backgroundColor = availableCount < requiredCount ? Color.red : Color.black;

            template.Q<Label>("Name").text = requirement.item.displayName;
            _missingItemContainer.Add(template);
        }
    }

    private void OnInteract(InputValue value)
    {
        // A press needs a focussed target whose CanInteract allows it; a release always stops.
        UnityEngine.Debug.Log("Interaction button changed " + value.isPressed + activeInteractible + focussedInteractible);
        if (value.isPressed)
        {
            if (focussedInteractible && focussedInteractible.CanInteract(this))
            {
                StartInteraction();
            }
        }
        else
        {
            StopInteraction();
        }
    }

    private void LoseFocus()
    {
        StopInteraction();
    }

    private void GainFocus()
    {
    }

    private void StopInteraction()
    {
        // Makes repeated calls harmless, since both LoseFocus and the per-frame release check call
        // this.
        if (!activeInteractible)
            return;

        activeInteractible.StopInteraction(this);
        activeInteractible = null;
    }

    /// <summary>
    /// Listeners receive the target after its Interact call has run.
    /// </summary>
    public System.Action<Interactible> OnInteractionStart;

    private void StartInteraction()
    {
        // A second press while an interaction is active does nothing.
        if (activeInteractible || !focussedInteractible)
            return;

        activeInteractible = focussedInteractible;
        activeInteractible.Interact(this);
        OnInteractionStart?.Invoke(activeInteractible);
    }
}
