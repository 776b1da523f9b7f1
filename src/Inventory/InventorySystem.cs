/*
 * Holds the player's item stacks and mirrors them in a UI panel. Every Add or Remove updates the
 * matching stack by item id and then rebuilds the panel through RedrawInventory. It also checks
 * ItemRequirement arrays against the stacks, forwards ammo to the WeaponSystem on the same object,
 * and records discovered collectibles in PlayerPrefs so Awake can restore them. Awake publishes
 * the component as the static instance and must run before any other member, since it creates the
 * list and finds the panel.
 */
using System;
using System.Collections.Generic;
using Prefabs.Collectibles;
using Prefabs.Machinery;
using UI;
using UnityEngine.UIElements;

namespace Inventory
{
    using UnityEngine;

    public class InventorySystem : MonoBehaviour
    {
        public List<ItemStack> inventory;
        [SerializeField] 
        public List<Collectible> collectibles = new List<Collectible>();
        [SerializeField] 
        public List<Collectible> allCollectibles = new List<Collectible>();

        [SerializeField] 
        private VisualTreeAsset guiHolderTemplate;
        private VisualElement _inventoryUi;
        /// <summary>
        /// Set in Awake; with several instances, the last one to wake is kept.
        /// </summary>
        public static InventorySystem instance { get; private set; }
        
        private WeaponSystem _weaponSystem;
        public void AddAmmo(int amount)
        {
            _weaponSystem._ammoLeft += amount;
        }

        private void Awake()
        {
            instance = this;
            _weaponSystem = GetComponent<WeaponSystem>();
            inventory = new List<ItemStack>();
            var rootVisualElement = GetComponent<UIDocument>().rootVisualElement;
            
            _inventoryUi = rootVisualElement.Q<VisualElement>("Inventory");
            
            
            foreach(var c in allCollectibles)
            {
                // The key is built from displayName, so it must match the key DiscoverCollectible
                // writes for the same collectible.
                if (PlayerPrefs.GetInt("Collectible_" + c.displayName + "_discovered", 0) == 1)
                {
                    collectibles.Add(c);
                }
            }
        }
        
        [SerializeField]
        private int collectibleCount = 0;
        
        public ItemStack Get(Item reference)
        {
            return inventory.Find(stack => stack.item.id == reference.id);
        }

        /// <summary>
        /// Stacks are matched by id, so two Item assets sharing an id merge into one stack;
        /// non-positive amounts change nothing and skip the redraw.
        /// </summary>
        public void Add(Item reference, int amount = 1)
        {
            if (amount <= 0)
            {
                return;
            }

            var stack = inventory.Find(stack => stack.item.id == reference.id);
            if (stack != null)
            {
                stack.stackSize += amount;
            }
            else
            {
                inventory.Add(new ItemStack(reference, amount));
            }

            RedrawInventory();
        }

        public void Add(ItemStack stack)
        {
            Add(stack.item, stack.stackSize);
        }

        /// <summary>
        /// Throws when no stack matches; taking more than the stack holds removes the whole stack,
        /// for example 5 from a stack of 3.
        /// </summary>
        public void Remove(Item referenceItem, int amount = 1)
        {
            var stack = inventory.Find(stack => stack.item.id == referenceItem.id);

            if (stack == null)
            {
                throw new Exception("Removing nonexistent item: " + referenceItem);
            }

            stack.stackSize -= amount;

            if (stack.stackSize <= 0)
            {
                inventory.Remove(stack);
            }

            RedrawInventory();
        }

        /// <summary>
        /// Every requirement must hold; an empty array is met.
        /// </summary>
        public bool Meets(ItemRequirement[] requirements)
        {
            foreach (var requirement in requirements)
            {
                if (!requirement.IsMetBy(this, out var _))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The panel is cleared and rebuilt from scratch on each call, and the template check only
        /// throws when there is at least one stack to draw.
        /// </summary>
        public void RedrawInventory()
        {
            _inventoryUi.Clear();

            foreach (var stack in inventory)
            {
                if (guiHolderTemplate == null)
                {
                    throw new Exception("gui item holder is null");
                }

                var ui = guiHolderTemplate.CloneTree();
                ui.Q<VisualElement>("Icon").style.backgroundImage = stack.item.GetIconAsStyleBackground();
                var count = ui.Q<Label>("Count");
                count.text = stack.stackSize.ToString();
                // A count of 1 is hidden, so only multiples show a number.
                count.visible = stack.stackSize != 1;
                ui.Q<Label>("Name").text = stack.item.displayName;

                _inventoryUi.Add(ui);
            }

            _inventoryUi.visible = inventory.Count != 0;
        }

        public void Remove(IEnumerable<ItemRequirement> interactionRequirements)
        {
            foreach (var requirement in interactionRequirements)
            {
                Remove(requirement.item, requirement.amount);
            }
        }

        /// <summary>
        /// Each call to Add here uses its default amount, so one unit of each requirement's item is
        /// added.
        /// </summary>
        public void Add(IEnumerable<ItemRequirement> interactionRequirements)
        {
            foreach (var requirement in interactionRequirements)
            {
                Add(requirement.item);
            }
        }

        public int GetAvailableCount(Item requirementItem)
        {
            var stack = Get(requirementItem);

            if (stack == null) return 0;

            return stack.stackSize;
        }

        public void DiscoverCollectible(Collectible data)
        {
            collectibleCount = allCollectibles.Count;
            if (!collectibles.Contains(data))
            {
                collectibles.Add(data);
                // collectibleCount is refreshed above, so the total reflects allCollectibles at
                // the time of discovery.
                UIController.ShowToast("You found " + data.displayName, data.description + $"\n\n({collectibles.Count}/{collectibleCount} collectibles discovered)");
            }
            else
            {
                UIController.ShowToast("You have already found this crystal", $"({collectibles.Count}/{collectibleCount} collectibles discovered)");
            }

            // Written in both branches, so a repeat discovery rewrites the same flag.
            PlayerPrefs.SetInt("Collectible_" + data.displayName + "_discovered", 1);
        }
    }
}
