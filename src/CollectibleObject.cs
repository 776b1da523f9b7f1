using FPSCharacterController.Scrips;
using Prefabs.Collectibles;
using UnityEngine;

/// <summary>
/// Adds the CollectibleObject to the PlayerInteractions InventorySystem on interact.
/// </summary>
public class CollectibleObject : Interactible
{
    [SerializeField] private Collectible data;
    private AudioSource _audioSource;
    // Name of the CollectibleObject.
    public override string GetDescription(PlayerInteraction interaction)
    {
        return "Discover " + data.displayName;
    }

    // Adds the CollectibleObject to the PlayerInteractions InventorySystem. Plays the Collectibles pickup sound and destroys this.gameObject.
    public override void Interact(PlayerInteraction interaction)
    {
        interaction.inv.DiscoverCollectible(data);
        // The sound plays on the player's audio source, because this object's own source goes away
        // with the Destroy below.
        interaction.audioSource.PlayOneShot(data.pickupSound);
        Destroy(gameObject);
    }
}
