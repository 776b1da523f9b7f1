/*
 * Interactible that passes every query and action straight to another Interactible set in the
 * Inspector, so the player can interact with one object while a different one handles the result.
 */
using FPSCharacterController.Scrips;
using UnityEngine;

public class InteractionDelegator : Interactible {
    /// <summary>
    /// Receives all six calls unchanged; none of them checks it for null.
    /// </summary>
    [SerializeField] private Interactible target;

    public override string GetDescription(PlayerInteraction interaction) {
        return target.GetDescription(interaction);
    }

    public override void Interact(PlayerInteraction interaction) {
        target.Interact(interaction);
    }

    public override void StopInteraction(PlayerInteraction interaction) {
        target.StopInteraction(interaction);
    }

    public override bool CanInteract(PlayerInteraction interaction) {
        return target.CanInteract(interaction);
    }

    public override bool ShowTip(PlayerInteraction interaction) {
        return target.ShowTip(interaction);
    }

    public override bool ShowRequirements(PlayerInteraction interaction) {
        return target.ShowRequirements(interaction);
    }
}
