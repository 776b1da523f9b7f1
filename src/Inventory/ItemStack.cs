/*
 * A serializable item and count. SpawnAt turns it into a world pickup by instantiating the item's
 * prefab at a transform's position and copying both values onto that prefab's ItemObject.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Inventory
{
    [System.Serializable]
    public class ItemStack
    {
        [FormerlySerializedAs("data")] public Item item;
        public int stackSize;

        public ItemStack(Item source, int stackSize = 1)
        {
            item = source;
            // stackSize starts at 0, so this sets it to the given value.
            AddToStack(stackSize);
        }

        public void AddToStack(int amount = 1)
        {
            stackSize += amount;
        }

        public void RemoveFromStack(int amount = 1)
        {
            stackSize -= amount;
        }

        public void SpawnAt(Transform transform)
        {
            GameObject spawnedObject = Object.Instantiate(item.prefab, transform.position, Quaternion.identity);
            spawnedObject.GetComponent<ItemObject>().referenceItem = this.item;
            spawnedObject.GetComponent<ItemObject>().stackSize = this.stackSize;
        }
    }
}
