/*
 * An item and count that IsMetBy checks against an inventory, returning the matching stack through
 * its out parameter.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Inventory
{
    [System.Serializable]
    public struct ItemRequirement
    {
        [FormerlySerializedAs("itemData")] public Item item;
        public int amount;

        public bool IsMetBy(InventorySystem inv, out ItemStack itemStack)
        {
            itemStack = null;

            // A zero amount is met without a lookup, leaving itemStack null.
            if (amount == 0)
            {
                return true;
            }

            itemStack = inv.Get(item);

            return itemStack == null ? false : itemStack.stackSize < amount ? false : true;
        }
    }
}
