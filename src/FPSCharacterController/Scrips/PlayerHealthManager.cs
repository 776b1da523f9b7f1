/*
 * Tracks player health and draws it on the HUD. Start finds the health and air bars and records
 * the spawn position. Update applies regeneration and queued heal-over-time effects and redraws
 * the bar each frame. Damage and Kill lower health and report death to UIController. Respawn
 * resets health, disperses key fragments by difficulty, clears the inventory and moves the player
 * back to the recorded spawn position. Start must run before Update, UpdateAirBar or Respawn,
 * since those use the elements and components it looks up.
 */
using System;
using System.Collections.Generic;
using Inventory;
using UI;
using UnityEngine;
using UnityEngine.UIElements;

namespace FPSCharacterController.Scrips
{
public class PlayerHealthManager : MonoBehaviour
{
    private UIDocument _hud;
    private VisualElement _healthBar;
    /// <summary>
    /// Static so the static UpdateAirBar can reach them; they hold the elements found by whichever
    /// instance ran Start last.
    /// </summary>
    private static VisualElement _airBar;
    private static VisualElement _airBarHolder;

    public float health = 100f;
    [SerializeField] public float maxHealth = 100f;
    [SerializeField] public float naturalRegeneration = 0.1f;
    [SerializeField] private float criticalHealth = 15f;
    public bool hasCriticalHealthCondition;

    List<HealEffect> _healEffects = new List<HealEffect>();

    private InventorySystem _inventorySystem;

    private Vector3 _playerSpawnPosition;

    [SerializeField]
    private Transform playerTransform;

    private void Start()
    {
        _hud = GetComponent<UIDocument>();
        _healthBar = _hud.rootVisualElement.Q<VisualElement>("Health");
        _airBar = _hud.rootVisualElement.Q<VisualElement>("Air");
        _airBarHolder = _hud.rootVisualElement.Q<VisualElement>("AirBar");

        _inventorySystem = GetComponent<InventorySystem>();
        _playerSpawnPosition = playerTransform.position;

    }

    private void Update()
    {
        Heal(naturalRegeneration * Time.deltaTime);
        // Expired effects are removed before the loop, so an effect whose duration crosses zero
        // still heals during that frame and is dropped on the next.
        _healEffects.RemoveAll(effect => effect._duration <= 0);

        foreach (var effect in _healEffects)
        {
            effect._duration -= Time.deltaTime;

            // Breaking here also stops the duration countdown for the remaining effects, so their
            // time is kept while health is full.
            if (health >= maxHealth) break;

            Heal(effect._value * Time.deltaTime);
        }

        _healthBar.style.height = Length.Percent(health / maxHealth * 100f);
        // criticalHealth is a percentage of maxHealth: with 15 and a maximum of 200, the threshold
        // is 30 health.
        hasCriticalHealthCondition = health <= criticalHealth * maxHealth / 100f;
    }

    public PlayerHealthManager Heal(float amount)
    {
        health = Math.Min(
            health + amount, 
            maxHealth
        );
        return this;
    }

    public PlayerHealthManager Heal(float totalGainedHealth,float duration)
    {
        // Stored as a rate per second; for example, 30 health over 10 seconds heals 3 per second
        // of Update time.
        _healEffects.Add(new HealEffect(totalGainedHealth / duration, duration));
        return this;
    }

    public PlayerHealthManager Damage(float amount)
    {
        health = Math.Max(
            health - amount,
            0f
        );
        if (health <= 0)
        {
            Kill();
        }

        // Raised after Kill as well, so listeners receive 0 on a fatal hit.
        OnDamage?.Invoke(health);
        return this;
    }

    public PlayerHealthManager Kill()
    {
        health = 0;
        UIController.Die();
        return this;
    }
    public event Action<float> OnDamage;

    private class HealEffect
    {
        public float _duration;
        public float _value;

        public HealEffect(float value, float duration)
        {
            _duration = duration;
            _value = value;
        }
    }

    public static void UpdateAirBar(float airPercentage) {
        // airPercentage is a fraction: 1 or more hides the bar, and 0.4 shows it at 40% height.
        if (airPercentage >= 1)
        {
            _airBarHolder.style.display = DisplayStyle.None;
        } else
        {
            _airBarHolder.style.display = DisplayStyle.Flex;
        }
        _airBar.style.height = Length.Percent(airPercentage* 100f);
    }

    public void Respawn() {
        GameController.DifficultyLevel difficulty = GameController.Difficulty;

        switch (difficulty)
        {
            case GameController.DifficultyLevel.Easy:
                health = 100;
                float keepChance1 = 0.9f;

                // Remove non-crystal items, then drop crystals with a 90% chance
                _inventorySystem.inventory.RemoveAll(stack => stack.item.type != Item.ItemType.KeyFragment);
                // Each remaining unit is handled separately: kept units spawn as single-item
                // pickups at the player, and the rest are added to GameController.PolishCowDrops.
                foreach (var stack in _inventorySystem.inventory)
                {
                    for (int i = 0; i < stack.stackSize; i++)
                    {
                        if (UnityEngine.Random.value < keepChance1)
                        {
                            new ItemStack(stack.item, 1).SpawnAt(playerTransform);
                        } else if(stack.item.type == Item.ItemType.KeyFragment)
                        {
                            var newStack = new ItemStack(stack.item, 1);
                            GameController.PolishCowDrops.Add(newStack);
                        }
                    }
                }
                break;

            case GameController.DifficultyLevel.Medium:
                health = 70;
                // Only KeyFragment stacks are dispersed here; other items stay until the inventory
                // is cleared below.
                float keepChance2 = 0.3f; //30% chance

                // Crystal chances - drop 70% of crystals
                foreach (var stack in _inventorySystem.inventory)
                {
                    if (stack.item.type == Item.ItemType.KeyFragment)
                    {
                        for (int i = 0; i < stack.stackSize; i++)
                        {
                            if (UnityEngine.Random.value < keepChance2)
                            {
                                new ItemStack(stack.item, 1).SpawnAt(playerTransform);
                            } else if(stack.item.type == Item.ItemType.KeyFragment)
                            {
                                var newStack = new ItemStack(stack.item, 1);
                                GameController.PolishCowDrops.Add(newStack);
                            }
                        }
                    }
                }
                break;

            // Any difficulty other than Easy or Medium lands here, and every fragment unit goes to
            // PolishCowDrops.
            default: // Hard
                // Drop all crystals
                foreach (var stack in _inventorySystem.inventory)
                {
                    if (stack.item.type == Item.ItemType.KeyFragment)
                    {
                        for (int i = 0; i < stack.stackSize; i++)
                        {
                            if (stack.item.type == Item.ItemType.KeyFragment)
                            {
                                var newStack = new ItemStack(stack.item, 1);
                                GameController.PolishCowDrops.Add(newStack);
                            }
                        }
                    }
                }
                break;
        }

        // Clear the inventory at the end
        _inventorySystem.inventory.RemoveAll(_ => true);
        _inventorySystem.RedrawInventory();


        // Respawn player
        playerTransform.position = _playerSpawnPosition;
        
        UIController.Respawn();

    }
}
}
