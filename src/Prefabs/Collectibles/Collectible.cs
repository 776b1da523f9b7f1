using UnityEngine;

namespace Prefabs.Collectibles
{
    /// <summary>
    /// A crystal's data. Its discovery is saved by displayName, so display names must be unique
    /// across collectibles.
    /// </summary>
    [CreateAssetMenu(menuName = "Collectible")]
    public class Collectible : ScriptableObject
    {
        public string id; // Unique Identifier
        public string displayName; // Name of the item
        public string description; // desc of the collectible
        public Texture2D icon; // Representing texture for this item
        public AudioClip pickupSound; // Optional, will play from the player who collects this 
    }
}
