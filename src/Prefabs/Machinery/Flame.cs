/*
 * Deals 20 damage to the interacting player's PlayerHealthManager on each use; with no
 * requirements, the base check always allows interaction.
 */
using FPSCharacterController.Scrips;

namespace Prefabs.Machinery
{
    public class Flame : Interactible
    {
        public override string GetDescription(PlayerInteraction interaction)
        {
            return "Burn yourself";
        }

        public override void Interact(PlayerInteraction interaction)
        {
            interaction.GetComponent<PlayerHealthManager>().Damage(20f);
        }
    }
}
