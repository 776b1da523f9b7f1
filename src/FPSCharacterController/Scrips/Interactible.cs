/*
 * Base class for objects the player can use. Subclasses supply a description and an action.
 * Eligibility defaults to whether the player's inventory meets Requirements, and the tip and deny
 * flags are derived from that check and from ShowRequirements.
 */
using System.Collections.Generic;
using Inventory;
using UI;
using UnityEngine;
using UnityEngine.UIElements;


namespace FPSCharacterController.Scrips
{
    public abstract class Interactible : MonoBehaviour
    {
        /// <summary>
        /// Empty by default, so the base CanInteract is true until a subclass assigns requirements.
        /// </summary>
        protected ItemRequirement[] Requirements = { };

        public abstract string GetDescription(PlayerInteraction interaction);

        public abstract void Interact(PlayerInteraction interaction);

        public virtual void StopInteraction(PlayerInteraction interaction)
        {
            
        }

        public virtual bool CanInteract(PlayerInteraction interaction)
        {
            return interaction.inv.Meets(Requirements);
        }

        public virtual bool ShowTip(PlayerInteraction interaction)
        {
            return CanInteract(interaction) || ShowRequirements(interaction);
        }

        public virtual bool ShowDeny(PlayerInteraction interaction)
        {
            // True only when requirements are shown but not met.
            return ShowRequirements(interaction) && !CanInteract(interaction);
        }

        public virtual bool ShowRequirements(PlayerInteraction interaction)
        {
            return true;
        }

        public IEnumerable<ItemRequirement> GetRequirements()
        {
            return Requirements;
        }
    }
                                             
}
