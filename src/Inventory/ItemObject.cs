/*
 * A world pickup for an Item. Start builds the visual from the item's mesh. The stack is added to
 * the interacting player's inventory either when the player interacts or when, after
 * StartFlyToPlayer, the object reaches the given point. Pickup plays the item's sound through the
 * player's audio source and destroys the object.
 */
using FPSCharacterController.Scrips;
using UnityEngine;

namespace Inventory
{
    using static Hover;
    
    
    public class ItemObject : Interactible
    {
        [SerializeField] 
        public Item referenceItem;
        [SerializeField] 
        public int stackSize = 1;
        
        
        AudioSource _audioSource;
        protected virtual void Start()
        {
            if (referenceItem == null)
            {
                throw new System.MissingFieldException("Missing referenceData on " + gameObject.name);
            }

            var meshInstance = Instantiate(referenceItem.mesh, transform);
            // The trigger collider is put on the mesh child, not on this object.
            meshInstance.AddComponent<BoxCollider>().isTrigger = true;

            _audioSource = GetComponent<AudioSource>();

            if (referenceItem.id.Equals("milk"))
            {
                gameObject.AddComponent<CapsuleCollider>();
            }

            // Check if the item ID starts with "key_fragment_"
            if (referenceItem.id.StartsWith("key_fragment_"))
            {
                GameController.AddOutline(meshInstance);
                meshInstance.layer = GameController.outlineLayer;
            }
        }

        protected virtual void Pickup(PlayerInteraction act)
        {
            act.inv.Add(referenceItem, stackSize);
            act.audioSource.PlayOneShot(referenceItem.pickupSound);
            Destroy(gameObject);
        }

        public override string GetDescription(PlayerInteraction interaction)
        {
            return "Pick Up " + referenceItem.displayName;
        }

        public override void Interact(PlayerInteraction interaction)
        {
            Pickup(interaction);
        }

        private bool _isFlyingToPlayer;
        private Vector3 _targetPos;
        private float _flySpeed;
        
        /// <summary>
        /// The target is fixed at the time of the call and does not follow the player afterwards.
        /// </summary>
        public void StartFlyToPlayer(Vector3 playerPos, float flySpeed)
        {
            _isFlyingToPlayer = true;
            _targetPos = playerPos;
            _flySpeed = flySpeed;
            Destroy(GetComponent<CapsuleCollider>());
            Destroy(GetComponent<Hover>());
        }
        private void Update()
        {

            // Every Player-tagged object with a PlayerInteraction gets the pickup, and the move
            // below still runs this frame because Destroy takes effect at the end of the frame.
            if (_isFlyingToPlayer && Vector3.Distance(transform.position, _targetPos) < 0.25f)
            {
                var players = GameObject.FindGameObjectsWithTag("Player");
                foreach (var player in players)
                {
                    var interaction = player.GetComponent<PlayerInteraction>();
                    if (interaction)
                    {
                        Pickup(interaction);
                    }
                }
            }

            if (_isFlyingToPlayer)
            {
                // The step is _flySpeed units per frame, not scaled by deltaTime.
                transform.position = Vector3.MoveTowards(transform.position, _targetPos, _flySpeed);
            }
        }
    }
                                         
}
