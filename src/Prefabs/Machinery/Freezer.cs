/*
 * Turns raw bullets into ammo after a delay. Interact takes the player's whole raw bullet stack
 * into the freezer and, in the same call, pays out as ammo any bullets whose delay has already
 * passed.
 */
using System.Threading;
using System.Threading.Tasks;
using Inventory;
using UnityEngine;
using UnityEngine.Serialization;

namespace Prefabs.Machinery
{
    public class Freezer : FPSCharacterController.Scrips.Interactible
    {
        /// <summary>
        /// Whole seconds, used both for the delay and for GameController.resetFreezerTimer.
        /// </summary>
        [SerializeField] private int freezeTime = 3;
        private Animator _animator;
        private static readonly int Process = Animator.StringToHash("process");
        private int _frozenBulletCount = 0;
        
        [FormerlySerializedAs("rawBulletItemData")]
        [SerializeField] private Item rawBulletItem;
        [FormerlySerializedAs("frozenBulletItemData")]
        [SerializeField] private Item frozenBulletItem;
        [SerializeField] private ItemRequirement[] rawBulletRequirement;

        void Start()
        {
            _animator = GetComponent<Animator>();
        }

        public override string GetDescription(PlayerInteraction act)
        {
            if (!act.inv.Meets(rawBulletRequirement))
            {
                return "Check Freezer";
            }
            return "Swap Bullets in Freezer";
        }

        public override void Interact(PlayerInteraction act)
        {
            _animator.SetTrigger(Process);
            PutBulletsInFreezer(act.inv);
            // Runs after the deposit, so a batch just put in is paid out on a later interaction,
            // not this one.
            GetBulletsFromFreezer(act.inv);
        }

        public void PutBulletsInFreezer(InventorySystem inv)
        {
            var rawBulletStack = inv.Get(rawBulletItem);

            if (rawBulletStack != null)
            {
                // The whole raw stack is taken. For example, 7 raw bullets leave the inventory,
                // and 7 frozen bullets appear after the delay, which runs in real time rather than
                // game time, on another thread, so the count changes atomically.
                var transferredBullets = rawBulletStack.stackSize;
                inv.Remove(rawBulletItem, transferredBullets);
                GameController.resetFreezerTimer(freezeTime);
                Task.Delay(new System.TimeSpan(0, 0, freezeTime)).ContinueWith(o =>
                {
                    Interlocked.Add(ref _frozenBulletCount, transferredBullets);
                });
            }
        }

        public void GetBulletsFromFreezer(InventorySystem inv)
        {
            // Subtracting the value read, rather than setting zero, keeps any batch that lands
            // between the read and the subtraction for the next interaction.
            var transferredBullets = _frozenBulletCount;
            Interlocked.Add(ref _frozenBulletCount, -transferredBullets);
            // Frozen bullets go straight to the weapon's ammo, not to the inventory.
            inv.AddAmmo(transferredBullets);
        }

        public int getFrozenBulletsCount()
        {
            return _frozenBulletCount;
        }
    }
}
