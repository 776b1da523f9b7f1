namespace Inventory
{
    using UnityEngine;
    using UnityEngine.UIElements;
    using static Hover;

    /* The Item class extends from ScriptableObject.
     * ScriptableObjects are very similar to GameObjects, 
     * but they are more fit to store data.
     */
    [CreateAssetMenu(menuName = "Inventory Item Data")]
    public class Item : ScriptableObject
    {
        public string id; // Unique Identifier
        public string displayName; // Name of the item
        public Texture2D icon; // Representing texture for this item
        public AudioClip pickupSound; // Optional, will play from the player who collects this 
        public GameObject mesh; // The mesh that will be spawned for this item.
        public HoverSettings hoverSettings;
        [SerializeField] public GameObject prefab; // The actual object that will be spawned with this item on it.
        
        /// <summary>
        /// Respawn uses this type to decide what is dropped or lost on death.
        /// </summary>
        public enum ItemType
        {
            GenericItem,
            KeyFragment
        }

        public ItemType type = ItemType.GenericItem;

        /// <summary>
        /// With no icon, this makes a textureless 100x100 sprite. Otherwise the sprite covers the
        /// whole icon. The pivot is centered either way, and the first call's sprite is kept.
        /// </summary>
        private Sprite _iconSprite;
        public Sprite GetIconAsSprite() => _iconSprite ? _iconSprite : _iconSprite = icon == null ?
            Sprite.Create(
                null, 
                new Rect(0f, 0f, 100f, 100f),new Vector2(.5f, .5f)
            ) :
            Sprite.Create(
                icon, 
                new Rect(0f, 0f, icon.width, icon.height),
                new Vector2(.5f, .5f)
            );

        public StyleBackground GetIconAsStyleBackground()
        {
            return new StyleBackground(GetIconAsSprite());
        }

        /// <summary>
        /// Spawns this item as a stack of one.
        /// </summary>
        public void SpawnAt(Transform transform)
        {
            new ItemStack(this).SpawnAt(transform);
        }
    }
}
