using FPSCharacterController.Scrips;
using UnityEngine;

/// <summary>
/// Forwards every interaction query to target, letting another object handle interactions for this
/// one.
/// </summary>
public class InteractionDelegator : Interactible {
    [SerializeField] private Interactible target;

    public override string GetDescription(PlayerInteraction interaction) {
        return target.GetDescription(interaction);
    }

    public override void Interact(PlayerInteraction interaction) {
        target.Interact(interaction);
    }

    /// <summary>
    /// These are declared virtual rather than override, so they hide the base members and run only
    /// when called through this type.
    /// </summary>
    public virtual void StopInteraction(PlayerInteraction interaction) {
        target.StopInteraction(interaction);
    }

    public virtual bool CanInteract(PlayerInteraction interaction) {
        return target.CanInteract(interaction);
    }

    public virtual bool ShowTip(PlayerInteraction interaction) {
        return target.ShowTip(interaction);
    }

    public virtual bool ShowRequirements(PlayerInteraction interaction) {
        return target.ShowRequirements(interaction);
    }
}
