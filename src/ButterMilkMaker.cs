/*
 * Turns milk from the interacting player's inventory into a butter item. Interact takes the milk
 * and starts the animator's processing state and sound, and Done spawns the butter and ends that
 * state. The animator's processing bool is the only busy flag, so CanInteract and ShowTip read it
 * to block a second batch until Done runs.
 */
using FPSCharacterController.Scrips;
using UnityEngine;

public class ButterMilkMaker : Interactible
{
    private static readonly int Processing = Animator.StringToHash("processing");
    private Animator _animator;
    private AudioSource _audioSource;
    [SerializeField] private Inventory.ItemRequirement[] interactionRequirements;
    [SerializeField] private Inventory.Item butterItem;
    [SerializeField] private Transform spawner;

    private void Start()
    {
        _animator = GetComponentInChildren<Animator>();
        _audioSource = GetComponent<AudioSource>();

        // Element 0 must exist, and its amount is replaced by the game's milk-per-butter value,
        // overriding the inspector value.
        interactionRequirements[0].amount = GameController.GetMilkPerButter();
        Requirements = interactionRequirements;

        if (!spawner)
        {
            spawner = transform;
        }
    }

    public override void Interact(PlayerInteraction act)
    {
        // CanInteract rejects these same cases, so this throw is reached only when Interact is
        // called without checking it first.
        if (!act.inv.Meets(Requirements) || _animator.GetBool(Processing))
        {
            throw new UnityEngine.Assertions.AssertionException("Should not be able to interact when requirements are not met (GetDescription)", "");
        }

        act.inv.Remove(Requirements);
 
        _animator.SetBool(Processing, true);
        _audioSource.Play();
    }

    public override string GetDescription(PlayerInteraction act)
    {
        if (!act.inv.Meets(Requirements))
        {
            return "You need Milk to make Butter";
        }

        return "Make Butter";
    }

    public override bool ShowTip(PlayerInteraction interaction)
    {
        return base.ShowTip(interaction) && !_animator.GetBool(Processing);
    }

    public override bool CanInteract(PlayerInteraction interaction)
    {
        return base.CanInteract(interaction) && !_animator.GetBool(Processing) && interaction.inv.Meets(Requirements);
    }

    public void Done()
    {
        butterItem.SpawnAt(spawner);
        _animator.SetBool(Processing, false);
    }
}
