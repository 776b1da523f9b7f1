/*
 * Cuts butter into bullets as a hold interaction: Interact takes the butter and starts the
 * processing animation, Done spawns the bullet stack, and StopInteraction ends processing.
 * _interactingInv records who paid and is cleared by Done, so releasing early refunds the butter
 * while releasing after Done keeps the bullets.
 */
using FPSCharacterController.Scrips;
using Inventory;
using UnityEngine;

public class CuttingBoard : Interactible
{
    private static readonly int Processing = Animator.StringToHash("processing");
    private Animator _animator;
    [SerializeField] private Inventory.ItemRequirement[] interactionRequirements;
    [SerializeField] private GameObject bullet;
    private InventorySystem _interactingInv;
    [SerializeField] private Transform spawner;
    [SerializeField] private Item bulletItem;

    private void Start()
    {
        _animator = GetComponent<Animator>();
        // The cutting animation runs at 1.5 times its current speed, shortening the hold needed to
        // finish.
        _animator.speed *= 1.5f;
        Requirements = interactionRequirements;
        if (!spawner)
        {
            spawner = transform;
        }
    }

    public override string GetDescription(PlayerInteraction act)
    {
        if (_animator.GetBool(Processing))
        {
            // A set inventory means Done has not run yet; after Done only the release step
            // remains.
            if (_interactingInv)
            {
                return "Hold to keep cutting";
            }

            return "Release to finish cutting";

        }

        if (!act.inv.Meets(interactionRequirements))
        {
            return "You need Butter to cut it!";
        }

        return "Cut Bullets";
    }

    public override bool ShowRequirements(PlayerInteraction interaction)
    {
        return !_animator.GetBool(Processing);
    }

    public override void Interact(PlayerInteraction act)
    {
        if (!act.inv.Meets(interactionRequirements))
        {
            return;
        }

        act.inv.Remove(interactionRequirements);

        _interactingInv = act.inv;
        _animator.SetBool(Processing, true);
    }

    public override void StopInteraction(PlayerInteraction act)
    {
        _animator.SetBool(Processing, false);
        if (_interactingInv != null)
        {
            _interactingInv.Add(interactionRequirements);
            _interactingInv = null;
        }
    }

    public void Done()
    {
        // Processing stays true here; it is cleared only when StopInteraction runs on release.
        new ItemStack(bulletItem, GameController.GetButterBulletsAmount()).SpawnAt(spawner);
        _interactingInv = null;
    }
}
