/*
 * Crafts a key from fragments. Start copies the inspector requirements into the base Requirements
 * so the inherited checks use them. Interact removes the required items and immediately adds the
 * key item through Done.
 */
using System.Collections.Generic;
using FPSCharacterController.Scrips;
using Inventory;
using UI;
using UnityEngine;
using UnityEngine.UIElements;

namespace Prefabs.Machinery
{
    public class CraftingTable : Interactible
    {
        private static readonly int Processing = Animator.StringToHash("crafting");
        [SerializeField] private ItemRequirement[] interactionRequirements;
        [SerializeField] private Item key;
        private InventorySystem _interactingInv;

        void Start()
        {
            Requirements = interactionRequirements;
        }

        public override string GetDescription(PlayerInteraction act)
        {
            if(!act.inv.Meets(interactionRequirements))
            {
                return "Some fragments appear to be missing";
            }
            return "Combine fragments to craft a key";
        }

        public override bool ShowRequirements(PlayerInteraction interaction)
        {
            return true;
        }

        public override void Interact(PlayerInteraction act)
        {
            // Nothing is taken unless every requirement is met.
            if (!act.inv.Meets(interactionRequirements)) return;

            act.inv.Remove(interactionRequirements);
            _interactingInv = act.inv;

            Done();
        }

        public override void StopInteraction(PlayerInteraction act)
        {
            if(_interactingInv != null)
            {
                // Done clears _interactingInv right after a craft, so this only returns items when
                // Done has not run since Interact.
                _interactingInv.Add(interactionRequirements);
            }
        }

        public void Done()
        {
            // Relies on Interact having set _interactingInv first.
            _interactingInv.Add(key);
            _interactingInv = null;
        }
    }
}
